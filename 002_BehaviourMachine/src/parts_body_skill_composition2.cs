/*
 * Runs the two-step soul composition screen. The user first picks a base, either a skill on an
 * equipment plate or an unequipped skill from the icon list, and confirms it; then the user picks
 * one material and a count. A confirm dialog follows, and a successful server request plays an
 * effect and opens a result dialog. The current choices live in public static fields, and every
 * step reads and resets them. Tab buttons and the first update only set skillSetState, and
 * UpdateRun does the queued work on a later frame. A non-null assignment to
 * SELECT_T_USER_EQUIP_SLOT queues a redraw of the left plate, which UpdateRun also handles.
 */
using UnityEngine;
using System.Collections.Generic;

//ソウル合成
public class parts_body_skill_composition2 : UIParts2
{
    /// <summary>
    /// Filter and sort choices for the equipment plate list. They are static, so they outlive this
    /// component. InitEquipSelectScrollView pushes them into the plate list's filter control when
    /// it initialises and copies them back on each change.
    /// </summary>
    static FilterSortAlgorithms.EquipFilterMode filterMode;
    static FilterSortAlgorithms.EquipSortMode sortMode;
    /// <summary>
    /// True only until the user first changes the sort order. After that it keeps the last
    /// direction chosen.
    /// </summary>
    static bool sortDescending = true;

    /// <summary>
    /// This highlight is shared by the plate list, the icon list and each TUserEquipSelect. Every
    /// step change disposes it, and a tap reselects it with SetSelect.
    /// </summary>
    parts_select_icon partsSelectIcon;
    parts_filter_sort partsFilterSort;

    /// <summary>
    /// These child parts stay null until SkillCompositionInit fetches them by name. Every handler
    /// below assumes that init has already run.
    /// </summary>
    parts_SkillPlate_Horizon_list partsSkillPlateHorizonList;
    /// <summary>
    /// The left plate shows the chosen base (SetBeforSkillIcon or SetBaseSkillIcon) and the
    /// material result (SetAfterSkillIcon). It also supplies NeedGold, which the confirm dialog,
    /// its gold check and the gold prediction all read.
    /// </summary>
    parts_SkillCompositionPlate_Horizon_left partsSkillCompositionPlateHorizonLeft;

    parts_skill_icon_list partsSkillIconList;
    parts_skill_small_description partsSkillSmallDescription;
    parts_equip_small_description partsEquipSmallDescription;
    parts_SkillPlate_Horizon_Filter partsSkillPlateHorizonFilter;

    /// <summary>
    /// The setter below raises this flag, and UpdateRun clears it after redrawing the left plate
    /// from the slot. The redraw therefore happens once per assignment, on the next update.
    /// </summary>
    static bool chengeSelectEquipSlotFlag = false;
    /// <summary>
    /// Assigning null, as init and both tab switches do, clears the slot without queuing a redraw.
    /// Only a non-null value raises the flag.
    /// </summary>
    private static TUserEquipSlot SELECT_EQUIP_SLOT = null;
    public static TUserEquipSlot SELECT_T_USER_EQUIP_SLOT
    {
        get { return SELECT_EQUIP_SLOT; }
        set
        {
            SELECT_EQUIP_SLOT = value;

            if (value != null)
            {
                chengeSelectEquipSlotFlag = true;
            }
        }
    }

    /// <summary>
    /// Holds the material currently chosen, together with its selectCnt. Null means no material
    /// yet. OnClickSkillMaterial uses that to tell a first pick from a change, and
    /// OnChangeFilterSort, the back button and AfterFx reset it to null.
    /// </summary>
    public static SkillIconData SELECT_SKILL_ICON_DATA = null;
    /// <summary>
    /// Base chosen from the icon list. The confirm dialog and SendApi fall back to it only when
    /// SELECT_T_USER_EQUIP_SLOT is null.
    /// </summary>
    public static TUserSkill SELECT_BASE_T_USER_SKILL = null;
    /// <summary>
    /// TUserSkill of the tapped material. The same-skill level check in the unequipped confirm path
    /// compares it with the base.
    /// </summary>
    public static TUserSkill SELECT_MATERIAL_T_USER_SKILL = null;
    /// <summary>
    /// Only reset to zero here. The count shown and sent comes from
    /// SELECT_SKILL_ICON_DATA.selectCnt instead.
    /// </summary>
    public static int SELECT_MATERIAL_T_USER_SKILL_NUM = 0;

    /// <summary>
    /// True on the equipment plate tab and false on the unequipped list tab. It decides which list
    /// is hidden and restored around material selection, and which base AfterFx redraws. It also
    /// limits the same-skill level check to unequipped bases.
    /// </summary>
    public static bool SKILL_COMPOSITION_EQUIP_FLAG = true;
    
    // Raised while the composition screen is up (SkillCompositionInit), cleared when the menu closes: the skill set's
    // plates leave an empty slot tappable only while it is down.
    public static bool SKILL_COMPOSITION_FLAG = false;

    /// <summary>
    /// SendApi fills both fields just before the request, and the result dialog receives them.
    /// _UseGoldPredict is the gold left after paying, not the cost: 5000 gold with a NeedGold of
    /// 1200 gives 3800.
    /// </summary>
    public int _UseSkillPredict = 0;    // 合成ソウル数
    public int _UseGoldPredict = 0;     // 消費ゴールド

    #region Tutorial
    /// <summary>
    /// Colliders and buttons disabled for the tutorial are collected here. When a tutorial user
    /// leaves the screen, OnDisableRun re-enables every entry.
    /// </summary>
    List<BoxCollider> tutorialColliderBuff = new List<BoxCollider>();
    List<UIButton> tutorialUIButtonBuff = new List<UIButton>();
    /// <summary>
    /// Set only when the skillAttach tutorial scene is loaded during init. The tutorial callbacks
    /// in OnClickBaseExecButton register handles on it.
    /// </summary>
    TutorialSceneManager tutorialSceneManager = null;
    #endregion

    /// <summary>
    /// One-shot request for UpdateRun. Callers only set it, and the matching handler runs during
    /// the next update.
    /// </summary>
    SkillCompositionState skillSetState;

    /// <summary>
    /// Only queues init, so SkillCompositionInit runs inside the first UpdateRun rather than here.
    /// </summary>
    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();
        skillSetState = SkillCompositionState.init;
    }

    /// <summary>
    /// Each case sets the state back to none before it calls its handler, so one request runs
    /// exactly once. The sort, filter, skillMaterialSelect, composition_effect and dialog cases
    /// only clear the state.
    /// </summary>
    protected override void UpdateRun()
    {
        base.UpdateRun();

        switch (skillSetState)
        {
            case SkillCompositionState.none:
            {
                break;
            }
            case SkillCompositionState.init:
            {
                skillSetState = SkillCompositionState.none;
                SkillCompositionInit();
                break;
            }
            case SkillCompositionState.sort:
            {
                skillSetState = SkillCompositionState.none;
                break;
            }
            case SkillCompositionState.filter:
            {
                skillSetState = SkillCompositionState.none;
                break;
            }
            case SkillCompositionState.equipSkillSelect:
            {
                skillSetState = SkillCompositionState.none;
                EquipSkillSelect();
                break;
            }
            case SkillCompositionState.noEquipSkillSelect:
            {
                skillSetState = SkillCompositionState.none;
                NoEquipSkillSelect();
                break;
            }
            case SkillCompositionState.skillMaterialSelect:
            {
                skillSetState = SkillCompositionState.none;
                break;
            }
            case SkillCompositionState.composition_effect:
            {
                skillSetState = SkillCompositionState.none;
                break;
            }
            case SkillCompositionState.dialog:
            {
                skillSetState = SkillCompositionState.none;
				break;
            }
			default:
			{
				break;
			}
        }

        // Handled after the state switch. It needs partsSkillCompositionPlateHorizonLeft, which
        // exists once SkillCompositionInit has fetched it. The second argument passed is false.
        if (chengeSelectEquipSlotFlag)
        {
            chengeSelectEquipSlotFlag = false;
            partsSkillCompositionPlateHorizonLeft.SetBeforSkillIcon(SELECT_T_USER_EQUIP_SLOT, false);
        }
    }

    /// <summary>
    /// Undoes what the screen changed on shared objects. It re-enables the back button, clears the
    /// icon list's memo and drops the shared equip list. For tutorial users it also re-enables
    /// every buffered collider and button, both scroll colliders and the plus/minus colliders.
    /// </summary>
    protected override void OnDisableRun()
    {
        base.OnDisableRun();
        // SendApi sets the Android back state to none while the request runs. It is set back to
        // all here as well as in the failure callback.
        SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState(AndroidBackButtonState.all);
        if (partsSkillIconList != null)
        {
            partsSkillIconList.ResetMemoTUserSkill();
        }
        
        // The list is static on the plate list class. Clearing it here means the next init builds
        // it again from the current user data.
        if (parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST != null)
        {
            parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST = null;
        }

        if (UserDataManagerBase.t_user.isTutorialUser)
        {
            foreach (var collider in tutorialColliderBuff)
            {
                collider.enabled = true;
            }

            foreach (var button in tutorialUIButtonBuff)
            {
                button.isEnabled = true;
            }

            partsSkillIconList._NewScrollController.SetScrollCollider(true);
            partsSkillPlateHorizonList.newScrollController.SetScrollCollider(true);
            SingletonMonoBehaviour<TownUIManager>.instance.SetPlusMinusButtonCollider(true);
        }
    }

    /// <summary>
    /// Clears every static selection, raises both composition flags and fetches any child part that
    /// is still null. It then builds the equipment plate list and opens on the equipment tab with
    /// the icon list hidden. For the skillAttach tutorial step it also loads the tutorial scene and
    /// restricts which buttons can be tapped.
    /// </summary>
    private void SkillCompositionInit()
    {
        SELECT_SKILL_ICON_DATA = null;
        // A null assignment through the property does not queue a redraw. The flag is also cleared
        // two lines below.
        SELECT_T_USER_EQUIP_SLOT = null;
        SELECT_BASE_T_USER_SKILL = null;
        SELECT_MATERIAL_T_USER_SKILL = null;
        SELECT_MATERIAL_T_USER_SKILL_NUM = 0;
        chengeSelectEquipSlotFlag = false;

        SKILL_COMPOSITION_FLAG = true;
        SKILL_COMPOSITION_EQUIP_FLAG = true;

        // The exec button starts in its half-alpha state. OnClickSkillBase later binds it to
        // OnClickBaseExecButton. The close callback lowers SKILL_COMPOSITION_FLAG and hides the
        // button when the whole menu closes.
        SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
        SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(() => { SKILL_COMPOSITION_FLAG = false; SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton(); } );

        // On a reopen the part already exists, and its object is hidden. On the first open this is
        // skipped, because the part is only fetched below.
        if (partsSkillCompositionPlateHorizonLeft != null)
        {
            partsSkillCompositionPlateHorizonLeft.SetObject(false);
        }

        if (partsSelectIcon == null)
        {
            partsSelectIcon = GetParts<parts_select_icon>("parts_select_icon_base");
        }

        if (partsFilterSort == null)
        {
            partsFilterSort = GetParts<parts_filter_sort>("parts_filter_sort_skill");
        }

        if (partsSkillPlateHorizonList == null)
        {
            partsSkillPlateHorizonList = GetParts<parts_SkillPlate_Horizon_list>("parts_SkillPlate_Horizon_list");
        }

        if (partsSkillCompositionPlateHorizonLeft == null)
        {
            partsSkillCompositionPlateHorizonLeft = GetParts<parts_SkillCompositionPlate_Horizon_left>("parts_SkillCompositionPlate_Horizon_left");
        }

        if (partsSkillIconList == null)
        {
            partsSkillIconList = GetParts<parts_skill_icon_list>("parts_skill_icon_list");
        }

        if (partsSkillSmallDescription == null)
        {
            partsSkillSmallDescription = GetParts<parts_skill_small_description>("parts_skill_small_description");
        }

        if (partsEquipSmallDescription == null)
        {
            partsEquipSmallDescription = GetParts<parts_equip_small_description>("parts_equip_small_description");
        }

        if (partsSkillPlateHorizonFilter == null)
        {
            partsSkillPlateHorizonFilter = GetParts<parts_SkillPlate_Horizon_Filter>("parts_SkillPlate_Horizon_Filter_skill");
        }

        // Must come after the GetParts calls, because it passes partsSelectIcon and both
        // description parts into each TUserEquipSelect and clears partsSkillIconList.
        InitEquipSelectScrollView();

        // The icon list is put into base mode and its filter is reset, but it stays hidden. The
        // plate list is the visible base source on the equipment tab.
        partsSkillIconList._UiMode = parts_skill_icon_list.UiMode.skill_composition_select_base;
        partsSkillIconList.ResetFilterSort();
        partsSelectIcon.Dispose();
        partsSkillIconList.SetActiveTransition(false);
        partsSkillPlateHorizonList.SetActiveTransition(true);
        partsSkillSmallDescription.SetActiveTransition(false);
        partsEquipSmallDescription.SetActiveTransition(false);

        // The tab filter is placed at local x 4.5. OnClickBaseExecButton later moves it to x 1000,
        // and the back button returns it to 4.5.
        partsFilterSort.gameObject.transform.parent = partsSkillPlateHorizonList.transform;
        partsSkillPlateHorizonFilter.gameObject.transform.localScale = Vector3.one;
        partsSkillPlateHorizonFilter.gameObject.transform.localPosition = new Vector3(4.5f, 220, 0);
        // The tab buttons only queue equipSkillSelect or noEquipSkillSelect. The real switch
        // happens in the next UpdateRun.
        partsSkillPlateHorizonFilter.SetButtonDelegate(SetEquipSkillListButton, SetNoEquipSkillListButton);
        partsSkillPlateHorizonFilter.SetEquipTab();

        // Every icon list refresh clears the highlight. During base selection a filter or sort
        // change calls OnChangeFilterSort(true), which also hides the left plate.
        partsSkillIconList.SetOnUpdateList(() =>
            {
                this.partsSelectIcon.Dispose();
            });
        partsSkillIconList.SetOnChangeFilterSort(() => OnChangeFilterSort(true));

        // For the skillAttach tutorial, the tutorial scene is loaded and handed the exec button.
        // All colliders under the tab filter, under partsFilterSort and under the icon list's own
        // filter are disabled and buffered, so the list contents cannot be changed.
        if (TutorialManager.CheckTownTutorial(TutorialStep.skillAttach))
        {
            tutorialSceneManager = SceneManager.LoadAddTutorialScene("tutorial_skill_composition", () => { SingletonMonoBehaviour<TutorialTownUIManager>.instance.UITutorialEndScenario(null); });

            if (tutorialSceneManager)
            {
                tutorialSceneManager.AddInstanceDistionary("ExecButton", SingletonMonoBehaviour<TownUIManager>.instance._UIButtonExec);

                BoxCollider[] colliderPlateFilter = partsSkillPlateHorizonFilter.gameObject.GetComponentsInChildren<BoxCollider>();

                foreach (var collider in colliderPlateFilter)
                {
                    collider.enabled = false;
                    tutorialColliderBuff.Add(collider);
                }

                BoxCollider[] colliderIconFilter = partsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>();

                foreach (var collider in colliderIconFilter)
                {
                    collider.enabled = false;
                    tutorialColliderBuff.Add(collider);
                }

                BoxCollider[] colliderKaisou = partsSkillIconList._PartsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>();

                foreach (var collider in colliderKaisou)
                {
                    collider.enabled = false;
                    tutorialColliderBuff.Add(collider);
                }

                // Waits until the plate list has at least one active plate. On the first plate
                // only, the equip icon is disabled, and only the first skill icon whose
                // _MSkillEffect.id is 2100084 stays enabled and is registered with the tutorial.
                // Every other icon on that plate loses its long click and its button. On later
                // plates, the equip icon and every skill icon are disabled.
                CoroutineExtensions.WaitThenCallbackRoutine(this, () => partsSkillPlateHorizonList.newScrollController._ActiveList.Count > 0, () =>
                    {
                        bool equip2100084SkillFlag = false;

                        for (int i = 0; i < partsSkillPlateHorizonList.newScrollController._ActiveList.Count; i++)
                        {
                            if (i == 0)
                            {
                                parts_skill_weapon_plate partsPlate = (parts_skill_weapon_plate)partsSkillPlateHorizonList.newScrollController._ActiveList[i];

                                partsPlate.equipIcon._UIButtonDic["btn_coll"].isEnabled = false;

                                foreach (parts_skill_icon skillIcon in partsPlate.skillIcons)
                                {
                                    if (!equip2100084SkillFlag && skillIcon._MSkillEffect.id == 2100084)
                                    {
                                        equip2100084SkillFlag = true;
                                        SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("WaitEquipComposition", () => { });
                                        tutorialSceneManager.AddInstanceDistionary("SelectTUserSkill", skillIcon);
                                        tutorialSceneManager.AddInstanceDistionary("SelectSkillButton", skillIcon._UIButtonDic["btn_coll"]);
                                    }
                                    else
                                    {
                                        skillIcon.SetOnLongClick(() => { });
                                        skillIcon._UIButtonDic["btn_coll"].isEnabled = false;
                                    }
                                }
                            }
                            else
                            {
                                parts_skill_weapon_plate partsPlate = (parts_skill_weapon_plate)partsSkillPlateHorizonList.newScrollController._ActiveList[i];

                                partsPlate.equipIcon._UIButtonDic["btn_coll"].isEnabled = false;

                                foreach (var skillIcon in partsPlate.skillIcons)
                                {
                                    skillIcon._UIButtonDic["btn_coll"].isEnabled = false;
                                }
                            }
                        }

                        // Turns off plate list scrolling. When the tutorial runs
                        // AllSkillButtonOff, every plate button is disabled and buffered, so
                        // OnDisableRun can restore it.
                        partsSkillPlateHorizonList.newScrollController.SetScrollCollider(false);
                        tutorialSceneManager.AddActionDistionary("AllSkillButtonOff", () =>
                            {
                                foreach (parts_skill_weapon_plate partsPlate in partsSkillPlateHorizonList.newScrollController._ActiveList)
                                {
                                    partsPlate.equipIcon._UIButtonDic["btn_coll"].isEnabled = false;
                                    tutorialUIButtonBuff.Add(partsPlate.equipIcon._UIButtonDic["btn_coll"]);

                                    foreach (var skillIcon in partsPlate.skillIcons)
                                    {
                                        skillIcon._UIButtonDic["btn_coll"].isEnabled = false;
                                        tutorialUIButtonBuff.Add(skillIcon._UIButtonDic["btn_coll"]);
                                    }
                                }
                            });
                    });
            }
        }
    }

    /// <summary>
    /// Runs when the icon list's filter or sort changes. It clears the material, the plus/minus
    /// buttons and the highlight, resets plate selection flags and sets the exec button back to
    /// half alpha, but it keeps the base. A baseSelect of true, used during base selection, hides
    /// the left plate; false, used in the material step, shows it.
    /// </summary>
    public void OnChangeFilterSort(bool baseSelect)
    {
        partsSelectIcon.Dispose();
        SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
        SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
        SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();
        SELECT_MATERIAL_T_USER_SKILL = null;
        SELECT_SKILL_ICON_DATA = null;
        partsSkillPlateHorizonList.ResetEquipSelectFlag();
        partsSelectIcon.Dispose();

        if (baseSelect)
        {
            partsSkillCompositionPlateHorizonLeft.SetObject(false);
        }
        else
        {
            partsSkillCompositionPlateHorizonLeft.SetObject(true);
        }
    }

    //装備しているソウルの表示に使うリストの初期化
    private void InitEquipSelectScrollView()
    {
        // Wraps each entry of the user's t_user_equip in a TUserEquipSelect. Each wrapper is wired
        // to the shared highlight, both description parts and OnClickBaseExecButton, and the
        // finished list goes to the plate list. The static list is replaced on every call.
        partsSelectIcon.Dispose();
        partsSkillIconList.Clear();

        parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST = new List<TUserEquipSelect>();

        foreach (var userEquip in UserDataManager.instance._UserDataCur.t_user_equip)
        {
            TUserEquipSelect tUserEquipSelect = new TUserEquipSelect(userEquip, partsSelectIcon, OnClickBaseExecButton,
                partsSkillSmallDescription, partsEquipSmallDescription);

            parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST.Add(tUserEquipSelect);
        }

        // Binds the static filter and sort fields to the plate list's control in both directions.
        // Init writes them in, and every change reads them back. For example, a sortMode stored as
        // 2 reappears as sortValue 2 on the next opening.
        partsSkillPlateHorizonList.SetOnInitFilterSort(() =>
            {
                partsSkillPlateHorizonList.partsFilterSort.filter1Value = (int)filterMode;
                partsSkillPlateHorizonList.partsFilterSort.sortValue = (int)sortMode;
                partsSkillPlateHorizonList.partsFilterSort.sortDescending = sortDescending;
            });

        partsSkillPlateHorizonList.SetOnFilterSortValueChanged(() =>
            {
                filterMode = (FilterSortAlgorithms.EquipFilterMode)partsSkillPlateHorizonList.partsFilterSort.filter1Value;
                sortMode = (FilterSortAlgorithms.EquipSortMode)partsSkillPlateHorizonList.partsFilterSort.sortValue;
                sortDescending = partsSkillPlateHorizonList.partsFilterSort.sortDescending;
            });

        partsSkillPlateHorizonList.SetEquipSkillPlate(parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST, partsFilterSort, partsSelectIcon);
    }

    /// <summary>
    /// The tab handlers only queue a state. UpdateRun then calls EquipSkillSelect or
    /// NoEquipSkillSelect.
    /// </summary>
    public void SetEquipSkillListButton()
    {
        skillSetState = SkillCompositionState.equipSkillSelect;
    }

    public void SetNoEquipSkillListButton()
    {
        skillSetState = SkillCompositionState.noEquipSkillSelect;
    }

    /// <summary>
    /// Switches the base source to the unequipped list. It clears slot and base, hides the left
    /// plate, shows the icon list in base mode without equipped skills and sends icon taps to
    /// OnClickSkillBase. Setting the flag to false makes the later steps use the icon list and
    /// SELECT_BASE_T_USER_SKILL.
    /// </summary>
    private void NoEquipSkillSelect()
    {
        partsSkillPlateHorizonList.ResetEquipSelectFlag();
        SKILL_COMPOSITION_EQUIP_FLAG = false;
        partsSelectIcon.Dispose();

        partsSkillCompositionPlateHorizonLeft.SetObject(false);
        SELECT_T_USER_EQUIP_SLOT = null;
        SELECT_BASE_T_USER_SKILL = null;

        partsSkillIconList.SetShowEquippedSkill(false);
        partsSkillIconList.SetUiMode(parts_skill_icon_list.UiMode.skill_composition_select_base);
        partsSkillIconList.SetAlphaMode(parts_skill_icon_list.AlphaMode.none);
        partsSkillIconList.SetActiveTransition(true);
        partsSkillPlateHorizonList.SetActiveTransition(false);
        // The filter is reset before UpdateList, so the rebuilt list starts unfiltered.
        partsSkillIconList.ResetFilterSort();
        partsSkillIconList.UpdateList();
        parts_skill_icon.SetOnClick(OnClickSkillBase);
        partsSkillSmallDescription.SetActiveTransition(false);
        partsEquipSmallDescription.SetActiveTransition(false);
        SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
    }

    /// <summary>
    /// Counterpart of NoEquipSkillSelect for the equipment tab. It clears slot and base, hides the
    /// icon list and shows the plates again, without rebuilding either list.
    /// </summary>
    private void EquipSkillSelect()
    {
        partsSkillPlateHorizonList.ResetEquipSelectFlag();
        SKILL_COMPOSITION_EQUIP_FLAG = true;
        partsSelectIcon.Dispose();

        partsSkillCompositionPlateHorizonLeft.SetObject(false);
        SELECT_T_USER_EQUIP_SLOT = null;
        SELECT_BASE_T_USER_SKILL = null;
        parts_skill_icon.SetOnClick(OnClickSkillBase);
        partsSkillIconList.SetActiveTransition(false);
        partsSkillPlateHorizonList.SetActiveTransition(true);
        partsSkillSmallDescription.SetActiveTransition(false);
        partsEquipSmallDescription.SetActiveTransition(false);
        SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
    }

    /// <summary>
    /// The skillMaterialSelect state does nothing in UpdateRun except reset itself to none.
    /// </summary>
    public void SetStateSkillSelect()
    {
        skillSetState = SkillCompositionState.skillMaterialSelect;
    }

    /// <summary>
    /// Handles a tap while a base is being chosen. It toggles the description popup, highlights the
    /// icon, stores its TUserSkill as the base and shows it on the left plate. It then binds the
    /// exec button to OnClickBaseExecButton. A later tap on another icon just replaces the base.
    /// </summary>
    public void OnClickSkillBase(parts_skill_icon aPartsSkillIcon)
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0f, false, -1, 0.05f);
        aPartsSkillIcon.TogglePopUp(partsSkillSmallDescription);

        partsSelectIcon.SetSelect(aPartsSkillIcon);
        SELECT_BASE_T_USER_SKILL = aPartsSkillIcon._TUserSkill;
        partsSkillCompositionPlateHorizonLeft.SetBaseSkillIcon(SELECT_BASE_T_USER_SKILL);
        SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("決定", OnClickBaseExecButton);
    }

    /// <summary>
    /// Handles a tap on a material. An icon that is not a scroll element only toggles its popup.
    /// The first pick sets selectCnt to 1 and binds the exec button to OnClickMaterialExecButton.
    /// Tapping the same data again changes nothing. Tapping different data first sets the old
    /// data's selectCnt to -1 and then the new data's to 1, updating both.
    /// </summary>
    public void OnClickSkillMaterial(parts_skill_icon aPartsSkillIcon)
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0f, false, -1, 0.05f);
        aPartsSkillIcon.TogglePopUp(partsSkillSmallDescription);

        if (!aPartsSkillIcon._IsScrollElement)
        {
            return;
        }

        SkillIconData skillMaterialIconData = (SkillIconData)aPartsSkillIcon._Obj;

        partsSelectIcon.SetSelect(aPartsSkillIcon);
        // The plus/minus buttons are rebound to this icon's data on every tap, including a repeat
        // tap on the same icon, which returns below.
        ShowPlusMinusButton(skillMaterialIconData);

        SELECT_MATERIAL_T_USER_SKILL = aPartsSkillIcon._TUserSkill;

        if (SELECT_SKILL_ICON_DATA == null)
        {
            skillMaterialIconData.selectCnt = 1;
            skillMaterialIconData.Update();

            SELECT_SKILL_ICON_DATA = skillMaterialIconData;

            partsSkillCompositionPlateHorizonLeft.SetAfterSkillIcon(SELECT_SKILL_ICON_DATA);
            SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("決定", OnClickMaterialExecButton);
        }
        else
        {
            if (SELECT_SKILL_ICON_DATA == skillMaterialIconData)
            {
                return;
            }
            else
            {
                SELECT_SKILL_ICON_DATA.selectCnt = -1;
                SELECT_SKILL_ICON_DATA.Update();

                SELECT_SKILL_ICON_DATA = skillMaterialIconData;
                SELECT_SKILL_ICON_DATA.selectCnt = 1;
                SELECT_SKILL_ICON_DATA.Update();

                partsSkillCompositionPlateHorizonLeft.SetAfterSkillIcon(SELECT_SKILL_ICON_DATA);
            }
        }
    }

    /// <summary>
    /// Binds the footer plus and minus buttons to one material. Each button gets a single-step
    /// handler and a callback that receives a count cnt. All four keep selectCnt between 1 and the
    /// owned count _TUserSkillOriginal.num, and a sound plays only when no clamping occurred. For
    /// example, with 3 owned and selectCnt 2, plus with cnt 5 gives 7, which clamps to 3 silently;
    /// minus with cnt 5 gives -3, which clamps to 1.
    /// </summary>
    private void ShowPlusMinusButton(SkillIconData aSkillMaterialIconData)
    {
        SingletonMonoBehaviour<TownUIManager>.instance.SetPlusButton((
            () => OnClickPlus(aSkillMaterialIconData)),
            (cnt) =>
            {
                aSkillMaterialIconData.selectCnt += cnt;

                if (aSkillMaterialIconData.selectCnt > aSkillMaterialIconData._TUserSkillOriginal.num)
                {
                    aSkillMaterialIconData.selectCnt = aSkillMaterialIconData._TUserSkillOriginal.num;
                }
                else
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0f, false, -1, 0.05f);
                }

                OnClickPlusMinus(aSkillMaterialIconData);
            });

        SingletonMonoBehaviour<TownUIManager>.instance.SetMinusButton(() => OnClickMinus(aSkillMaterialIconData),
            (cnt) =>
            {
                aSkillMaterialIconData.selectCnt -= cnt;

                if (aSkillMaterialIconData.selectCnt < 1)
                {
                    aSkillMaterialIconData.selectCnt = 1;
                }
                else
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0f, false, -1, 0.05f);
                }

                OnClickPlusMinus(aSkillMaterialIconData);
            }
        );

        // During any tutorial the plus and minus colliders are switched off, so the count stays at
        // the 1 set on the first pick. OnDisableRun turns them back on for tutorial users.
        if (TutorialManager.IsTutorial())
        {
            SingletonMonoBehaviour<TownUIManager>.instance.SetPlusMinusButtonCollider(false);
        }
    }

    /// <summary>
    /// Shared tail of every count change. It refreshes the material data after selectCnt has been
    /// changed.
    /// </summary>
    private void OnClickPlusMinus(SkillIconData aMaterialIconData)
    {
        aMaterialIconData.Update();
    }

    /// <summary>
    /// Adds one and clamps at the owned count. The left plate's result icon is redrawn in both
    /// branches, but the sound plays only if the count really rose. For example, with num 4 and
    /// selectCnt 4, the count becomes 5, goes back to 4 and makes no sound.
    /// </summary>
    private void OnClickPlus(SkillIconData aMaterialIconData)
    {
        aMaterialIconData.selectCnt++;

        if (aMaterialIconData.selectCnt > aMaterialIconData._TUserSkillOriginal.num)
        {
            aMaterialIconData.selectCnt = aMaterialIconData._TUserSkillOriginal.num;
            partsSkillCompositionPlateHorizonLeft.SetAfterSkillIcon(SELECT_SKILL_ICON_DATA);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0f, false, -1, 0.05f);
            partsSkillCompositionPlateHorizonLeft.SetAfterSkillIcon(SELECT_SKILL_ICON_DATA);
        }

        OnClickPlusMinus(aMaterialIconData);
    }

    /// <summary>
    /// The floor is 1, never 0, so a chosen material always counts at least one. For example,
    /// selectCnt 1 becomes 0 and is set back to 1 without a sound.
    /// </summary>
    private void OnClickMinus(SkillIconData aMaterialIconData)
    {
        aMaterialIconData.selectCnt--;

        if (aMaterialIconData.selectCnt < 1)
        {
            aMaterialIconData.selectCnt = 1;
            partsSkillCompositionPlateHorizonLeft.SetAfterSkillIcon(SELECT_SKILL_ICON_DATA);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 6, 0f, false, -1, 0.05f);
            partsSkillCompositionPlateHorizonLeft.SetAfterSkillIcon(SELECT_SKILL_ICON_DATA);
        }

        OnClickPlusMinus(aMaterialIconData);
    }

    /// <summary>
    /// Confirms the base and moves to material selection. The icon list switches to material mode,
    /// taps go to OnClickSkillMaterial, filter changes keep the left plate shown, and the list the
    /// base came from is hidden. After 0.3 s the tab filter is moved to x 1000, the icon list is
    /// rebuilt and shown, and a back button is installed that returns to base selection on the
    /// active tab.
    /// </summary>
    private void OnClickBaseExecButton()
    {
        SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
        partsSkillIconList.SetUiMode(parts_skill_icon_list.UiMode.skill_composition_select_material);
        partsSelectIcon.Dispose();
        parts_skill_icon.SetOnClick(OnClickSkillMaterial);
        partsSkillIconList.SetOnChangeFilterSort(() => OnChangeFilterSort(false));

        // The tab filter is reparented under the list that is being hidden. It is moved back under
        // this object after the delay.
        if (SKILL_COMPOSITION_EQUIP_FLAG)
        {
            partsSkillPlateHorizonFilter.gameObject.transform.parent = partsSkillPlateHorizonList.transform;
            partsSkillPlateHorizonList.SetActiveTransition(false);
        }
        else
        {
            partsSkillPlateHorizonFilter.gameObject.transform.parent = partsSkillIconList.transform;
            partsSkillIconList.SetActiveTransition(false);
        }

        // For tutorial users, every icon in the list is disabled as soon as the list has items.
        // The delayed block below then re-enables only the target icon.
        if (UserDataManagerBase.t_user.isTutorialUser)
        {
            CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () => partsSkillIconList._NewScrollController._ActiveList.Count != 0,
                () =>
                {
                    foreach (parts_skill_icon partsSkillIcon in partsSkillIconList._NewScrollController._ActiveList)
                    {
                        partsSkillIcon._UIButtonDic["btn_coll"].isEnabled = false;
                    }
                });
        }

        // Both delays run on GameCoreRoot rather than on this component. A coroutine started on
        // this component would stop if its object became inactive.
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitSec(0.3f,
            () =>
            {
                partsSkillPlateHorizonFilter.gameObject.transform.parent = gameObject.transform;
                partsSkillPlateHorizonFilter.gameObject.transform.localPosition = new Vector3(1000, 220, 0);
                partsSkillIconList.gameObject.SetActive(true);
                partsSkillIconList.ResetFilterSort();
                partsSkillIconList.UpdateList();

                // Back from material selection. It clears material, plus/minus, memo and
                // highlight, puts the icon list back in base mode, hides the left plate, returns
                // the tab filter to x 4.5 and sends taps to OnClickSkillBase. The equipment tab
                // shows the plates again. The unequipped tab hides the icon list and, 0.2 s later,
                // rebuilds and shows it. Base and slot fields are left as they were.
                SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(() =>
                        {
                            partsSkillIconList.SetOnChangeFilterSort(() => OnChangeFilterSort(false));

                            SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
                            SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
                            SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();
                            SELECT_MATERIAL_T_USER_SKILL = null;
                            SELECT_SKILL_ICON_DATA = null;
                            partsSkillPlateHorizonList.ResetEquipSelectFlag();
                            partsSkillIconList.ResetMemoTUserSkill();
                            partsSelectIcon.Dispose();

                            partsSkillIconList.SetUiMode(parts_skill_icon_list.UiMode.skill_composition_select_base);
                            partsSkillCompositionPlateHorizonLeft.SetObject(false);

                            partsSkillPlateHorizonFilter.gameObject.transform.parent = gameObject.transform;
                            partsSkillPlateHorizonFilter.gameObject.transform.localPosition = new Vector3(4.5f, 220, 0);
                            partsSkillPlateHorizonFilter.gameObject.transform.localScale = Vector3.one;

                            parts_skill_icon.SetOnClick(OnClickSkillBase);

                            if (SKILL_COMPOSITION_EQUIP_FLAG)
                            {
                                partsSkillIconList.SetActiveTransition(false);
                                partsSkillPlateHorizonList.SetActiveTransition(true);
                            }
                            else
                            {
                                partsSkillIconList.SetActiveTransition(false);

                                SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitSec(0.2f,
                                    () =>
                                    {
                                        partsSkillIconList.gameObject.SetActive(true);
                                        partsSkillIconList.ResetFilterSort();
                                        partsSkillIconList.UpdateList();
                                        partsSkillIconList.SetActiveTransition(true);
                                    }));
                            }
                        });

                partsSkillIconList.SetActiveTransition(true);

                // This state only resets to none on the next UpdateRun.
                skillSetState = SkillCompositionState.skillMaterialSelect;

                // Once the list has items, scrolling is locked. One second later, only the first
                // icon whose TUserSkill.skill_id is 2100084 is left enabled and registered as the
                // tutorial material, and all others are disabled. Scrolling is then unlocked, and
                // AllSetSkillButtonOff is registered to disable and buffer every icon.
                if (UserDataManagerBase.t_user.isTutorialUser)
                {
                    CoroutineExtensions.WaitThenCallbackRoutine(this, () => partsSkillIconList._NewScrollController._ActiveList.Count > 0, () =>
                        {
                            partsSkillIconList._NewScrollController.SetScrollCollider(false);

                            CoroutineExtensions.WaitThenCallbackRoutine(this, 1f, () =>
                            {
                                for (int i = 0; i < partsSkillIconList._NewScrollController._ActiveList.Count; i++)
                                {
                                    bool equip2100084SkillFlag = false;

                                    foreach (parts_skill_icon skillIcon in partsSkillIconList._NewScrollController._ActiveList)
                                    {
                                        if (!equip2100084SkillFlag && skillIcon._TUserSkill.skill_id == 2100084)
                                        {
                                            tutorialSceneManager.AddInstanceDistionary("SelectMaterialSkill", skillIcon);
                                            tutorialSceneManager.AddInstanceDistionary("SelectMaterialSkillButton", skillIcon._UIButtonDic["btn_coll"]);
                                            skillIcon._UIButtonDic["btn_coll"].isEnabled = true;
                                            equip2100084SkillFlag = true;
                                        }
                                        else
                                        {
                                            skillIcon._UIButtonDic["btn_coll"].isEnabled = false;
                                        }
                                    }
                                }

                                partsSkillIconList._NewScrollController.SetScrollCollider(true);
                                tutorialSceneManager.AddActionDistionary("WaitSetMaterialSkill", () => { });
                                tutorialSceneManager.AddActionDistionary("AllSetSkillButtonOff", () =>
                                    {
                                        foreach (parts_skill_icon _skillIcon in partsSkillIconList._NewScrollController._ActiveList)
                                        {
                                            _skillIcon._UIButtonDic["btn_coll"].isEnabled = false;
                                            tutorialUIButtonBuff.Add(_skillIcon._UIButtonDic["btn_coll"]);
                                        }
                                    });
                            });
                        });
                }
            }));
    }

    /// <summary>
    /// Opens the confirm dialog with the base, a copy of the material, the count and NeedGold. The
    /// accept action checks again at the moment it is pressed. If gold is below NeedGold, or the
    /// base is already at max_lv, it closes the dialog and shows an error instead of calling
    /// SendApi. The slot path is used whenever SELECT_T_USER_EQUIP_SLOT is non-null.
    /// </summary>
    private void OnClickMaterialExecButton()
    {
        if (SELECT_T_USER_EQUIP_SLOT != null)
        {
            var dialogBodySkillComposition = DialogManager.OpenSkillCompositionConfirm(SELECT_T_USER_EQUIP_SLOT,
                SELECT_SKILL_ICON_DATA._TUserSkillCopy,
                SELECT_SKILL_ICON_DATA.selectCnt,
                partsSkillCompositionPlateHorizonLeft.NeedGold(),
                () =>
                {
                    if (UserDataManagerBase.t_user.gold < partsSkillCompositionPlateHorizonLeft.NeedGold())
                    {
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
                        DialogManager.Close();
                        DialogManager.OpenDialogOneButton("ソウル合成できません", "ゴールドが不足しています。", "OK", () =>
                        {
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                        });
                    }
                    else if (SELECT_T_USER_EQUIP_SLOT.lv == SELECT_T_USER_EQUIP_SLOT.Skill.max_lv)
                    {
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
                        DialogManager.Close();
                        DialogManager.OpenDialogOneButton("ソウル合成できません", "ソウルのレベルが最大値に達した為、\n合成できません。", "OK", () =>
                        {
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                        });
                    }
                    else
                    {
                        SendApi();
                    }
                });

            // During any tutorial the dialog's no button is disabled, and its yes button is
            // registered with the tutorial manager.
            if (TutorialManager.IsTutorial())
            {
                parts_dialog_base dialogBase = dialogBodySkillComposition.GetComponentInParent<parts_dialog_base>();
                dialogBase._UIButtonDic["btn_no"].isEnabled = false;
                SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("WaitConfirmButton", () => { });
                SingletonMonoBehaviour<TutorialSceneManager>.instance.AddInstanceDistionary("ConfirmButton", dialogBase._UIButtonDic["btn_yes"]);
            }
        }
        else
        {
            DialogManager.OpenSkillCompositionConfirm(SELECT_BASE_T_USER_SKILL,
                                      SELECT_SKILL_ICON_DATA._TUserSkillCopy,
                                      SELECT_SKILL_ICON_DATA.selectCnt,
                                      partsSkillCompositionPlateHorizonLeft.NeedGold(),
                                      () =>
                                      {
                                          if (UserDataManagerBase.t_user.gold < partsSkillCompositionPlateHorizonLeft.NeedGold())
                                          {
                                              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
                                              DialogManager.Close();
                                              DialogManager.OpenDialogOneButton("ソウル合成できません", "ゴールドが不足しています。", "OK", () =>
                                              {
                                                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                                              });
                                              return;
                                          }
                                          else if (SELECT_BASE_T_USER_SKILL.lv == SELECT_BASE_T_USER_SKILL.Skill.max_lv)
                                          {
                                              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
                                              DialogManager.Close();
                                              DialogManager.OpenDialogOneButton("ソウル合成できません", "ソウルのレベルが最大値に達した為、\n合成できません。", "OK", () =>
                                              {
                                                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                                              });
                                              return;
                                          }
                                          else if (!SKILL_COMPOSITION_EQUIP_FLAG
                                              && SELECT_BASE_T_USER_SKILL.skill_id == SELECT_MATERIAL_T_USER_SKILL.skill_id
                                              && SELECT_BASE_T_USER_SKILL.lv < SELECT_MATERIAL_T_USER_SKILL.lv)
                                          {
                                              // Reached only for an unequipped base whose material
                                              // has the same skill_id and a higher lv. For
                                              // example, base lv 3 with material lv 5 is rejected,
                                              // while equal levels pass to SendApi.
                                              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
                                              DialogManager.Close();
                                              DialogManager.OpenDialogOneButton("ソウル合成できません", "合成元のソウルよりも\n合成素材となるソウルの方がレベルが高いです。", "OK", () =>
                                              {
                                                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                                              });
                                              return;
                                          }

                                          SendApi();
                                      });
        }
    }

    /// <summary>
    /// Builds the request from the active base. The slot path sends the slot's skill_id and lv plus
    /// the owning equip's id and the slot no; the unequipped path sends 0 for both. The material is
    /// always a single Skills entry carrying the chosen count. The Android back button is disabled
    /// until the reply arrives.
    /// </summary>
    private void SendApi()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

        int baseSkillID;
        int baseSkillLv;
        List<Skills> materialSkill = new List<Skills>();
        long equipSlotApiID;
        int equipSlotApiNo;

        if (SELECT_T_USER_EQUIP_SLOT != null)
        {
            baseSkillID = SELECT_T_USER_EQUIP_SLOT.skill_id;
            baseSkillLv = SELECT_T_USER_EQUIP_SLOT.lv;
            materialSkill.Add(new Skills(SELECT_SKILL_ICON_DATA._TUserSkillCopy.skill_id, SELECT_SKILL_ICON_DATA._TUserSkillCopy.lv, SELECT_SKILL_ICON_DATA.selectCnt));
            equipSlotApiID = SELECT_T_USER_EQUIP_SLOT.GetTUserEquip().id;
            equipSlotApiNo = SELECT_T_USER_EQUIP_SLOT.no;
        }
        else
        {
            baseSkillID = SELECT_BASE_T_USER_SKILL.skill_id;
            baseSkillLv = SELECT_BASE_T_USER_SKILL.lv;
            materialSkill.Add(new Skills(SELECT_SKILL_ICON_DATA._TUserSkillCopy.skill_id, SELECT_SKILL_ICON_DATA._TUserSkillCopy.lv, SELECT_SKILL_ICON_DATA.selectCnt));
            equipSlotApiID = 0;
            equipSlotApiNo = 0;
        }

        // The predictions use gold as it is before the request, so the result dialog can show them
        // after the server changes the user data.
        _UseGoldPredict = UserDataManagerBase.t_user.gold - partsSkillCompositionPlateHorizonLeft.NeedGold();
        _UseSkillPredict = SELECT_SKILL_ICON_DATA.selectCnt;

        SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState(AndroidBackButtonState.none);

        ApiSkillComposite api_skill_comp = new ApiSkillComposite();

        api_skill_comp.SendRequest(baseSkillID, baseSkillLv, materialSkill.ToArray(), equipSlotApiID, equipSlotApiNo,
        () =>
        {
            OnApiSuccess();
        },
        () =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
            SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState(AndroidBackButtonState.all);

            // One specific server error code gets its own message, and every other failure shows a
            // generic one. Confirming either dialog closes all dialogs and the town UI, ending the
            // screen.
            if (GameApiManager.ERROR_CODE == "4210204")
            {
                DialogManager.OpenDialogOneButton("ソウル合成できません", "スキルLvが最大のため合成できません。", "確認", () =>
                {
                    DialogManager.CloseAll();
                    SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                });
            }
            else
            {
                DialogManager.OpenDialogOneButton("ソウル合成できません", "通信に失敗しました。", "確認", () =>
                {
                    DialogManager.CloseAll();
                    SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                });
            }
        });
    }

    /// <summary>
    /// Closes the confirm dialog and creates the effect prefab under the town UI, then plays a
    /// sound one second later. It hands the effect panel the base and the material copy, with a
    /// close callback that opens the result dialog. The Android back button destroys the effect and
    /// opens the same dialog. The header, footer, left plate and icon list are hidden until
    /// AfterFx.
    /// </summary>
    private void OnApiSuccess()
    {
        DialogManager.Close();

        // ↓演出Code
        GameObject goFx = (GameObject)Resources.Load("Panel_SkillComposition_fx");
        goFx = (GameObject)Instantiate(goFx);
        goFx.transform.parent = SingletonMonoBehaviour<TownUIManager>.instance.transform;
        goFx.transform.localPosition = Vector3.zero;
        goFx.transform.localScale = new Vector3(320, 320, 320);

        CoroutineExtensions.WaitThenCallbackRoutine(this, 1f, () => 
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 20, 0f, false, -1, 0.05f);
            });

        panelSkillCompositionFx = goFx.GetComponent<Panel_SkillComposition_fx>();

        if (SELECT_T_USER_EQUIP_SLOT != null)
        {
            panelSkillCompositionFx.SetTUserEquipSlot(SELECT_T_USER_EQUIP_SLOT, SELECT_SKILL_ICON_DATA._TUserSkillCopy, SetTUserEquipSlotOnClose);
            
            SingletonMonoBehaviour<InputManager>.instance.AddAndroidBackButtonDelegate(() =>
                {
                    Destroy(goFx);
                    SetTUserEquipSlotOnClose();
                });
        }
        else
        {
            panelSkillCompositionFx.SetTUserSkill(SELECT_BASE_T_USER_SKILL, SELECT_SKILL_ICON_DATA._TUserSkillCopy, SetTUserSkillOnClose);

            SingletonMonoBehaviour<InputManager>.instance.AddAndroidBackButtonDelegate(() =>
            {
                Destroy(goFx);
                SetTUserSkillOnClose();
            });
        }

        partsSkillCompositionPlateHorizonLeft.SetActiveTransition(false);
        partsSkillIconList.SetActiveTransition(false);

        SingletonMonoBehaviour<TownUIManager>.instance.HideHeaderFooter();
    }

    /// <summary>
    /// Opens the result dialog for a slot base, passing the predicted count and the remaining gold,
    /// with AfterFx as the close action. When a tutorial scene manager exists, the dialog's yes
    /// button is registered with it.
    /// </summary>
    private void SetTUserEquipSlotOnClose()
    {
        var dialogResult = DialogManager.OpenSkillCompositionResult(SELECT_T_USER_EQUIP_SLOT, SELECT_SKILL_ICON_DATA._TUserSkillCopy, _UseSkillPredict, _UseGoldPredict, AfterFx);

        if (SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
        {
            parts_dialog_base dialogBase = dialogResult.GetComponentInParent<parts_dialog_base>();
            SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("WaitSkillCompositionResult", () => { });
            SingletonMonoBehaviour<TutorialSceneManager>.instance.AddInstanceDistionary("SkillCompositionResultConfirmButton", dialogBase._UIButtonDic["btn_yes"]);
        }
    }

    /// <summary>
    /// Same result dialog for an unequipped base, without the tutorial hook.
    /// </summary>
    private void SetTUserSkillOnClose()
    {
        DialogManager.OpenSkillCompositionResult(SELECT_BASE_T_USER_SKILL, SELECT_SKILL_ICON_DATA._TUserSkillCopy, _UseSkillPredict, _UseGoldPredict, AfterFx);
    }

    /// <summary>
    /// Returns to material selection for the same base. It clears the material, shows the header
    /// and footer, and brings back the left plate with the slot or the base skill depending on the
    /// tab flag. It then rebuilds the icon list, routes taps to OnClickSkillMaterial and clears
    /// plus/minus. Because the base fields stay set, another composition can follow at once.
    /// </summary>
    private void AfterFx()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
        SELECT_SKILL_ICON_DATA = null;
        SingletonMonoBehaviour<TownUIManager>.instance.ShowHeaderFooter();
        partsSelectIcon.Dispose();
        partsSkillCompositionPlateHorizonLeft.SetActiveTransition(true);
        partsSkillCompositionPlateHorizonLeft.SetObject(true);

        if (SKILL_COMPOSITION_EQUIP_FLAG)
        {
            partsSkillCompositionPlateHorizonLeft.SetBeforSkillIcon(SELECT_T_USER_EQUIP_SLOT, false);
        }
        else
        {
            partsSkillCompositionPlateHorizonLeft.SetBaseSkillIcon(SELECT_BASE_T_USER_SKILL, false);
        }

        partsSkillIconList.SetActiveTransition(true);
        partsSkillIconList.UpdateList();
        parts_skill_icon.SetOnClick(OnClickSkillMaterial);
        SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("決定");
        SingletonMonoBehaviour<TownUIManager>.instance.ClearMinusButton();
        SingletonMonoBehaviour<TownUIManager>.instance.ClearPlusButton();

        DialogManager.Close();
    }

    /// <summary>
    /// UpdateRun acts on these values. Only init, equipSkillSelect and noEquipSkillSelect trigger
    /// work, and none means nothing is pending.
    /// </summary>
    private enum SkillCompositionState
    {
        none,
        init,
        sort,
        filter,
        equipSkillSelect,
        noEquipSkillSelect,
        skillMaterialSelect,
        composition_effect,
        dialog
    }

    //-----------演出----------------------------
    Panel_SkillComposition_fx panelSkillCompositionFx;
}
