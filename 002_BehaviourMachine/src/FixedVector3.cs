/*
 * Three Fixed components for a Vector3; the setter goes through each component's fvalue, which
 * scales by 100 and truncates just like the constructor does.
 */
using UnityEngine;

/// <summary>3dvector implementation; 3dvector実装</summary>
public struct FixedVector3
{
	public Fixed x;
	public Fixed y;
	public Fixed z;
	
	public FixedVector3(Vector3 src)
	{
		x = new Fixed(src.x);
		y = new Fixed(src.y);
		z = new Fixed(src.z);
	}

	public Vector3 fvalue
	{
		get {return new Vector3(x.fvalue, y.fvalue, z.fvalue);}
		set
		{
			x.fvalue = value.x;
			y.fvalue = value.y;
			z.fvalue = value.z;
		}
	}

	public static FixedVector3 Deserialize(short x, short y, short z)
	{
		return new FixedVector3{
			x = Fixed.Deserialize(x),
			y = Fixed.Deserialize(y),
			z = Fixed.Deserialize(z)
		};
	}
}
