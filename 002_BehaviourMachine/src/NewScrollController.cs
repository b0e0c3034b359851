/*
 * Lays out one placeholder object per data item in a grid or list under an NGUI scroll view, and
 * tracks the panel's visible range along the scroll axis so each placeholder can be tested against
 * it. Each runtime frame, LateUpdateRun lets every placeholder update, repositions all of them
 * from their list index, refreshes the world-space range markers and fits the drag collider to the
 * panel's clip region. In edit mode, LateUpdateEdit applies the configured clip size, softness,
 * arrow positions and cross-axis offset, then SetScrolAreaSize derives _Min, _Max and how many
 * elements fit. CreateNewScrollElement appends placeholders, and Clear destroys them and resets
 * the counter that numbers new ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unity adds both components with this one; the BoxCollider is resized every runtime frame to the
/// clip region, so drags anywhere on the panel reach the scroll view through UIDragScrollView.
/// </summary>
[RequireComponent(typeof(BoxCollider), typeof(UIDragScrollView))]
public class NewScrollController : EarlyManagedExecInEdit
{
	#region constant

	#endregion


	#region variable

	public						Vector3					_V3Move;

	public						GameObject				_ScrollElement;
	public						UIPanel					_UIPanel;
	public						UIScrollView			_UIScrollView;
	public						UIWidget				_ArrowA;
	public						UIWidget				_ArrowB;
	public						BoxCollider				_BoxCollider;

	/// <summary>
	/// Creation order is layout order: SetElemntPos places each placeholder purely from its index
	/// in this list.
	/// </summary>
	public						List<NewScrollElementDummy> _ScrollElemntDummyList = new List<NewScrollElementDummy>();
	public						List<UINewScrollElementParts> _ActiveList = new List<UINewScrollElementParts>();
	public						List<UINewScrollElementParts> _InactiveList = new List<UINewScrollElementParts>();

	/// <summary>
	/// Exactly one of these nonzero wraps after that many columns (_XCnt) or rows (_YCnt); both
	/// zero places item i at (i*_XInter, i*_YInter), so a single-axis list keeps the other spacing
	/// at zero; both nonzero logs an error and stacks every item at the origin.
	/// </summary>
	public						int						_XCnt;
	public						int						_YCnt;
	/// <summary>
	/// Spacing may be negative; InOutCheck uses its absolute value, but _FitElemntCount keeps the
	/// sign.
	/// </summary>
	public						float					_XInter;
	public						float					_YInter;
	/// <summary>
	/// Clip range along the scroll axis in unscaled UI units; public, but SetScrolAreaSize
	/// overwrites both at Start and on every edit-mode LateUpdate.
	/// </summary>
	public						float					_Min;
	public						float					_Max;
	private						float					_ScrollAreaSize;
	private						float					_FitElemntCount;

	public						bool					_GetElementSize;
	public						Vector2					_V2ElementSize;

	public						int						_CenterOffset;
	public						float					_Width = 540.0f;
	public						float					_Height = 420.0f;
	public						int						_Softness = 5;

	/// <summary>
	/// Only UpdatePos reads this; half of it widens each end of the gizmo markers, e.g. 20 moves
	/// max up 10 and min down 10.
	/// </summary>
	public						float					_InOutCheckOffset;

	private						Vector3					_Center;
	private						Vector2					_Size;

	public						bool					_CreateDeb;
	public						bool					_ClearDeb;
	public						System.Action			_OnDragDirectionCross;

	#endregion


	#region accessor

	/// <summary>
	/// Ceil happens before Abs, so the sign of the spacing changes rounding: 4.3 gives 5, but -4.3
	/// gives Ceil -4 and then 4.
	/// </summary>
	public 						int						fitElemntCount{get{return (int)Mathf.Abs(Mathf.Ceil(_FitElemntCount));}}

	#endregion


	#region public

	#endregion


	#region private

	#endregion


	#region virtual public

	#endregion


	#region virtual protected

	/// <summary>
	/// Names each placeholder GameObject and sets its _ElementNumber; only Clear resets it, so
	/// numbering continues across additions.
	/// </summary>
	protected					int						_ElementCnt;

	[ReadOnly]
	public						Vector3					_V3PosMax;
	[ReadOnly]
	public						Vector3					_V3PosMin;
	[ReadOnly]
	public						Vector3					_V3Center;

	/// <summary>
	/// World distance from the first to the last placeholder along the scroll axis, recomputed in
	/// LateUpdateEdit; _ShowLength is the span between the two range markers.
	/// </summary>
	public						float					_FullLength;
	public						float					_ShowLength;

	/// <summary>
	/// Handle of a pending deferred reset, kept so a newer ResetPosReq can cancel it.
	/// </summary>
	private						Coroutine				_CoroutineResetPos;
	private						bool					_ColliderFlag = true;

	#endregion


	#region MonoBehaviour functions

	/// <summary>
	/// Missing references are only logged, and execution continues into the scroll view setup
	/// below.
	/// </summary>
	protected override void AwakeRun()
	{
		base.AwakeRun();

		if(!_UIPanel)				Debug.LogError("please set _UIPanel");
		if(!_UIScrollView)			Debug.LogError("please set _UIScrollView");
		if(!_BoxCollider)			Debug.LogError("please set _BoxCollider");

		// With disableDragIfFits, NGUI ignores drags while the content fits inside the panel.
		_UIScrollView.disableDragIfFits = true;
		_UIScrollView.dragEffect = UIScrollView.DragEffect.MomentumAndSpring;
	}
	protected override void OnEnableRun()
	{
		// Returns the content to its start and clears each placeholder's in-view flags, so nothing
		// carries over from before the component was disabled.
		_UIScrollView.ResetPosition();
		for(int i = 0; i < _ScrollElemntDummyList.Count; i++)
		{
			_ScrollElemntDummyList[i]._IsIn = false;
			_ScrollElemntDummyList[i]._IsLastIn = false;
		}
	}
	protected override void StartRun()
	{
		SetScrolAreaSize();
	}
	protected override void LateUpdateEdit()
	{
		base.LateUpdateEdit();

		//UIPanelサイズセット
		Vector4 v4Rege = _UIPanel.baseClipRegion;
		// In NGUI, z and w of baseClipRegion are the clip width and height; x and y stay as the
		// clip center.
		v4Rege.w = _Height;
		v4Rege.z = _Width;
		_UIPanel.baseClipRegion = v4Rege;

		if(_UIScrollView.movement == UIScrollView.Movement.Vertical)
		{
			// Softness is applied only along the scroll axis. Arrows sit at the clip corners
			// converted to world units: top-right and bottom-right here, bottom-left and
			// bottom-right in the horizontal branch.
			_UIPanel.clipSoftness = new Vector2(0.0f, _Softness);
			if(_ArrowA)	_ArrowA.transform.position = _UIPanel.transform.position + Vector3.right * _UIPanel.baseClipRegion.z * UIRootScale.scale.x / 2.0f + Vector3.up * _UIPanel.baseClipRegion.w * UIRootScale.scale.y / 2.0f;
			if(_ArrowB)	_ArrowB.transform.position = _UIPanel.transform.position + Vector3.right * _UIPanel.baseClipRegion.z * UIRootScale.scale.x / 2.0f - Vector3.up * _UIPanel.baseClipRegion.w * UIRootScale.scale.y / 2.0f;

			// _CenterOffset shifts the controller on the cross axis: X for vertical lists, Y for
			// horizontal ones.
			transform.SetLocalPositionX(_CenterOffset);

			if(_ScrollElemntDummyList.Count != 0)
			{
				_FullLength = _ScrollElemntDummyList[0].transform.position.y - _ScrollElemntDummyList[_ScrollElemntDummyList.Count - 1].transform.position.y;
			}
			else
			{
				_FullLength = 0.0f;
			}
			_ShowLength = _V3PosMax.y - _V3PosMin.y;
		}
		if(_UIScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			_UIPanel.clipSoftness = new Vector2(_Softness, 0.0f);
			if(_ArrowA)	_ArrowA.transform.position = _UIPanel.transform.position - Vector3.right * _UIPanel.baseClipRegion.z * UIRootScale.scale.x / 2.0f - Vector3.up * _UIPanel.baseClipRegion.w * UIRootScale.scale.y / 2.0f;
			if(_ArrowB)	_ArrowB.transform.position = _UIPanel.transform.position + Vector3.right * _UIPanel.baseClipRegion.z * UIRootScale.scale.x / 2.0f - Vector3.up * _UIPanel.baseClipRegion.w * UIRootScale.scale.y / 2.0f;

			transform.SetLocalPositionY(_CenterOffset);

			if(_ScrollElemntDummyList.Count != 0)
			{
				_FullLength = _ScrollElemntDummyList[0].transform.position.x - _ScrollElemntDummyList[_ScrollElemntDummyList.Count - 1].transform.position.x;
			}
			else
			{
				_FullLength = 0.0f;
			}
			_ShowLength = _V3PosMax.x - _V3PosMin.x;
		}

		//情報取得
		if(_GetElementSize)
		{
			GetElementSize();
			// One-shot inspector toggle: reset after a single measurement.
			_GetElementSize = false;
		}

		//上限下限設定
		SetScrolAreaSize();
	}
	//user
	/// <summary>
	/// 中央位置変更
	/// </summary>
	public void SetCenter(int aTarget)
	{
		//スクロール再計算
		GameCoreRoot.instance.WaitThenCallbackRoutine(()=>
		{
			// Deferred through GameCoreRoot; the content moves by minus half the target's local
			// offset, e.g. a placeholder at (0,-300) shifts it by (0,150).
			_UIScrollView.MoveRelative(-_ScrollElemntDummyList[aTarget].transform.localPosition / 2.0f);
		});
	}
	/// <summary>
	/// ポジションをリセットするように申請を出す。
	/// 最初のエレメントがない場合は最初のエレメントを作ってリセットをかける。
	/// </summary>
	public void ResetPosReq()
	{
		//すでにリセットポジションの予定がある場合は止める
		if(_CoroutineResetPos != null)
		{
			// Cancelling the earlier request collapses several calls before the callback runs into
			// a single reset.
			StopCoroutine(_CoroutineResetPos);
		}
		_CoroutineResetPos = this.WaitThenCallbackRoutine(()=>
		{
			//最初が空の場合は最初の一個を作ってポジションをリセット
			bool deleteFirstElemnt = false;
			// If the first slot has no child content, its element is spawned just for the reset,
			// so the bounds NGUI measures include the start of the list; it is removed again right
			// after.
			if(_ScrollElemntDummyList.Count != 0 && _ScrollElemntDummyList[0] && _ScrollElemntDummyList[0].transform.childCount == 0)
			{
				_ScrollElemntDummyList[0].SetElement();
				deleteFirstElemnt = true;//リセットポジションの後に最初の要素を消す。
			}

			//ポジションリセット
			_UIScrollView.ResetPosition();

			//最初の一つを消す
			if(deleteFirstElemnt)
			{
				_ScrollElemntDummyList[0].RemoveElement();
			}

			// Null marks that no reset is pending.
			_CoroutineResetPos = null;
		});
	}

	protected override void LateUpdateRun()
	{
		//delevop
		if(_CreateDeb)
		{
			// Debug toggle: a null argument binds to the object overload, adding an empty
			// placeholder.
			CreateNewScrollElement(null);
			_CreateDeb = false;
		}
		if(_ClearDeb)
		{
			Clear();
			_ClearDeb = false;
		}

		// Placeholders update first; SetElemntPosAll then re-applies grid positions, so any
		// placement made outside SetElemntPos is overwritten every frame.
		for(int i = 0; i < _ScrollElemntDummyList.Count; i++)
		{
			_ScrollElemntDummyList[i].ScrManagedUpdate();
		}
		SetElemntPosAll();
		UpdatePos();

		//BoxColliderサイズ変更
		Vector4 v4Rege = _UIPanel.baseClipRegion;
		// The collider matches the clip size, and its center offsets the controller's X and the
		// panel's Y local positions.
		_BoxCollider.size = new Vector3(v4Rege.z, v4Rege.w, 0.0f);
		_BoxCollider.center = new Vector3(-transform.localPosition.x, -_UIPanel.transform.localPosition.y, 0.0f);

		//スクロールのコライダー設定
		if(_ColliderFlag)
		{
			_BoxCollider.enabled = true;
		}
		else
		{
			_BoxCollider.enabled = false;
		}
	}

	/// <summary>
	/// Refreshes the range markers whenever an inspector value changes.
	/// </summary>
	protected override void OnValidateEdit()
	{
		base.OnValidateEdit();
		//値更新
		UpdatePos();
	}
	/// <summary>
	/// 値更新
	/// </summary>
	private void UpdatePos()
	{
		//最大位置最低位置データセット
		_V3PosMax = _UIPanel.transform.position;
		_V3PosMin = _UIPanel.transform.position;

		//アウトオフセット
		float outOffset = _InOutCheckOffset;
		if(outOffset != 0.0f)
		{
			// Half the offset goes to each end, so the full offset is the total widening.
			outOffset /= 2;
		}

		//横スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			//最大
			_V3PosMax.x = (_Max + outOffset) * UIRootScale.scale.x;
			//最小
			_V3PosMin.x = (_Min - outOffset) * UIRootScale.scale.x;
		}
		//縦スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Vertical)
		{
			//最大
			_V3PosMax.y = (_Max + outOffset) * UIRootScale.scale.y;
			//最小
			_V3PosMin.y = (_Min - outOffset) * UIRootScale.scale.y;
		}

		//中心
		_V3Center = Vector3.Lerp(_V3PosMax, _V3PosMin, 0.5f);
	}
	/// <summary>
	/// スクロールできる領域の上限と下限をセットする
	/// </summary>
	private void SetScrolAreaSize()
	{
		// The panel position is converted to UI units and shifted by the clip center and
		// clipOffset, which NGUI changes while scrolling, so _Min and _Max follow the visible
		// window. Example with defaults: height 420 plus softness 5 gives 425, so _Max =
		// center+212.5 and _Min = center-212.5; with _YInter -100 the fit count is -4.25.
		_Center = _UIPanel.transform.position;
		_Center.x /= UIRootScale.scale.x;
		_Center.y /= UIRootScale.scale.y;
		_Center.z /= UIRootScale.scale.z;
		_Center += new Vector3(_UIPanel.baseClipRegion.x, _UIPanel.baseClipRegion.y, 0.0f);
		_Center += new Vector3(_UIPanel.clipOffset.x, _UIPanel.clipOffset.y, 0.0f);
		_Size = new Vector2(_UIPanel.baseClipRegion.z, _UIPanel.baseClipRegion.w);

		//横幅スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			_Size.x += _UIPanel.clipSoftness.x;
			//上限下限
			_Max = _Center.x + _Size.x / 2;
			_Min = _Center.x - _Size.x / 2;
		}
		//縦スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Vertical)
		{
			_Size.y += _UIPanel.clipSoftness.y;
			//上限下限
			_Max = _Center.y + _Size.y / 2;
			_Min = _Center.y - _Size.y / 2;
		}

		//スクロール可能領域セット
		_ScrollAreaSize = _Max - _Min;

		//縦スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Vertical)
		{
			//入る数を計算
			_FitElemntCount = _ScrollAreaSize / _YInter;
		}
		//横スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			//入る数を計算
			_FitElemntCount = _ScrollAreaSize / _XInter;
		}
	}
	/// <summary>
	/// デフォルト状態でのサイズを計算
	/// </summary>
	private void GetElementSize()
	{
		// A temporary instance is measured and destroyed at once; the largest widget width and
		// height, inactive widgets included, are scaled by its localScale and may come from
		// different widgets.
		GameObject goObj = GameObject.Instantiate(_ScrollElement) as GameObject;
		goObj.transform.parent = transform;
		goObj.transform.localScale = _ScrollElement.transform.localScale;
		List<UIWidget> uiWidgetList = new List<UIWidget>();
		uiWidgetList.AddRange(goObj.GetComponentsInChildren<UIWidget>(true));
		_V2ElementSize = Vector2.zero;
		for(int i = 0; i < uiWidgetList.Count; i++)
		{
			if(_V2ElementSize.x < uiWidgetList[i].width * goObj.transform.localScale.x)
			{
				_V2ElementSize.x = uiWidgetList[i].width * goObj.transform.localScale.x;
			}
			if(_V2ElementSize.y < uiWidgetList[i].height * goObj.transform.localScale.y)
			{
				_V2ElementSize.y = uiWidgetList[i].height * goObj.transform.localScale.y;
			}
		}
		DestroyImmediate(goObj);
	}
	/// <summary>
	/// この関数は外から呼ばれるもの。
	/// 通常の生成と同じように生成、初期化を行う
	/// </summary>
	public virtual void CreateNewScrollElement<T>(T aObj, bool isResetPos = true)
	{
		//回す
		((MonoBehaviour)_UIScrollView).enabled = true;

		//dummyobject生成
		GameObject goObj = new GameObject(_ElementCnt.ToString());
		NewScrollElementDummy scrollElementDummy = goObj.AddComponent<NewScrollElementDummy>();
		scrollElementDummy._ElementNumber = _ElementCnt;
		scrollElementDummy._Obj = aObj;

		//親セットしてサイズとリストを初期化
		scrollElementDummy._UIPanel = _UIPanel;
		scrollElementDummy.transform.parent = transform;
		scrollElementDummy.transform.localScale = Vector3.one;

		//前のエレメントとリンク繋ぐ
		if(_ScrollElemntDummyList.Count != 0)
		{
			scrollElementDummy._Prev = _ScrollElemntDummyList[_ScrollElemntDummyList.Count - 1];
			_ScrollElemntDummyList[_ScrollElemntDummyList.Count - 1]._Next = scrollElementDummy;
		}

		//リストに登録
		_ScrollElemntDummyList.Add(scrollElementDummy);
		//ポジション設定
		SetElemntPos(_ScrollElemntDummyList.Count - 1);
		// Init runs only after the placeholder is parented, scaled and placed.
		scrollElementDummy.Init(this);

		//最初のエレメント作る場合はポジショニング
		if(isResetPos)
		{
			// Passing false lets bulk additions skip the deferred reset.
			ResetPosReq();
		}

		//カウント
		_ElementCnt++;
	}
	public void CreateNewScrollElement(object aObj, bool isResetPos = true)
	{
		//回す
		((MonoBehaviour)_UIScrollView).enabled = true;

		//dummyobject生成
		GameObject goObj = new GameObject(_ElementCnt.ToString());
		NewScrollElementDummy scrollElementDummy = goObj.AddComponent<NewScrollElementDummy>();
		scrollElementDummy._ElementNumber = _ElementCnt;
		scrollElementDummy._Obj = aObj;

		//親セットしてサイズとリストを初期化
		scrollElementDummy._UIPanel = _UIPanel;
		scrollElementDummy.transform.parent = transform;
		scrollElementDummy.transform.localScale = Vector3.one;

		//リストに登録
		_ScrollElemntDummyList.Add(scrollElementDummy);
		//ポジション設定
		SetElemntPos(_ScrollElemntDummyList.Count - 1);
		scrollElementDummy.Init(this);

		//最初のエレメント作る場合はポジショニング
		if(isResetPos)
		{
			ResetPosReq();
		}

		//カウント
		_ElementCnt++;
	}
	/// <summary>
	/// 座標のみのセットポジションを呼ぶ
	/// </summary>
	protected virtual void SetElemntPos(int aId)
	{
		// Example: _XCnt 3, _YCnt 0, index 7 gives column 1, row 2, so (_XInter, 2*_YInter); _YCnt
		// 4, _XCnt 0, index 9 gives row 1, column 2.
		int xCnt;
		int yCnt;
		//横セット
		if(_XCnt != 0 && _YCnt == 0)
		{
			xCnt = aId % _XCnt;
			yCnt = aId / _XCnt;
		}
		//縦セット
		else if(_YCnt != 0 && _XCnt == 0)
		{
			yCnt = aId % _YCnt;
			xCnt = aId / _YCnt;
		}
		//リストスクロールセット
		else if(_YCnt == 0 && _XCnt == 0)
		{
			xCnt = aId;
			yCnt = aId;
		}
		//エラー処理
		else
		{
			xCnt = 0;
			yCnt = 0;
			Debug.LogError("Dont set XCnt and YCnt both");
		}
		//ポジション反映
		_ScrollElemntDummyList[aId].transform.localPosition = new Vector3(_XInter * xCnt, _YInter * yCnt, 0.0f);
	}
	/// <summary>
	/// シンプルセットポジション
	/// </summary>
	private void SetElemntPosAll()
	{
		for(int i = 0; i < _ScrollElemntDummyList.Count; i++)
		{
			SetElemntPos(i);
		}
	}
	/// <summary>
	/// アクティブとインアクティブとシーンデータを消す
	/// </summary>
	public void Clear()
	{
		//清掃
		for(int i = 0; i < _ActiveList.Count; i++)
		{
			// Pooled parts are moved under the controller first, because a part sitting under a
			// placeholder would otherwise be destroyed with it.
			_ActiveList[i].transform.parent = transform;
		}
		for(int i = 0; i < _InactiveList.Count; i++)
		{
			_InactiveList[i].transform.parent = transform;
		}
		for(int i = 0; i < _ScrollElemntDummyList.Count; i++)
		{
			// Destroy takes effect at the end of the frame, while the list and counter are reset
			// immediately.
			Destroy(_ScrollElemntDummyList[i].gameObject);
		}
		_ScrollElemntDummyList.Clear();
		_ElementCnt = 0;
	}
	/// <summary>
	/// アクティブのものをインアクティブに変更して、再度INOUTチェックしてアクティブに
	/// </summary>
	public void Refresh()
	{
		for(int i = 0; i < _ScrollElemntDummyList.Count; i++)
		{
			_ScrollElemntDummyList[i].RemoveElement();
		}
	}
	/// <summary>
	/// アウト(見切れ)チェック
	/// </summary>
	public virtual bool InOutCheck(NewScrollElementDummy aNewScrollElementDummy)
	{
		// The placeholder's world position is converted to UI units to compare with _Min and _Max;
		// its extent is half the spacing on each side, and the range is widened by a quarter
		// spacing. Example: _Min -212.5, _Max 212.5, _YInter -100 gives visible for -287.5 < y <
		// 287.5.
		Vector3 v3Pos = aNewScrollElementDummy.transform.position;
		v3Pos.x /= UIRootScale.scale.x;
		v3Pos.y /= UIRootScale.scale.y;
		v3Pos.z /= UIRootScale.scale.z;

		//横スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Horizontal)
		{
			float width = Mathf.Abs(_XInter);
			if(_Min - width / 4 < v3Pos.x + width / 2 && v3Pos.x - width / 2 < _Max + width / 4)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		//縦スクロール
		if(_UIScrollView.movement == UIScrollView.Movement.Vertical)
		{
			float height = Mathf.Abs(_YInter);
			if(_Min - height / 4 < v3Pos.y + height / 2 && v3Pos.y - height / 2 < _Max + height / 4)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		// Reached only when movement is neither Horizontal nor Vertical.
		return false;
	}
	private void OnDrawGizmos()
	{
		// Yellow marks the max end; red marks the min end and the midpoint.
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(_V3PosMax, Vector3.one * 0.1f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(_V3PosMin, Vector3.one * 0.1f);
		Gizmos.DrawWireCube(_V3Center, Vector3.one * 0.1f);

		Gizmos.DrawLine(_V3PosMax, _V3PosMin);
	}
	/// <summary>
	/// スクロールのコライダー設定
	/// </summary>
	public void SetScrollCollider(bool enable)
	{
		// Stored only; LateUpdateRun applies it to the collider on the next frame.
		_ColliderFlag = enable;
	}

	#endregion
}
