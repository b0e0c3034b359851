/*
 * Base for small popups that attach to a clicked UI element, scale in with a tween, follow that
 * element every frame, and close on input or when the element is hidden. TogglePopup opens, moves
 * or closes the popup depending on what _TraParent holds. Close puts the popup back under its
 * original parent and clears _TraParent, which is the only open/closed state. _IsOpenNow keeps the
 * input check from closing the popup during the frame it opened. Subclasses provide OnClose.
 */
using UnityEngine;

public abstract class parts_popup : UIParts2
{
	public UIWidget		_UIWidgetPivotTarget;
	public Transform	_TraParent;
	public Transform	_TraDefParent;
	private UIPanel		_UIPanel;
	public bool			_IsOpenNow;

	public Vector3		_V3TraSizeDef;
	public Vector3		_V3TraSizeCur;
	public Vector3		_V3TraSizeRatio;


	public enum Pivot
	{
		right_up,
		right_middle,
		right_down,
		left_up,
		left_middle,
		left_down,
		center_up,
		center_middle,
		center_down,
	}
	
	protected override void StartRun ()
	{
		base.StartRun ();
	}

	public bool TogglePopup (
		UIParts2			aUIParts2Parent,
		int					aPanelDepth,
		bool isMagnificationFixed = false
		)
	{
		// A null _TraParent means the popup is closed, so this branch opens it under the given
		// parent.
		if(_TraParent == null) {		// 表示できてない場合はopen
			_TraParent = aUIParts2Parent.transform;

			// The original parent and its world scale are captured only on the first open. Later
			// opens return to that parent and scale against that same default.
			if (_TraDefParent == null) {
				_TraDefParent = transform.parent;
				_V3TraSizeDef = transform.parent.lossyScale;
			}
			transform.parent = aUIParts2Parent.transform;
			
			SetParent(aUIParts2Parent);

			if(!_UIPanel) {
				// The UIPanel is added once and reused, so only its depth changes on each open.
				_UIPanel = gameObject.AddComponent<UIPanel>();
			}
			_UIPanel.depth = aPanelDepth;
			gameObject.SetActive(true);

			// サイズをスクロールに合わせて調整する
			_V3TraSizeCur = transform.parent.lossyScale;
			// Starts at 0.1 so the tween below grows it to the target ratio over 0.2 seconds.
			transform.localScale = Vector3.one * 0.1f;

			// 倍率を固定する場合
			if (isMagnificationFixed == true) {
				// Fixed mode uses 1.8 on x and y but still corrects z by the ratio of the default
				// scale to the current scale.
				_V3TraSizeRatio = new Vector3 (
						1.8f,
						1.8f,
						_V3TraSizeDef.z / _V3TraSizeCur.z
					);
			}
			else {
				// The ratio of default to current world scale keeps the on-screen size constant.
				// For example, a default of 1 under a parent whose world scale is 0.5 gives a
				// ratio of 2.
				_V3TraSizeRatio = new Vector3 (
						_V3TraSizeDef.x / _V3TraSizeCur.x,
						_V3TraSizeDef.y / _V3TraSizeCur.y,
						_V3TraSizeDef.z / _V3TraSizeCur.z
					);
			}

			LeanTween.scale (gameObject, _V3TraSizeRatio, 0.2f);

			_IsOpenNow = true;
			return true;
		}
		else if(_TraParent != aUIParts2Parent.transform) {	//表示中のものとは別のセルクリックした場合にこちらへ
			// Another element was clicked while the popup is open. The popup moves there without
			// closing, keeps the recorded default parent and always uses the per-axis ratio.
			_TraParent = aUIParts2Parent.transform;
			transform.parent = aUIParts2Parent.transform;

			// サイズをスクロールに合わせて調整する
			_V3TraSizeCur = transform.parent.lossyScale;
			transform.localScale = Vector3.one * 0.1f;
			_V3TraSizeRatio = new Vector3 (
				_V3TraSizeDef.x / _V3TraSizeCur.x,
				_V3TraSizeDef.y / _V3TraSizeCur.y,
				_V3TraSizeDef.z / _V3TraSizeCur.z
			);

			LeanTween.scale (gameObject, _V3TraSizeRatio, 0.2f);

			// OnClose lets the subclass reset its state for the new target while the popup stays
			// active.
			OnClose();

			_IsOpenNow = true;

			return true;
		}
		else {
			// The same element was clicked again, so the popup toggles closed and the method
			// returns false.
			Close ();
		}

		return false;
	}

	public void		Close()
	{
		OnClose();

		// The popup is reparented back only if a default parent was recorded, which happens on the
		// first open.
		if(_TraDefParent) {
			transform.parent = _TraDefParent;
		}
		gameObject.SetActive(false);
		_TraParent = null;
	}
	
	protected abstract void OnClose();
	
	protected override void UpdateRun()
	{
		base.UpdateRun ();
		
		if(_TraParent) {
			// The popup follows the target's position every frame, for example while the target
			// scrolls.
			transform.position = _TraParent.position;
			// When the target is hidden, the popup hides too. It skips OnClose and reparenting
			// here, so it stays under that target.
			if(!_TraParent.gameObject.activeInHierarchy) {
				gameObject.SetActive(false);
				_TraParent = null;
			}
		}
	}
	
	protected override void LateUpdateRun()
	{	//ポップアップ開いた瞬間は閉じない
		if(SingletonMonoBehaviour<InputManager> .instance.isInput
		   && !_IsOpenNow)
		{ //ポップアップ開いている場合、ポップアップ外を操作したら閉じる
			Close();
		}
		// This is cleared on every late update, so it only protects the frame in which TogglePopup
		// set it.
		_IsOpenNow = false;
	}
	
	// UIのピボットを管理する
	public void		SetPivot ( Pivot aPivot )
	{
		// Shifts the pivot widget by half its width and/or height away from the named edge, so
		// that edge sits at the popup origin. For example, right_up on a 200x100 widget moves it
		// to (-100, -50).
		switch(aPivot)
		{
		case Pivot.right_down:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.left * _UIWidgetPivotTarget.width/2 + Vector3.up * _UIWidgetPivotTarget.height/2;
			break;
		case Pivot.right_middle:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.left * _UIWidgetPivotTarget.width/2;
			break;
		case Pivot.right_up:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.left * _UIWidgetPivotTarget.width/2 + Vector3.down * _UIWidgetPivotTarget.height/2;
			break;
		case Pivot.left_down:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.right * _UIWidgetPivotTarget.width/2 + Vector3.up * _UIWidgetPivotTarget.height/2;
			break;
		case Pivot.left_middle:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.right * _UIWidgetPivotTarget.width/2 + Vector3.zero;
			break;
		case Pivot.left_up:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.right * _UIWidgetPivotTarget.width/2 + Vector3.down * _UIWidgetPivotTarget.height/2;
			break;
		case Pivot.center_down:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.zero + Vector3.up * _UIWidgetPivotTarget.height/2;
			break;
		case Pivot.center_middle:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.zero + Vector3.zero;
			break;
		case Pivot.center_up:
			_UIWidgetPivotTarget.transform.localPosition = Vector3.zero + Vector3.down * _UIWidgetPivotTarget.height/2;
			break;
		}
	}
}
