/*
 * Fills a dialog that asks whether to replace the skill already in a slot with a newly chosen one.
 * AwakeRun looks up both skill icons, both name labels and three buttons; SetSkillSetOverride then
 * fills them in a deferred coroutine, with the slot's current skill in the first icon and the
 * chosen skill in the second.
 */
using UnityEngine;


public class dialog_body_skillset_override : UIParts2
{
    private parts_skill_icon skillIcon1;
    private parts_skill_icon skillIcon2;
    private UILabel skillNameLabel1;
    private UILabel skillNameLabel2;
    private UIButton setButton;
    private UIButton useCoreStoneSetButton;
    private UIButton cancelButton;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        if(skillIcon1 == null)
        {
            skillIcon1 = GetParts<parts_skill_icon>("parts_skill_icon_1");
            // Both icons lose their colliders so they only display and take no taps.
            skillIcon1.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
        }
        if(skillIcon2 == null)
        {
            skillIcon2 = GetParts<parts_skill_icon>("parts_skill_icon_2");
            skillIcon2.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
        }

        if(skillNameLabel1 == null)
        {
            skillNameLabel1 = _UILabelDic["lbl_skill_name_1"];
        }
        if(skillNameLabel2 == null)
        {
            skillNameLabel2 = _UILabelDic["lbl_skill_name_2"];
        }
        if(setButton == null)
        {
            setButton = _UIButtonDic["btn_set_1"];
        }
        if(useCoreStoneSetButton == null)
        {
            useCoreStoneSetButton = _UIButtonDic["btn_set_2"];
        }
        if(cancelButton == null)
        {
            cancelButton = _UIButtonDic["btn_back"];
        }
    }


    /// <summary>
    /// Offers three outcomes, a plain set, a set using a core stone, or cancel, and each callback
    /// goes to its own button.
    /// </summary>
    public void SetSkillSetOverride(
        TUserEquipSlot usedTUserSlot,
        TUserSkill selectTUserSkill, 
        System.Action setAction,
        System.Action useCoreStoneAction,
        System.Action cancelAction
    )
    {
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(() =>
        {
            skillIcon1.SetTUserEquipSlot(usedTUserSlot);
            skillIcon2.SetTUserSkillSetNoNum(selectTUserSkill);
            // Reads Skill.name on the slot without a null check, so usedTUserSlot must hold a
            // skill.
            skillNameLabel1.text = usedTUserSlot.Skill.name;
            skillNameLabel2.text = selectTUserSkill.Skill.name;
            setButton.SetOnClick(setAction, false);
            useCoreStoneSetButton.SetOnClick(useCoreStoneAction, false);
            cancelButton.SetOnClick(cancelAction, false);
        }));
    }
}
