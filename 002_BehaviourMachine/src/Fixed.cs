/*
 * Holds a number as a signed 16-bit count of hundredths: 1.239 is scaled and truncated to 123,
 * then read back as 1.23.
 */
using UnityEngine;

/// <summary>Decimal point implementation; 小数点実装　</summary>
public struct Fixed
{
	private short _value;

	public Fixed(float src)
	{
		_value = (short)(src * 100.0f);
	}

	public short value
	{
		get { return _value; }
	}
	
	public float fvalue
	{
		get { return _value * 0.01f;}
		set { _value = (short)(value * 100.0f); }
	}

	public static Fixed Deserialize(short value)
	{
		return new Fixed {
			_value = value
		};
	}
}
