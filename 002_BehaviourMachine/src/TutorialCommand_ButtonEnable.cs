/*
 * Tutorial command that, in OnInit, enables or disables the main attack, sub attack and skill
 * buttons, the dodge flick listener and the local player's movement according to its flags, then
 * completes immediately. Each disabled attack or skill button also has its pressed state cleared
 * through BattleInput, so a held press does not stay active.
 */
using UnityEngine;

public class TutorialCommand_ButtonEnable : TutorialCommandCompornent
{
    public bool mainAtk = false;
    public bool subAtk = false;
    public bool skill = false;
    public bool move = false;
    public bool flick = false;

    public override bool OnInit()
    {
        UIButton button = null;
		button	= BattleInput.instance.buttonInstance( ButtonType.mainAtk );
		if ( button != null )
        {
            button.isEnabled = mainAtk;
			if( !mainAtk ) {
				BattleInput.instance.OnMainAtkButton( false );
			}
		}

		button = BattleInput.instance.buttonInstance( ButtonType.subAtk );
		if ( button != null)
        {
            button.isEnabled = subAtk;
			if( !subAtk ) {
				BattleInput.instance.OnSubAtkButton( false );
			}
		}

        // The skill buttons are found by these child names under BattleInput. Every UIButton under
        // the switcher, including inactive ones, receives the skill flag.
        GameObject meterFrame = BattleInput.instance.gameObject.transform.FindChild("Spr_Meter_Frame").gameObject;
        GameObject skillButton = meterFrame.transform.FindChild("Btn_Skill_Element_Switcher").gameObject;

        if (skillButton != null)
        {
            UIButton[] skillButtons = skillButton.GetComponentsInChildren<UIButton>(true);

            for (int i = 0; i < skillButtons.Length; i++)
            {
                button = skillButtons[i];
                button.isEnabled = skill;
            }

            BattleInput.instance.ChangeAlpha();

            if (!skill)
            {
                BattleInput.instance.OnSkillButton(false);
            }
        }

        DodgeFlickListener flickListener = BattleInput.instance.dodgeFlickListener;
        if( flickListener != null ) {
            flickListener.enabled = flick;
        }

        if (PlayerCharacter.LocalPlayer != null)
        {
            // dontMove is written only when it differs from the requested state, so the virtual
            // pad is reset only when movement actually turns back on.
            if (PlayerCharacter.LocalPlayer.dontMove != !move)
            {
                // 移動不能に設定するのはLocalPlayer.dontMove
                PlayerCharacter.LocalPlayer.dontMove = !move;
                if (move && VirtualPad.hasInstance == true)
                {
                    // ダッシュ解除状態が正しくなくなるので、押下解除
                    VirtualPad.instance.ResetParameter();
                }
            }
        }

		// ★ダメージ受けっぱなしのUI更新状態
		if( mainAtk == true || subAtk == true )
		{
       		BattleInput.instance.SetPressedDisable( 0.0f );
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
