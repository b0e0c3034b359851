/*
 * Enemy skill effect record that parses its param text into a cached dictionary of key:value pairs
 * joined by |, raising a UnityException for malformed text. Numeric effect_type_id and text Calc
 * values are mapped to local enums, unknown values giving None, and the apply type follows from
 * the effect type. GetApplyValueType reports whether a Percent or Direct key is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MSkillEnemyEffect : BaseMSkillEnemyEffect
{
	/// <summary>
	/// パラメータ毎の辞書
	/// </summary>
	public Dictionary<string, string> paramDic
	{
		get
		{
			if(_paramDic == null)
			{
				_paramDic = new Dictionary<string, string>();
				try
				{
					var kvs = param.Split('|');
					foreach(var kv in kvs)
					{
						// A pair without a colon or a repeated key throws inside the try and is
						// rethrown below with the raw param text.
						var split = kv.Split(':');
						_paramDic.Add(split[0], split[1]);
					}
				}
				catch
				{
					throw new UnityEngine.UnityException("cannot split m_skill_enemy_effect.param string : param : " + param);
				}
			}
			return _paramDic;
		}
	}
	private Dictionary<string, string> _paramDic = null;
	
	public SkillEffectType GetSkillType()
	{
		// Scans every enum value on each call; since None is 0, an effect_type_id of 0 or any
		// unlisted number gives None, while 2 gives StatusFluct.
		var skillEffctList = System.Enum.GetValues(typeof(SkillEffectType))
							.Cast<SkillEffectType>()
							.ToList();
		for(var i = 0; i < skillEffctList.Count; i++)
		{
			if(this.effect_type_id == (int)skillEffctList[i])
				return skillEffctList[i];
		}
		return SkillEffectType.None;
	}
	
	public ApplyType GetApplyType()
	{
		// StatusFluct and AddAIEvect apply continuously; HpRecovery and None fall to the default
		// and give ApplyType.None.
		switch(GetSkillType())
		{
		case SkillEffectType.StatusFluct:
		case SkillEffectType.AddAIEvect:
			return ApplyType.Continuous;
		default:
			return ApplyType.None;
		}
	}
	
	public CalcType GetCalcType()
	{
		var calcString = string.Empty;
		// A missing Calc key returns None straight away; TryGetValue replaces the empty initial
		// value when the key exists.
		if(!this.paramDic.TryGetValue("Calc", out calcString))
			return CalcType.None;
		
		var typeList = System.Enum.GetValues(typeof(CalcType))
							.Cast<CalcType>()
							.ToList();
		for(var i = 0; i < typeList.Count; i++)
		{
			// Matches enum names exactly and case-sensitively, so "Mult" gives Mult but "mult" or
			// "3" give None.
			if(typeList[i].ToString() == calcString)
				return typeList[i];
		}
		return CalcType.None;
	}
	
	public string GetApplyValueType()
	{
		// Percent is checked first, so a param holding both keys reports Percent; neither key
		// gives an empty string.
		if(this.paramDic.ContainsKey("Percent"))
			return "Percent";
		if(this.paramDic.ContainsKey("Direct"))
			return "Direct";
		return string.Empty;
	}
	
	
	public enum SkillEffectType
	{
		None,
		HpRecovery,	//HP回復
		StatusFluct,//ステータス変動
		AddAIEvect, //ＡＩEffect付与
	}
	
	/// <summary>
	/// 効果の適用タイプ
	/// </summary>
	public enum ApplyType
	{
		None,
		Continuous,	//継続
	}
	
	public enum CalcType
	{
		None,
		Add,	//加算
		Sub,	//減算
		Mult,	//乗算
		Div,	//除算
	}
}
