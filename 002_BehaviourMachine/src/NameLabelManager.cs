using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 吹き出しに表示する名前ラベルを管理する
/// </summary>
public class NameLabelManager : SingletonExecInEdit<NameLabelManager>
{
	/// <summary>
	/// The parts name label prefab.
	/// </summary>
	public parts_name_label _PartsNameLabelPrefab;

	/// <summary>
	/// The _parts name label list.
	/// </summary>
	public List<parts_name_label> _PartsNameLabelList = new List<parts_name_label>();

	/// <summary>
	/// The _init.
	/// </summary>
	[ReadOnly]
	public bool _Init = false;

	/// <summary>
	/// Replaced by the Photon city join limit on the first init.
	/// </summary>
	int _Cnt = 32;

	/// <summary>
	/// Inits the name labels.
	/// </summary>
	public void InitNameLabels()
	{	
		// Runs once; the pool never grows beyond the city join limit.
		if (_Init) {
			return;
		}

		// Cnt
		_Cnt = DatabaseHelper.GetPhotonSetting().city_join_limit;

		// 生成して足りない分を生成する
		for (int i = 0; i < _Cnt; i++) {
			parts_name_label pnl = GameObject.Instantiate(_PartsNameLabelPrefab) as parts_name_label;
			pnl.gameObject.SetActive(false);
			pnl.gameObject.transform.parent = this.transform;
			pnl.gameObject.transform.localScale = Vector3.one;

			_PartsNameLabelList.Add(pnl);
		}

		_Init = true;
	}

	/// <summary>
	/// 名前ラベルを表示する
	/// </summary>
	/// <returns>The name.</returns>
	/// <param name="aPlayerSeed">A player seed.</param>
	public parts_name_label SetName(PlayerSeed aPlayerSeed)
	{
		if (_PartsNameLabelList.Count == 0) {
			// Returns null when all labels are in use, so callers must check.
			return null;
		}

		parts_name_label name = _PartsNameLabelList[0];
		// The taken label leaves the pool until Dispose returns it. It is not activated here.
		_PartsNameLabelList.Remove(name);

		name.SetName(aPlayerSeed.playerName);
		name.playerSeed = aPlayerSeed;

		return name;
	}

	/// <summary>
	/// Dispose the specified aPartsNameLabel.
	/// </summary>
	/// <param name="aPartsNameLabel">A parts name label.</param>
	public static void Dispose(parts_name_label aPartsNameLabel)
	{
		aPartsNameLabel.gameObject.SetActive(false);
		aPartsNameLabel.playerSeed = null;
		// Needs the singleton instance; returning the same label twice puts it in the pool twice.
		instance._PartsNameLabelList.Add(aPartsNameLabel);
	}
}
