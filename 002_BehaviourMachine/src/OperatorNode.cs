/*
 * Base for nodes that combine child values. On enable it resets its own value and collects the
 * ValueNode of each direct child, skipping children that have none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OperatorNode.
/// </summary>
public class OperatorNode : ValueNode
{	
	protected List<ValueNode> _ValueNodeList = new List<ValueNode>();
	/// <summary>
	/// Ons the enable.
	/// 自分以下の子を見つける、自分自身は除く
	/// </summary>
	protected override void OnEnableBoth()
	{
		_ValueNodeList.Clear ();
		_Value = 0;

		foreach(Transform child in this.transform){
			ValueNode valueNode = child.GetComponent<ValueNode>();
			if(valueNode && valueNode.transform != transform){
				_ValueNodeList.Add(valueNode);
			}
		}
	}
}
