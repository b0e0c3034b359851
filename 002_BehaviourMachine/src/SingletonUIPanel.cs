/*
 * Keeps at most one NGUI child instance per prefab name under this panel. AddChildObject returns
 * the cached instance for a known name, or adds a new child and records it. RemoveChildObject
 * destroys the instance and forgets it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingletonUIPanel : SingletonMonoBehaviour<SingletonUIPanel>
{
	public Dictionary<string,GameObject> _childs;


	protected override void Awake()
	{
		base.Awake();

		_childs = new Dictionary<string,GameObject>();
	}

	/// <summary>
	/// 指定されたオブジェクトを初期化して追加します
	/// </summary>
	/// <returns>複製されたオブジェクト</returns>
	/// <param name="prefab">登録対象オブジェクト</param>
	public GameObject AddChildObject(GameObject prefab)
	{
		if(prefab!=null)
		{
			// Entries are keyed by prefab.name, so two different prefabs with the same name share
			// one instance.
			if(_childs.ContainsKey(prefab.name))
			{
				return _childs[prefab.name];
			}

			GameObject tgtObj = NGUITools.AddChild(gameObject, prefab);

			if(tgtObj)
			{

				_childs.Add(prefab.name, tgtObj);

				return tgtObj;
			}
			else
			{
				Debug.LogError("SingletonUIPanel.AddChildObject : Can't Instance Prefab");
			}
		}
		else
		{
			Debug.LogError("SingletonUIPanel.AddChildObject : Prefab is Null");
		}

		return null;
	}

	/// <summary>
	/// 指定されたPrefabに対応するオブジェクトの削除処理
	/// </summary>
	/// <param name="prefab">削除対象オブジェクト</param>
	public void RemoveChildObject(GameObject prefab)
	{

		// prefab must be non-null here, since its name is read directly.
		if(_childs.ContainsKey(prefab.name))
		{
			Destroy(_childs[prefab.name]);
			_childs.Remove(prefab.name);

		}
		else
		{
			Debug.LogError("SingletonUIPanel.RemoveChildObject : Not Child");
		}
	}

}
