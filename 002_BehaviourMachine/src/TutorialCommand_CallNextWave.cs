/// <summary>
/// Adds a stage wave's enemies through the battle stage's _Sm without restarting the stage. A
/// static flag, shared by all instances and cleared in OnSetup, decides whether the wave counter
/// advances first.
/// </summary>
public class TutorialCommand_CallNextWave : TutorialCommandCompornent
{
	private static bool isFirst = false;
	public override void OnSetup()
	{
		base.OnSetup();
        isFirst = false;
	}

	public override bool OnInit()
	{
		// ステージ開始状態にするとアイテムやオブジェクトが残っている場合があるので、
		// ステージ開始せずに敵を追加するようのしてみた。
		if( !isFirst )
		{
			SingletonPhotonMonoBehaviour<BattleStage>.instance._Sm.AddStageWaveEnemys( SingletonMonoBehaviour<StageManager>.instance._CurrentStageCount,
			                                                                           SingletonMonoBehaviour<StageManager>.instance._CurrentWaveCount );
            isFirst = true;
		}
		else
		{
			// The pre-increment stores the new count before the call, so a stored wave of 2 adds
			// wave 3 and leaves 3 behind.
			SingletonPhotonMonoBehaviour<BattleStage>.instance._Sm.AddStageWaveEnemys( SingletonMonoBehaviour<StageManager>.instance._CurrentStageCount,
			                                                                           ++SingletonMonoBehaviour<StageManager>.instance._CurrentWaveCount );
		}
		return true;
	}
}
