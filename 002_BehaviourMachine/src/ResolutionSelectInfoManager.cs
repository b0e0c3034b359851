/*
 * Keeps the breakdown summary grid, with one ResolutionSelectInfoIcon per material id whose count
 * is the total across the selected equipment. AddMatelial and DeleteMatelial find the icon by
 * comparing the child's name with the material id, then add to or subtract from its count. New
 * icons are created only when adding; icons whose count falls to zero remove themselves through
 * DestroyObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// # ResolutionSelectInfoManager
// 分解時に出る情報ダイアログのクラス
// # 依存クラス
// - MEquipResolution
// - ResolutionSelectInfoIcon
// - UIGrid
#region ResolutionSelectInfoManager
public class ResolutionSelectInfoManager : SingletonMonoBehaviour<ResolutionSelectInfoManager>
{
	/* アタッチ項目 */
	public UIGrid			_grid;		//< 素材アイコンを並べるグリッド
	public GameObject		_gridObject;		//< 素材アイコンのゲームオブジェクト

	//入れられた素材を表示する
	public void AddMatelial(IList<MEquipResolution> materials, bool isMaxPowerUp)
	{
		//レアリティ最大のものを素材にする場合はこのフラグを立てて、表示する素材の2倍の数とする
		foreach(var element in materials)
		{
			// With isMaxPowerUp set, the count doubles, so a num of 3 adds 6.
			var count = element.num;
			if(isMaxPowerUp)
				count *= 2;

			//すでに登録されていたら、二重に登録しない
			bool isRegistered = false;
			foreach(Transform child in _grid.GetComponentInChildren<Transform>())
			{
				var childGameObejct = child.gameObject;
				if(element.material_id.ToString() == childGameObejct.name)
				{
					childGameObejct.GetComponent<ResolutionSelectInfoIcon>().AddMatelialCount(count);
					isRegistered = true;
					break;
				}
			}
			if(isRegistered)
				continue;

			//素材をグリッドに追加して初期化
			var grid			= Instantiate(this._gridObject) as GameObject;
			// The name must be set before SetIconImage, which parses it as the material id.
			grid.name			= element.material_id.ToString();
			grid.transform.parent		= _grid.transform;
			grid.transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
			grid.GetComponent<ResolutionSelectInfoIcon>().SetIconImage();
			grid.GetComponent<ResolutionSelectInfoIcon>().AddMatelialCount(count);
		}

		this._grid.Reposition();
	}

	//分解素材を下げる
	public void DeleteMatelial(IList<MEquipResolution> materials, bool isMaxPowerUp)
	{
		//レアリティ最大のものを素材にする場合はこのフラグを立てて、表示する素材の2倍の数とする
		foreach(var element in materials)
		{
			var count = element.num;
			if(isMaxPowerUp)
				count *= 2;

			//登録されていたら数を減らす
			foreach(Transform child in _grid.GetComponentInChildren<Transform>())
			{
				var childGameObejct = child.gameObject;
				if(element.material_id.ToString() == childGameObejct.name)
				{
					// A material with no icon is skipped, so subtracting never creates an icon.
					childGameObejct.GetComponent<ResolutionSelectInfoIcon>().MinusMatelialCount(count);
					break;
				}
			}
		}
	}

	//指定したオブジェクトを削除する
	public void DestroyObject(GameObject obj)
	{
		UnityEngine.Object.Destroy(obj);
		// Flags the grid to lay out the remaining icons again.
		_grid.repositionNow = true;
	}

	//grid内の子を全て削除する
	public void DestroyChildlens()
	{
		var childCount = _grid.transform.childCount;
		for (int i = 0; i < childCount; ++i) 
		{
			var _child = _grid.transform.GetChild(i).gameObject;
			UnityEngine.Object.Destroy(_child);
		}

	}
}
#endregion
