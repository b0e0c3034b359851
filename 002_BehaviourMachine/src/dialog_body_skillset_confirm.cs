/*
 * Shows an equipment's weapon plate for confirmation and moves a light effect over the chosen
 * slot.
 */
using UnityEngine;


public class dialog_body_skillset_confirm : UIParts2
{
    private parts_skill_weapon_plate partsSkillWeaponPlate;
    public GameObject lightFx;
    /// <summary>
    /// Light x offsets indexed by slot_no - 1: slot 2 gives x=120; a slot_no outside 1 to 4 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private readonly float[] lightPosition = { 0f, 120f, 240f, 360f };


    protected override void AwakeRun()
    {
        base.AwakeRun();

        partsSkillWeaponPlate = GetParts<parts_skill_weapon_plate>("parts_skill_weapon_plate");
    }

    public void SetWeaponPlateSlotNo(TUserEquip tUserEquip, int slot_no)
    {
        lightFx.transform.localPosition = new Vector3(lightPosition[slot_no-1], lightFx.transform.localPosition.y, lightFx.transform.localPosition.z);
        partsSkillWeaponPlate.SetSkillSetConfirm(tUserEquip);
    }
}
