/// <summary>
/// Photon event codes of the battle room. ENEMY_STATUS_ONE is the code Poolee raises (109) and
/// ASK_ENEMY_STATUS the one EnemyStatus.NeedEnemyStatus raises (116); START_OK is the server's
/// maintenance notice (112, as in the town and the battle map).
/// </summary>
public enum PHOTON_COMMAND : byte
{
	ENEMY_STATUS = 108,
	ENEMY_STATUS_ONE = 109,
	BATTLE_STATUS = 110,
	START_OK = 112,
	SYNC_ROOM = 113,
	ASK_ENEMY_STATUS = 116,
}
