/*
 * Shows a horizontal scroll list of equipment selections and rebuilds it when the filter or sort
 * settings change. SetEquipSkillPlate stores the list and filter panel, builds once, hooks the
 * panel's change event and reads the starting filter, sort mode and direction. Each rebuild runs a
 * caller hook, clears the scroll, then after Util.Wait2Frame filters and sorts the list with
 * FilterSortAlgorithms and adds one element per result. Move-in and move-out also fade the scroll
 * view's panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class parts_SkillPlate_Horizon_list : UIParts2
{
    public NewScrollController newScrollController;
    public parts_filter_sort partsFilterSort;
    private List<TUserEquipSelect> tUserEquipSelectList;
    /// <summary>
    /// Static and not assigned here; ResetEquipSelectFlag walks it, so it must be set before that
    /// call.
    /// </summary>
    public static List<TUserEquipSelect> T_USER_EQUIP_SELECT_LIST;
    private System.Action onUpdateList;
    private System.Action onInitFilterSort;
    private System.Action onFilterSortValueChanged;

    private FilterSortAlgorithms.EquipFilterMode filterMode;
    private FilterSortAlgorithms.EquipSortMode sortMode;
    private bool sortDescending = true;

    public void SetOnUpdateList(System.Action action)
    {
        this.onUpdateList = action;
    }

    public void SetOnInitFilterSort(System.Action action)
    {
        this.onInitFilterSort = action;
    }

    public void SetOnFilterSortValueChanged(System.Action action)
    {
        this.onFilterSortValueChanged = action;
    }

    public void UpdateList()
    {
        if(onUpdateList != null)
        {
            onUpdateList();
        }
        // Clearing happens at once while refilling waits for the Util.Wait2Frame callback, so the
        // scroll stays empty until then.
        newScrollController.Clear();

        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.Wait2Frame(() => {

            // The modes are read when the callback runs, not when UpdateList is called, so the
            // first build started in SetEquipSkillPlate sees the modes read later in that method.
            IEnumerable<TUserEquipSelect> sortResults = FilterSortAlgorithms.GetSorted(
                FilterSortAlgorithms.GetFiltered(tUserEquipSelectList, filterMode), sortMode, sortDescending);
            foreach (TUserEquipSelect tUserEquipSelect in sortResults)
            {
                // Stores the sort mode on each icon's data before it is added to the scroll.
                tUserEquipSelect.equipIconData._LabelMode = sortMode;
                newScrollController.CreateNewScrollElement<TUserEquipSelect>(tUserEquipSelect, true);
            }
        }));
    }


    protected override void AwakeRun()
    {
        base.AwakeRun();
        newScrollController = _NewScrollControllerDic["scr_SkillPlate_Horizon"];
    }

    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(() => partsFilterSort != null, () => {
            // Waits until a filter panel has been set, then moves it to x = -130, keeping y and z.
            partsFilterSort.gameObject.transform.localPosition = new Vector3(-130, partsFilterSort.gameObject.transform.localPosition.y, partsFilterSort.gameObject.transform.localPosition.z);
        });
    }

    public void SetEquipSkillPlate(List<TUserEquipSelect> tUserEquipSelectList,
        parts_filter_sort partsFilterSort,
        parts_select_icon partsSelectIcon)
    {
        this.partsFilterSort = partsFilterSort;
        this.tUserEquipSelectList = tUserEquipSelectList;

        UpdateList();

        this.partsFilterSort.SetOnValueChanged(() =>
        {
            // Called without a null check, so SetOnFilterSortValueChanged must come first; the
            // hook runs before the new modes are read and the list rebuilt.
            onFilterSortValueChanged();
            filterMode = (FilterSortAlgorithms.EquipFilterMode)partsFilterSort.filter1Value;
            sortMode = (FilterSortAlgorithms.EquipSortMode)partsFilterSort.sortValue;
            sortDescending = partsFilterSort.sortDescending;
            UpdateList();
        });

        partsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_SkillSetPowerUp_Weapon;
        partsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_Common;

        // Also called without a null check; it runs after the dialog types are set and before the
        // starting modes are read.
        onInitFilterSort();

        filterMode = (FilterSortAlgorithms.EquipFilterMode)partsFilterSort.filter1Value;
        sortMode = (FilterSortAlgorithms.EquipSortMode)partsFilterSort.sortValue;
        sortDescending = partsFilterSort.sortDescending;

        this.partsFilterSort.InitSortFilter();
    }


    public void Clear()
    {
        newScrollController.Clear();
    }

    public void ResetEquipSelectFlag()
    {
        foreach (TUserEquipSelect tUserEquipSelect in T_USER_EQUIP_SELECT_LIST)
        {
            tUserEquipSelect.selectSlotNumber = 0;
        }
    }


    public override void TransitionMoveIn(bool aDontTransit = false)
    {
        base.TransitionMoveIn(aDontTransit);

        if (_UIScrollViewDic.Count > 0)
        {
            var panel = _UIScrollViewDic["scroll_view"].panel;

            panel.alpha = 0f;


            // Fades the panel from 0 to 1 over 0.1 seconds, starting after UIParts2.gMoveTime.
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

            // Hides the panel at once when moving out, with no fade.
            panel.alpha = 0f;
        }
    }

}
