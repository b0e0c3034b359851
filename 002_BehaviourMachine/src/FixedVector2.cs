/*
 * Pairs two Fixed components for a Vector2, so each axis keeps hundredths precision; Deserialize
 * rebuilds it from raw short counts without scaling.
 */
using UnityEngine;

/// <summary>vector2 implementation; vector2実装</summary>
public struct FixedVector2
{
	public Fixed x;
	public Fixed y;
	
	public FixedVector2(Vector2 src)
	{
		x = new Fixed(src.x);
		y = new Fixed(src.y);
	}

	public Vector2 fvalue
	{
		get {return new Vector2(x.fvalue, y.fvalue);}
		set
		{
			x = new Fixed(value.x);
			y = new Fixed(value.y);
		}
	}

	public static FixedVector2 Deserialize(short x, short y)
	{
		return new FixedVector2{
			x = Fixed.Deserialize(x),
			y = Fixed.Deserialize(y)
		};
	}
}
