/// <summary>
/// Disables the tutorial stage's enemy pool when a tutorial battle stage exists, and otherwise does
/// nothing; either way it finishes immediately.
/// </summary>
public class TutorialCommand_DisableEnemy : TutorialCommandCompornent
{
	public override bool OnInit()
	{
		// チュートリアルの場合
		if(TutorialBattleStage.instance != null)
		{
			//敵を無効化する。
			TutorialBattleStage.instance.DisablePool();
		}
		return true;
	}

	public override bool OnRun()
	{
		return true;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
