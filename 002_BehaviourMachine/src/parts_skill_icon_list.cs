/*
 * Builds the scrolling skill list for three screens selected by _UiMode: skill set, composition
 * base choice and composition material choice. Filter and sort choices live in static fields, one
 * set per mode, so they outlast any single list: OnInitFilterSort loads them into the filter/sort
 * part and OnChangeFilterSort stores them back. UpdateListSub can first list skills sitting in
 * equipment slots, then lists owned skills with a nonzero count, filtered by filterMode, which is
 * often derived from the selected slot or base skill rather than from the saved filter. When
 * choosing materials for a base skill, one copy of the matching stack is held back by lowering its
 * count and remembering it in memoTUserSkill until ResetMemoTUserSkill gives it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_skill_icon_list : parts_icon_list
{
	public int _ExcludeSkillId = 0;
	public int _ExcludeSkillLv = 0;
	/// <summary>
	/// Holds the skill entry whose num was lowered by one in UpdateListSub, so ResetMemoTUserSkill
	/// can add that one back.
	/// </summary>
	public TUserSkill memoTUserSkill;
	/// <summary>
	/// Set when the held-back copy is taken; cleared only in OnDisableRun, so rebuilds while
	/// enabled do not subtract a second time.
	/// </summary>
	public bool memoFlag = false;

	/// <summary>
	/// Static and shared by all instances; enum fields start at their default value, and the
	/// descending flags start at true.
	/// </summary>
	private static FilterSortAlgorithms.MaterialSkillSortMode setSortMode;
	private static FilterSortAlgorithms.SkillFilterMode baseFilterMode;
	private static FilterSortAlgorithms.MaterialSkillSortMode baseSortMode;
	private static FilterSortAlgorithms.SkillFilterMode materialFilterMode;
	private static FilterSortAlgorithms.MaterialSkillSortMode materialSortMode;
	private static bool setSortDescending = true;
	private static bool baseSortDescending = true;
	private static bool materialSortDescending = true;

	public enum AlphaMode
	{
		active_sword_and_passive,	//片手剣強化
		active_sword_only,			//片手剣装備中画面
		active_hammer_and_passive,	//ハンマー強化
		active_hammer_only,			//ハンマー装備中画面
		active_wand_and_passive,	//杖強化
		active_wand_only,			//杖装備中画面
		active_knuckle_and_passive,	//鎌強化
		active_knuckle_only,		//鎌装備中画面
		active_lance_and_passive,	//槍強化
		active_lance_only,			//槍装備中画面
		passive_only,				//詳細画面
		none						//スキル詳細画面
	}
	public AlphaMode _AlphaMode;

	public enum UiMode
	{
		skill_set,
		skill_composition_select_base,
		skill_composition_select_material
	}
	public UiMode _UiMode;

	private bool _ShowEquipped = false;

	public void SetShowEquippedSkill(bool aShowEquipped)
	{
		_ShowEquipped = aShowEquipped;
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		// Only the flag is reset; the lowered count stays lowered until ResetMemoTUserSkill runs.
		memoFlag = false;
	}

	// 初期のソート条件の設定
	protected override void OnInitFilterSort()
	{
		switch (_UiMode)
		{
			case UiMode.skill_set:
				// 心得セット
				// フィルター
				_PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.None;

				// ソート
				_PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_SkillSet_Material;
				_PartsFilterSort.sortValue = (int)setSortMode;
				_PartsFilterSort.sortDescending = setSortDescending;

				break;
			case UiMode.skill_composition_select_material:
				// 心得売却
				// フィルター
				_PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_SkillPowerUp_Material;
				_PartsFilterSort.filter1Value = (int)materialFilterMode;

				// ソート
				_PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_EquipPowerUpSell_Material;
				_PartsFilterSort.sortValue = (int)materialSortMode;
				_PartsFilterSort.sortDescending = materialSortDescending;
				break;
			case UiMode.skill_composition_select_base:
				// 心得合成
				// フィルター
				_PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_SkillPowerUp_Material;
				_PartsFilterSort.filter1Value = (int)baseFilterMode;

				// ソート
				_PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_SkillPowerUp_Material;
				_PartsFilterSort.sortValue = (int)baseSortMode;
				_PartsFilterSort.sortDescending = baseSortDescending;
				break;
		}
	}

	// 直前のソート条件の記憶
	protected override void OnChangeFilterSort()
	{
		// Each mode writes only its own fields, so changing the sort on one screen leaves the
		// others' saved choices untouched.
		switch (_UiMode)
		{
			case UiMode.skill_set:
				// 心得セット
				setSortMode = (FilterSortAlgorithms.MaterialSkillSortMode)_PartsFilterSort.sortValue;
				setSortDescending = _PartsFilterSort.sortDescending;
				break;
			case UiMode.skill_composition_select_material:
				// 心得売却
				materialFilterMode = (FilterSortAlgorithms.SkillFilterMode)_PartsFilterSort.filter1Value;
				materialSortMode = (FilterSortAlgorithms.MaterialSkillSortMode)_PartsFilterSort.sortValue;
				materialSortDescending = _PartsFilterSort.sortDescending;
				break;
			case UiMode.skill_composition_select_base:
				// 心得合成
				baseFilterMode = (FilterSortAlgorithms.SkillFilterMode)_PartsFilterSort.filter1Value;
				baseSortMode = (FilterSortAlgorithms.MaterialSkillSortMode)_PartsFilterSort.sortValue;
				baseSortDescending = _PartsFilterSort.sortDescending;
				break;
		}
	}

	/// <summary>
	/// In material mode the filter follows the active_flag of the selected slot's skill, or of the
	/// base skill when no slot is in use: 1 gives the active rarity/level-up filter, 2 the passive
	/// one, and any other value falls back to the saved material filter. Base mode always uses its
	/// saved filter. Other modes fall through to the skill set rule below, which reads the
	/// equipment type of the selected slot.
	/// </summary>
	private FilterSortAlgorithms.SkillFilterMode filterMode
	{
		get
		{
			switch (_UiMode)
			{
				case UiMode.skill_composition_select_material:
					{
						if (parts_body_skill_composition2.SKILL_COMPOSITION_EQUIP_FLAG)
						{
							if (parts_body_skill_composition2.SELECT_T_USER_EQUIP_SLOT.Skill.active_flag == 1)
							{	//技
								return FilterSortAlgorithms.SkillFilterMode.ACTIVE_RARITY_AND_LVUP;
							}
							if (parts_body_skill_composition2.SELECT_T_USER_EQUIP_SLOT.Skill.active_flag == 2)
							{	//心得
								return FilterSortAlgorithms.SkillFilterMode.PASSIVE_RARITY_AND_LVUP;
							}
						}
						else
						{
							if (parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL.Skill.active_flag == 1)
							{	//技
								return FilterSortAlgorithms.SkillFilterMode.ACTIVE_RARITY_AND_LVUP;
							}
							if (parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL.Skill.active_flag == 2)
							{	//心得
								return FilterSortAlgorithms.SkillFilterMode.PASSIVE_RARITY_AND_LVUP;
							}
						}
						return materialFilterMode;
					}
				case UiMode.skill_composition_select_base:
					{
						return baseFilterMode;
					}
			}

			// For example, a selected slot with active_flag 1 on a sword gives ACTIVE_SWORD, while
			// a slot with any other active_flag on armor gives PASSIVE_ARMOR; unlisted equipment
			// types get the plain ACTIVE or PASSIVE filter.
			if (parts_body_skill_set2.SELECT_T_USER_EQUIP_SLOT.active_flag == 1)
			{	//技
				switch (parts_body_skill_set2.SELECT_T_USER_EQUIP_SLOT.GetTUserEquip().GetEquipType())
				{
					case EquipType.SWORD:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_SWORD;
					case EquipType.HAMMER:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_AXE;
					case EquipType.LANCE:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_LANCE;
					case EquipType.WAND:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_WAND;
					case EquipType.KNUCKLE:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_KNUCKLE;
					case EquipType.HELMET:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_HELM;
					case EquipType.CAP:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_CAP;
					case EquipType.ARMOR:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_ARMOR;
					case EquipType.CLOTHES:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE_CLOTHES;
					default:
						return FilterSortAlgorithms.SkillFilterMode.ACTIVE;
				}
			}

			//心得
			switch (parts_body_skill_set2.SELECT_T_USER_EQUIP_SLOT.GetTUserEquip().GetEquipType())
			{
				case EquipType.SWORD:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_SWORD;
				case EquipType.HAMMER:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_AXE;
				case EquipType.LANCE:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_LANCE;
				case EquipType.WAND:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_WAND;
				case EquipType.KNUCKLE:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_KNUCKLE;
				case EquipType.HELMET:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_HELM;
				case EquipType.CAP:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_CAP;
				case EquipType.ARMOR:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_ARMOR;
				case EquipType.CLOTHES:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE_CLOTHES;
				default:
					return FilterSortAlgorithms.SkillFilterMode.PASSIVE;
			}
		}
	}

	/// <summary>
	/// The default branches return the skill set values; the three named modes cover every UiMode
	/// member.
	/// </summary>
	private FilterSortAlgorithms.MaterialSkillSortMode sortMode
	{
		get
		{
			switch (_UiMode)
			{
				case UiMode.skill_set:
					return setSortMode;
				case UiMode.skill_composition_select_material:
					return materialSortMode;
				case UiMode.skill_composition_select_base:
					return baseSortMode;
				default:
					return setSortMode;
			}
		}
	}

	private bool sortDescending
	{
		get
		{
			switch (_UiMode)
			{
				case UiMode.skill_set:
					return setSortDescending;
				case UiMode.skill_composition_select_material:
					return materialSortDescending;
				case UiMode.skill_composition_select_base:
					return baseSortDescending;
				default:
					return setSortDescending;
			}
		}
	}

	public Dictionary<UINewScrollElementParts, parts_skill_icon> _PartsSkillIconDic = new Dictionary<UINewScrollElementParts, parts_skill_icon>();

    public override void UpdateListSub()
    {	
    	// Equipped skills, when enabled, are created before owned skills, so they come first in
    	// the list, sorted among themselves.
    	if (_ShowEquipped)
    	{
    		// 既に装備されているスキル
	        List<TUserEquipSlot> tUserEquipSlotList = new List<TUserEquipSlot>();
	        tUserEquipSlotList = GetTUserEquipSlot(tUserEquipSlotList);
	        foreach (TUserEquipSlot tUserEquipSlot in FilterSortAlgorithms.GetSorted(FilterSortAlgorithms.GetFiltered(tUserEquipSlotList, filterMode), sortMode, sortDescending))
	        {
	        	SkillIconData skillIconData = new SkillIconData(tUserEquipSlot);
	        	_NewScrollController.CreateNewScrollElement(skillIconData, true);
	        }
    	}
    	// 所持しているスキル
    	List<SkillIconData> skillIconDataList = new List<SkillIconData>();
    	foreach (TUserSkill tUserSkill in FilterSortAlgorithms.GetSorted(FilterSortAlgorithms.GetFiltered(UserDataManager.instance._UserDataCur.visible_t_user_skill, filterMode), sortMode, sortDescending))
        {
        	// The icon data gets the user skill and a shallow copy of it; the count checks and the
        	// hold-back below work on _TUserSkillOriginal.
        	SkillIconData skillIconData = new SkillIconData(tUserSkill, (TUserSkill)tUserSkill.ShallowCopy());
        	// Stacks with num 0 are dropped before the hold-back step, so the one copy is never
        	// taken from an empty stack.
        	if (skillIconData._TUserSkillOriginal.num != 0)
        	{	//数が0の場合は表示しない。
				skillIconDataList.Add(skillIconData);
			}
        }

        // The hold-back applies only when picking materials for a base skill from the owned list,
        // not when the base is an equipment slot.
        if (_UiMode == UiMode.skill_composition_select_material && !parts_body_skill_composition2.SKILL_COMPOSITION_EQUIP_FLAG)
        {
        	foreach (var skillIconData in skillIconDataList)
        	{
				// The first stack with the base skill's id and level is matched, and the loop
				// stops there whether or not a copy was taken. For example, a matching stack with
				// num 2 drops to 1 and is still shown; with num 1 it drops to 0 and is hidden
				// below.
				if(parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL.skill_id == skillIconData._TUserSkillOriginal.skill_id){
					if(parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL.lv == skillIconData._TUserSkillOriginal.lv){
						//0を飛ばせば実装は簡単、だが消費と被っているかつ最後の一つで合成すると消えてしまう。
						//割り当てられている消費を引く、新たに使うのは本当に使っているのかの判定
						//キャンセルしたら戻して、引くのも使わなくなった時で対応する
						if(!memoFlag){
							memoFlag = true;
							skillIconData._TUserSkillOriginal.num = skillIconData._TUserSkillOriginal.num - 1;
                		    memoTUserSkill = skillIconData._TUserSkillOriginal;
						}
						break;
					}
				}
			}
		}

        foreach (var skillIconData in skillIconDataList)
    	{
            // Checked again because the hold-back step may have brought a stack's num to 0.
            if (skillIconData._TUserSkillOriginal.num != 0)
        	{	//数が0の場合は表示しない。
				_NewScrollController.CreateNewScrollElement(skillIconData, true);
			}
		}
    }

    // 装備スロットかららスキルの一覧を取得する
    private List<TUserEquipSlot> GetTUserEquipSlot(List<TUserEquipSlot> tUserEquipSlotList)
    {
        // Collects slots whose Skill is not null from the main, sub, head and body equipment, in
        // that order; the argument is overwritten and never read.
        List<TUserEquipSlot> skillEquipSlotList = new List<TUserEquipSlot>();
        tUserEquipSlotList = UserDataManager.equipMain.GetEquipSlotListAll();
        for (int i = 0; i < tUserEquipSlotList.Count; i++)
        {
            if (tUserEquipSlotList[i].Skill != null)
            {
                skillEquipSlotList.Add(tUserEquipSlotList[i]);
            }
        }
        tUserEquipSlotList = UserDataManager.equipSub.GetEquipSlotListAll();
        for (int i = 0; i < tUserEquipSlotList.Count; i++)
        {
            if (tUserEquipSlotList[i].Skill != null)
            {
                skillEquipSlotList.Add(tUserEquipSlotList[i]);
            }
        }

        tUserEquipSlotList = UserDataManager.equipHead.GetEquipSlotListAll();
        for (int i = 0; i < tUserEquipSlotList.Count; i++)
        {
            if (tUserEquipSlotList[i].Skill != null)
            {
                skillEquipSlotList.Add(tUserEquipSlotList[i]);
            }
        }

        tUserEquipSlotList = UserDataManager.equipBody.GetEquipSlotListAll();
        for (int i = 0; i < tUserEquipSlotList.Count; i++)
        {
            if (tUserEquipSlotList[i].Skill != null)
            {
                skillEquipSlotList.Add(tUserEquipSlotList[i]);
            }
        }
        
        return skillEquipSlotList;
    }

    /// <summary>
    /// スキル画面のアルファ制御用に使用
    /// </summary>
    /// <param name="aAlphaMode"></param>
	public void SetAlphaMode(AlphaMode aAlphaMode)
	{
		_AlphaMode = aAlphaMode;
	}

	public void SetUiMode(UiMode aUiMode)
	{
		_UiMode = aUiMode;
	}

	/// <summary>
	/// Does nothing when no copy is held; otherwise it adds the one copy back and drops the
	/// reference, so a second call adds nothing. memoFlag stays as it is.
	/// </summary>
	public void ResetMemoTUserSkill(){
		if(memoTUserSkill != null){
			memoTUserSkill.num = memoTUserSkill.num + 1;
			memoTUserSkill = null;
		}
	}
}
