/*
 * Fills a dialog that offers to set one chosen skill into a slot: AwakeRun finds its icon, name
 * label, set button and back button, and SetSkillSetAirSlot later fills them with the skill and
 * the two callbacks.
 */
using UnityEngine;


public class dialog_body_skillset_AirSlot : UIParts2
{
    private parts_skill_icon skillIcon;
    private UIButton setButton;
    private UIButton cancelButton;
    private UILabel skillNameLabel;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        if(skillIcon == null)
        {
            skillIcon = GetParts<parts_skill_icon>("parts_skill_icon_1");
            // Disables the icon's collider so the preview icon takes no taps.
            skillIcon.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
        }
        if(setButton == null)
        {
            setButton = _UIButtonDic["btn_set_1"];
        }
        if(cancelButton == null)
        {
            cancelButton = _UIButtonDic["btn_back"];
        }
        if(skillNameLabel == null)
        {
            skillNameLabel = _UILabelDic["lbl_skill_name"];
        }
    }


    public void SetSkillSetAirSlot(
        TUserSkill selectSkill, 
        System.Action setAction,
        System.Action cancelAction
    )
    {
        // The filling runs in a coroutine on GameCoreRoot after Util.WaitFrame, not during this
        // call, so a null skill fails inside the coroutine rather than here.
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(() =>
        {
            skillIcon.SetTUserSkillSetNoNum(selectSkill);
            skillNameLabel.text = selectSkill.Skill.name;
            setButton.SetOnClick(setAction, false);
            cancelButton.SetOnClick(cancelAction, false);
        }));
    }
}
