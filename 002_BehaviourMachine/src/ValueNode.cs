/*
 * Holds a float whose result comes from the virtual SetValue and is negated when _Minus is set;
 * subclasses override SetValue.
 */
using UnityEngine;

public class ValueNode : ExecInEditNoLateUpdate
{
	public float _Value;
	protected float _Result;

	/// <summary>
	/// マイナスフラグ
	/// Sum用
	/// </summary>
	public bool _Minus = false;

	protected virtual float SetValue()
	{
		return _Value;
	}
	
	public float result
	{
		get{
			_Result = SetValue();
			
			// マイナスつける
			if(_Minus){
				_Result *= -1f;
			}
			return _Result;
		}
	}
}
