/*
 * Totals the materials and skills gained by decomposing several pieces of equipment and shows each
 * distinct one as a pooled icon with an "x" count in a scrolling grid. UpdateList first empties
 * the previous totals and icons through ClearList, then sums every equipment's resolution entries
 * and skilled slots into the two dictionaries. It waits before spawning the icons, and waits once
 * more before repositioning the grid and resetting the scroll view. Materials are listed before
 * skills.
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_multiple_decomposition_left : UIParts2
{
    public Dictionary<MMaterial, int> mMaterialDic = new Dictionary<MMaterial, int>();
    public Dictionary<MSkill, int> mSkillDic = new Dictionary<MSkill, int>();
    private Pool materialAllIconPool;
    public GameObject partsAllIcon;
    public List<parts_all_icon> partsAllIconList = new List<parts_all_icon>();
    public UIGrid uiGrid;
    public UIScrollView uiScrollView;
    public UIWidget uiWidget;

    protected override void AwakeRun()
    {
        base.AwakeRun();
        // The Unity object cast treats a destroyed reference as missing, and a reference already
        // set in the inspector is kept instead of the dictionary lookup.
        if (!(bool)(Object)uiGrid)
            uiGrid = _UIGridDic["Material_Grid"];
        if (!(bool)(Object)uiScrollView)
            uiScrollView = _UIScrollViewDic["Material_Grid"];
        if (!(bool)(Object)materialAllIconPool)
            materialAllIconPool = Pool.GetObjectPool(partsAllIcon);
        materialAllIconPool.maxCount = 100;
    }

    public void UpdateList(List<TUserEquip> tUserEquipList)
    {
        ClearList();
        foreach (TUserEquip tUserEquip in tUserEquipList)
        {
            IList<MEquipResolution> equipResolutionType = DatabaseHelper.GetEquipResolutionType(tUserEquip);
            foreach (MEquipResolution mEquipResolution in (IEnumerable<MEquipResolution>)equipResolutionType)
            {
                // Materials are keyed by reference: two equipments that each yield 3 of the same
                // material object end up as one entry of 6, shown as "x6".
                if (!mMaterialDic.ContainsKey(mEquipResolution.MMaterial))
                {
                    mMaterialDic.Add(mEquipResolution.MMaterial, mEquipResolution.num);
                }
                else
                {
                    mMaterialDic[mEquipResolution.MMaterial] = mMaterialDic[mEquipResolution.MMaterial] + mEquipResolution.num;
                }
            }
            List<TUserEquipSlot> equipSlotListAll = tUserEquip.GetEquipSlotListAll();
            foreach (TUserEquipSlot tUserEquipSlot in equipSlotListAll)
            {
                if (tUserEquipSlot.skill_id != 0)
                {
                    // Each key is a fresh copy carrying the slot's level, so equal skills never
                    // share a key object, and matching is done by scanning for the same id and lv.
                    // For example, one skill at lv 2 in two slots counts 2, while the same skill
                    // at lv 3 becomes its own entry.
                    MSkill key = (MSkill)tUserEquipSlot.Skill.ShallowCopy();
                    key.lv = tUserEquipSlot.lv;
                    bool found = false;
                    foreach (KeyValuePair<MSkill, int> keyValuePair in mSkillDic)
                    {
                        if (keyValuePair.Key.id == key.id && keyValuePair.Key.lv == key.lv)
                        {
                            found = true;
                            mSkillDic[keyValuePair.Key]++;
                            break;
                        }
                    }
                    if (!found)
                        mSkillDic.Add(key, 1);
                }
            }
        }
        CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () =>
        {
            foreach (KeyValuePair<MMaterial, int> keyValuePair in mMaterialDic)
            {
                parts_all_icon icon = materialAllIconPool.GetInstance().GetComponent<parts_all_icon>();
                icon.SetMMaterial(keyValuePair.Key, string.Empty);
                icon.SetWaitLabel("x" + keyValuePair.Value);
                icon.transform.parent = uiGrid.transform;
                icon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                // Turning the object off and on again re-runs its disable and enable handling
                // after it has been placed under the grid.
                icon.gameObject.SetActive(false);
                icon.gameObject.SetActive(true);
                partsAllIconList.Add(icon);
            }
            foreach (KeyValuePair<MSkill, int> keyValuePair in mSkillDic)
            {
                parts_all_icon icon = materialAllIconPool.GetInstance().GetComponent<parts_all_icon>();
                icon.SetMSkill(keyValuePair.Key, string.Empty);
                icon.SetWaitLabel("x" + keyValuePair.Value);
                icon.transform.parent = uiGrid.transform;
                icon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                icon.gameObject.SetActive(false);
                icon.gameObject.SetActive(true);
                partsAllIconList.Add(icon);
            }
            // The grid is repositioned one step later, once the new icons are in place, and the
            // scroll view is then reset.
            CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () =>
            {
                uiGrid.repositionNow = true;
                uiGrid.Reposition();
                uiScrollView.ResetPosition();
            });
        });
    }

    public void ClearList()
    {
        mMaterialDic.Clear();
        mSkillDic.Clear();
        foreach (parts_all_icon parts_all_icon in partsAllIconList)
        {
            // Icons are deactivated and moved back under this object, out of the grid, before the
            // list is emptied; nothing here destroys them.
            parts_all_icon.SetActive(false);
            parts_all_icon.gameObject.transform.parent = gameObject.transform;
        }
        partsAllIconList.Clear();
    }

    public void PlayTransition()
    {
        // The panel becomes fully transparent, then after 0.1 seconds its alpha is tweened from 0
        // to 1 over another 0.1 seconds.
        uiWidget.alpha = 0f;
        CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, 0.1f, () =>
        LeanTween.value(gameObject, (float val) => uiWidget.alpha = val, 0f, 1f, 0.1f));
    }
}
