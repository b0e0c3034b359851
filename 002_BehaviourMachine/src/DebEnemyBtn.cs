/*
 * Debug button that, in the editor, names itself and its label after the assigned prefab, and at
 * runtime spawns that prefab when clicked.
 */
using System;
using UnityEngine;

public class DebEnemyBtn : ExecInEdit
{
	protected override void OnValidateEdit()
	{
		if (this._UILabel == null)
		{
			this._UILabel = base.GetComponentInChildren<UILabel>();
		}
		if (this._GoPrefab)
		{
			// The chained assignment sets both the GameObject name and the label text to the
			// prefab's name.
			this._UILabel.text = this.name = this._GoPrefab.name;
		}
	}

	private void OnClick()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._GoPrefab);
		if (BattleStage.hasInstance)
		{
			// Without a BattleStage, the instance stays at the scene root.
			gameObject.transform.parent = BattleStage.instance.transform;
		}
	}

	public GameObject _GoPrefab;

	public UILabel _UILabel;
}
