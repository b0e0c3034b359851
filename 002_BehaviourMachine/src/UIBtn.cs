/*
 * Adds press, release, click and long-click callbacks to an NGUI button. Static fields track the
 * one button currently held and the last button whose press was accepted, and a click fires only
 * on that last button. InputManager's button wait blocks repeated input unless rapid click is
 * enabled. UpdateRun counts hold time to fire a long click and can reapply a forced colour state
 * every frame.
 */
using UnityEngine;
using System;

public class UIBtn : EarlyManagedExecInEdit
{
	public Action _OnPress;
	public Action _OnRelease;
	public Action _OnClick;
	public Action _OnLongClick;
	public UIButton _UIButton;
	public UIButtonScale _UIButtonScale;
	public float _Duration = 0.4f;
	float _TouchTime;
	bool _Press;
	bool _LongClick;
	/// <summary>
	/// Only one button may be held at a time. A press on another button is ignored while this is
	/// set.
	/// </summary>
	static UIBtn gUIBtnCurPressd;
	static UIBtn gUIBtnLastPressd;
	public bool _UseForceColorState;
	UIButtonColor.State _ColorState;
	public bool _IgnoreClick;
	public bool _EnableRapidClick;
	
	/// <summary>
	/// Global switch, set for 0.5 s by SetOnClick's blocker option, that suppresses every UIBtn
	/// click callback.
	/// </summary>
	public static bool _UiButtonsBlocker;

	public UIButtonColor.State colorState	
	{
		set
		{
			_ColorState = value;
			// The value is stored as well, so UpdateRun can reapply it when _UseForceColorState is
			// set.
			uiButton.state = value;
		}
	}

	public UIButton uiButton
	{
		get
		{
			if (!_UIButton)
			{
				_UIButton = GetComponent<UIButton>();
			}

			return _UIButton;
		}
	}

	protected override void AwakeRun()
	{
		base.AwakeRun();

		_UIButtonScale = GetComponent<UIButtonScale>();
		if (!_UIButtonScale)
		{
			// A scale component is added if missing. It stays at normal size on hover, grows 5%
			// when pressed and takes 0.2 s to transition.
			_UIButtonScale = this.gameObject.AddComponent<UIButtonScale>();//拡縮機能追加
		}

		//拡大縮小率の数値はここで一括指定
		_UIButtonScale.hover = Vector3.one;
		_UIButtonScale.pressed = Vector3.one * 1.05f;
		_UIButtonScale.duration = 0.2f;
	}
	public static float _AfterClickTime = 0;
	void OnClick()
	{
		// A click counts only if this button's press was accepted and no drag or disable reset it
		// since.
		if (gUIBtnLastPressd == this)
		{
			if (!_EnableRapidClick && !SingletonMonoBehaviour<InputManager>.instance.isButtonWaitReady) return;
			if (_OnClick != null && !_UiButtonsBlocker)
			{
				_OnClick();
				_AfterClickTime = 0.3f;
			}

			// The button wait is started even when the callback is null or blocked.
			SingletonMonoBehaviour<InputManager>.instance.SetButtonWait();
		}
	}

	//押したときに呼ばれる
	void OnPress(bool aPressed)
	{
		if (_IgnoreClick)
		{
			return;
		}

		if (aPressed)
		{
			if (!_EnableRapidClick && !SingletonMonoBehaviour<InputManager>.instance.isButtonWaitReady) return;

			//すでに一つ押していたら何もしない
			if (gUIBtnCurPressd != null && gUIBtnCurPressd != this)
			{
				return;
			}

			_Press = true;
			_LongClick = false;
			gUIBtnCurPressd = this;
			gUIBtnLastPressd = this;
			if (_OnPress != null)
			{
				_OnPress();
			}
		}
		//離れたときに呼ばれる
		else
		{
			//クリックしてなかったら無視
			if (!_Press)
			{
				return;
			}
			// Release clears the held button but keeps the last-pressed one, so the OnClick that
			// follows still matches.
			gUIBtnCurPressd = null;
			if (_OnRelease != null)
			{
				_OnRelease();
			}
		}
	}

	void OnApplicationFocus (bool focusStatus)
	{
		if (focusStatus) {
			// Regaining focus drops a press whose release was never delivered.
			gUIBtnCurPressd = null;

		}

	}

	void OnDrag(Vector2 aDelta)
	{
		// Dragging cancels any pending click or long click on this button.
		Reset();
	}

	void Reset()
	{
		_TouchTime = 0;
		_Press = false;
		_LongClick = false;

		if (gUIBtnCurPressd == this)
		{
			gUIBtnCurPressd = null;
		}

		if (gUIBtnLastPressd == this)
		{
			gUIBtnLastPressd = null;
		}
	}
	
	protected override void UpdateRun()
	{
		// With no touches at all, the press is treated as over and the hold time stops counting.
		if (Input.touchCount == 0)
		{
			_Press = false;
		}
		
		if (_Press)
		{
			// With _Duration 0.4, the long click fires on the first frame after hold time passes
			// 0.4 s, and only once per press.
			if (_Duration < _TouchTime && _OnLongClick != null && !_LongClick)
			{
				_OnLongClick();
				_LongClick = true;

				SingletonMonoBehaviour<InputManager>.instance.SetButtonWait();
			}
			
			_TouchTime += Time.deltaTime;
		}
		else
		{
			_TouchTime = 0;
		}

		if (_UseForceColorState)
		{
			uiButton.state = _ColorState;
		}
	}
	protected override void OnDisableRun()
	{
		Reset();
	}

	protected override void OnEnableRun()
	{
		Reset();
	}
}
