/*
 * Shows the left half of the skill composition plate. The base half shows the skill being composed
 * onto, or an empty slot; the material half shows the chosen material skill, its selected count
 * and the gold cost. Callers fill the base half with SetBeforSkillIcon or SetBaseSkillIcon, which
 * hide the material half; SetAfterSkillIcon then shows both halves and keeps the selection.
 * UpdateRun recomputes the cost from that selection every frame, and NeedGold returns the last
 * computed value.
 */
#pragma warning disable 219

using UnityEngine;

/// <summary>
/// スキル合成に使用する板の左側 (母スキルを表示するパーツ)
/// </summary>
public class parts_SkillCompositionPlate_Horizon_left : UIParts2
{
    /// <summary>
    /// 母スキルが表示されるオブジェクト
    /// </summary>
    public GameObject baseObject;
    /// <summary>
    /// 素材スキルが表示されるオブジェクト
    /// </summary>
    public GameObject materialObject;

    /// <summary>
    /// 母スキルの名前
    /// </summary>
    UILabel baseSkillNameLabel;

    /// <summary>
    /// 母スキルのアイコン
    /// </summary>
    parts_skill_icon baseSkillIcon;

    /// <summary>
    /// 素材スキルの名前
    /// </summary>
    UILabel materialSkillNameLabel;

    /// <summary>
    /// 素材スキル
    /// </summary>
    parts_skill_icon materialSkillIcon;

    /// <summary>
    /// 必要なゴールドの表示
    /// </summary>
    UILabel goldLabel;

    /// <summary>
	/// 必要なゴールド.
	/// </summary>
	private int needGold;
    
    /// <summary>
    /// スキル合成に必要な材料ゴールドの係数
    /// </summary>
    MMaterialCompositeTerm mMaterialCompositeTerm;

    /// <summary>
    /// 素材スキル情報
    /// </summary>
    SkillIconData selectSkillIconData;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        // The gold coefficient is read once on wake and used in every later cost calculation.
        mMaterialCompositeTerm = DatabaseHelper.GetMaterialCompositeTermNow();

        baseSkillNameLabel     = _UILabelDic["lbl_basename"];
        baseSkillIcon          = GetParts<parts_skill_icon>("parts_skill_icon_1");
		baseSkillIcon.RemoveIconCollider();

        materialSkillNameLabel = _UILabelDic["lbl_materialname"];
        materialSkillIcon      = GetParts<parts_skill_icon>("parts_skill_icon_2");
		materialSkillIcon.RemoveIconCollider();

        goldLabel              = _UILabelDic["lbl_gold_val"];

        // Both halves stay hidden until a skill is set.
        SetObject(false, false);

    }

    /// <summary>
    /// Shows or hides the before half; the after half shows only with a selection, so it is hidden.
    /// </summary>
    public void SetObject(bool beforeObjectSetActiveFlag)
    {
        SetObject(beforeObjectSetActiveFlag, false);
    }

    public void SetObject (bool beforeObjectSetActiveFlag, bool afterObjectSetActiveFlag)
    {
        baseObject.SetActive(beforeObjectSetActiveFlag);
        materialObject.SetActive(afterObjectSetActiveFlag);
    }

    /// <summary>
    /// スキル合成（変更、入れ替え）前のスロットのスキルアイコンを設置する
    /// </summary>
    public void SetBeforSkillIcon (TUserEquipSlot beforeSkillSlot, bool skillCompositionFlag = false)
    {
        // Setting a base hides the material half until SetAfterSkillIcon runs.
        SetObject(true, false);

        // スキル合成ではなくスキルが無い場合は「空きスロット」表示にする
        if(!skillCompositionFlag)
        {
            if(beforeSkillSlot.Skill != null)
            {
                baseSkillIcon.SetTUserEquipSlot(beforeSkillSlot);
                baseSkillNameLabel.text = beforeSkillSlot.Skill.name;
            }
            else
            {
                baseSkillIcon.SetNoSkill();
                baseSkillNameLabel.text = "空きスロット";
            }
        }
        else
        {
            // In composition mode Skill must not be null, because its name is read without a
            // check.
            baseSkillIcon.SetTUserEquipSlot(beforeSkillSlot);
            baseSkillNameLabel.text = beforeSkillSlot.Skill.name;
        }
    }


    /// <summary>
    /// スキル合成（変更、入れ替え）前のスキルアイコンを設置する
    /// </summary>
    public void SetBaseSkillIcon (TUserSkill baseTUserSkill, bool skillCompositionFlag = false)
    {
        // Same flow as SetBeforSkillIcon, but it takes a user skill and fills the icon without a
        // count.
        SetObject(true, false);

        // スキル合成ではなくスキルが無い場合は「空きスロット」表示にする
        if(!skillCompositionFlag)
        {
            if(baseTUserSkill.Skill != null)
            {
                baseSkillIcon.SetTUserSkillSetNoNum(baseTUserSkill);
                baseSkillNameLabel.text = baseTUserSkill.Skill.name;
            }
            else
            {
                baseSkillIcon.SetNoSkill();
                baseSkillNameLabel.text = "空きスロット";
            }
        }
        else
        {
            // As above, composition mode needs a non-null Skill.
            baseSkillIcon.SetTUserSkillSetNoNum(baseTUserSkill);
            baseSkillNameLabel.text = baseTUserSkill.Skill.name;
        }
    }

    public void SetAfterSkillIcon (SkillIconData selectSkillIconData)
    {
        SetObject(true, true);
        this.selectSkillIconData = selectSkillIconData;


        materialSkillIcon.SetTUserSkill(selectSkillIconData._TUserSkillOriginal);
        materialSkillNameLabel.text = selectSkillIconData._MSkill.name;

        // Cost is the material skill's level × the coefficient's gold × the selected count; for
        // example, level 5, coefficient 100 and count 2 give 1000.
        needGold = selectSkillIconData._TUserSkillOriginal.lv * mMaterialCompositeTerm.gold * selectSkillIconData.selectCnt;
        goldLabel.text = needGold.ToString();

        materialSkillIcon.SetLabel("x" + selectSkillIconData.selectCnt);
    }

    protected override void UpdateRun()
    {
        base.UpdateRun();

        // Once a selection exists this runs every frame, so a change to selectCnt on the stored
        // SkillIconData shows up in the cost and count label without calling SetAfterSkillIcon
        // again.
        if(this.selectSkillIconData != null)
        {
            needGold = this.selectSkillIconData._TUserSkillOriginal.lv * mMaterialCompositeTerm.gold * this.selectSkillIconData.selectCnt;
            goldLabel.text = needGold.ToString();

            if(materialSkillIcon != null)
            {
                materialSkillIcon.SetLabel("x" + selectSkillIconData.selectCnt);
            }
        }
    }

    public int NeedGold ()
    {
        // Returns 0 until a selection has been set.
        return needGold;
    }

}
