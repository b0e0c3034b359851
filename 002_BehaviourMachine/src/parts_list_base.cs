/*
 * Base for scroll lists. UpdateList clears the scroll controller, runs the optional update
 * callback, lets the subclass add elements through UpdateListSub, and then requests a scroll
 * position reset.
 */
using UnityEngine;

public abstract class parts_list_base : UIParts2 {
	public NewScrollController _NewScrollController;

	System.Action _OnUpdateList;


	protected override void AwakeRun() {
		base.AwakeRun();
	}

	public void SetOnUpdateList(System.Action aOnUpdateList) {
		_OnUpdateList = aOnUpdateList;
	}

	public void Clear() {
		_NewScrollController.Clear();
	}
	
	public virtual void UpdateList() {
		_NewScrollController.Clear();

		if (_OnUpdateList != null) {
			_OnUpdateList();
		}

		UpdateListSub();
		_NewScrollController.ResetPosReq();
	}

	public abstract void UpdateListSub();
}
