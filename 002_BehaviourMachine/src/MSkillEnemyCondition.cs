/*
 * Parses the param text, key:value pairs joined by |, into a dictionary on first access and caches
 * it, so "TimeElapsed:1.5" maps TimeElapsed to "1.5". GetParamTimeElapsed reads that entry with
 * invariant culture, or 0 when absent.
 */
using System;
using System.Collections.Generic;

public class MSkillEnemyCondition : BaseMSkillEnemyCondition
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
						// A pair without a colon fails on split[1] and a repeated key fails on
						// Add; the catch below reports either, or a null param, as a
						// UnityException carrying the raw text. Text after a second colon is
						// dropped.
						var split = kv.Split(':');
						_paramDic.Add(split[0], split[1]);
					}
				}
				catch
				{
					throw new UnityEngine.UnityException("cannot split m_skill_enemy_condition.param string : param : " + param);
				}
			}
			return _paramDic;
		}
	}
	private Dictionary<string, string> _paramDic = null;
	
	/// <summary>
	/// "TimeElapsed" の要素を取得
	/// </summary>
	public float GetParamTimeElapsed()
	{
		if(this.paramDic.ContainsKey("TimeElapsed")) {
			// Invariant culture makes "1.5" parse as one and a half regardless of device locale; a
			// non-numeric value throws FormatException.
			return float.Parse(this.paramDic["TimeElapsed"], System.Globalization.CultureInfo.InvariantCulture);	
		}
		return 0.0f;
	}
}
