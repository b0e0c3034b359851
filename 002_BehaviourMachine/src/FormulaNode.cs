using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FormulaNode.
/// </summary>
public class FormulaNode : ValueNode
{
	/// <summary>
	/// Only the first OperatorNode found among descendants supplies this formula's result.
	/// </summary>
	OperatorNode _OperatorNode;
	List<ValueNode> _ValueNodeList = new List<ValueNode>();
	List<OperatorNode> _OperatorNodeList = new List<OperatorNode>();

	/// <summary>
	/// The value node dic.
	///  on/off 時にキャッシュする
	/// </summary>
	Dictionary<string, List<ValueNode>> _ValueNodeDic = new Dictionary<string, List<ValueNode>>();

	/// <summary>
	/// Ons the enable.
	/// 
	/// </summary>
	protected override void OnEnableBoth()
	{
		// Rebuilds the name lookup each time the node is enabled.
		this.AwakeEdit();

		_ValueNodeList.Clear();
		_OperatorNodeList.Clear();

		// 全部のValueNode取ってくる
		_ValueNodeList.AddRange(GetComponentsInChildren<ValueNode>());

		// GetComponentsInChildren includes this object itself, so it is taken out to avoid
		// self-assignment.
		_ValueNodeList.Remove(this);

		// OperatorNode
		_OperatorNodeList.AddRange(GetComponentsInChildren<OperatorNode>());

		// OperatorNodeいらない
		for (int i = 0; i < _OperatorNodeList.Count; i++) {
			// Operator nodes compute their own values, so only plain value inputs stay addressable
			// by name.
			_ValueNodeList.Remove(_OperatorNodeList[i]);
		}

		// Dicつくる
		for (int i = 0; i < _ValueNodeList.Count; i++) {

			// Several inputs may share a GameObject name; they are grouped so one key sets all of
			// them. The dictionary is not cleared here, so re-enabling adds the same nodes again.
			if (!_ValueNodeDic.ContainsKey(_ValueNodeList[i].name)) {
				List<ValueNode> v = new List<ValueNode>();
				v.Add(_ValueNodeList[i]);
				_ValueNodeDic.Add(_ValueNodeList[i].name, v);
			} else {
				_ValueNodeDic[_ValueNodeList[i].name].Add(_ValueNodeList[i]);
			}
		}

		// OperatorNode
		_OperatorNode = GetComponentInChildren<OperatorNode>();
	}

	/// <summary>
	/// Returns the operator node's result.
	/// </summary>
	protected override float SetValue()
	{
		// Throws if no OperatorNode exists under this formula.
		return _OperatorNode.result;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="aKey">A key.</param>
	/// <param name="aValue">A value.</param>
	public void SetValue(string aKey, float aValue)
	{
		// The key must match a child GameObject name; an unknown key throws KeyNotFoundException.
		for (int i = 0; i < _ValueNodeDic[aKey].Count; i++) {
			_ValueNodeDic[aKey][i]._Value = aValue;
		}
	}
}
