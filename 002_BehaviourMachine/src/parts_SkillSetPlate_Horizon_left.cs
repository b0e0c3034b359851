/*
 * Shows a before and after pair for a skill slot: the slot's current skill and the skill picked to
 * replace it. AwakeRun finds the labels and icons, strips the icons' colliders and hides both
 * halves; SetBeforSkillIcon then shows the before half, and SetAfterSkillIcon shows both. Moving
 * in fades the scroll view's panel in, and moving out hides it.
 */
using UnityEngine;


public class parts_SkillSetPlate_Horizon_left : UIParts2
{
    public GameObject beforeObject;
    public GameObject afterObject;

    private UILabel beforeSkillNameLabel;
    private parts_skill_icon beforeSkillIcon;

    private UILabel afterSkillNameLabel;
    private parts_skill_icon afterskillIcon;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        beforeSkillNameLabel = _UILabelDic["lbl_basename"];
        beforeSkillIcon = GetParts<parts_skill_icon>("parts_skill_icon_1");
        beforeSkillIcon.RemoveIconCollider();

        afterSkillNameLabel = _UILabelDic["lbl_materialname"];
        afterskillIcon = GetParts<parts_skill_icon>("parts_skill_icon_2");
        afterskillIcon.RemoveIconCollider();

        SetObject(false, false);
    }


    /// <summary>
    /// Shows or hides the before half; the after half shows only with a selection, so it is hidden.
    /// </summary>
    public void SetObject(bool beforeObjectSetActiveFlag)
    {
        SetObject(beforeObjectSetActiveFlag, false);
    }

    public void SetObject(bool beforeObjectSetActiveFlag, bool afterObjectSetActiveFlag)
    {
        beforeObject.SetActive(beforeObjectSetActiveFlag);
        afterObject.SetActive(afterObjectSetActiveFlag);
    }

    /// <summary>
    /// Always hides the after half, so a later SetAfterSkillIcon call is needed to show a
    /// selection.
    /// </summary>
    public void SetBeforSkillIcon(TUserEquipSlot beforeSkillSlot, bool skillCompositionFlag = false)
    {
        SetObject(true, false);

        // Without the composition flag, an empty slot gets a no-skill icon and an empty-slot
        // label; with it, the slot's Skill is read directly and must not be null.
        if (!skillCompositionFlag)
        {
            if (beforeSkillSlot.Skill != null)
            {
                beforeSkillIcon.SetTUserEquipSlot(beforeSkillSlot);
                beforeSkillNameLabel.text = beforeSkillSlot.Skill.name;
            }
            else
            {
                beforeSkillIcon.SetNoSkill();
                beforeSkillNameLabel.text = "空きスロット";
            }
        }
        else
        {
            beforeSkillIcon.SetTUserEquipSlot(beforeSkillSlot);
            beforeSkillNameLabel.text = beforeSkillSlot.Skill.name;
        }
    }


    /// <summary>
    /// Shows both halves; the before half keeps whatever SetBeforSkillIcon last set.
    /// </summary>
    public void SetAfterSkillIcon(TUserSkill selectTUserSkill)
    {
        SetObject(true, true);

        afterskillIcon.SetTUserSkillSetNoNum(selectTUserSkill);
        afterSkillNameLabel.text = selectTUserSkill.Skill.name;
    }

    public override void TransitionMoveIn(bool aDontTransit = false)
    {
        base.TransitionMoveIn(aDontTransit);

        if (_UIScrollViewDic.Count > 0)
        {
            var panel = _UIScrollViewDic["scroll_view"].panel;

            panel.alpha = 0f;


            // Same fade as the list part: 0 to 1 over 0.1 seconds after UIParts2.gMoveTime.
            LeanTween.value(gameObject, (float val) =>
            {
                panel.alpha = val;
            }, 0f, 1f, 0.1f).setDelay(UIParts2.gMoveTime);
        }
    }

    public override void TransitionMoveOut(bool aDontTransit = false)
    {
        base.TransitionMoveOut(aDontTransit);

        if (_UIScrollViewDic.Count > 0)
        {
            var panel = _UIScrollViewDic["scroll_view"].panel;

            panel.alpha = 0f;
        }
    }

}
