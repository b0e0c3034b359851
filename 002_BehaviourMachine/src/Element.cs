/*
 * Holds an attack and a defence value for each of five elements (fire, ice, thunder, light, dark)
 * and supplies the arithmetic that combines them. Values are read or written by enum through the
 * indexer or the attack and defence getters. Operators and static helpers work field by field and
 * return a new instance, leaving their inputs unchanged. A string-keyed dictionary round trip
 * serialises the values. Query methods find the strongest attack element, collect weak defence
 * elements into a reused list, and rank an instance by the first element it carries.
 */
using System.Collections.Generic;

[System.Serializable]
public class Element
{
	public float fire_atk;
	public float fire_def;
	public float ice_atk;
	public float ice_def;
	public float thunder_atk;
	public float thunder_def;
	public float light_atk;
	public float light_def;
	public float dark_atk;
	public float dark_def;

	/// <summary>
	/// Scan order for the player branch of GetWeakDefTypes, so it sets the order of the returned
	/// types; None is listed here but filtered out there.
	/// </summary>
	private SkillElementType[] _skillElementTypes = {  SkillElementType.None, SkillElementType.Fire, SkillElementType.Ice, SkillElementType.Thunder, SkillElementType.Light, SkillElementType.Dark };
	/// <summary>
	/// Buffer that GetWeakDefTypes clears and returns, so a list a caller keeps is emptied and
	/// refilled by the next call on the same instance.
	/// </summary>
	private System.Collections.Generic.List<SkillElementType> _elementList = new System.Collections.Generic.List<SkillElementType>();
	
	/// <summary>
	/// Builds a fresh instance on each access, so callers may modify it freely.
	/// </summary>
	public static Element zero
	{
		get
		{
			Element result = new Element();
			result.fire_atk = 0f;
			result.fire_def = 0f;
			result.ice_atk = 0f;
			result.ice_def = 0f;
			result.thunder_atk = 0f;
			result.thunder_def = 0f;
			result.light_atk = 0f;
			result.light_def = 0f;
			result.dark_atk = 0f;
			result.dark_def = 0f;
			return result;
		}
	}

	/// <summary>
	/// All ten values are 1, which leaves every field unchanged when used with the element-wise
	/// multiply operator.
	/// </summary>
	public static Element one
	{
		get
		{
			return new Element()
			{
				fire_atk = 1f,
				fire_def = 1f,
				ice_atk = 1f,
				ice_def = 1f,
				thunder_atk = 1f,
				thunder_def = 1f,
				light_atk = 1f,
				light_def = 1f,
				dark_atk = 1f,
				dark_def = 1f,
			};
		}
	}

	/// <summary>
	/// Maps each parameter enum value to one field; an unmatched value reads as 0 and a write to it
	/// is silently ignored.
	/// </summary>
	public float this[SkillElementParamType elementType]
	{
		get
		{
			switch (elementType)
			{
				case SkillElementParamType.FireAtk:
					return fire_atk;
				case SkillElementParamType.FireDef:
					return fire_def;
				case SkillElementParamType.IceAtk:
					return ice_atk;
				case SkillElementParamType.IceDef:
					return ice_def;
				case SkillElementParamType.ThunderAtk:
					return thunder_atk;
				case SkillElementParamType.ThunderDef:
					return thunder_def;
				case SkillElementParamType.LightAtk:
					return light_atk;
				case SkillElementParamType.LightDef:
					return light_def;
				case SkillElementParamType.DarkAtk:
					return dark_atk;
				case SkillElementParamType.DarkDef:
					return dark_def;
				default:
					return 0f;
			}
		}

		set
		{
			switch (elementType)
			{
				case SkillElementParamType.FireAtk:
					fire_atk = value;
					break;
				case SkillElementParamType.FireDef:
					fire_def = value;
					break;
				case SkillElementParamType.IceAtk:
					ice_atk = value;
					break;
				case SkillElementParamType.IceDef:
					ice_def = value;
					break;
				case SkillElementParamType.ThunderAtk:
					thunder_atk = value;
					break;
				case SkillElementParamType.ThunderDef:
					thunder_def = value;
					break;
				case SkillElementParamType.LightAtk:
					light_atk = value;
					break;
				case SkillElementParamType.LightDef:
					light_def = value;
					break;
				case SkillElementParamType.DarkAtk:
					dark_atk = value;
					break;
				case SkillElementParamType.DarkDef:
					dark_def = value;
					break;
			}
		}
	}

	/// <summary>
	/// None or any unmatched type yields 0, the same as an element with no attack.
	/// </summary>
	public float GetAtk(SkillElementType elementType)
	{
		switch (elementType)
		{
			case SkillElementType.Fire: return fire_atk;
			case SkillElementType.Ice: return ice_atk;
			case SkillElementType.Thunder: return thunder_atk;
			case SkillElementType.Light: return light_atk;
			case SkillElementType.Dark: return dark_atk;
			default: return 0f;
		}
	}

	public float GetDef(SkillElementType elementType)
	{
		switch (elementType)
		{
			case SkillElementType.Fire: return fire_def;
			case SkillElementType.Ice: return ice_def;
			case SkillElementType.Thunder: return thunder_def;
			case SkillElementType.Light: return light_def;
			case SkillElementType.Dark: return dark_def;
			default: return 0f;
		}
	}

	/// <summary>
	/// Copies only the ten values; the new instance gets its own empty buffer from the field
	/// initializer.
	/// </summary>
	public Element Clone()
	{
		return new Element()
		{
			fire_atk = fire_atk,
			fire_def = fire_def,
			ice_atk = ice_atk,
			ice_def = ice_def,
			thunder_atk = thunder_atk,
			thunder_def = thunder_def,
			light_atk = light_atk,
			light_def = light_def,
			dark_atk = dark_atk,
			dark_def = dark_def,
		};
	}
	
	/// <summary>
	/// Only the attack fields of the result are set; its defence fields stay 0. Example: a.fire_atk
	/// 10 and d.fire_def 12 give -2, stored as 0 when onlyPositive is true and left at -2 when it
	/// is false.
	/// </summary>
	public static Element AtkMinusDef(Element a, Element d, bool  onlyPositive = true)
	{
		Element result = new Element();
		result.fire_atk = a.fire_atk - d.fire_def;
		if (result.fire_atk < 0 && onlyPositive)
			result.fire_atk = 0;
		result.ice_atk = a.ice_atk - d.ice_def;
		if (result.ice_atk < 0 && onlyPositive)
			result.ice_atk = 0;
		result.thunder_atk = a.thunder_atk - d.thunder_def;
		if (result.thunder_atk < 0 && onlyPositive)
			result.thunder_atk = 0;
		result.light_atk = a.light_atk - d.light_def;
		if (result.light_atk < 0 && onlyPositive)
			result.light_atk = 0;
		result.dark_atk = a.dark_atk - d.dark_def;
		if (result.dark_atk < 0 && onlyPositive)
			result.dark_atk = 0;
		return result;
	}
	
	/// <summary>
	/// Scales each attack by the other side's defence of the same element, e.g. ice_atk 20 times
	/// ice_def 1.5 gives 30; the defence fields of the result stay 0.
	/// </summary>
	public static Element MultiplyAtkByDef(Element a, Element d)
	{
		return new Element()
		{
			fire_atk = a.fire_atk * d.fire_def,
			ice_atk = a.ice_atk * d.ice_def,
			thunder_atk = a.thunder_atk * d.thunder_def,
			light_atk = a.light_atk * d.light_def,
			dark_atk = a.dark_atk * d.dark_def,
		};
	}
	
	/// <summary>
	/// Keys match the field names, and ToObject reads back exactly these keys.
	/// </summary>
	public Dictionary<string, object> ToDictionary()
	{
		return new Dictionary<string, object>
		{
			{"fire_atk", fire_atk},
			{"fire_def", fire_def},
			{"ice_atk", ice_atk},
			{"ice_def", ice_def},
			{"thunder_atk", thunder_atk},
			{"thunder_def", thunder_def},
			{"light_atk", light_atk},
			{"light_def", light_def},
			{"dark_atk", dark_atk},
			{"dark_def", dark_def},
		};
	}
	
	/// <summary>
	/// Each value goes through CollectionUtils.GetFloat, so renaming a key here or in ToDictionary
	/// breaks the round trip.
	/// </summary>
	public static Element ToObject(Dictionary<string, object> dic)
	{
		return new Element()
		{
			fire_atk = CollectionUtils.GetFloat(dic, "fire_atk"),
			fire_def = CollectionUtils.GetFloat(dic, "fire_def"),
			ice_atk = CollectionUtils.GetFloat(dic, "ice_atk"),
			ice_def = CollectionUtils.GetFloat(dic, "ice_def"),
			thunder_atk = CollectionUtils.GetFloat(dic, "thunder_atk"),
			thunder_def = CollectionUtils.GetFloat(dic, "thunder_def"),
			light_atk = CollectionUtils.GetFloat(dic, "light_atk"),
			light_def = CollectionUtils.GetFloat(dic, "light_def"),
			dark_atk = CollectionUtils.GetFloat(dic, "dark_atk"),
			dark_def = CollectionUtils.GetFloat(dic, "dark_def"),
		};
	}
	
	/// <summary>
	/// Starting at 0 means negative attacks never win, and an instance whose attacks are all 0 or
	/// below returns 0.
	/// </summary>
	public float GetPrimaryAtkVal()
	{
		float result = 0.0f;
		if (fire_atk > result)
			result = fire_atk;
		if (ice_atk > result)
			result = ice_atk;
		if (thunder_atk > result)
			result = thunder_atk;
		if (light_atk > result)
			result = light_atk;
		if (dark_atk > result)
			result = dark_atk;
		return result;
	}

	/// <summary>
	/// Uses the same strict comparison as GetPrimaryAtkVal, so ties go to the earlier element, e.g.
	/// fire 5 and dark 5 give Fire; if no attack is above 0 the result is None.
	/// </summary>
	public SkillElementType GetPrimaryType()
	{
		float badk = 0.0f;
		SkillElementType result = SkillElementType.None;
		if (fire_atk > badk)
		{
			badk = fire_atk;
			result = SkillElementType.Fire;
		}
		if (ice_atk > badk)
		{
			badk = ice_atk;
			result = SkillElementType.Ice;
		}
		if (thunder_atk > badk)
		{
			badk = thunder_atk;
			result = SkillElementType.Thunder;
		}
		if (light_atk > badk)
		{
			badk = light_atk;
			result = SkillElementType.Light;
		}
		if (dark_atk > badk)
		{
			badk = dark_atk;
			result = SkillElementType.Dark;
		}
		return result;
	}

	/// <summary>
	/// Plain sum, so negative attacks (possible after the subtraction operator) reduce the total.
	/// </summary>
	public float GetAtkSumVal()
	{
		return fire_atk + ice_atk + thunder_atk + light_atk + dark_atk;
	}

	/// <summary>
	/// The two branches use different rules: for a player, the elements sharing the lowest defence;
	/// otherwise, the elements whose defence is at least 1.5.
	/// </summary>
	public System.Collections.Generic.List<SkillElementType> GetWeakDefTypes(bool isPlayer = false)
	{	
		_elementList.Clear();
		if (isPlayer)
		{
			// Starting at MaxValue lets any real defence replace it, so the check below only fails
			// when no defence compared lower, such as when every defence is MaxValue or NaN.
			var def = float.MaxValue;
			if (fire_def < def)
				def = fire_def;
			if (ice_def < def)
				def = ice_def;
			if (thunder_def < def)
				def = thunder_def;
			if (light_def < def)
				def = light_def;
			if (dark_def < def)
				def = dark_def;

			if (def != float.MaxValue)
			{
				// Exact equality holds because def was copied from one of these fields, so ties
				// are all listed. Example: fire 0.8, ice 0.8 and the rest 1.0 give Fire and Ice.
				foreach (var type in _skillElementTypes)
				{
					// None is skipped because GetDef returns 0 for it, which would match whenever
					// the lowest defence is 0.
					if (GetDef(type) == def && type != SkillElementType.None)
						_elementList.Add(type);
				}
			}
		}
		else
		{
			// The threshold is inclusive: 1.5 is listed and 1.49 is not. Since MultiplyAtkByDef
			// multiplies attack by defence, 1.5 raises that product by half.
			if (fire_def >= 1.5f)
				_elementList.Add(SkillElementType.Fire);
			if (ice_def >= 1.5f)
				_elementList.Add(SkillElementType.Ice);
			if (thunder_def >= 1.5f)
				_elementList.Add(SkillElementType.Thunder);
			if (light_def >= 1.5f)
				_elementList.Add(SkillElementType.Light);
			if (dark_def >= 1.5f)
				_elementList.Add(SkillElementType.Dark);
		}
		return _elementList;
	}

	/// <summary>
	/// The first element, in order fire to dark, with a positive attack or defence decides the
	/// result: fire gives 4 down to dark giving 0, and an instance with none gives 5, the highest.
	/// </summary>
	public int NeutralPrior()
	{
		if (fire_atk > 0 || fire_def > 0)
			return 4;
		if (ice_atk > 0 || ice_def > 0)
			return 3;
		if (thunder_atk > 0 || thunder_def > 0)
			return 2;
		if (light_atk > 0 || light_def > 0)
			return 1;
		if (dark_atk > 0 || dark_def > 0)
			return 0;	
		return 5;
	}
	
	/// <summary>
	/// Same scan as NeutralPrior, but fire ranks 5, the others 4 down to 1, and an empty instance
	/// 0. Example: an ice-only instance gives 4.
	/// </summary>
	public int FirePrior()
	{
		if (fire_atk > 0 || fire_def > 0)
			return 5;
		if (ice_atk > 0 || ice_def > 0)
			return 4;
		if (thunder_atk > 0 || thunder_def > 0)
			return 3;
		if (light_atk > 0 || light_def > 0)
			return 2;
		if (dark_atk > 0 || dark_def > 0)
			return 1;	
		return 0;
	}
	
	/// <summary>
	/// Ice moves to 5 while the rest keep their relative order; only the first matching element
	/// counts.
	/// </summary>
	public int IcePrior()
	{
		if (fire_atk > 0 || fire_def > 0)
			return 4;
		if (ice_atk > 0 || ice_def > 0)
			return 5;
		if (thunder_atk > 0 || thunder_def > 0)
			return 3;
		if (light_atk > 0 || light_def > 0)
			return 2;
		if (dark_atk > 0 || dark_def > 0)
			return 1;	
		return 0;
	}
	
	/// <summary>
	/// Thunder moves to 5; an instance holding both fire and thunder still returns 4 because fire
	/// is checked first.
	/// </summary>
	public int ThunderPrior()
	{
		if (fire_atk > 0 || fire_def > 0)
			return 4;
		if (ice_atk > 0 || ice_def > 0)
			return 3;
		if (thunder_atk > 0 || thunder_def > 0)
			return 5;
		if (light_atk > 0 || light_def > 0)
			return 2;
		if (dark_atk > 0 || dark_def > 0)
			return 1;
		return 0;
	}

	/// <summary>
	/// Light moves to 5; the other elements keep the scan order of fire, ice, thunder, dark.
	/// </summary>
	public int LightPrior()
	{
		if (fire_atk > 0 || fire_def > 0)
			return 4;
		if (ice_atk > 0 || ice_def > 0)
			return 3;
		if (thunder_atk > 0 || thunder_def > 0)
			return 2;
		if (light_atk > 0 || light_def > 0)
			return 5;
		if (dark_atk > 0 || dark_def > 0)
			return 1;
		return 0;
	}
	
	/// <summary>
	/// Dark moves to 5, but any earlier element that is present wins, e.g. fire plus dark gives 4.
	/// </summary>
	public int DarkPrior()
	{
		if (fire_atk > 0 || fire_def > 0)
			return 4;
		if (ice_atk > 0 || ice_def > 0)
			return 3;
		if (thunder_atk > 0 || thunder_def > 0)
			return 2;
		if (light_atk > 0 || light_def > 0)
			return 1;
		if (dark_atk > 0 || dark_def > 0)
			return 5;
		return 0;
	}
	
	/// <summary>
	/// Adds all ten fields, attack and defence alike, into a new instance.
	/// </summary>
	public static Element operator+(Element a, Element b)
	{
		return new Element()
		{
			fire_atk = a.fire_atk + b.fire_atk,
			fire_def = a.fire_def + b.fire_def,
			ice_atk = a.ice_atk + b.ice_atk,
			ice_def = a.ice_def + b.ice_def,
			thunder_atk = a.thunder_atk + b.thunder_atk,
			thunder_def = a.thunder_def + b.thunder_def,
			light_atk = a.light_atk + b.light_atk,
			light_def = a.light_def + b.light_def,
			dark_atk = a.dark_atk + b.dark_atk,
			dark_def = a.dark_def + b.dark_def,
		};
	}

	/// <summary>
	/// No clamping here, unlike AtkMinusDef, so results may be negative in any field.
	/// </summary>
	public static Element operator-(Element a, Element b)
	{
		return new Element()
		{
			fire_atk = a.fire_atk - b.fire_atk,
			fire_def = a.fire_def - b.fire_def,
			ice_atk = a.ice_atk - b.ice_atk,
			ice_def = a.ice_def - b.ice_def,
			thunder_atk = a.thunder_atk - b.thunder_atk,
			thunder_def = a.thunder_def - b.thunder_def,
			light_atk = a.light_atk - b.light_atk,
			light_def = a.light_def - b.light_def,
			dark_atk = a.dark_atk - b.dark_atk,
			dark_def = a.dark_def - b.dark_def,
		};
	}

	/// <summary>
	/// Pairs attack with attack and defence with defence; passing Element.one returns an equal
	/// copy.
	/// </summary>
	public static Element operator*(Element a, Element b)
	{
		return new Element()
		{
			fire_atk = a.fire_atk * b.fire_atk,
			fire_def = a.fire_def * b.fire_def,
			ice_atk = a.ice_atk * b.ice_atk,
			ice_def = a.ice_def * b.ice_def,
			thunder_atk = a.thunder_atk * b.thunder_atk,
			thunder_def = a.thunder_def * b.thunder_def,
			light_atk = a.light_atk * b.light_atk,
			light_def = a.light_def * b.light_def,
			dark_atk = a.dark_atk * b.dark_atk,
			dark_def = a.dark_def * b.dark_def,
		};
	}

	/// <summary>
	/// Scales all ten fields by the same factor, defence included.
	/// </summary>
	public static Element operator*(Element a, float b)
	{
		return new Element()
		{
			fire_atk = a.fire_atk * b,
			fire_def = a.fire_def * b,
			ice_atk = a.ice_atk * b,
			ice_def = a.ice_def * b,
			thunder_atk = a.thunder_atk * b,
			thunder_def = a.thunder_def * b,
			light_atk = a.light_atk * b,
			light_def = a.light_def * b,
			dark_atk = a.dark_atk * b,
			dark_def = a.dark_def * b,
		};
	}
}
