using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

public class EmbededParts : Instantiater
{
	#region variable

	public UIParts2 _ParentParts;
	public bool _GetSize;
	public List<UIWidget> _UIWidgetList = new List<UIWidget>();
	public List<Vector2> _WidgetSizeList = new List<Vector2>();
	public List<Vector3> _WidgetOffsetList = new List<Vector3>();

	#endregion


	#region accessor

	#endregion


	#region public

	#endregion


	#region private

	#endregion


	#region monobehaviour functions

	#endregion


	#region virtual protected functions

	protected override void AwakeEdit()
	{
		name = "embeded_parts";
	}
	protected override void UpdateEdit()
	{
		//名称
		if(_GoInstantiate)
		{
			if(!string.IsNullOrEmpty(_Suffix))
			{
				name = _GoInstantiate.name + "_" + _Suffix;
			}
			else
			{
				name = _GoInstantiate.name;
			}
		}
	}
	protected override void OnValidateEdit()
	{
		//親パーツ取得
		for(Transform traParent = transform.parent; null != traParent; traParent = traParent.parent)
		{
			UIParts2 uiParts2 = traParent.GetComponent<UIParts2>();
			if(uiParts2)
			{
				_ParentParts = uiParts2;
				break;
			}
		}

		//サイズ取得
		if(_GetSize)
		{
			GameObject goTmp = GameObject.Instantiate(_GoInstantiate) as GameObject;
			goTmp.transform.parent = transform;
			goTmp.transform.ResetTransform();

			//ウィジェット関連リスト初期化
			_UIWidgetList.Clear();
			_UIWidgetList.AddRange(GetComponentsInChildren<UIWidget>());

			//ウィジェットサイズリスト取得
			_WidgetSizeList.Clear();
			_WidgetOffsetList.Clear();
			for(int i = 0; i < _UIWidgetList.Count; i++)
			{
				Vector3 vecSize = new Vector3(transform.lossyScale.x * _UIWidgetList[i].width, transform.lossyScale.y * _UIWidgetList[i].height, 0.0f);
				_WidgetSizeList.Add(vecSize);

				Vector3 vecOffset = _UIWidgetList[i].transform.position - transform.position;
				vecOffset.x /= transform.lossyScale.x;
				vecOffset.y /= transform.lossyScale.y;
				vecOffset.z /= transform.lossyScale.z;

				//pivot考慮
				switch(_UIWidgetList[i].pivot)
				{
				case UIWidget.Pivot.TopLeft:		vecOffset.x += _UIWidgetList[i].width / 2;	vecOffset.y -= _UIWidgetList[i].height / 2;	break;
				case UIWidget.Pivot.Top:											vecOffset.y -= _UIWidgetList[i].height / 2;	break;
				case UIWidget.Pivot.TopRight:		vecOffset.x -= _UIWidgetList[i].width / 2;	vecOffset.y -= _UIWidgetList[i].height / 2;	break;
				case UIWidget.Pivot.Left:			vecOffset.x += _UIWidgetList[i].width / 2;									break;
				case UIWidget.Pivot.Right:			vecOffset.x -= _UIWidgetList[i].width / 2;									break;
				case UIWidget.Pivot.BottomLeft:		vecOffset.x += _UIWidgetList[i].width / 2;	vecOffset.y += _UIWidgetList[i].height / 2;	break;
				case UIWidget.Pivot.Bottom:											vecOffset.y += _UIWidgetList[i].height / 2;	break;
				case UIWidget.Pivot.BottomRight:	vecOffset.x -= _UIWidgetList[i].width / 2;	vecOffset.y += _UIWidgetList[i].height / 2;	break;
				}

				_WidgetOffsetList.Add(vecOffset);
			}
#if UNITY_EDITOR
			EditorApplication.delayCall += () => { if(goTmp) DestroyImmediate(goTmp); };
#else
			DestroyImmediate(goTmp);
#endif
			_GetSize = false;
		}
	}
	/// <summary>
	/// ルートのuiパーツ2を取得する
	/// </summary>
	private UIParts2 GetRootParts(UIParts2 aUIParts2)
	{
		UIParts2 aUIParts2Prev = aUIParts2;
		while(true)
		{
			if(aUIParts2Prev._UIParts2Parent == null)
			{
				return aUIParts2Prev;
			}
			aUIParts2Prev = aUIParts2Prev._UIParts2Parent;
		}
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		//タグ設定
		_GoInstantiated.tag = "EmbededParts";

		//uiパーツ2取得
		UIParts2 uiParts2 = _GoInstantiated.GetComponent<UIParts2>();

		//親パーツ相互登録
		if(_ParentParts)	_ParentParts.AddUIParts2(uiParts2);

		//辞書登録
		if(_ParentParts)	_ParentParts._UIParts2Dic.Add(_GoInstantiated.name, uiParts2);

		//親からシーンデータの情報を受け取る
		if(_ParentParts != null)
		{
			_ParentParts._UIParts2Child.Add(uiParts2);
			uiParts2.SetParent(_ParentParts);
			//ルート情報を代入しておく
			uiParts2._UIParts2Root = GetRootParts(uiParts2);
			uiParts2._UIParts2Parent._WidgetInfoList.AddRange(uiParts2._WidgetInfoList);
		}
	}
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		for(int i = 0; i < _WidgetSizeList.Count; i++)
		{
			Vector3 vecSize = _WidgetSizeList[i];
			Vector3 vecPos = transform.position + new Vector3(_WidgetOffsetList[i].x * transform.lossyScale.x,
															  _WidgetOffsetList[i].y * transform.lossyScale.y,
															  _WidgetOffsetList[i].z * transform.lossyScale.z);
			Gizmos.DrawWireCube(vecPos, vecSize);
		}

		GUIStyle guistyle = new GUIStyle();
		guistyle.fontStyle = FontStyle.Bold;
		GUIStyleState guiStyleState = new GUIStyleState();
		guiStyleState.textColor = Color.yellow;
		guistyle.normal = guiStyleState;
	}

	#endregion
}
