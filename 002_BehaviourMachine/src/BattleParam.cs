/*
 * Holds a character's battle stats as floats, plus Element and BadStatusRatio sub-objects.
 * Whole-object operators build a new BattleParam field by field and pass the sub-objects to their
 * own operators. ToDictionary and ToJson write the stats with MiniJSON, and ToObject reads back
 * the same keys. GetDamage treats this instance as the defender and computes the damage an
 * AttackValues deals to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

[Serializable]
public class BaseBattleParam
{
	public float lv;
	public float cost;
	public float hp; // HP
	public float hp_max; // HP
	public float atk; // 物理攻撃
	public float def; // 物理防御
	public float spell_atk; // 魔術攻撃
	public float spell_def; // 魔術防御
	public float avoid; // 回避
	public float critical; // クリティカル
	public float stagger_atk; // よろめき攻撃
	public float stagger_def; // よろめき防御
	public float down_atk; // 転倒攻撃
	public float down_def; // 転倒防御
}

[Serializable]
public class BattleParam : BaseBattleParam
{
	public Element element = new Element();
	public BadStatusRatio badstatus_ratio = new BadStatusRatio();

	/// <summary>
	/// Builds a new instance on every access, so callers may change the result freely.
	/// </summary>
	public static BattleParam zero
	{
		get
		{
			BattleParam param = new BattleParam();
			param.lv = 0;
			param.cost = 0;
			param.hp = 0;
			param.hp_max = 0;
			param.atk = 0;
			param.def = 0;
			param.spell_atk = 0;
			param.spell_def = 0;
			param.avoid = 0;
			param.critical = 0;
			param.stagger_atk = 0;
			param.stagger_def = 0;
			param.down_atk = 0;
			param.down_def = 0;
			param.element = Element.zero;
			param.badstatus_ratio = BadStatusRatio.zero;
			return param;
		}
	}

	/// <summary>
	/// All fields are 1, which makes this the identity for the BattleParam * BattleParam operator.
	/// </summary>
	public static BattleParam one
	{
		get
		{
			return new BattleParam()
			{
				lv = 1,
				cost = 1,
				hp = 1,
				hp_max = 1,
				atk = 1,
				def = 1,
				spell_atk = 1,
				spell_def = 1,
				avoid = 1,
				critical = 1,
				stagger_atk = 1,
				stagger_def = 1,
				down_atk = 1,
				down_def = 1,
				element = Element.one,
				badstatus_ratio = BadStatusRatio.one,
			};
		}
	}

	/// <summary>
	/// Calls Clone on both sub-objects instead of passing the references on.
	/// </summary>
	public BattleParam Clone()
	{
		return new BattleParam()
		{
			lv = lv,
			cost = cost,
			hp = hp,
			hp_max = hp_max,
			atk = atk,
			def = def,
			spell_atk = spell_atk,
			spell_def = spell_def,
			avoid = avoid,
			critical = critical,
			stagger_atk = stagger_atk,
			stagger_def = stagger_def,
			down_atk = down_atk,
			down_def = down_def,
			element = element.Clone(),
			badstatus_ratio = badstatus_ratio.Clone(),
		};
	}

	/// <summary>
	/// Covers only the four attack and defence stats. Any other type reads as 0, and writes to it
	/// are ignored.
	/// </summary>
	public float this[BattleParameterType paramType]
	{
		get
		{
			switch (paramType)
			{
				case BattleParameterType.PhyAtk: return atk;
				case BattleParameterType.PhyDef: return def;
				case BattleParameterType.MagAtk: return spell_atk;
				case BattleParameterType.MagDef: return spell_def;
			}
			return 0;
		}
		set
		{
			switch (paramType)
			{
				case BattleParameterType.PhyAtk: atk = value; break;
				case BattleParameterType.PhyDef: def = value; break;
				case BattleParameterType.MagAtk: spell_atk = value; break;
				case BattleParameterType.MagDef: spell_def = value; break;
			}
		}
	}

	public float SumPhyMagParams()
	{
		return atk + def + spell_atk + spell_def;
	}

	/// <summary>
	/// Subtracts defence from physical and magic attack, each floored at 0 and skipped when the
	/// matching ignore flag is set. Adds the element part, scales by gauge, adds fixed damage, then
	/// scales by motion and body factor. Floors the result and raises it to minDamage. Example: atk
	/// 120 against def 50 gives 70, with spell 0 and element sum 10. Then (80 × 1 + 5) × 1.5 =
	/// 127.5, which floors to 127. The element type dealing the damage is returned through
	/// primary_element_type.
	/// </summary>
	public float GetDamage(AttackValues attacker, ref SkillElementType primary_element_type, float minDamage = 1.0f)
	{
        float dmgValue = 0;
		// 通常技
		float cutAtk = (attacker.atk - (attacker.phy_def_ignore ? 0 : def));
		if (cutAtk < 0) cutAtk = 0;

		float cutSpellAtk = (attacker.spell_atk - (attacker.mag_def_ignore ? 0 : spell_def));
		if (cutSpellAtk < 0) cutSpellAtk = 0;

		if (attacker.is_missile_attack == false) // 飛び道具属性なし
		{
			Element remainElement;
			// Player attacks multiply attack by defence per element, so the defender's element
			// values act as ratios. Enemy attacks subtract defence instead.
			if (attacker.is_player)
			{
				remainElement = Element.MultiplyAtkByDef(attacker.element, element);
			}
			else
			{
				remainElement = Element.AtkMinusDef(attacker.element, element, true);
			}

			// 残ったスキルと装備属性の合計
			float remainElementSum = remainElement.GetAtkSumVal();
			primary_element_type = remainElement.GetPrimaryType();
			// The sum is clamped only after the primary type is read, so a negative remainder
			// still reports a type.
			if (remainElementSum < 0) remainElementSum = 0;

			dmgValue = (cutAtk + cutSpellAtk + remainElementSum) * attacker.gauge_factor + attacker.fixed_damage;
			dmgValue *= attacker.motion_factor;
		}
		else // 飛び道具属性付き
		{ // 残った１番大きい属性値がダメージになる、合計ではない
			// The missile branch takes the primary type from the attacker's raw element values,
			// not from what remains after defence.
			primary_element_type = attacker.element.GetPrimaryType();
			float remainPriAtk = 0;
			if (attacker.is_player)
			{
				remainPriAtk = attacker.element.GetPrimaryAtkVal() * element.GetDef(primary_element_type);
			}
			else
			{
				remainPriAtk = attacker.element.GetPrimaryAtkVal() - element.GetDef(primary_element_type);
			}
			if (remainPriAtk < 0) remainPriAtk = 0;

			// missile_factor splits the doubled weight between physical and magic. At 0.25 the
			// result is cutAtk × 1.5 + cutSpellAtk × 0.5. Only the primary element value is added,
			// not the element sum.
			dmgValue = ((cutAtk * (1 - attacker.missile_factor) * 2f) + (cutSpellAtk * attacker.missile_factor * 2f) + remainPriAtk) * attacker.gauge_factor + attacker.fixed_damage;
			dmgValue *= attacker.motion_factor;
		}

		dmgValue *= attacker.target_body_factor;

		// Flooring comes before the minimum: 0.9 floors to 0 and is then raised to 1 with the
		// default minDamage.
		dmgValue = Mathf.Floor(dmgValue);
		if (dmgValue < minDamage)
		{
			dmgValue = minDamage;
		}
		return dmgValue;
	}

	/// <summary>
	/// Each operator returns a new object and leaves both operands unchanged.
	/// </summary>
	public static BattleParam operator +(BattleParam a, BattleParam b)
	{
		return new BattleParam()
		{
			lv = a.lv + b.lv,
			cost = a.cost + b.cost,
			hp = a.hp + b.hp,
			hp_max = a.hp_max + b.hp_max,
			atk = a.atk + b.atk,
			def = a.def + b.def,
			spell_atk = a.spell_atk + b.spell_atk,
			spell_def = a.spell_def + b.spell_def,
			avoid = a.avoid + b.avoid,
			critical = a.critical + b.critical,
			stagger_atk = a.stagger_atk + b.stagger_atk,
			stagger_def = a.stagger_def + b.stagger_def,
			down_atk = a.down_atk + b.down_atk,
			down_def = a.down_def + b.down_def,
			element = a.element + b.element,
			badstatus_ratio = a.badstatus_ratio + b.badstatus_ratio,
		};
	}

	public static BattleParam operator -(BattleParam a, BattleParam b)
	{
		return new BattleParam()
		{
			lv = a.lv - b.lv,
			cost = a.cost - b.cost,
			hp = a.hp - b.hp,
			hp_max = a.hp_max - b.hp_max,
			atk = a.atk - b.atk,
			def = a.def - b.def,
			spell_atk = a.spell_atk - b.spell_atk,
			spell_def = a.spell_def - b.spell_def,
			avoid = a.avoid - b.avoid,
			critical = a.critical - b.critical,
			stagger_atk = a.stagger_atk - b.stagger_atk,
			stagger_def = a.stagger_def - b.stagger_def,
			down_atk = a.down_atk - b.down_atk,
			down_def = a.down_def - b.down_def,
			element = a.element - b.element,
			badstatus_ratio = a.badstatus_ratio - b.badstatus_ratio,
		};
	}

	public static BattleParam operator *(BattleParam a, BattleParam b)
	{
		return new BattleParam()
		{
			lv = a.lv * b.lv,
			cost = a.cost * b.cost,
			hp = a.hp * b.hp,
			hp_max = a.hp_max * b.hp_max,
			atk = a.atk * b.atk,
			def = a.def * b.def,
			spell_atk = a.spell_atk * b.spell_atk,
			spell_def = a.spell_def * b.spell_def,
			avoid = a.avoid * b.avoid,
			critical = a.critical * b.critical,
			stagger_atk = a.stagger_atk * b.stagger_atk,
			stagger_def = a.stagger_def * b.stagger_def,
			down_atk = a.down_atk * b.down_atk,
			down_def = a.down_def * b.down_def,
			element = a.element * b.element,
			badstatus_ratio = a.badstatus_ratio * b.badstatus_ratio,
		};
	}

	public static BattleParam operator *(BattleParam a, float b)
	{
		return new BattleParam()
		{
			lv = a.lv * b,
			cost = a.cost * b,
			hp = a.hp * b,
			hp_max = a.hp_max * b,
			atk = a.atk * b,
			def = a.def * b,
			spell_atk = a.spell_atk * b,
			spell_def = a.spell_def * b,
			avoid = a.avoid * b,
			critical = a.critical * b,
			stagger_atk = a.stagger_atk * b,
			stagger_def = a.stagger_def * b,
			down_atk = a.down_atk * b,
			down_def = a.down_def * b,
			element = a.element * b,
			badstatus_ratio = a.badstatus_ratio * b,
		};
	}

	/// <summary>
	/// The keys match the field names. Element and badstatus_ratio are written as nested
	/// dictionaries.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		return new Dictionary<string, object>()
		{
			{"lv", lv},
			{"cost", cost},
			{"hp", hp},
			{"hp_max", hp_max},
			{"atk", atk},
			{"def", def},
			{"spell_atk", spell_atk},
			{"spell_def", spell_def},
			{"avoid", avoid},
			{"critical", critical},
			{"stagger_atk", stagger_atk},
			{"stagger_def", stagger_def},
			{"down_atk", down_atk},
			{"down_def", down_def},
			{"element", element.ToDictionary()},
			{"badstatus_ratio", badstatus_ratio.ToDictionary()},
		};
	}

	public string ToJson()
	{
		return Json.Serialize(ToDictionary());
	}

	/// <summary>
	/// Reads the keys written by ToDictionary. The two sub-objects are rebuilt from their nested
	/// dictionaries.
	/// </summary>
	public static BattleParam ToObject(string json)
	{
		Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;

		return new BattleParam()
		{
			lv = CollectionUtils.GetFloat(dict, "lv"),
			cost = CollectionUtils.GetFloat(dict, "cost"),
			hp = CollectionUtils.GetFloat(dict, "hp"),
			hp_max = CollectionUtils.GetFloat(dict, "hp_max"),
			atk = CollectionUtils.GetFloat(dict, "atk"),
			def = CollectionUtils.GetFloat(dict, "def"),
			spell_atk = CollectionUtils.GetFloat(dict, "spell_atk"),
			spell_def = CollectionUtils.GetFloat(dict, "spell_def"),
			avoid = CollectionUtils.GetFloat(dict, "avoid"),
			critical = CollectionUtils.GetFloat(dict, "critical"),
			stagger_atk = CollectionUtils.GetFloat(dict, "stagger_atk"),
			stagger_def = CollectionUtils.GetFloat(dict, "stagger_def"),
			down_atk = CollectionUtils.GetFloat(dict, "down_atk"),
			down_def = CollectionUtils.GetFloat(dict, "down_def"),
			element = Element.ToObject(CollectionUtils.GetObject(dict, "element") as Dictionary<string, object>),
			badstatus_ratio = BadStatusRatio.ToObject(CollectionUtils.GetObject(dict, "badstatus_ratio") as Dictionary<string, object>),
		};
	}
}
