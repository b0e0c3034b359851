/*
 * A chat variant of the scroll dummy. Init only records the controller, and SetElement reuses
 * pooled parts without ever instantiating new ones, caching their parts_chat_message component.
 * Each UpdateRun copies the isHead and isTail results into fields.
 */
using UnityEngine;

// ScrollViewのElement親
// 基本的にはNewScrollDummyのStart終了時に呼んで初期化する
// DrawerFadeを参考に
[System.Obsolete]
public class NewScrollElementDummyChat : NewScrollElementDummy {

	// 前列
	public NewScrollElementDummyChat prev { get { return (NewScrollElementDummyChat)this._Prev; } set { this._Prev = value; } }
	// 後列
	public NewScrollElementDummyChat next { get { return (NewScrollElementDummyChat)this._Next; } set { this._Next = value; } }

	// Element本体
	public parts_chat_message _PartsChatMessage;

	public bool _ConnecterReady;
	// ほんとはprivategetだけど他メソッドでそのまま使った
	public bool _IsHead;
	public bool _IsTail;
	
	/// <summary>
	/// True when this element shows parts and _Next is either null or shows none. For example, a
	/// shown element whose next element is hidden gives true.
	/// </summary>
	public bool isHead {
		get {
			// 表示オブジェクトが消えたらfalse
			if (_UINewScrollElementParts == null) {
				return false;
			}
			// 次列があって、かつその次列が消えたらtrue
			if (_Next) {
				return _Next._UINewScrollElementParts == null;
			}
			// _Nextがnullで自分が表示されてたらtrue
			return _UINewScrollElementParts != null;
		}
	}
	/// <summary>
	/// Mirrors isHead, using _Prev.
	/// </summary>
	public bool isTail {
		get {
			if (_UINewScrollElementParts == null) {
				return false;
			}
			if (_Prev) {
				return _Prev._UINewScrollElementParts == null;
			}
			return _UINewScrollElementParts != null;
		}
	}

	override protected void UpdateRun() {
		// 親更新
		base.UpdateRun();

		// Update更新
		_IsHead = isHead;
		_IsTail = isTail;
	}
	
	public UIConnecter uiConnecter {
		get {
			return null;
		}
	}

	/// <summary>
	/// Skips InOutCheck and SetElement, so parts attach only on ScrManagedUpdate's later enter
	/// edge.
	/// </summary>
	override public void Init(NewScrollController aNewScrollController) {
		// 親
		_NewScrollController = aNewScrollController;
	}
	
	// 入った時に呼ばれる。リスト操作
	override public void SetElement() {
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
			
			_NewScrollController._ActiveList.Add(_UINewScrollElementParts);

			// 親変更
			_UINewScrollElementParts.transform.parent = transform;

			// Unlike the base version, local position is not reset after reparenting and _Obj is
			// not substantiated.
			_UINewScrollElementParts.transform.localScale = _NewScrollController._ScrollElement.transform.localScale;
			
			_UINewScrollElementParts.gameObject.SetActive(true);
			
			_PartsChatMessage = _UINewScrollElementParts.GetComponent<parts_chat_message>();
			SetComponentEnabled(false);
		}
		// 無ければ生成しなくていい。
	}
}
