/*
 * Shows the materials and skills that one piece of equipment yields when decomposed, across eight
 * icon slots found in AwakeRun. SetInit only stores the equipment and flags a refresh. On the next
 * Update every slot is cleared and refilled, materials first and then skills. The flag then drops
 * back, so the refresh runs once per SetInit.
 */
using System.Collections.Generic;

public class parts_decomposition_left : UIParts2
{
    private DecompositionLeftState decompositionLeftState;
    public IList<MEquipResolution> mEquipResolutionList;
    private List<parts_material_and_skill_icon> partsList = new List<parts_material_and_skill_icon>();
    private TUserEquip selectTUserEquip = new TUserEquip();
    public List<TUserEquipSlot> tUserEquipSkilList = new List<TUserEquipSlot>();

    protected override void AwakeRun()
    {
        base.AwakeRun();
        // Slots are named with suffixes 1 to 8, so partsList holds eight icons in that order.
        for (int i = 1; i < 9; i++)
            partsList.Add(GetParts<parts_material_and_skill_icon>("parts_material_and_skill_icon_" + i));
    }

    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();
        InitDeleteList();
    }

    private void Update()
    {
        switch (decompositionLeftState)
        {
            case DecompositionLeftState.none:
                break;

            case DecompositionLeftState.update:
                InitDeleteList();
                UpdateList(selectTUserEquip);
                // Several SetInit calls within one frame lead to a single refresh that shows only
                // the last equipment.
                decompositionLeftState = DecompositionLeftState.none;
                break;
        }
    }

    public void InitDeleteList()
    {
        foreach (parts_material_and_skill_icon parts_material_and_skill_icon in partsList)
            parts_material_and_skill_icon.Clear();
    }

    private void UpdateList(TUserEquip tUserEquip)
    {
        // With no equipment the slots stay cleared, since Update has already emptied them.
        if (tUserEquip == null)
            return;
        if (mEquipResolutionList != null)
            mEquipResolutionList.Clear();
        tUserEquipSkilList.Clear();
        mEquipResolutionList = DatabaseHelper.GetEquipResolutionType(tUserEquip);
        int materialIndex = 0;
        // Materials take the first slots; materialIndex ends at the material count and becomes the offset
        // for skills.
        for (; materialIndex < mEquipResolutionList.Count; ++materialIndex)
            partsList[materialIndex].SetMaterialIcon(mEquipResolutionList[materialIndex].MMaterial, mEquipResolutionList[materialIndex].num);
        tUserEquipSkilList = tUserEquip.GetEquipSlotListAll();
        for (int index = 0; index < tUserEquipSkilList.Count; ++index)
        {
            // A skill's icon is chosen by the slot's position in the full list, so a slot without
            // a skill leaves its icon empty rather than shifting later skills down.
            if (tUserEquipSkilList[index].Skill != null)
                partsList[materialIndex + index].SetTUserEquipSlotIcon(tUserEquipSkilList[index]);
        }
    }

    public void SetInit(TUserEquip tUserEquip)
    {
        selectTUserEquip = tUserEquip;
        decompositionLeftState = DecompositionLeftState.update;
    }

    private enum DecompositionLeftState
    {
        none,
        update,
    }
}
