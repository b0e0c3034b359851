/// <summary>
/// Looks up one enemy by id on the tutorial stage and sets its super-armor flag to isArmorSet.
/// </summary>
public class TutorialCommand_EnemySuperArmor : TutorialCommandCompornent
{
	public int enemyId = 20000000;
	public bool isArmorSet;

	private EnemyCharacter enemy = null;

	public override bool OnInit()
	{
		enemy = TutorialBattleStage.instance.SelectEnemy(enemyId);
		enemy._isSuperArmor = isArmorSet;
		return true;
	}
}
