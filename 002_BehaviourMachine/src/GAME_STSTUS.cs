/// <summary>
/// Backed by byte, so every value must fit 0 to 255; 4 is unused.
/// </summary>
public enum GAME_STSTUS : byte{
	INIT			= 0,	//bootが入ってる状態
	PLAYING			= 1,	//ゲーム中
	CLEAR			= 2,	//クリア無条件でメインmemberへ
	TIME_OVER		= 3,	//時間切れ
	KILL			= 5,
	STAGE_MOVING	= 6,//!<ステージ移行中
}
