using UnityEngine;

/// <summary>
/// SumNode.
/// </summary>
public class SumNode : OperatorNode
{
	/// <summary>
	/// マイナス行かないようにするためのフラグ
	/// ダメージ以外で使ってね
	/// </summary>
	public bool _NoMinus = false;

	/// <summary>
	/// An empty input list gives 0.
	/// </summary>
	protected override float SetValue()
	{
		float ans = 0;

		for(int i = 0; i < _ValueNodeList.Count; i++){
			ans += _ValueNodeList[i].result;
		}

		// マイナス行かないようにする
		if( _NoMinus && ans < 0 ){
			// Clamps only the total; single negative inputs still count. For example, 5 and -8
			// give 0.
			ans = 0;
		}

		return ans;
	}
}
