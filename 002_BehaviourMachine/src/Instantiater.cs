using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

/// <summary>
/// オブジェクトを増やす
/// </summary>
public class Instantiater : ExecInEditNoLateUpdate
{
	#region variable

	public string					_Suffix;
	public GameObject				_GoInstantiate;
	[HideInInspector]
	public GameObject				_GoInstantiated;
	public System.Action			_OnInstantiate;
	public bool						_ActiveDefault = true;
	public bool						_ReplaceSelf = true;

	#endregion


	#region public

	#endregion


	#region accessor

	#endregion


	#region private

	#endregion


	#region monobehaviour functions

	#endregion


	#region virtual protected functions

	protected override void AwakeEdit()
	{
		name = "instantiater";
	}
	protected override void UpdateEdit()
	{
		//名称
		if(_GoInstantiate)
		{
			name = _GoInstantiate.name;
			if(!string.IsNullOrEmpty(_Suffix))
			{
				name += "_instantiater_" + _Suffix;
			}
			else
			{
				name += "_instantiater";
			}
		}
	}

	protected virtual GameObject GetNewObject()
	{
		return (GameObject)GameObject.Instantiate(_GoInstantiate);
	}
	protected override void OnEnableRun()
	{
		GameObject go = GetNewObject();

		//名前を変える
		if(!string.IsNullOrEmpty(_Suffix))
		{
			go.name = go.name.Replace("(Clone)", string.Empty) + "_" + _Suffix;
		}
		else
		{
			go.name = go.name.Replace("(Clone)", string.Empty);
		}

		//親に設定
		if(_ReplaceSelf)
		{
			go.transform.parent = transform.parent;
		}
		else
		{
			go.transform.parent = transform;
		}

		//情報をコピー
		go.transform.localPosition = gameObject.transform.localPosition;
		go.transform.localEulerAngles = gameObject.transform.localEulerAngles;
		go.transform.localScale = gameObject.transform.localScale;
		if(!_ActiveDefault)
		{
			go.SetActive(false);
		}

		//生成時に呼ばれるイベントを実行
		if(null != _OnInstantiate)
		{
			_OnInstantiate();
		}

		//自分自身を消す
		if(_ReplaceSelf)
		{
			Destroy(gameObject);
		}

		_GoInstantiated = go;

		//親とグリッドを再配置する
		UIGrid uiGrid = null;
		if(go.transform.parent != null)
		{
			uiGrid = go.transform.parent.GetComponent<UIGrid>();
		}
		if(uiGrid)
		{
			uiGrid.RepositionNow();
		}
	}
	public void Activate()
	{
		gameObject.SetActive(true);
	}

	#endregion
}

public class ResourcesInstantiater : Instantiater
{
	#region variable

	public string					_Category;
	public string					_ResourceName;

	#endregion


	#region accessor

	#endregion


	#region public

	#endregion


	#region private

	#endregion


	#region Monobehaviour

	#endregion


	#region virtual protected functions

	protected override void UpdateEdit()
	{
		//名称
		if(_GoInstantiate)
		{
			_ResourceName = _GoInstantiate.name;
			_GoInstantiate = null;
		}
		if(!string.IsNullOrEmpty(_ResourceName))
		{
			name = _ResourceName;
			if(!string.IsNullOrEmpty(_Suffix))
			{
				name += "_instantiater_" + _Suffix;
			}
			else
			{
				name += "_instantiater";
			}
		}
	}

	protected override GameObject GetNewObject()
	{
		GameObject goObj = (GameObject)ResourceManager.instance.getResource(_Category, _ResourceName);
		goObj = (GameObject)GameObject.Instantiate(goObj);
		return goObj;
	}

	#endregion


	#region private

	#endregion
}
