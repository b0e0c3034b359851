/*
 * Lets the player pick one material from an icon list, choose how many to sell, see the price in a
 * side panel, and sell after a confirmation dialog. OnUpdateFirstRun finds the child parts and
 * hooks up the list callbacks. It also copies the filter and sort settings from static fields,
 * which keep their values across instances of this screen. OnClickMaterial stores the chosen
 * icon's data in _ObjMaterialIconSelected and binds the plus, minus and exec buttons to that data.
 * Plus and minus keep the count between 1 and the owned amount. The exec button opens a confirm
 * dialog, sends ApiMaterialSell, and on success refreshes the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class parts_body_material_sell : UIParts2
{
  private const string halfExecButtonName = "売却";
  public parts_material_icon_list _PartsMaterialIconList;
  public parts_select_icon _PartsSelectIconMaterial;
  public parts_material_sell_left _PartsNewMaterialSellLeft;
  public parts_material_small_description _PartsMaterialSmallDescription;
  public object _ObjMaterialIconSelected;
  /// <summary>
  /// Static, so the last filter, sort and direction the player chose are restored the next time a
  /// sell screen is built.
  /// </summary>
  private static FilterSortAlgorithms.MaterialFilterMode filterMode;
  private static FilterSortAlgorithms.MaterialSkillSortMode sortMode;
  private static bool sortDescending = true;

  protected override void OnUpdateFirstRun()
  {
    base.OnUpdateFirstRun();
    // The bool conversion of a UnityEngine.Object is false when it is null or destroyed. A
    // reference set in the inspector is kept, and lookup by child name is only the fallback.
    if (!(bool) ((UnityEngine.Object) this._PartsMaterialIconList))
      this._PartsMaterialIconList = this.GetParts<parts_material_icon_list>("parts_material_icon_list");
    if (!(bool) ((UnityEngine.Object) this._PartsSelectIconMaterial))
      this._PartsSelectIconMaterial = this.GetParts<parts_select_icon>("parts_select_icon_material");
    if (!(bool) ((UnityEngine.Object) this._PartsNewMaterialSellLeft))
      this._PartsNewMaterialSellLeft = this.GetParts<parts_material_sell_left>("parts_material_sell_left");
    if (!(bool) ((UnityEngine.Object) this._PartsMaterialSmallDescription))
      this._PartsMaterialSmallDescription = this.GetParts<parts_material_small_description>("parts_material_small_description");
    // The screen starts with nothing selected: the description popup, left panel and selection
    // highlight are hidden and the selected object is cleared.
    this._PartsMaterialSmallDescription.SetActiveTransition(false, false);
    this._PartsNewMaterialSellLeft.gameObject.SetActive(false);
    this._ObjMaterialIconSelected = null;
    this._PartsSelectIconMaterial.SetActiveTransition(false, false);
    // Registered through a static call on the generic icon type, not on one icon instance, so
    // clicks from the list's material icons reach OnClickMaterial.
    parts_icon<parts_material_icon>.SetOnClick(new Action<parts_material_icon>(this.OnClickMaterial));
    // When the list reports an update, the held MaterialIconData may no longer match what is
    // shown, so the selection is dropped. The highlight is disposed, the left panel is hidden, the
    // exec button is dimmed and both count buttons are removed.
    this._PartsMaterialIconList.SetOnUpdateList((Action) (() =>
    {
      this._PartsSelectIconMaterial.Dispose();
      this._ObjMaterialIconSelected = null;
      this._PartsNewMaterialSellLeft.SetActiveTransition(false, false);
      SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("売却");
      SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
      SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();
    }));
    this._PartsMaterialIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_Sell_Material;
    this._PartsMaterialIconList._PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_EquipPowerUpSell_Material;
    // The saved static values are pushed into the filter control before ResetFilterSort and
    // UpdateList run.
    this._PartsMaterialIconList._PartsFilterSort.filter1Value = (int) parts_body_material_sell.filterMode;
    this._PartsMaterialIconList._PartsFilterSort.sortValue = (int) parts_body_material_sell.sortMode;
    this._PartsMaterialIconList._PartsFilterSort.sortDescending = parts_body_material_sell.sortDescending;
    this._PartsMaterialIconList.SetOnChangeFilterSort((Action) (() =>
    {
      // On a filter or sort change, the control's new values are first saved back to the statics,
      // then the selection is cleared the same way as on a list update.
      parts_body_material_sell.filterMode = (FilterSortAlgorithms.MaterialFilterMode) this._PartsMaterialIconList._PartsFilterSort.filter1Value;
      parts_body_material_sell.sortMode = (FilterSortAlgorithms.MaterialSkillSortMode) this._PartsMaterialIconList._PartsFilterSort.sortValue;
      parts_body_material_sell.sortDescending = this._PartsMaterialIconList._PartsFilterSort.sortDescending;
      this._PartsSelectIconMaterial.Dispose();
      this._ObjMaterialIconSelected = null;
      this._PartsNewMaterialSellLeft.SetActiveTransition(false, false);
      SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("売却");
      SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
      SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();
    }));
    this._PartsMaterialIconList.ResetFilterSort();
    this._PartsMaterialIconList.SetListMode(parts_material_icon_list.ListMode.material_sell);
    this._PartsMaterialIconList.SetActiveTransition(true, false);
    this._PartsMaterialIconList.UpdateList();
    SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();
    SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
    SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("売却");
    // When the town UI closes everything, the exec button is hidden as well.
    SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll((Action) (() => SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton()));
  }

  /// <summary>
  /// Shared end step for every count change: redraw the icon from its data, then recompute the left
  /// panel price.
  /// </summary>
  private void OnClickPlusMinus(MaterialIconData aMaterialIconData)
  {
    aMaterialIconData.Update();
    this.UpdateLeftPanel(aMaterialIconData);
  }

  private void UpdateLeftPanel(MaterialIconData aMaterialIconData)
  {
    this._PartsNewMaterialSellLeft.SetSell(aMaterialIconData._TUserMaterial.Material, aMaterialIconData.selectCnt);
  }

  private void OnClickPlus(MaterialIconData aMaterialIconData)
  {
    // Clamps to the owned amount, and the sound plays only when the count really rose. With num 5:
    // a count of 4 becomes 5 with sound, while 5 becomes 6, is set back to 5, and plays nothing.
    ++aMaterialIconData.selectCnt;
    if (aMaterialIconData.selectCnt > aMaterialIconData._TUserMaterial.num)
      aMaterialIconData.selectCnt = aMaterialIconData._TUserMaterial.num;
    else
      SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0.0f, false, -1, 0.05f);
    this.OnClickPlusMinus(aMaterialIconData);
  }

  private void OnClickMinus(MaterialIconData aMaterialIconData)
  {
    // Lower bound is 1. A count of 1 drops to 0, is reset to 1, and plays no sound.
    --aMaterialIconData.selectCnt;
    if (aMaterialIconData.selectCnt < 1)
      aMaterialIconData.selectCnt = 1;
    else
      SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0.0f, false, -1, 0.05f);
    this.OnClickPlusMinus(aMaterialIconData);
  }

  /// <summary>
  /// Both lambdas capture the MaterialIconData passed in, so the buttons always act on the item
  /// that was selected when they were bound. A new selection must call this again to rebind them.
  /// </summary>
  private void ShowPlusMinusButton(MaterialIconData aMaterialIconData)
  {
    // The second callback adds a step of cnt at once. Example: num 10, count 8, cnt 5 gives 13,
    // which is clamped to 10 with no sound.
    SingletonMonoBehaviour<TownUIManager>.instance.SetPlusButton((Action) (() => this.OnClickPlus(aMaterialIconData)), (Action<int>) (cnt =>
    {
      aMaterialIconData.selectCnt += cnt;
      if (aMaterialIconData.selectCnt > aMaterialIconData._TUserMaterial.num)
        aMaterialIconData.selectCnt = aMaterialIconData._TUserMaterial.num;
      else
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0.0f, false, -1, 0.05f);
      this.OnClickPlusMinus(aMaterialIconData);
    }));
    SingletonMonoBehaviour<TownUIManager>.instance.SetMinusButton((Action) (() => this.OnClickMinus(aMaterialIconData)), (Action<int>) (cnt =>
    {
      // Same clamp downward. Example: count 3, cnt 10 gives -7, which is reset to 1.
      aMaterialIconData.selectCnt -= cnt;
      if (aMaterialIconData.selectCnt < 1)
        aMaterialIconData.selectCnt = 1;
      else
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0.0f, false, -1, 0.05f);
      this.OnClickPlusMinus(aMaterialIconData);
    }));
  }

  private void HidePlusMinusButton()
  {
    SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();
    SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
  }

  public void OnClickMaterial(parts_material_icon aPartsMaterialIcon)
  {
    // The description popup toggles on every click, even when the checks below reject the click as
    // a selection.
    aPartsMaterialIcon.TogglePopUp(this._PartsMaterialSmallDescription);
    // Icons that are not scroll elements, or are drawn at exactly half alpha, cannot be selected.
    if (!aPartsMaterialIcon._IsScrollElement || aPartsMaterialIcon._Alpha == 0.5f)
      return;
    if (this._ObjMaterialIconSelected == null)
    {
      // _Obj is stored as a plain object and cast to MaterialIconData, so every selectable icon
      // must carry that type.
      this._ObjMaterialIconSelected = aPartsMaterialIcon._Obj;
      MaterialIconData materialIconData = (MaterialIconData) this._ObjMaterialIconSelected;
      materialIconData.selectCnt = 1;
      materialIconData.Update();
      this.UpdateLeftPanel(materialIconData);
      this._PartsSelectIconMaterial.SetSelect(materialIconData._PartsMaterialIcon);
      this._PartsNewMaterialSellLeft.SetActiveTransition(true, false);
      this.ShowPlusMinusButton(materialIconData);
      // The exec button is bound only on the first selection. Later switches keep that binding,
      // because SetSellRunButton reads the current selection when it runs.
      SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("売却", new Action(this.SetSellRunButton));
    }
    else
    {
      // Clicking the already selected icon changes nothing beyond the popup toggle above.
      if (this._ObjMaterialIconSelected == aPartsMaterialIcon._Obj)
        return;
      MaterialIconData previousIconData = (MaterialIconData) this._ObjMaterialIconSelected;
      // The previous item's count is set to -1 and its icon is redrawn from that value before the
      // new item takes over with a count of 1.
      previousIconData.selectCnt = -1;
      previousIconData.Update();
      this._ObjMaterialIconSelected = aPartsMaterialIcon._Obj;
      MaterialIconData selectedIconData = (MaterialIconData) this._ObjMaterialIconSelected;
      selectedIconData.selectCnt = 1;
      selectedIconData.Update();
      this.UpdateLeftPanel(selectedIconData);
      this._PartsSelectIconMaterial.SetSelect(selectedIconData._PartsMaterialIcon);
      this.ShowPlusMinusButton(selectedIconData);
      this._PartsNewMaterialSellLeft.SetActiveTransition(true, false);
    }
  }

  private void SetSellRunButton()
  {
    // Reads the selection at click time, so the item and count sent are whatever is chosen when
    // the exec button is pressed.
    MaterialIconData materialIconData = (MaterialIconData) this._ObjMaterialIconSelected;
    DialogManager.OpenMaterialSellConfirm(materialIconData._TUserMaterial, materialIconData.selectCnt, (Action) (() =>
    {
      SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
      ApiMaterialSell apiMaterialSell = new ApiMaterialSell();
      // The request maps material id to count and holds exactly one entry, the selected material.
      Dictionary<int, int> aiMaterialSell = new Dictionary<int, int>();
      aiMaterialSell.Add(materialIconData._TUserMaterial.Material.id, materialIconData.selectCnt);
      apiMaterialSell.SendRequest(aiMaterialSell, (Action) (() =>
      {
        // On success the list is rebuilt and the dialog closed. The failure callback does nothing,
        // so the selection and dialog stay as they were.
        this._PartsMaterialIconList.UpdateList();
        DialogManager.Close();
      }), (Action) (() => {}));
    }));
  }
}
