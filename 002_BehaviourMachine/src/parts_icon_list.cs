/*
 * Base for icon lists that have a filter/sort part. On enable it looks up that part if none is
 * assigned, then hooks its value-changed event. The hook runs the external callback, then the
 * subclass's OnChangeFilterSort, then a full UpdateList, so subclass state is updated before the
 * list reads it. ResetFilterSort lets the subclass seed values before the part reinitialises.
 * Transitions assume a "scroll_view" entry whenever any scroll view is registered: move-in fades
 * that panel from 0 to 1 over 0.1 seconds after gMoveTime, and move-out hides it.
 */
using UnityEngine;

public abstract class parts_icon_list : parts_list_base {
	public parts_filter_sort _PartsFilterSort;

	System.Action _OnChangeFilterSort;


	public void SetOnChangeFilterSort(System.Action aOnChangeFilterSort) {
		_OnChangeFilterSort = aOnChangeFilterSort;
	}



	protected override void OnEnableRun() {
		base.OnEnableRun();

		if ( ! _PartsFilterSort ) {
			_PartsFilterSort = this.GetParts<parts_filter_sort>("parts_filter_sort");
		}

		_PartsFilterSort.SetOnValueChanged(() => {
			if (_OnChangeFilterSort != null) {
				_OnChangeFilterSort();
			}

			OnChangeFilterSort();

			UpdateList();
		});
	}

	public void ResetFilterSort() {
		OnInitFilterSort();

		_PartsFilterSort.InitSortFilter();
	}

	public override void TransitionMoveIn(bool aDontTransit = false) {
		base.TransitionMoveIn(aDontTransit);

		if (_UIScrollViewDic.Count > 0) {
			UIPanel uiPanel = _UIScrollViewDic["scroll_view"].panel;
			uiPanel.alpha = 0.0f;

			LeanTween.value(this.gameObject, (float val) => {
				uiPanel.alpha = val;
			}, 0, 1.0f, 0.1f).setDelay(gMoveTime);
		}
	}

	public override void TransitionMoveOut(bool aDontTransit = false) {
		base.TransitionMoveOut(aDontTransit);

		if (_UIScrollViewDic.Count > 0) {
			UIPanel uiPanel = _UIScrollViewDic["scroll_view"].panel;
			uiPanel.alpha = 0.0f;
		}
	}



	protected abstract void OnInitFilterSort();
	protected abstract void OnChangeFilterSort();
}
