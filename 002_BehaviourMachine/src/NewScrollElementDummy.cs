/*
 * Acts as a placeholder node in a recycled scroll view. Each frame, ScrManagedUpdate asks the
 * NewScrollController whether this node is in view. On entering, it borrows
 * UINewScrollElementParts from the controller's inactive pool or instantiates the prefab, then
 * fills it from _Obj. On leaving, it returns the parts to the pool. The controller's _ActiveList
 * and _InactiveList are shared by all dummies.
 */
using UnityEngine;

// ScrollViewのElement親
// 基本的にはNewScrollDummyのStart終了時に呼んで初期化する
// DrawerFadeを参考に
[ExecuteInEditMode]
public class NewScrollElementDummy : ExecInEditNoLateUpdate {
	
	// ScrollViewの親
	public NewScrollController _NewScrollController;

	// Element本体
	[HideInInspector]
	public UINewScrollElementParts _UINewScrollElementParts;
	
	// 前列
	public NewScrollElementDummy _Prev;
	// 後列
	public NewScrollElementDummy _Next;
	
	// カメラ範囲内にいるか
	public bool _IsIn;
	/// <summary>
	/// Holds the previous frame's _IsIn, so the enter and leave branches fire once per transition.
	/// </summary>
	public bool _IsLastIn;
	/// <summary>
	/// Set on the frame parts are attached and consumed on the next ScrManagedUpdate.
	/// </summary>
	public bool _Update;

	// UINewScrollElementPartsの_Objへのデータ入れ用
	public object _Obj;

	public UIPanel _UIPanel;

	public int _ElementNumber;

	public bool _ToCenter;
	// ScrollViewのカメラに対して自分がどれくらい離れているか
	public Vector2 _V2FromCenter;
	
	/// <summary>
	/// Parts are attached at once if the node is already in view. The next ScrManagedUpdate still
	/// sees an enter edge: SetElement returns early there, but _Update is set, so components enable
	/// a frame later.
	/// </summary>
	public virtual void Init(NewScrollController aNewScrollController) {
		_NewScrollController = aNewScrollController;
		if (_NewScrollController.InOutCheck(this)) {
			SetElement();
		}
	}

	override protected void OnDestroyRun() {
		RemoveElement();
		_NewScrollController._ScrollElemntDummyList.Remove(this);
	}

	// 毎Updateごと
	public void ScrManagedUpdate() {
		
		// 範囲内判定
		if (_NewScrollController.InOutCheck(this)) {
			_IsIn = true;
		}
		else {
			_IsIn = false;
		}

		// 前フレームで入った要素を有効化
		if (_Update) {
			_UINewScrollElementParts.gameObject.SetActive(true);
			SetComponentEnabled(true);
			_Update = false;
		}
		
		// 外に出た時
		if (!_IsIn && _IsLastIn) {
			RemoveElement();
		}
		
		// 入った時、ここで値が表示される
		if (_IsIn && !_IsLastIn) {
			// 要素をここで再生成
			SetElement();
			// 生成したフレームではなく次のフレームで有効化する
			_Update = true;
		}

		_IsLastIn = _IsIn;
	}

	// 入った時に呼ばれる。リスト操作
	public virtual void SetElement() {
		if (_UINewScrollElementParts) {
			return;
		}

		if (!_NewScrollController) {
			return;
		}

		// 要素が非アクティブリストの中にあるなら非アクティブから略奪してアクティブリストに入れる
		if (_NewScrollController._InactiveList.Count != 0) {
			_UINewScrollElementParts = _NewScrollController._InactiveList[0];
			_UINewScrollElementParts._NewScrollElementDummy = this;

			// 実体を非アクティブリストから削除
			_NewScrollController._InactiveList.Remove(_UINewScrollElementParts);
		}
		else {
			// 無ければ生成
			var lGameObject = (GameObject)GameObject.Instantiate(_NewScrollController._ScrollElement);
			lGameObject.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));
			_UINewScrollElementParts = lGameObject.GetComponent<UINewScrollElementParts>();
			_UINewScrollElementParts._NewScrollElementDummy = this;
		}

		_NewScrollController._ActiveList.Add(_UINewScrollElementParts);

		// 親変更
		_UINewScrollElementParts.transform.parent = transform;
		// ずれ修正
		_UINewScrollElementParts.transform.localPosition = Vector3.zero;
		// Assigning transform.parent keeps the world transform, so position is zeroed and scale is
		// reset to the prefab's.
		_UINewScrollElementParts.transform.localScale = _NewScrollController._ScrollElement.transform.localScale;
		_UINewScrollElementParts.gameObject.SetActive(true);

		var lUINewScrollElementParts = _UINewScrollElementParts.GetComponent<UINewScrollElementParts>();

		// Parts are filled while this object's sibling components are disabled, and
		// ScrManagedUpdate re-enables them on the next frame.
		lUINewScrollElementParts.SubstantiateInternal(_Obj);

		SetComponentEnabled(false);
	}

	/// <summary>
	/// Toggles every MonoBehaviour on this GameObject except this one, so this script keeps
	/// receiving updates.
	/// </summary>
	protected void SetComponentEnabled(bool aEnabled) {
		var lMBs = new System.Collections.Generic.List<MonoBehaviour>();
		lMBs.AddRange(GetComponents<MonoBehaviour>());
		for (int i = 0; i < lMBs.Count; i++) {
			if (lMBs[i] != this) {
				lMBs[i].enabled = aEnabled;
			}
		}
	}

	// 要素を外す
	public void RemoveElement() {
		if (!_UINewScrollElementParts) {
			return;
		}

		// The parts are moved out from under this object before being hidden, so destroying this
		// dummy leaves the pooled parts alive.
		_UINewScrollElementParts.transform.parent = transform.parent;
		
		// アクティブリストから外して非アクティブなリストに追加
		// これやらないと両方に参照が残る。
		_NewScrollController._ActiveList.Remove(_UINewScrollElementParts);
		_NewScrollController._InactiveList.Add(_UINewScrollElementParts);
		
		SetComponentEnabled(false);
		
		_UINewScrollElementParts.GetComponent<UINewScrollElementParts>().UnSubstantiateInternal(_Obj);
		
		_UINewScrollElementParts.gameObject.SetActive(false);

		_UINewScrollElementParts = null;
	}
	
	/// <summary>
	/// Pools and hides the parts without calling UnSubstantiateInternal or toggling components.
	/// </summary>
	void OnDisable() {
		// シリアライズ時null対策
		if (!_UINewScrollElementParts) {
			return;
		}

		_UINewScrollElementParts.transform.parent = transform.parent;

		_NewScrollController._ActiveList.Remove(_UINewScrollElementParts);
		_NewScrollController._InactiveList.Add(_UINewScrollElementParts);

		_UINewScrollElementParts.gameObject.SetActive(false);
		
		_UINewScrollElementParts = null;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;

		// The box is scaled by UIRootScale and uses _XInter or _YInter depending on the scroll
		// direction.
		if(_NewScrollController._UIScrollView.movement == UIScrollView.Movement.Horizontal) {
			Gizmos.DrawWireCube(transform.position, UIRootScale.scale * _NewScrollController._XInter);
		}
		if(_NewScrollController._UIScrollView.movement == UIScrollView.Movement.Vertical) {
			Gizmos.DrawWireCube(transform.position, UIRootScale.scale * _NewScrollController._YInter);
		}
	}

}
