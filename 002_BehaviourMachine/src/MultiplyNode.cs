/*
 * Multiplies its child nodes' results in list order; for example, 2, 3 and 4 give 24, and with no
 * children it returns 0.
 */
using UnityEngine;

/// <summary>
/// MultiplyNode.
/// </summary>
public class MultiplyNode : OperatorNode
{
	protected override float SetValue()
	{
		float ans = 0;

		for (int i = 0; i < _ValueNodeList.Count; i++) {
			if (i == 0) {
				ans = _ValueNodeList[i].result;
			} else {
				ans *= _ValueNodeList[i].result;
			}
		}
		
		return ans;
	}
}
