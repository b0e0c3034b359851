/*
 * Holds forty float modifiers for bad statuses: ten statuses, each with an attack-side and a
 * defence-side rate and time. The class offers ways to build, copy, look up, persist and combine
 * these sets. Instances come from the zero and one factories, from Clone or from ToObject. They
 * are read and written per status through switch-based accessors keyed by either BadStatusType or
 * BadStatusSkillType, and merged with component-wise operators that return fresh objects.
 * ToDictionary and ToObject share one key scheme, so a set can pass through a string-keyed
 * dictionary and be rebuilt from it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 状態異常時効増減
/// </summary>
[System.Serializable]
public class BadStatusRatio
{
	/// <summary> 炎の確率 </summary>
	public float burn_atk_rate;
	/// <summary> 炎の時間 </summary>
	public float burn_atk_time;
	/// <summary> 炎の確率 </summary>
	public float burn_def_rate;
	/// <summary> 炎の時間 </summary>
	public float burn_def_time;
	/// <summary> 凍結の確率 </summary>
	public float freezing_atk_rate;
	/// <summary> 凍結の時間 </summary>
	public float freezing_atk_time;
	/// <summary> 凍結の確率 </summary>
	public float freezing_def_rate;
	/// <summary> 凍結の時間 </summary>
	public float freezing_def_time;
	/// <summary> 感電の確率 </summary>
	public float electrification_atk_rate;
	/// <summary> 感電の時間 </summary>
	public float electrification_atk_time;
	/// <summary> 感電の確率 </summary>
	public float electrification_def_rate;
	/// <summary> 感電の時間 </summary>
	public float electrification_def_time;
	/// <summary> 毒の確率 </summary>
	public float poison_atk_rate;
	/// <summary> 毒の時間 </summary>
	public float poison_atk_time;
	/// <summary> 毒の確率 </summary>
	public float poison_def_rate;
	/// <summary> 毒の時間 </summary>
	public float poison_def_time;
	/// <summary> 麻痺の確率 </summary>
	public float paralysis_atk_rate;
	/// <summary> 麻痺の時間 </summary>
	public float paralysis_atk_time;
	/// <summary> 麻痺の確率 </summary>
	public float paralysis_def_rate;
	/// <summary> 麻痺の時間 </summary>
	public float paralysis_def_time;
	/// <summary> 鈍足の確率 </summary>
	public float slow_atk_rate;
	/// <summary> 鈍足の時間 </summary>
	public float slow_atk_time;
	/// <summary> 鈍足の確率 </summary>
	public float slow_def_rate;
	/// <summary> 鈍足の時間 </summary>
	public float slow_def_time;
	/// <summary> 混乱の確率 </summary>
	public float confusion_atk_rate;
	/// <summary> 混乱の時間 </summary>
	public float confusion_atk_time;
	/// <summary> 混乱の確率 </summary>
	public float confusion_def_rate;
	/// <summary> 混乱の時間 </summary>
	public float confusion_def_time;
	/// <summary> スタンの確率 </summary>
	public float stun_atk_rate;
	/// <summary> スタンの時間 </summary>
	public float stun_atk_time;
	/// <summary> スタンの確率 </summary>
	public float stun_def_rate;
	/// <summary> スタンの時間 </summary>
	public float stun_def_time;
	/// <summary> 睡眠の確率 </summary>
	public float sleeping_atk_rate;
	/// <summary> 睡眠の時間 </summary>
	public float sleeping_atk_time;
	/// <summary> 睡眠の確率 </summary>
	public float sleeping_def_rate;
	/// <summary> 睡眠の時間 </summary>
	public float sleeping_def_time;

	/// <summary> デコイの確率 </summary>
	public float decoyed_atk_rate;
	/// <summary> デコイの時間 </summary>
	public float decoyed_atk_time;
	/// <summary> デコイの確率 </summary>
	public float decoyed_def_rate;
	/// <summary> デコイの時間 </summary>
	public float decoyed_def_time;

	/// <summary>
	/// Builds a fresh instance with all forty fields at 0 on every access, so a caller may mutate
	/// the result without touching any other caller's copy. It is the identity for operator + and
	/// operator -: for any r, r + zero and r - zero keep each field of r unchanged. Multiplying any
	/// set by it with either operator * turns every field to 0.
	/// </summary>
	public static BadStatusRatio zero
	{
		get
		{ 
			// The explicit zero assignments below repeat what float field defaults already give,
			// so new BadStatusRatio() and zero hold the same values.
			var r = new BadStatusRatio();
			r.burn_atk_rate = 0;
			r.burn_atk_time = 0;
			r.burn_def_rate = 0;
			r.burn_def_time = 0;
			r.freezing_atk_rate = 0;
			r.freezing_atk_time = 0;
			r.freezing_def_rate = 0;
			r.freezing_def_time = 0;
			r.electrification_atk_rate = 0;
			r.electrification_atk_time = 0;
			r.electrification_def_rate = 0;
			r.electrification_def_time = 0;
			r.poison_atk_rate = 0;
			r.poison_atk_time = 0;
			r.poison_def_rate = 0;
			r.poison_def_time = 0;
			r.paralysis_atk_rate = 0;
			r.paralysis_atk_time = 0;
			r.paralysis_def_rate = 0;
			r.paralysis_def_time = 0;
			r.slow_atk_rate = 0;
			r.slow_atk_time = 0;
			r.slow_def_rate = 0;
			r.slow_def_time = 0;
			r.confusion_atk_rate = 0;
			r.confusion_atk_time = 0;
			r.confusion_def_rate = 0;
			r.confusion_def_time = 0;
			r.stun_atk_rate = 0;
			r.stun_atk_time = 0;
			r.stun_def_rate = 0;
			r.stun_def_time = 0;
			r.sleeping_atk_rate = 0;
			r.sleeping_atk_time = 0;
			r.sleeping_def_rate = 0;
			r.sleeping_def_time = 0;
			r.decoyed_atk_rate = 0;
			r.decoyed_atk_time = 0;
			r.decoyed_def_rate = 0;
			r.decoyed_def_time = 0;
			return r;
		}
	}
	
	/// <summary>
	/// Builds a new instance with all forty fields set to 1, the identity for the element-wise
	/// operator * between two ratios: if r.burn_atk_rate is 0.3, (r * one).burn_atk_rate is still
	/// 0.3. Like zero, it is rebuilt on each access, so changing one result never leaks into
	/// another.
	/// </summary>
	public static BadStatusRatio one
	{
		get
		{
			return new BadStatusRatio
			{
				
				burn_atk_rate = 1,
				burn_atk_time = 1,
				burn_def_rate = 1,
				burn_def_time = 1,
				freezing_atk_rate = 1,
				freezing_atk_time = 1,
				freezing_def_rate = 1,
				freezing_def_time = 1,
				electrification_atk_rate = 1,
				electrification_atk_time = 1,
				electrification_def_rate = 1,
				electrification_def_time = 1,
				poison_atk_rate = 1,
				poison_atk_time = 1,
				poison_def_rate = 1,
				poison_def_time = 1,
				paralysis_atk_rate = 1,
				paralysis_atk_time = 1,
				paralysis_def_rate = 1,
				paralysis_def_time = 1,
				slow_atk_rate = 1,
				slow_atk_time = 1,
				slow_def_rate = 1,
				slow_def_time = 1,
				confusion_atk_rate = 1,
				confusion_atk_time = 1,
				confusion_def_rate = 1,
				confusion_def_time = 1,
				stun_atk_rate = 1,
				stun_atk_time = 1,
				stun_def_rate = 1,
				stun_def_time = 1,
				sleeping_atk_rate = 1,
				sleeping_atk_time = 1,
				sleeping_def_rate = 1,
				sleeping_def_time = 1,
				decoyed_atk_rate = 1,
				decoyed_atk_time = 1,
				decoyed_def_rate = 1,
				decoyed_def_time = 1,};
		}
	}

	/// <summary>
	/// Copies all forty fields into a new instance. Every field is a float value, so the copy
	/// shares nothing with the source, and later Set calls on either side leave the other
	/// untouched. A field added to the class also needs a line here, or the clone holds 0 for it.
	/// </summary>
	public BadStatusRatio Clone()
	{
		return new BadStatusRatio
		{
			
			burn_atk_rate = burn_atk_rate,
			burn_atk_time = burn_atk_time,
			burn_def_rate = burn_def_rate,
			burn_def_time = burn_def_time,
			freezing_atk_rate = freezing_atk_rate,
			freezing_atk_time = freezing_atk_time,
			freezing_def_rate = freezing_def_rate,
			freezing_def_time = freezing_def_time,
			electrification_atk_rate = electrification_atk_rate,
			electrification_atk_time = electrification_atk_time,
			electrification_def_rate = electrification_def_rate,
			electrification_def_time = electrification_def_time,
			poison_atk_rate = poison_atk_rate,
			poison_atk_time = poison_atk_time,
			poison_def_rate = poison_def_rate,
			poison_def_time = poison_def_time,
			paralysis_atk_rate = paralysis_atk_rate,
			paralysis_atk_time = paralysis_atk_time,
			paralysis_def_rate = paralysis_def_rate,
			paralysis_def_time = paralysis_def_time,
			slow_atk_rate = slow_atk_rate,
			slow_atk_time = slow_atk_time,
			slow_def_rate = slow_def_rate,
			slow_def_time = slow_def_time,
			confusion_atk_rate = confusion_atk_rate,
			confusion_atk_time = confusion_atk_time,
			confusion_def_rate = confusion_def_rate,
			confusion_def_time = confusion_def_time,
			stun_atk_rate = stun_atk_rate,
			stun_atk_time = stun_atk_time,
			stun_def_rate = stun_def_rate,
			stun_def_time = stun_def_time,
			sleeping_atk_rate = sleeping_atk_rate,
			sleeping_atk_time = sleeping_atk_time,
			sleeping_def_rate = sleeping_def_rate,
			sleeping_def_time = sleeping_def_time,
			decoyed_atk_rate = decoyed_atk_rate,
			decoyed_atk_time = decoyed_atk_time,
			decoyed_def_rate = decoyed_def_rate,
			decoyed_def_time = decoyed_def_time,
		};
	}

	/// <summary>
	/// Flattens the fields into a new dictionary of forty entries, each float boxed as object. Rate
	/// fields use their own name as key. Time fields are stored under the field name with "time"
	/// replaced by "timerate", so burn_atk_time is written as "burn_atk_timerate". ToObject reads
	/// exactly these keys, so a key changed here must change there as well.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		// Keys in this collection initializer must stay unique; a repeated key makes the
		// Dictionary's Add throw ArgumentException when the method runs.
		return new Dictionary<string, object>
		{ 
			
			{ "burn_atk_rate", burn_atk_rate },
			{ "burn_atk_timerate", burn_atk_time },
			{ "burn_def_rate", burn_def_rate },
			{ "burn_def_timerate", burn_def_time },
			{ "freezing_atk_rate", freezing_atk_rate },
			{ "freezing_atk_timerate", freezing_atk_time },
			{ "freezing_def_rate", freezing_def_rate },
			{ "freezing_def_timerate", freezing_def_time },
			{ "electrification_atk_rate", electrification_atk_rate },
			{ "electrification_atk_timerate", electrification_atk_time },
			{ "electrification_def_rate", electrification_def_rate },
			{ "electrification_def_timerate", electrification_def_time },
			{ "poison_atk_rate", poison_atk_rate },
			{ "poison_atk_timerate", poison_atk_time },
			{ "poison_def_rate", poison_def_rate },
			{ "poison_def_timerate", poison_def_time },
			{ "paralysis_atk_rate", paralysis_atk_rate },
			{ "paralysis_atk_timerate", paralysis_atk_time },
			{ "paralysis_def_rate", paralysis_def_rate },
			{ "paralysis_def_timerate", paralysis_def_time },
			{ "slow_atk_rate", slow_atk_rate },
			{ "slow_atk_timerate", slow_atk_time },
			{ "slow_def_rate", slow_def_rate },
			{ "slow_def_timerate", slow_def_time },
			{ "confusion_atk_rate", confusion_atk_rate },
			{ "confusion_atk_timerate", confusion_atk_time },
			{ "confusion_def_rate", confusion_def_rate },
			{ "confusion_def_timerate", confusion_def_time },
			{ "stun_atk_rate", stun_atk_rate },
			{ "stun_atk_timerate", stun_atk_time },
			{ "stun_def_rate", stun_def_rate },
			{ "stun_def_timerate", stun_def_time },
			{ "sleeping_atk_rate", sleeping_atk_rate },
			{ "sleeping_atk_timerate", sleeping_atk_time },
			{ "sleeping_def_rate", sleeping_def_rate },
			{ "sleeping_def_timerate", sleeping_def_time },
			
			{ "decoyed_atk_rate", decoyed_atk_rate },
			{ "decoyed_atk_timerate", decoyed_atk_time },
			{ "decoyed_def_rate", decoyed_def_rate },
			{ "decoyed_def_timerate", decoyed_def_time },
		};
	}

	/// <summary>
	/// Rebuilds an instance from a dictionary in the layout ToDictionary writes. It fetches each of
	/// the forty entries through CollectionUtils.GetFloat with the same keys, including the
	/// "_timerate" suffix for time fields. Each field is read independently of the others, so a
	/// dictionary lacking some keys gets whatever GetFloat returns for each absent one.
	/// </summary>
	public static BadStatusRatio ToObject(Dictionary<string, object> dic)
	{
		// Every key string here must match ToDictionary's exactly, case included, for a value
		// written there to land back in the same field.
		return new BadStatusRatio
		{ 
			
			burn_atk_rate = CollectionUtils.GetFloat(dic, "burn_atk_rate"),
			burn_atk_time = CollectionUtils.GetFloat(dic, "burn_atk_timerate"),
			burn_def_rate = CollectionUtils.GetFloat(dic, "burn_def_rate"),
			burn_def_time = CollectionUtils.GetFloat(dic, "burn_def_timerate"),
			freezing_atk_rate = CollectionUtils.GetFloat(dic, "freezing_atk_rate"),
			freezing_atk_time = CollectionUtils.GetFloat(dic, "freezing_atk_timerate"),
			freezing_def_rate = CollectionUtils.GetFloat(dic, "freezing_def_rate"),
			freezing_def_time = CollectionUtils.GetFloat(dic, "freezing_def_timerate"),
			electrification_atk_rate = CollectionUtils.GetFloat(dic, "electrification_atk_rate"),
			electrification_atk_time = CollectionUtils.GetFloat(dic, "electrification_atk_timerate"),
			electrification_def_rate = CollectionUtils.GetFloat(dic, "electrification_def_rate"),
			electrification_def_time = CollectionUtils.GetFloat(dic, "electrification_def_timerate"),
			poison_atk_rate = CollectionUtils.GetFloat(dic, "poison_atk_rate"),
			poison_atk_time = CollectionUtils.GetFloat(dic, "poison_atk_timerate"),
			poison_def_rate = CollectionUtils.GetFloat(dic, "poison_def_rate"),
			poison_def_time = CollectionUtils.GetFloat(dic, "poison_def_timerate"),
			paralysis_atk_rate = CollectionUtils.GetFloat(dic, "paralysis_atk_rate"),
			paralysis_atk_time = CollectionUtils.GetFloat(dic, "paralysis_atk_timerate"),
			paralysis_def_rate = CollectionUtils.GetFloat(dic, "paralysis_def_rate"),
			paralysis_def_time = CollectionUtils.GetFloat(dic, "paralysis_def_timerate"),
			slow_atk_rate = CollectionUtils.GetFloat(dic, "slow_atk_rate"),
			slow_atk_time = CollectionUtils.GetFloat(dic, "slow_atk_timerate"),
			slow_def_rate = CollectionUtils.GetFloat(dic, "slow_def_rate"),
			slow_def_time = CollectionUtils.GetFloat(dic, "slow_def_timerate"),
			confusion_atk_rate = CollectionUtils.GetFloat(dic, "confusion_atk_rate"),
			confusion_atk_time = CollectionUtils.GetFloat(dic, "confusion_atk_timerate"),
			confusion_def_rate = CollectionUtils.GetFloat(dic, "confusion_def_rate"),
			confusion_def_time = CollectionUtils.GetFloat(dic, "confusion_def_timerate"),
			stun_atk_rate = CollectionUtils.GetFloat(dic, "stun_atk_rate"),
			stun_atk_time = CollectionUtils.GetFloat(dic, "stun_atk_timerate"),
			stun_def_rate = CollectionUtils.GetFloat(dic, "stun_def_rate"),
			stun_def_time = CollectionUtils.GetFloat(dic, "stun_def_timerate"),
			sleeping_atk_rate = CollectionUtils.GetFloat(dic, "sleeping_atk_rate"),
			sleeping_atk_time = CollectionUtils.GetFloat(dic, "sleeping_atk_timerate"),
			sleeping_def_rate = CollectionUtils.GetFloat(dic, "sleeping_def_rate"),
			sleeping_def_time = CollectionUtils.GetFloat(dic, "sleeping_def_timerate"),
			
			decoyed_atk_rate = CollectionUtils.GetFloat(dic, "decoyed_atk_rate"),
			decoyed_atk_time = CollectionUtils.GetFloat(dic, "decoyed_atk_timerate"),
			decoyed_def_rate = CollectionUtils.GetFloat(dic, "decoyed_def_rate"),
			decoyed_def_time = CollectionUtils.GetFloat(dic, "decoyed_def_timerate"),
		};
	}

	/// <summary>
	/// Maps a skill-side identifier to the matching rate field, pairing each _atk or _def member
	/// with its status and side. Only burn, freezing, electrification, poison, paralysis, slow,
	/// confusion and sleep have cases, so stun and decoyed rates are not read through this method.
	/// Any other value returns 0 through the default branch.
	/// </summary>
	public float GetRate(BadStatusSkillType type)
	{
		switch (type)
		{
			case BadStatusSkillType.burn_atk:
				return this.burn_atk_rate;
			case BadStatusSkillType.burn_def:
				return this.burn_def_rate;
			case BadStatusSkillType.freezing_atk:
				return this.freezing_atk_rate;
			case BadStatusSkillType.freezing_def:
				return this.freezing_def_rate;
			case BadStatusSkillType.electrification_atk:
				return this.electrification_atk_rate;
			case BadStatusSkillType.electrification_def:
				return this.electrification_def_rate;
			case BadStatusSkillType.poison_atk:
				return this.poison_atk_rate;
			case BadStatusSkillType.poison_def:
				return this.poison_def_rate;
			case BadStatusSkillType.paralysis_atk:
				return this.paralysis_atk_rate;
			case BadStatusSkillType.paralysis_def:
				return this.paralysis_def_rate;
			case BadStatusSkillType.slow_atk:
				return this.slow_atk_rate;
			case BadStatusSkillType.slow_def:
				return this.slow_def_rate;
			case BadStatusSkillType.confusion_atk:
				return this.confusion_atk_rate;
			case BadStatusSkillType.confusion_def:
				return this.confusion_def_rate;
			// The skill identifiers spell this status sleep while the fields use sleeping, so
			// these two cases map across the differing names.
			case BadStatusSkillType.sleep_atk:
				return this.sleeping_atk_rate;
			case BadStatusSkillType.sleep_def:
				return this.sleeping_def_rate;
			// Any identifier without a case lands here and yields 0, which the caller cannot tell
			// apart from a stored rate of 0.
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Same dispatch as GetRate but returns the time field. Both switches list identical cases in
	/// the same order, and keeping rate and time lookups in step depends on their case lists
	/// matching.
	/// </summary>
	public float GetTime(BadStatusSkillType type)
	{
		switch (type)
		{
			case BadStatusSkillType.burn_atk:
				return this.burn_atk_time;
			case BadStatusSkillType.burn_def:
				return this.burn_def_time;
			case BadStatusSkillType.freezing_atk:
				return this.freezing_atk_time;
			case BadStatusSkillType.freezing_def:
				return this.freezing_def_time;
			case BadStatusSkillType.electrification_atk:
				return this.electrification_atk_time;
			case BadStatusSkillType.electrification_def:
				return this.electrification_def_time;
			case BadStatusSkillType.poison_atk:
				return this.poison_atk_time;
			case BadStatusSkillType.poison_def:
				return this.poison_def_time;
			case BadStatusSkillType.paralysis_atk:
				return this.paralysis_atk_time;
			case BadStatusSkillType.paralysis_def:
				return this.paralysis_def_time;
			case BadStatusSkillType.slow_atk:
				return this.slow_atk_time;
			case BadStatusSkillType.slow_def:
				return this.slow_def_time;
			case BadStatusSkillType.confusion_atk:
				return this.confusion_atk_time;
			case BadStatusSkillType.confusion_def:
				return this.confusion_def_time;
			// As in GetRate, sleep_atk and sleep_def read the sleeping_ fields.
			case BadStatusSkillType.sleep_atk:
				return this.sleeping_atk_time;
			case BadStatusSkillType.sleep_def:
				return this.sleeping_def_time;
			// Unmatched identifiers return 0 here just as they do in GetRate.
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Reads the attack-side rate for a status given as BadStatusType. Unlike the skill-type
	/// accessors, it covers all ten statuses, stun and decoyed included. The cases are listed in a
	/// different order from the fields, but each maps to its own field. A value outside the ten
	/// falls to the default and returns 0.
	/// </summary>
	public float GetAtkRate(BadStatusType type)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				return this.burn_atk_rate;
			case BadStatusType.confusion:
				return this.confusion_atk_rate;
			case BadStatusType.electrification:
				return this.electrification_atk_rate;
			case BadStatusType.freezing:
				return this.freezing_atk_rate;
			case BadStatusType.paralysis:
				return this.paralysis_atk_rate;
			case BadStatusType.poison:
				return this.poison_atk_rate;
			case BadStatusType.slow:
				return this.slow_atk_rate;
			// stun is reachable through the BadStatusType accessors; the BadStatusSkillType
			// accessors in this class have no stun case.
			case BadStatusType.stun:
				return this.stun_atk_rate;
			case BadStatusType.sleeping:
				return this.sleeping_atk_rate;
				
			// decoyed is likewise reached only through the BadStatusType accessors.
			case BadStatusType.decoyed:
				return this.decoyed_atk_rate;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Attack-side time lookup with the same ten cases as GetAtkRate, returning 0 for anything
	/// else.
	/// </summary>
	public float GetAtkTime(BadStatusType type)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				return this.burn_atk_time;
			case BadStatusType.confusion:
				return this.confusion_atk_time;
			case BadStatusType.electrification:
				return this.electrification_atk_time;
			case BadStatusType.freezing:
				return this.freezing_atk_time;
			case BadStatusType.paralysis:
				return this.paralysis_atk_time;
			case BadStatusType.poison:
				return this.poison_atk_time;
			case BadStatusType.slow:
				return this.slow_atk_time;
			case BadStatusType.stun:
				return this.stun_atk_time;
			case BadStatusType.sleeping:
				return this.sleeping_atk_time;

			case BadStatusType.decoyed:
				return this.decoyed_atk_time;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Defence-side counterpart of GetAtkRate: the same ten statuses, reading the _def_rate fields,
	/// and 0 for any other value.
	/// </summary>
	public float GetDefRate(BadStatusType type)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				return this.burn_def_rate;
			case BadStatusType.confusion:
				return this.confusion_def_rate;
			case BadStatusType.electrification:
				return this.electrification_def_rate;
			case BadStatusType.freezing:
				return this.freezing_def_rate;
			case BadStatusType.paralysis:
				return this.paralysis_def_rate;
			case BadStatusType.poison:
				return this.poison_def_rate;
			case BadStatusType.slow:
				return this.slow_def_rate;
			case BadStatusType.stun:
				return this.stun_def_rate;
			case BadStatusType.sleeping:
				return this.sleeping_def_rate;

			case BadStatusType.decoyed:
				return this.decoyed_def_rate;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Defence-side time lookup. Together with GetAtkRate, GetAtkTime and GetDefRate, it can read
	/// each of the forty fields, one per status, side and kind.
	/// </summary>
	public float GetDefTime(BadStatusType type)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				return this.burn_def_time;
			case BadStatusType.confusion:
				return this.confusion_def_time;
			case BadStatusType.electrification:
				return this.electrification_def_time;
			case BadStatusType.freezing:
				return this.freezing_def_time;
			case BadStatusType.paralysis:
				return this.paralysis_def_time;
			case BadStatusType.poison:
				return this.poison_def_time;
			case BadStatusType.slow:
				return this.slow_def_time;
			case BadStatusType.stun:
				return this.stun_def_time;
			case BadStatusType.sleeping:
				return this.sleeping_def_time;
				
			case BadStatusType.decoyed:
				
				return this.decoyed_def_time;
			default:
				return 0f;
		}
	}

	/// <summary>
	/// Writes value into the rate field chosen by the same skill-type mapping GetRate uses, so
	/// SetRate(t, v) followed by GetRate(t) returns v for every handled t. The instance is changed
	/// in place, unlike with the operators. No range check is made, so negative or above-1 rates
	/// are stored as given.
	/// </summary>
	public void SetRate(BadStatusSkillType type, float value)
	{
		switch (type)
		{
			case BadStatusSkillType.burn_atk:
				this.burn_atk_rate = value;
				break;
			case BadStatusSkillType.burn_def:
				this.burn_def_rate = value;
				break;
			case BadStatusSkillType.freezing_atk:
				this.freezing_atk_rate = value;
				break;
			case BadStatusSkillType.freezing_def:
				this.freezing_def_rate = value;
				break;
			case BadStatusSkillType.electrification_atk:
				this.electrification_atk_rate = value;
				break;
			case BadStatusSkillType.electrification_def:
				this.electrification_def_rate = value;
				break;
			case BadStatusSkillType.poison_atk:
				this.poison_atk_rate = value;
				break;
			case BadStatusSkillType.poison_def:
				this.poison_def_rate = value;
				break;
			case BadStatusSkillType.paralysis_atk:
				this.paralysis_atk_rate = value;
				break;
			case BadStatusSkillType.paralysis_def:
				this.paralysis_def_rate = value;
				break;
			case BadStatusSkillType.slow_atk:
				this.slow_atk_rate = value;
				break;
			case BadStatusSkillType.slow_def:
				this.slow_def_rate = value;
				break;
			case BadStatusSkillType.confusion_atk:
				this.confusion_atk_rate = value;
				break;
			case BadStatusSkillType.confusion_def:
				this.confusion_def_rate = value;
				break;
			// sleep_atk writes sleeping_atk_rate, matching the field GetRate reads for it.
			case BadStatusSkillType.sleep_atk:
				this.sleeping_atk_rate = value;
				break;
			case BadStatusSkillType.sleep_def:
				this.sleeping_def_rate = value;
				break;
			// An unhandled identifier is ignored without error and leaves every field unchanged;
			// GetRate for it still returns 0.
			default:
				break;
		}
	}

	/// <summary>
	/// Time counterpart of SetRate with the same sixteen cases. Stun and decoyed times are not
	/// written through it, and unmatched values are dropped without error.
	/// </summary>
	public void SetTime(BadStatusSkillType type, float value)
	{
		switch (type)
		{
			case BadStatusSkillType.burn_atk:
				this.burn_atk_time = value;
				break;
			case BadStatusSkillType.burn_def:
				this.burn_def_time = value;
				break;
			case BadStatusSkillType.freezing_atk:
				this.freezing_atk_time = value;
				break;
			case BadStatusSkillType.freezing_def:
				this.freezing_def_time = value;
				break;
			case BadStatusSkillType.electrification_atk:
				this.electrification_atk_time = value;
				break;
			case BadStatusSkillType.electrification_def:
				this.electrification_def_time = value;
				break;
			case BadStatusSkillType.poison_atk:
				this.poison_atk_time = value;
				break;
			case BadStatusSkillType.poison_def:
				this.poison_def_time = value;
				break;
			case BadStatusSkillType.paralysis_atk:
				this.paralysis_atk_time = value;
				break;
			case BadStatusSkillType.paralysis_def:
				this.paralysis_def_time = value;
				break;
			case BadStatusSkillType.slow_atk:
				this.slow_atk_time = value;
				break;
			case BadStatusSkillType.slow_def:
				this.slow_def_time = value;
				break;
			case BadStatusSkillType.confusion_atk:
				this.confusion_atk_time = value;
				break;
			case BadStatusSkillType.confusion_def:
				this.confusion_def_time = value;
				break;
			case BadStatusSkillType.sleep_atk:
				this.sleeping_atk_time = value;
				break;
			case BadStatusSkillType.sleep_def:
				this.sleeping_def_time = value;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Stores rate into the attack-side rate field for one of the ten BadStatusType statuses,
	/// mutating this instance. It mirrors GetAtkRate case for case, so a set followed by a get
	/// returns the stored value. Any other type is ignored.
	/// </summary>
	public void SetAtkRate(BadStatusType type, float rate)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				this.burn_atk_rate = rate;
				break;
			case BadStatusType.confusion:
				this.confusion_atk_rate = rate;
				break;
			case BadStatusType.electrification:
				this.electrification_atk_rate = rate;
				break;
			case BadStatusType.freezing:
				this.freezing_atk_rate = rate;
				break;
			case BadStatusType.paralysis:
				this.paralysis_atk_rate = rate;
				break;
			case BadStatusType.poison:
				this.poison_atk_rate = rate;
				break;
			case BadStatusType.slow:
				this.slow_atk_rate = rate;
				break;
			// stun can be set here, which the skill-type setters do not offer.
			case BadStatusType.stun:
				this.stun_atk_rate = rate;
				break;
			case BadStatusType.sleeping:
				this.sleeping_atk_rate = rate;
				break;

			case BadStatusType.decoyed:
				this.decoyed_atk_rate = rate;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Despite its parameter name, this writes the attack-side _time field that GetAtkTime reads,
	/// not a rate field. It covers the same ten statuses and ignores unmatched types.
	/// </summary>
	public void SetAtkTimeRate(BadStatusType type, float rate)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				this.burn_atk_time = rate;
				break;
			case BadStatusType.confusion:
				this.confusion_atk_time = rate;
				break;
			case BadStatusType.electrification:
				this.electrification_atk_time = rate;
				break;
			case BadStatusType.freezing:
				this.freezing_atk_time = rate;
				break;
			case BadStatusType.paralysis:
				this.paralysis_atk_time = rate;
				break;
			case BadStatusType.poison:
				this.poison_atk_time = rate;
				break;
			case BadStatusType.slow:
				this.slow_atk_time = rate;
				break;
			case BadStatusType.stun:
				this.stun_atk_time = rate;
				break;
			case BadStatusType.sleeping:
				this.sleeping_atk_time = rate;
				break;

			case BadStatusType.decoyed:
				this.decoyed_atk_time = rate;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Defence-side counterpart of SetAtkRate, writing the _def_rate field that GetDefRate reads
	/// and ignoring any type outside the ten.
	/// </summary>
	public void SetDefRate(BadStatusType type, float rate)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				this.burn_def_rate = rate;
				break;
			case BadStatusType.confusion:
				this.confusion_def_rate = rate;
				break;
			case BadStatusType.electrification:
				this.electrification_def_rate = rate;
				break;
			case BadStatusType.freezing:
				this.freezing_def_rate = rate;
				break;
			case BadStatusType.paralysis:
				this.paralysis_def_rate = rate;
				break;
			case BadStatusType.poison:
				this.poison_def_rate = rate;
				break;
			case BadStatusType.slow:
				this.slow_def_rate = rate;
				break;
			case BadStatusType.stun:
				this.stun_def_rate = rate;
				break;
			case BadStatusType.sleeping:
				this.sleeping_def_rate = rate;
				break;

			case BadStatusType.decoyed:
				this.decoyed_def_rate = rate;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Writes the defence-side _time field that GetDefTime returns. Together with the other three
	/// BadStatusType setters, it can reach every one of the forty fields.
	/// </summary>
	public void SetDefTimeRate(BadStatusType type, float rate)
	{
		switch (type)
		{
			
			case BadStatusType.burn:
				this.burn_def_time = rate;
				break;
			case BadStatusType.confusion:
				this.confusion_def_time = rate;
				break;
			case BadStatusType.electrification:
				this.electrification_def_time = rate;
				break;
			case BadStatusType.freezing:
				this.freezing_def_time = rate;
				break;
			case BadStatusType.paralysis:
				this.paralysis_def_time = rate;
				break;
			case BadStatusType.poison:
				this.poison_def_time = rate;
				break;
			case BadStatusType.slow:
				this.slow_def_time = rate;
				break;
			case BadStatusType.stun:
				this.stun_def_time = rate;
				break;
			case BadStatusType.sleeping:
				this.sleeping_def_time = rate;
				break;

			case BadStatusType.decoyed:
				this.decoyed_def_time = rate;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Adds two sets field by field into a new instance, leaving both operands untouched. For
	/// example, burn_atk_rate 0.5 plus 0.25 gives 0.75, and the other thirty-nine fields add the
	/// same way. Nothing clamps the sums, so rates can exceed 1. Both operands are dereferenced, so
	/// a null on either side throws NullReferenceException.
	/// </summary>
	public static BadStatusRatio operator +(BadStatusRatio a, BadStatusRatio b)
	{
		// Each field depends only on the same field of a and b, so the order of these initializers
		// does not affect the result.
		return new BadStatusRatio
		{ 
			burn_atk_rate = a.burn_atk_rate + b.burn_atk_rate,
			burn_atk_time = a.burn_atk_time + b.burn_atk_time,
			burn_def_rate = a.burn_def_rate + b.burn_def_rate,
			burn_def_time = a.burn_def_time + b.burn_def_time,
			freezing_atk_rate = a.freezing_atk_rate + b.freezing_atk_rate,
			freezing_atk_time = a.freezing_atk_time + b.freezing_atk_time,
			freezing_def_rate = a.freezing_def_rate + b.freezing_def_rate,
			freezing_def_time = a.freezing_def_time + b.freezing_def_time,
			electrification_atk_rate = a.electrification_atk_rate + b.electrification_atk_rate,
			electrification_atk_time = a.electrification_atk_time + b.electrification_atk_time,
			electrification_def_rate = a.electrification_def_rate + b.electrification_def_rate,
			electrification_def_time = a.electrification_def_time + b.electrification_def_time,
			poison_atk_rate = a.poison_atk_rate + b.poison_atk_rate,
			poison_atk_time = a.poison_atk_time + b.poison_atk_time,
			poison_def_rate = a.poison_def_rate + b.poison_def_rate,
			poison_def_time = a.poison_def_time + b.poison_def_time,
			paralysis_atk_rate = a.paralysis_atk_rate + b.paralysis_atk_rate,
			paralysis_atk_time = a.paralysis_atk_time + b.paralysis_atk_time,
			paralysis_def_rate = a.paralysis_def_rate + b.paralysis_def_rate,
			paralysis_def_time = a.paralysis_def_time + b.paralysis_def_time,
			slow_atk_rate = a.slow_atk_rate + b.slow_atk_rate,
			slow_atk_time = a.slow_atk_time + b.slow_atk_time,
			slow_def_rate = a.slow_def_rate + b.slow_def_rate,
			slow_def_time = a.slow_def_time + b.slow_def_time,
			confusion_atk_rate = a.confusion_atk_rate + b.confusion_atk_rate,
			confusion_atk_time = a.confusion_atk_time + b.confusion_atk_time,
			confusion_def_rate = a.confusion_def_rate + b.confusion_def_rate,
			confusion_def_time = a.confusion_def_time + b.confusion_def_time,
			stun_atk_rate = a.stun_atk_rate + b.stun_atk_rate,
			stun_atk_time = a.stun_atk_time + b.stun_atk_time,
			stun_def_rate = a.stun_def_rate + b.stun_def_rate,
			stun_def_time = a.stun_def_time + b.stun_def_time,
			sleeping_atk_rate = a.sleeping_atk_rate + b.sleeping_atk_rate,
			sleeping_atk_time = a.sleeping_atk_time + b.sleeping_atk_time,
			sleeping_def_rate = a.sleeping_def_rate + b.sleeping_def_rate,
			sleeping_def_time = a.sleeping_def_time + b.sleeping_def_time,
			
			decoyed_atk_rate = a.decoyed_atk_rate + b.decoyed_atk_rate,
			decoyed_atk_time = a.decoyed_atk_time + b.decoyed_atk_time,
			decoyed_def_rate = a.decoyed_def_rate + b.decoyed_def_rate,
			decoyed_def_time = a.decoyed_def_time + b.decoyed_def_time,
		};
	}

	/// <summary>
	/// Subtracts b from a field by field into a new instance. Results can go negative and are not
	/// clamped: a rate of 0.2 minus 0.5 gives -0.3. Computing (a - b) + b returns a's values up to
	/// float rounding.
	/// </summary>
	public static BadStatusRatio operator -(BadStatusRatio a, BadStatusRatio b)
	{
	   return new BadStatusRatio
	   { 
			burn_atk_rate = a.burn_atk_rate - b.burn_atk_rate,
			burn_atk_time = a.burn_atk_time - b.burn_atk_time,
			burn_def_rate = a.burn_def_rate - b.burn_def_rate,
			burn_def_time = a.burn_def_time - b.burn_def_time,
			freezing_atk_rate = a.freezing_atk_rate - b.freezing_atk_rate,
			freezing_atk_time = a.freezing_atk_time - b.freezing_atk_time,
			freezing_def_rate = a.freezing_def_rate - b.freezing_def_rate,
			freezing_def_time = a.freezing_def_time - b.freezing_def_time,
			electrification_atk_rate = a.electrification_atk_rate - b.electrification_atk_rate,
			electrification_atk_time = a.electrification_atk_time - b.electrification_atk_time,
			electrification_def_rate = a.electrification_def_rate - b.electrification_def_rate,
			electrification_def_time = a.electrification_def_time - b.electrification_def_time,
			poison_atk_rate = a.poison_atk_rate - b.poison_atk_rate,
			poison_atk_time = a.poison_atk_time - b.poison_atk_time,
			poison_def_rate = a.poison_def_rate - b.poison_def_rate,
			poison_def_time = a.poison_def_time - b.poison_def_time,
			paralysis_atk_rate = a.paralysis_atk_rate - b.paralysis_atk_rate,
			paralysis_atk_time = a.paralysis_atk_time - b.paralysis_atk_time,
			paralysis_def_rate = a.paralysis_def_rate - b.paralysis_def_rate,
			paralysis_def_time = a.paralysis_def_time - b.paralysis_def_time,
			slow_atk_rate = a.slow_atk_rate - b.slow_atk_rate,
			slow_atk_time = a.slow_atk_time - b.slow_atk_time,
			slow_def_rate = a.slow_def_rate - b.slow_def_rate,
			slow_def_time = a.slow_def_time - b.slow_def_time,
			confusion_atk_rate = a.confusion_atk_rate - b.confusion_atk_rate,
			confusion_atk_time = a.confusion_atk_time - b.confusion_atk_time,
			confusion_def_rate = a.confusion_def_rate - b.confusion_def_rate,
			confusion_def_time = a.confusion_def_time - b.confusion_def_time,
			stun_atk_rate = a.stun_atk_rate - b.stun_atk_rate,
			stun_atk_time = a.stun_atk_time - b.stun_atk_time,
			stun_def_rate = a.stun_def_rate - b.stun_def_rate,
			stun_def_time = a.stun_def_time - b.stun_def_time,
			sleeping_atk_rate = a.sleeping_atk_rate - b.sleeping_atk_rate,
			sleeping_atk_time = a.sleeping_atk_time - b.sleeping_atk_time,
			sleeping_def_rate = a.sleeping_def_rate - b.sleeping_def_rate,
			sleeping_def_time = a.sleeping_def_time - b.sleeping_def_time,
			
			decoyed_atk_rate = a.decoyed_atk_rate - b.decoyed_atk_rate,
			decoyed_atk_time = a.decoyed_atk_time - b.decoyed_atk_time,
			decoyed_def_rate = a.decoyed_def_rate - b.decoyed_def_rate,
			decoyed_def_time = a.decoyed_def_time - b.decoyed_def_time,
		};
	}

	/// <summary>
	/// Multiplies matching fields of two sets into a new instance; it is not a dot product. For
	/// example, a burn_atk_time of 2 times 1.5 gives 3. The one factory is its identity, and
	/// multiplying by zero clears every field. A null operand throws NullReferenceException.
	/// </summary>
	public static BadStatusRatio operator *(BadStatusRatio a, BadStatusRatio b)
	{
	   // Rate fields multiply with rate fields and time fields with time fields; no field mixes
	   // with another.
	   return new BadStatusRatio
	   { 
			burn_atk_rate = a.burn_atk_rate * b.burn_atk_rate,
			burn_atk_time = a.burn_atk_time * b.burn_atk_time,
			burn_def_rate = a.burn_def_rate * b.burn_def_rate,
			burn_def_time = a.burn_def_time * b.burn_def_time,
			freezing_atk_rate = a.freezing_atk_rate * b.freezing_atk_rate,
			freezing_atk_time = a.freezing_atk_time * b.freezing_atk_time,
			freezing_def_rate = a.freezing_def_rate * b.freezing_def_rate,
			freezing_def_time = a.freezing_def_time * b.freezing_def_time,
			electrification_atk_rate = a.electrification_atk_rate * b.electrification_atk_rate,
			electrification_atk_time = a.electrification_atk_time * b.electrification_atk_time,
			electrification_def_rate = a.electrification_def_rate * b.electrification_def_rate,
			electrification_def_time = a.electrification_def_time * b.electrification_def_time,
			poison_atk_rate = a.poison_atk_rate * b.poison_atk_rate,
			poison_atk_time = a.poison_atk_time * b.poison_atk_time,
			poison_def_rate = a.poison_def_rate * b.poison_def_rate,
			poison_def_time = a.poison_def_time * b.poison_def_time,
			paralysis_atk_rate = a.paralysis_atk_rate * b.paralysis_atk_rate,
			paralysis_atk_time = a.paralysis_atk_time * b.paralysis_atk_time,
			paralysis_def_rate = a.paralysis_def_rate * b.paralysis_def_rate,
			paralysis_def_time = a.paralysis_def_time * b.paralysis_def_time,
			slow_atk_rate = a.slow_atk_rate * b.slow_atk_rate,
			slow_atk_time = a.slow_atk_time * b.slow_atk_time,
			slow_def_rate = a.slow_def_rate * b.slow_def_rate,
			slow_def_time = a.slow_def_time * b.slow_def_time,
			confusion_atk_rate = a.confusion_atk_rate * b.confusion_atk_rate,
			confusion_atk_time = a.confusion_atk_time * b.confusion_atk_time,
			confusion_def_rate = a.confusion_def_rate * b.confusion_def_rate,
			confusion_def_time = a.confusion_def_time * b.confusion_def_time,
			stun_atk_rate = a.stun_atk_rate * b.stun_atk_rate,
			stun_atk_time = a.stun_atk_time * b.stun_atk_time,
			stun_def_rate = a.stun_def_rate * b.stun_def_rate,
			stun_def_time = a.stun_def_time * b.stun_def_time,
			sleeping_atk_rate = a.sleeping_atk_rate * b.sleeping_atk_rate,
			sleeping_atk_time = a.sleeping_atk_time * b.sleeping_atk_time,
			sleeping_def_rate = a.sleeping_def_rate * b.sleeping_def_rate,
			sleeping_def_time = a.sleeping_def_time * b.sleeping_def_time,
			
			decoyed_atk_rate = a.decoyed_atk_rate * b.decoyed_atk_rate,
			decoyed_atk_time = a.decoyed_atk_time * b.decoyed_atk_time,
			decoyed_def_rate = a.decoyed_def_rate * b.decoyed_def_rate,
			decoyed_def_time = a.decoyed_def_time * b.decoyed_def_time,
		};
	}

	/// <summary>
	/// Scales all forty fields by the same factor into a new instance. With b = 0.5, a rate of 0.8
	/// becomes 0.4 and a time of 3 becomes 1.5. Only the ratio-then-float operand order is declared
	/// here, so the ratio has to be the left operand.
	/// </summary>
	public static BadStatusRatio operator *(BadStatusRatio a, float b)
	{
	   // The factor applies to rates and times alike, so a negative b flips every sign, and b = 1
	   // returns a field-for-field copy much like Clone.
	   return new BadStatusRatio
	   { 
			burn_atk_rate = a.burn_atk_rate * b,
			burn_atk_time = a.burn_atk_time * b,
			burn_def_rate = a.burn_def_rate * b,
			burn_def_time = a.burn_def_time * b,
			freezing_atk_rate = a.freezing_atk_rate * b,
			freezing_atk_time = a.freezing_atk_time * b,
			freezing_def_rate = a.freezing_def_rate * b,
			freezing_def_time = a.freezing_def_time * b,
			electrification_atk_rate = a.electrification_atk_rate * b,
			electrification_atk_time = a.electrification_atk_time * b,
			electrification_def_rate = a.electrification_def_rate * b,
			electrification_def_time = a.electrification_def_time * b,
			poison_atk_rate = a.poison_atk_rate * b,
			poison_atk_time = a.poison_atk_time * b,
			poison_def_rate = a.poison_def_rate * b,
			poison_def_time = a.poison_def_time * b,
			paralysis_atk_rate = a.paralysis_atk_rate * b,
			paralysis_atk_time = a.paralysis_atk_time * b,
			paralysis_def_rate = a.paralysis_def_rate * b,
			paralysis_def_time = a.paralysis_def_time * b,
			slow_atk_rate = a.slow_atk_rate * b,
			slow_atk_time = a.slow_atk_time * b,
			slow_def_rate = a.slow_def_rate * b,
			slow_def_time = a.slow_def_time * b,
			confusion_atk_rate = a.confusion_atk_rate * b,
			confusion_atk_time = a.confusion_atk_time * b,
			confusion_def_rate = a.confusion_def_rate * b,
			confusion_def_time = a.confusion_def_time * b,
			stun_atk_rate = a.stun_atk_rate * b,
			stun_atk_time = a.stun_atk_time * b,
			stun_def_rate = a.stun_def_rate * b,
			stun_def_time = a.stun_def_time * b,
			sleeping_atk_rate = a.sleeping_atk_rate * b,
			sleeping_atk_time = a.sleeping_atk_time * b,
			sleeping_def_rate = a.sleeping_def_rate * b,
			sleeping_def_time = a.sleeping_def_time * b,
			
			decoyed_atk_rate = a.decoyed_atk_rate * b,
			decoyed_atk_time = a.decoyed_atk_time * b,
			decoyed_def_rate = a.decoyed_def_rate * b,
			decoyed_def_time = a.decoyed_def_time * b,
		};
	}
}
