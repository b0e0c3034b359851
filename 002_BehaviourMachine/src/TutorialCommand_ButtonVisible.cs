/*
 * Tutorial command that shows or hides the main attack, sub attack and skill buttons and the
 * marker according to its flags in OnInit, then completes immediately. Hidden buttons also have
 * their pressed state cleared.
 */
using UnityEngine;

public class TutorialCommand_ButtonVisible : TutorialCommandCompornent
{
    public bool mainAtk = false;
    public bool subAtk = false;
    public bool skill = false;
    public bool Marker = true;

    public override bool OnInit()
    {
        UIButton button = null;
		button	= BattleInput.instance.buttonInstance( ButtonType.mainAtk );
		if ( button != null )
        {
            button.gameObject.SetActive(mainAtk);
            // The _spBtnA and _spBtnB objects follow their buttons' visibility.
            BattleInput.instance._spBtnA.gameObject.SetActive(mainAtk);
            if (!mainAtk)
            {
				BattleInput.instance.OnMainAtkButton( false );
            }
        }

		button	= BattleInput.instance.buttonInstance( ButtonType.subAtk );
		if ( button != null )
        {
            button.gameObject.SetActive(subAtk);
            BattleInput.instance._spBtnB.gameObject.SetActive(subAtk);
            if (!subAtk)
            {
				BattleInput.instance.OnSubAtkButton( false );
            }
        }

		button	= BattleInput.instance.buttonInstance( ButtonType.skill );
		if ( button != null )
        {
            // SkillMeter may not exist yet, so its visibility is applied from a callback once
            // SkillMeter.hasInstance is true. The pressed-state reset below runs immediately.
            CoroutineExtensions.WaitThenCallbackRoutine(this, () => SkillMeter.hasInstance, () =>
            {
                SingletonMonoBehaviour<SkillMeter>.instance.SetSkillBtnVisible( skill );
            });
			
			if( !skill ) {
				BattleInput.instance.OnSkillButton( false );
			}
		}

		GameObject marker = BattleInput.instance._marker;
		// The marker is shown by default because Marker starts true.
		marker.SetActive( Marker );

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
