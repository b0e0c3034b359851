/*
 * Filters and orders user inventories (equipment, equipment selection entries, equipment slots,
 * materials and skills) by a mode chosen from the nested enums. Each GetFiltered overload switches
 * on its mode and returns a lazy Where over the source. Each GetSorted overload returns a chain of
 * OrderByWithDirection calls. Every link in that chain starts a new stable sort, so the key
 * written last is the primary key and earlier keys only break ties, from last to first. Element
 * sorts go through SortByElement, which presorts, groups by an element priority, orders the groups
 * and then reorders inside each group. All results are deferred, so nothing runs until the caller
 * enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class FilterSortAlgorithms
{
	/// <summary>
	/// Filter modes for the three equipment overloads. LANCE, WAND and KNUCKLE have no case in any
	/// of them, so they return the source unfiltered. CAPABLE only has an effect for selection and
	/// slot entries.
	/// </summary>
	public enum EquipFilterMode
	{
		ALL = 0,
		BODY_ALL,
		HEAD_ALL,
		WEAPON_ALL,
		CAPABLE,
		ARMOR,
		CLOTHES,
		HELM,
		CAP,
		SWORD,
		AXE,
		LANCE,
		WAND,
		KNUCKLE
	}

	/// <summary>
	/// Sort modes for equipment. VANILLA through DARK choose which element priority SortByElement
	/// groups by.
	/// </summary>
	public enum EquipSortMode
	{
		EQUIPED = 0,
		ACQUISITION,
		RARITY,
		COST,
		LEVEL,
		VANILLA,
		FIRE,
		ICE,
		THUNDER,
		LIGHT,
		DARK
	}

	/// <summary>
	/// Material filter modes. SELL_All has no case of its own and takes the default, which keeps
	/// only materials with a positive num.
	/// </summary>
	public enum MaterialFilterMode
	{
		SELL_All = 0,
		COMB_ALL,
		STONE,
		JEWEL,
		GOLD,
		SILVER,
		ORB
	}

	/// <summary>
	/// Skill filter modes. The TUserSkill overload handles every mode but ALL, which goes to its
	/// default. The TUserEquipSlot overload handles only ACTIVE and PASSIVE.
	/// </summary>
	public enum SkillFilterMode
	{
		ALL = 0,
		ACTIVE,
		PASSIVE,
		ACTIVE_SWORD,
		PASSIVE_SWORD,
		ACTIVE_AXE,
		PASSIVE_AXE,
		ACTIVE_LANCE,
		PASSIVE_LANCE,
		ACTIVE_WAND,
		PASSIVE_WAND,
		ACTIVE_KNUCKLE,
		PASSIVE_KNUCKLE,
		ACTIVE_ARMOR,
		PASSIVE_ARMOR,
		ACTIVE_CLOTHES,
		PASSIVE_CLOTHES,
		ACTIVE_HELM,
		PASSIVE_HELM,
		ACTIVE_CAP,
		PASSIVE_CAP,
		ACTIVE_RARITY_AND_LVUP,
		PASSIVE_RARITY_AND_LVUP
	}

	/// <summary>
	/// Sort modes shared by materials and skills. Materials ignore LEVEL and equipment slots ignore
	/// QUANTITY; both return the source in its given order.
	/// </summary>
	public enum MaterialSkillSortMode
	{
		RARITY = 0,
		LEVEL,
		QUANTITY
	}

	/// <summary>
	/// Weapon category test. HAMMER is the type that the AXE filter and the AXE skill modes map to.
	/// </summary>
	private static bool IsWeapon(EquipType type)
	{
		return type == EquipType.SWORD || type == EquipType.LANCE || type == EquipType.WAND || type == EquipType.HAMMER || type == EquipType.KNUCKLE;
	}

	private static bool IsBodyItem(EquipType type)
	{
		return type == EquipType.ARMOR || type == EquipType.CLOTHES;
	}

	private static bool IsHeadItem(EquipType type)
	{
		return type == EquipType.CAP || type == EquipType.HELMET;
	}

	/// <summary>
	/// A skill matches when at least one is held (num &gt; 0), its active flag equals the requested
	/// one, and it is either COMMON or bound to the given equip type. Example: a passive COMMON
	/// skill with num 2 passes both IsSkillFor(item, false, SWORD) and IsSkillFor(item, false,
	/// CAP).
	/// </summary>
	private static bool IsSkillFor(TUserSkill item, bool active, EquipType type)
	{
		return item.num > 0 && item.Skill.isActive == active && (item.Skill.equipType == EquipType.COMMON || item.Skill.equipType == type);
	}

	/// <summary>
	/// Filters plain equipment. Every handled mode also drops entries whose isEmptyId is true. ALL,
	/// CAPABLE, LANCE, WAND and KNUCKLE fall to the default and return the source as is, empty ids
	/// included.
	/// </summary>
	public static IEnumerable<TUserEquip> GetFiltered(IEnumerable<TUserEquip> source, EquipFilterMode mode)
	{
		switch (mode)
		{
		case EquipFilterMode.WEAPON_ALL:
			return source.Where(item => !item.isEmptyId && IsWeapon(item.Equip.GetEquipType()));
		case EquipFilterMode.BODY_ALL:
			return source.Where(item => !item.isEmptyId && IsBodyItem(item.Equip.GetEquipType()));
		case EquipFilterMode.HEAD_ALL:
			return source.Where(item => !item.isEmptyId && IsHeadItem(item.Equip.GetEquipType()));
		case EquipFilterMode.SWORD:
			return source.Where(item => !item.isEmptyId && item.Equip.GetEquipType() == EquipType.SWORD);
		// The AXE mode matches EquipType.HAMMER; no other equip type is tested here.
		case EquipFilterMode.AXE:
			return source.Where(item => !item.isEmptyId && item.Equip.GetEquipType() == EquipType.HAMMER);
		case EquipFilterMode.ARMOR:
			return source.Where(item => !item.isEmptyId && item.Equip.GetEquipType() == EquipType.ARMOR);
		case EquipFilterMode.CLOTHES:
			return source.Where(item => !item.isEmptyId && item.Equip.GetEquipType() == EquipType.CLOTHES);
		case EquipFilterMode.HELM:
			return source.Where(item => !item.isEmptyId && item.Equip.GetEquipType() == EquipType.HELMET);
		case EquipFilterMode.CAP:
			return source.Where(item => !item.isEmptyId && item.Equip.GetEquipType() == EquipType.CAP);
		default:
			return source;
		}
	}

	/// <summary>
	/// Same category filters as the TUserEquip overload, read through equipIconData._TUserEquip,
	/// but without the isEmptyId check. CAPABLE keeps entries whose equipment reports HasEmptySlot.
	/// </summary>
	public static IEnumerable<TUserEquipSelect> GetFiltered(IEnumerable<TUserEquipSelect> source, EquipFilterMode mode)
	{
		switch (mode)
		{
		case EquipFilterMode.CAPABLE:
			return source.Where(item => item.equipIconData._TUserEquip.HasEmptySlot());
		case EquipFilterMode.WEAPON_ALL:
			return source.Where(item => IsWeapon(item.equipIconData._TUserEquip.Equip.GetEquipType()));
		case EquipFilterMode.BODY_ALL:
			return source.Where(item => IsBodyItem(item.equipIconData._TUserEquip.Equip.GetEquipType()));
		case EquipFilterMode.HEAD_ALL:
			return source.Where(item => IsHeadItem(item.equipIconData._TUserEquip.Equip.GetEquipType()));
		case EquipFilterMode.SWORD:
			return source.Where(item => item.equipIconData._TUserEquip.Equip.GetEquipType() == EquipType.SWORD);
		case EquipFilterMode.AXE:
			return source.Where(item => item.equipIconData._TUserEquip.Equip.GetEquipType() == EquipType.HAMMER);
		case EquipFilterMode.ARMOR:
			return source.Where(item => item.equipIconData._TUserEquip.Equip.GetEquipType() == EquipType.ARMOR);
		case EquipFilterMode.CLOTHES:
			return source.Where(item => item.equipIconData._TUserEquip.Equip.GetEquipType() == EquipType.CLOTHES);
		case EquipFilterMode.HELM:
			return source.Where(item => item.equipIconData._TUserEquip.Equip.GetEquipType() == EquipType.HELMET);
		case EquipFilterMode.CAP:
			return source.Where(item => item.equipIconData._TUserEquip.Equip.GetEquipType() == EquipType.CAP);
		default:
			return source;
		}
	}

	/// <summary>
	/// Slot-entry counterpart that reads item.tUserEquip. Like the selection overload, it adds
	/// CAPABLE and skips the isEmptyId check.
	/// </summary>
	public static IEnumerable<TUserEquipSlot> GetFiltered(IEnumerable<TUserEquipSlot> source, EquipFilterMode mode)
	{
		switch (mode)
		{
		case EquipFilterMode.CAPABLE:
			return source.Where(item => item.tUserEquip.HasEmptySlot());
		case EquipFilterMode.WEAPON_ALL:
			return source.Where(item => IsWeapon(item.tUserEquip.Equip.GetEquipType()));
		case EquipFilterMode.BODY_ALL:
			return source.Where(item => IsBodyItem(item.tUserEquip.Equip.GetEquipType()));
		case EquipFilterMode.HEAD_ALL:
			return source.Where(item => IsHeadItem(item.tUserEquip.Equip.GetEquipType()));
		case EquipFilterMode.SWORD:
			return source.Where(item => item.tUserEquip.Equip.GetEquipType() == EquipType.SWORD);
		case EquipFilterMode.AXE:
			return source.Where(item => item.tUserEquip.Equip.GetEquipType() == EquipType.HAMMER);
		case EquipFilterMode.ARMOR:
			return source.Where(item => item.tUserEquip.Equip.GetEquipType() == EquipType.ARMOR);
		case EquipFilterMode.CLOTHES:
			return source.Where(item => item.tUserEquip.Equip.GetEquipType() == EquipType.CLOTHES);
		case EquipFilterMode.HELM:
			return source.Where(item => item.tUserEquip.Equip.GetEquipType() == EquipType.HELMET);
		case EquipFilterMode.CAP:
			return source.Where(item => item.tUserEquip.Equip.GetEquipType() == EquipType.CAP);
		default:
			return source;
		}
	}

	/// <summary>
	/// Filters equipment slots by their skill's active flag alone, with no num or equip-type check.
	/// Every other SkillFilterMode returns the source unchanged.
	/// </summary>
	public static IEnumerable<TUserEquipSlot> GetFiltered(IEnumerable<TUserEquipSlot> source, SkillFilterMode mode)
	{
		switch (mode)
		{
		case SkillFilterMode.ACTIVE:
			return source.Where(item => item.Skill.isActive);
		case SkillFilterMode.PASSIVE:
			return source.Where(item => !item.Skill.isActive);
		default:
			return source;
		}
	}

	/// <summary>
	/// Every branch, default included, requires num &gt; 0, so materials the user has run out of
	/// never appear in any mode.
	/// </summary>
	public static IEnumerable<TUserMaterial> GetFiltered(IEnumerable<TUserMaterial> source, MaterialFilterMode mode)
	{
		switch (mode)
		{
		case MaterialFilterMode.COMB_ALL:
			// The combined mode keeps the stone, jewel and silver types. Gold and orb are
			// reachable only through their own modes.
			return source.Where(item => item.num > 0 && (item.Material.type == (int)MaterialType.stone || item.Material.type == (int)MaterialType.jewel || item.Material.type == (int)MaterialType.silver));
		case MaterialFilterMode.STONE:
			return source.Where(item => item.num > 0 && item.Material.type == (int)MaterialType.stone);
		case MaterialFilterMode.JEWEL:
			return source.Where(item => item.num > 0 && item.Material.type == (int)MaterialType.jewel);
		case MaterialFilterMode.GOLD:
			return source.Where(item => item.num > 0 && item.Material.type == (int)MaterialType.gold);
		case MaterialFilterMode.SILVER:
			return source.Where(item => item.num > 0 && item.Material.type == (int)MaterialType.silver);
		case MaterialFilterMode.ORB:
			return source.Where(item => item.num > 0 && item.Material.type == (int)MaterialType.orb);
		default:
			return source.Where(item => item.num > 0);
		}
	}

	/// <summary>
	/// Skill filter in which every branch requires num &gt; 0. ACTIVE and PASSIVE test only the
	/// active flag. The per-equip modes go through IsSkillFor, so COMMON skills appear under every
	/// equip type.
	/// </summary>
	public static IEnumerable<TUserSkill> GetFiltered(IEnumerable<TUserSkill> source, SkillFilterMode mode)
	{
		switch (mode)
		{
		case SkillFilterMode.ACTIVE:
			return source.Where(item => item.num > 0 && item.Skill.isActive);
		case SkillFilterMode.PASSIVE:
			return source.Where(item => item.num > 0 && !item.Skill.isActive);
		case SkillFilterMode.ACTIVE_SWORD:
			return source.Where(item => IsSkillFor(item, true, EquipType.SWORD));
		case SkillFilterMode.PASSIVE_SWORD:
			return source.Where(item => IsSkillFor(item, false, EquipType.SWORD));
		case SkillFilterMode.ACTIVE_AXE:
			return source.Where(item => IsSkillFor(item, true, EquipType.HAMMER));
		case SkillFilterMode.PASSIVE_AXE:
			return source.Where(item => IsSkillFor(item, false, EquipType.HAMMER));
		case SkillFilterMode.ACTIVE_LANCE:
			return source.Where(item => IsSkillFor(item, true, EquipType.LANCE));
		case SkillFilterMode.PASSIVE_LANCE:
			return source.Where(item => IsSkillFor(item, false, EquipType.LANCE));
		case SkillFilterMode.ACTIVE_WAND:
			return source.Where(item => IsSkillFor(item, true, EquipType.WAND));
		case SkillFilterMode.PASSIVE_WAND:
			return source.Where(item => IsSkillFor(item, false, EquipType.WAND));
		case SkillFilterMode.ACTIVE_KNUCKLE:
			return source.Where(item => IsSkillFor(item, true, EquipType.KNUCKLE));
		case SkillFilterMode.PASSIVE_KNUCKLE:
			return source.Where(item => IsSkillFor(item, false, EquipType.KNUCKLE));
		case SkillFilterMode.ACTIVE_ARMOR:
			return source.Where(item => IsSkillFor(item, true, EquipType.ARMOR));
		case SkillFilterMode.PASSIVE_ARMOR:
			return source.Where(item => IsSkillFor(item, false, EquipType.ARMOR));
		case SkillFilterMode.ACTIVE_CLOTHES:
			return source.Where(item => IsSkillFor(item, true, EquipType.CLOTHES));
		case SkillFilterMode.PASSIVE_CLOTHES:
			return source.Where(item => IsSkillFor(item, false, EquipType.CLOTHES));
		case SkillFilterMode.ACTIVE_HELM:
			return source.Where(item => IsSkillFor(item, true, EquipType.HELMET));
		case SkillFilterMode.PASSIVE_HELM:
			return source.Where(item => IsSkillFor(item, false, EquipType.HELMET));
		case SkillFilterMode.ACTIVE_CAP:
			return source.Where(item => IsSkillFor(item, true, EquipType.CAP));
		case SkillFilterMode.PASSIVE_CAP:
			return source.Where(item => IsSkillFor(item, false, EquipType.CAP));
		// The flag is read once, when GetFiltered runs, to choose the reference skill. That
		// reference's rarity is read inside the lambda, so it comes from the static selection as
		// it stands when the result is enumerated.
		case SkillFilterMode.ACTIVE_RARITY_AND_LVUP:
			if (parts_body_skill_composition2.SKILL_COMPOSITION_EQUIP_FLAG)
			{
				// Keeps held skills that are active and at least as rare as the selected slot's
				// skill, plus any skill with attribute_type 99 whatever its active flag. Example:
				// with reference rarity 3, an active rarity-4 skill stays and an active rarity-2
				// skill goes. A passive rarity-5 skill also goes unless its attribute_type is 99.
				return source.Where(item => item.num > 0 && item.Skill.rarity >= parts_body_skill_composition2.SELECT_T_USER_EQUIP_SLOT.Skill.rarity && (item.Skill.isActive || item.Skill.attribute_type == 99));
			}
			// Without the equip flag, the reference rarity comes from the selected base skill
			// instead.
			return source.Where(item => item.num > 0 && item.Skill.rarity >= parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL.Skill.rarity && (item.Skill.isActive || item.Skill.attribute_type == 99));
		case SkillFilterMode.PASSIVE_RARITY_AND_LVUP:
			if (parts_body_skill_composition2.SKILL_COMPOSITION_EQUIP_FLAG)
			{
				// Passive counterpart with the same rarity floor: non-active skills pass, and
				// attribute_type 99 is still admitted either way.
				return source.Where(item => item.num > 0 && item.Skill.rarity >= parts_body_skill_composition2.SELECT_T_USER_EQUIP_SLOT.Skill.rarity && (!item.Skill.isActive || item.Skill.attribute_type == 99));
			}
			return source.Where(item => item.num > 0 && item.Skill.rarity >= parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL.Skill.rarity && (!item.Skill.isActive || item.Skill.attribute_type == 99));
		default:
			return source.Where(item => item.num > 0);
		}
	}

	/// <summary>
	/// The presort makes cost the main key, then rare, equip_id, level and id. GroupBy keeps each
	/// group's members in that presorted order. The groups are then ordered by the prior key, and
	/// each group is re-sorted by BriefValue; that sort is stable, so the presort breaks ties.
	/// Example, ascending: with prior keys 0 and 1, all key-0 items come first, lowest BriefValue
	/// first. On equal BriefValue, the cheaper cost comes first. The direction applies to every
	/// key.
	/// </summary>
	private static IEnumerable<TUserEquip> SortByElement(IEnumerable<TUserEquip> source, Func<TUserEquip, int> prior, bool descending)
	{
		return source
			.OrderByWithDirection(item => item.id, descending)
			.OrderByWithDirection(item => item.EquipLv.lv, descending)
			.OrderByWithDirection(item => item.equip_id, descending)
			.OrderByWithDirection(item => item.Equip.rare, descending)
			.OrderByWithDirection(item => item.Equip.cost, descending)
			.GroupBy(prior)
			.OrderByWithDirection(g => g.Key, descending)
			.SelectMany(g => g.OrderByWithDirection(item => item.BriefValue(), descending));
	}

	/// <summary>
	/// Same element sort for selection entries, with every key read from equipIconData._TUserEquip.
	/// </summary>
	private static IEnumerable<TUserEquipSelect> SortByElement(IEnumerable<TUserEquipSelect> source, Func<TUserEquipSelect, int> prior, bool descending)
	{
		return source
			.OrderByWithDirection(item => item.equipIconData._TUserEquip.id, descending)
			.OrderByWithDirection(item => item.equipIconData._TUserEquip.EquipLv.lv, descending)
			.OrderByWithDirection(item => item.equipIconData._TUserEquip.equip_id, descending)
			.OrderByWithDirection(item => item.equipIconData._TUserEquip.Equip.rare, descending)
			.OrderByWithDirection(item => item.equipIconData._TUserEquip.Equip.cost, descending)
			.GroupBy(prior)
			.OrderByWithDirection(g => g.Key, descending)
			.SelectMany(g => g.OrderByWithDirection(item => item.equipIconData._TUserEquip.BriefValue(), descending));
	}

	/// <summary>
	/// Slot variant whose presort puts rare last, so rare is the main presort key and cost the
	/// next. This is the reverse of the two overloads above.
	/// </summary>
	private static IEnumerable<TUserEquipSlot> SortByElement(IEnumerable<TUserEquipSlot> source, Func<TUserEquipSlot, int> prior, bool descending)
	{
		return source
			.OrderByWithDirection(item => item.tUserEquip.id, descending)
			.OrderByWithDirection(item => item.tUserEquip.EquipLv.lv, descending)
			.OrderByWithDirection(item => item.tUserEquip.equip_id, descending)
			.OrderByWithDirection(item => item.tUserEquip.Equip.cost, descending)
			.OrderByWithDirection(item => item.tUserEquip.Equip.rare, descending)
			.GroupBy(prior)
			.OrderByWithDirection(g => g.Key, descending)
			.SelectMany(g => g.OrderByWithDirection(item => item.tUserEquip.BriefValue(), descending));
	}

	/// <summary>
	/// Sorts plain equipment. In each chain below, the last key dominates and earlier keys break
	/// ties from last to first. The descending flag reverses every key alike.
	/// </summary>
	public static IEnumerable<TUserEquip> GetSorted(IEnumerable<TUserEquip> source, EquipSortMode mode, bool descending = false)
	{
		switch (mode)
		{
		// Primary key is orderdPosition, with ties broken by id.
		case EquipSortMode.EQUIPED:
			return source
				.OrderByWithDirection(i => i.id, descending)
				.OrderByWithDirection(i => i.orderdPosition, descending);
		case EquipSortMode.ACQUISITION:
			return source.OrderByWithDirection(i => i.id, descending);
		// Order of importance: rare, cost, equip_id, level, id. Example, ascending: two items of
		// rare 3 and cost 10 are split by equip_id, and only an equal equip_id falls through to
		// level.
		case EquipSortMode.RARITY:
			return source
				.OrderByWithDirection(i => i.id, descending)
				.OrderByWithDirection(i => i.EquipLv.lv, descending)
				.OrderByWithDirection(i => i.equip_id, descending)
				.OrderByWithDirection(i => i.Equip.cost, descending)
				.OrderByWithDirection(i => i.Equip.rare, descending);
		// Level first, then equip_id, then id; cost and rarity play no part.
		case EquipSortMode.LEVEL:
			return source
				.OrderByWithDirection(i => i.id, descending)
				.OrderByWithDirection(i => i.equip_id, descending)
				.OrderByWithDirection(i => i.EquipLv.lv, descending);
		case EquipSortMode.COST:
			return source
				.OrderByWithDirection(i => i.id, descending)
				.OrderByWithDirection(i => i.EquipLv.lv, descending)
				.OrderByWithDirection(i => i.equip_id, descending)
				.OrderByWithDirection(i => i.Equip.cost, descending);
		// Element modes take the element of the first cached equip params and rank it through the
		// matching Prior method. SortByElement groups on that int.
		case EquipSortMode.VANILLA:
			return SortByElement(source, item => item.GetCachedEquipParams(0).element.NeutralPrior(), descending);
		case EquipSortMode.FIRE:
			return SortByElement(source, item => item.GetCachedEquipParams(0).element.FirePrior(), descending);
		case EquipSortMode.ICE:
			return SortByElement(source, item => item.GetCachedEquipParams(0).element.IcePrior(), descending);
		case EquipSortMode.THUNDER:
			return SortByElement(source, item => item.GetCachedEquipParams(0).element.ThunderPrior(), descending);
		case EquipSortMode.LIGHT:
			return SortByElement(source, item => item.GetCachedEquipParams(0).element.LightPrior(), descending);
		case EquipSortMode.DARK:
			return SortByElement(source, item => item.GetCachedEquipParams(0).element.DarkPrior(), descending);
		default:
			return source;
		}
	}

	/// <summary>
	/// Same sort rules as the TUserEquip overload, applied to the equipment inside each selection
	/// entry.
	/// </summary>
	public static IEnumerable<TUserEquipSelect> GetSorted(IEnumerable<TUserEquipSelect> source, EquipSortMode mode, bool descending = false)
	{
		switch (mode)
		{
		case EquipSortMode.EQUIPED:
			return source
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.orderdPosition, descending);
		case EquipSortMode.ACQUISITION:
			return source.OrderByWithDirection(i => i.equipIconData._TUserEquip.id, descending);
		case EquipSortMode.RARITY:
			return source
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.EquipLv.lv, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.equip_id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.Equip.cost, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.Equip.rare, descending);
		case EquipSortMode.LEVEL:
			return source
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.equip_id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.EquipLv.lv, descending);
		case EquipSortMode.COST:
			return source
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.EquipLv.lv, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.equip_id, descending)
				.OrderByWithDirection(i => i.equipIconData._TUserEquip.Equip.cost, descending);
		case EquipSortMode.VANILLA:
			return SortByElement(source, item => item.equipIconData._TUserEquip.GetCachedEquipParams(0).element.NeutralPrior(), descending);
		case EquipSortMode.FIRE:
			return SortByElement(source, item => item.equipIconData._TUserEquip.GetCachedEquipParams(0).element.FirePrior(), descending);
		case EquipSortMode.ICE:
			return SortByElement(source, item => item.equipIconData._TUserEquip.GetCachedEquipParams(0).element.IcePrior(), descending);
		case EquipSortMode.THUNDER:
			return SortByElement(source, item => item.equipIconData._TUserEquip.GetCachedEquipParams(0).element.ThunderPrior(), descending);
		case EquipSortMode.LIGHT:
			return SortByElement(source, item => item.equipIconData._TUserEquip.GetCachedEquipParams(0).element.LightPrior(), descending);
		case EquipSortMode.DARK:
			return SortByElement(source, item => item.equipIconData._TUserEquip.GetCachedEquipParams(0).element.DarkPrior(), descending);
		default:
			return source;
		}
	}

	/// <summary>
	/// Same sort rules for slot entries, read through tUserEquip. The element modes differ only in
	/// SortByElement's presort.
	/// </summary>
	public static IEnumerable<TUserEquipSlot> GetSorted(IEnumerable<TUserEquipSlot> source, EquipSortMode mode, bool descending = false)
	{
		switch (mode)
		{
		case EquipSortMode.EQUIPED:
			return source
				.OrderByWithDirection(i => i.tUserEquip.id, descending)
				.OrderByWithDirection(i => i.tUserEquip.orderdPosition, descending);
		case EquipSortMode.ACQUISITION:
			return source.OrderByWithDirection(i => i.tUserEquip.id, descending);
		case EquipSortMode.RARITY:
			return source
				.OrderByWithDirection(i => i.tUserEquip.id, descending)
				.OrderByWithDirection(i => i.tUserEquip.EquipLv.lv, descending)
				.OrderByWithDirection(i => i.tUserEquip.equip_id, descending)
				.OrderByWithDirection(i => i.tUserEquip.Equip.cost, descending)
				.OrderByWithDirection(i => i.tUserEquip.Equip.rare, descending);
		case EquipSortMode.LEVEL:
			return source
				.OrderByWithDirection(i => i.tUserEquip.id, descending)
				.OrderByWithDirection(i => i.tUserEquip.equip_id, descending)
				.OrderByWithDirection(i => i.tUserEquip.EquipLv.lv, descending);
		case EquipSortMode.COST:
			return source
				.OrderByWithDirection(i => i.tUserEquip.id, descending)
				.OrderByWithDirection(i => i.tUserEquip.EquipLv.lv, descending)
				.OrderByWithDirection(i => i.tUserEquip.equip_id, descending)
				.OrderByWithDirection(i => i.tUserEquip.Equip.cost, descending);
		case EquipSortMode.VANILLA:
			return SortByElement(source, item => item.tUserEquip.GetCachedEquipParams(0).element.NeutralPrior(), descending);
		case EquipSortMode.FIRE:
			return SortByElement(source, item => item.tUserEquip.GetCachedEquipParams(0).element.FirePrior(), descending);
		case EquipSortMode.ICE:
			return SortByElement(source, item => item.tUserEquip.GetCachedEquipParams(0).element.IcePrior(), descending);
		case EquipSortMode.THUNDER:
			return SortByElement(source, item => item.tUserEquip.GetCachedEquipParams(0).element.ThunderPrior(), descending);
		case EquipSortMode.LIGHT:
			return SortByElement(source, item => item.tUserEquip.GetCachedEquipParams(0).element.LightPrior(), descending);
		case EquipSortMode.DARK:
			return SortByElement(source, item => item.tUserEquip.GetCachedEquipParams(0).element.DarkPrior(), descending);
		default:
			return source;
		}
	}

	/// <summary>
	/// RARITY puts rare first, with quantity as the tie-break; QUANTITY does the reverse. LEVEL
	/// returns the source unchanged.
	/// </summary>
	public static IEnumerable<TUserMaterial> GetSorted(IEnumerable<TUserMaterial> source, MaterialSkillSortMode mode, bool descending = false)
	{
		switch (mode)
		{
		case MaterialSkillSortMode.RARITY:
			return source
				.OrderByWithDirection(i => i.num, descending)
				.OrderByWithDirection(i => i.Material.rare, descending);
		case MaterialSkillSortMode.QUANTITY:
			return source
				.OrderByWithDirection(i => i.Material.rare, descending)
				.OrderByWithDirection(i => i.num, descending);
		default:
			return source;
		}
	}

	/// <summary>
	/// Sorts equipment slots by their own lv and their skill's rarity. LEVEL makes lv primary and
	/// RARITY makes rarity primary; QUANTITY is not handled.
	/// </summary>
	public static IEnumerable<TUserEquipSlot> GetSorted(IEnumerable<TUserEquipSlot> source, MaterialSkillSortMode mode, bool descending = false)
	{
		switch (mode)
		{
		case MaterialSkillSortMode.LEVEL:
			return source
				.OrderByWithDirection(i => i.Skill.rarity, descending)
				.OrderByWithDirection(i => i.lv, descending);
		case MaterialSkillSortMode.RARITY:
			return source
				.OrderByWithDirection(i => i.lv, descending)
				.OrderByWithDirection(i => i.Skill.rarity, descending);
		default:
			return source;
		}
	}

	/// <summary>
	/// Skill sorts. The Skill.id key always runs in the direction opposite to the other keys, so in
	/// a descending sort the lower ids come first among ties.
	/// </summary>
	public static IEnumerable<TUserSkill> GetSorted(IEnumerable<TUserSkill> source, MaterialSkillSortMode mode, bool descending = false)
	{
		switch (mode)
		{
		case MaterialSkillSortMode.LEVEL:
			// Order of importance: lv, rarity, then id reversed. Example, descending: two level-5,
			// rarity-4 skills with ids 12 and 30 come out 12, then 30.
			return source
				.OrderByWithDirection(i => i.Skill.id, !descending)
				.OrderByWithDirection(i => i.Skill.rarity, descending)
				.OrderByWithDirection(i => i.lv, descending);
		// Order of importance: rarity, id reversed, then lv.
		case MaterialSkillSortMode.RARITY:
			return source
				.OrderByWithDirection(i => i.lv, descending)
				.OrderByWithDirection(i => i.Skill.id, !descending)
				.OrderByWithDirection(i => i.Skill.rarity, descending);
		// Order of importance: num, rarity, id reversed, then lv.
		case MaterialSkillSortMode.QUANTITY:
			return source
				.OrderByWithDirection(i => i.lv, descending)
				.OrderByWithDirection(i => i.Skill.id, !descending)
				.OrderByWithDirection(i => i.Skill.rarity, descending)
				.OrderByWithDirection(i => i.num, descending);
		default:
			return source;
		}
	}

	/// <summary>
	/// Picks OrderBy or OrderByDescending. Each call starts a new ordering over its input rather
	/// than extending the previous one. LINQ's OrderBy is stable, so a later call keeps the earlier
	/// order among equal keys, which is what makes the chained calls act as multi-key sorts. Keys
	/// must implement IComparable.
	/// </summary>
	private static IEnumerable<TSource> OrderByWithDirection<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool descending) where TKey : IComparable
	{
		if (descending)
		{
			return source.OrderByDescending(keySelector);
		}
		return source.OrderBy(keySelector);
	}
}
