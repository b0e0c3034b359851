/*
 * Base for scroll-list icons. The self-referencing type parameter gives each concrete icon class
 * its own static press, click and long-click handlers, typed to that class. AwakeRun wires the
 * btn_coll button to those shared handlers, while the instance SetOnClick and SetOnLongClick set a
 * handler on one icon's button directly. The class also picks a popup corner by which side of a
 * split point the icon sits on. A small state machine, advanced once per LateUpdate, pops the
 * bottom label up to 1.5x and back.
 */
using System;
using UnityEngine;

public abstract class parts_icon<T> : UINewScrollElementParts, IPopUpOpener where T : parts_icon<T>
{
	public enum LabelScaleMode
	{
		small,
		to_big_begin,
		to_big,
		stay_big_begin,
		stay_big,
		to_small_begin,
		to_small,
	}

	/// <summary>
	/// Static per constructed generic type: parts_item_icon and parts_equip_icon keep separate
	/// handlers, but every icon of one class shares them.
	/// </summary>
	private static System.Action<T> gOnPress;
	private static System.Action<T> gOnClick;
	private static System.Action<T> gOnLongClick;

	public float _Alpha;
	public LabelScaleMode _LabelScaleMode;
	protected LTDescr _LTDescr;
	protected Coroutine _Coroutine;

	public abstract parts_popup GetPopup();

	public void SetAlpha(float aAlpha)
	{
		_Alpha = aAlpha;
		SetAlphaRatio(aAlpha);
	}

	public virtual void SetButtonCollisionActivate(bool aActive)
	{
		_UIButtonDic["btn_coll"].GetComponent<Collider>().enabled = aActive;
	}

	public virtual void SetShowLabel(bool aShow)
	{
		_UISpriteDic["spr_bottom"].gameObject.SetActive(aShow);
	}

	public virtual void SetLabel(string aLabel)
	{
		_UISpriteDic["spr_bottom"].gameObject.SetActive(true);
		_UILabelDic["lbl_bottom"].text = aLabel;
	}

	/// <summary>
	/// Clears the shared handlers for this icon class only; other icon classes keep theirs.
	/// </summary>
	public static void ClearButtonFunc()
	{
		gOnPress = null;
		gOnClick = null;
		gOnLongClick = null;
	}

	public static void SetOnPress(System.Action<T> aOnPress)
    {
        gOnPress = aOnPress;
    }

    public static void SetOnClick(System.Action<T> aOnClick)
    {
        gOnClick = aOnClick;
    }

	public static void SetOnLongClick(System.Action<T> aOnLongClick)
	{
		gOnLongClick = aOnLongClick;
	}

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// The handler is read when the button fires, not at Awake, so SetOnPress and the others
		// can be called later and still affect icons that already exist.
		_UIButtonDic["btn_coll"].SetOnPress    (() => { if (gOnPress != null) gOnPress((T) this); });
		_UIButtonDic["btn_coll"].SetOnClick    (() => { if (gOnClick != null) gOnClick((T) this); });
		_UIButtonDic["btn_coll"].SetOnLongClick(() => { if (gOnLongClick != null) gOnLongClick((T) this); });
	}

	public void SetOnClick(System.Action aOnCLickButton)
	{
		_UIButtonDic["btn_coll"].GetComponent<Collider>().enabled = true;
		_UIButtonDic["btn_coll"].enabled = true;
		_UIButtonDic["btn_coll"].SetOnClick(aOnCLickButton);
	}

	public void SetOnLongClick(System.Action aOnLongCLickButton)
	{
		_UIButtonDic["btn_coll"].GetComponent<Collider>().enabled = true;
		_UIButtonDic["btn_coll"].enabled = true;
		_UIButtonDic["btn_coll"].SetOnLongClick(aOnLongCLickButton);
	}

	/// <summary>
	/// Both axes use strict greater-than, so a point exactly on the split counts as left or down.
	/// For example, position (0.8, -0.2) against (0.6, 0) gives right_down.
	/// </summary>
	public parts_popup.Pivot GetDir(Vector3 aV3Pos, Vector2 aPivotCenter)
	{
		if (aV3Pos.x > aPivotCenter.x)
		{
			if (aV3Pos.y > aPivotCenter.y)
			{
				return parts_popup.Pivot.right_up;
			}
			return parts_popup.Pivot.right_down;
		}
		else
		{
			if (aV3Pos.y > aPivotCenter.y)
			{
				return parts_popup.Pivot.left_up;
			}
			return parts_popup.Pivot.left_down;
		}
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		// Resets on every enable, so the label animation starts idle and forgets any tween
		// reference from before.
		_LTDescr = null;
		_LabelScaleMode = LabelScaleMode.small;
	}

	/// <summary>
	/// Requests the pop: from small or shrinking it restarts growing, while growing it changes
	/// nothing, and while held big it restarts the hold timer.
	/// </summary>
	protected void LabelScaleStart()
	{
		switch (_LabelScaleMode)
		{
			case LabelScaleMode.small:
			case LabelScaleMode.to_small_begin:
			case LabelScaleMode.to_small:
				_LabelScaleMode = LabelScaleMode.to_big_begin;
				break;
			case LabelScaleMode.to_big_begin:
			case LabelScaleMode.to_big:
				break;
            case LabelScaleMode.stay_big_begin:
            case LabelScaleMode.stay_big:
				_LabelScaleMode = LabelScaleMode.stay_big_begin;
				break;
		}
	}

	/// <summary>
	/// The _begin states are requests handled here: each starts a tween or timer and moves to its
	/// running state, and that callback moves on to the next _begin. A full cycle goes small, then
	/// to_big (0.1 s to 1.5x), then stay_big (0.5 s), then to_small (0.3 s back to 1x), then small.
	/// </summary>
	private void LabelScale()
	{
		switch (_LabelScaleMode)
		{
			case LabelScaleMode.small:
				break;
			case LabelScaleMode.to_big_begin:
				// Cancels a shrink tween that may still be running, so the two scale tweens do not
				// fight.
				if (_LTDescr != null) _LTDescr.cancel();
				_LTDescr = LeanTween.scale(_UILabelDic["lbl_bottom"].gameObject, Vector3.one * 1.5f, 0.1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
                {
					_LabelScaleMode = LabelScaleMode.stay_big_begin;
					_LTDescr = null;
				});
				_LabelScaleMode = LabelScaleMode.to_big;
				break;
			case LabelScaleMode.to_big:
				break;
			case LabelScaleMode.stay_big_begin:
				// Stopping the earlier timer makes a repeated request extend the hold to 0.5 s
				// from the latest call.
				if (_Coroutine != null) StopCoroutine(_Coroutine);
				_Coroutine = this.WaitThenCallbackRoutine(0.5f, () => 
				{
					_LabelScaleMode = LabelScaleMode.to_small_begin;
				});
                _LabelScaleMode = LabelScaleMode.stay_big;
				break;
			case LabelScaleMode.stay_big:
				break;
			case LabelScaleMode.to_small_begin:
				if (_LTDescr != null) _LTDescr.cancel();
				_LTDescr = LeanTween.scale(_UILabelDic["lbl_bottom"].gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => 
				{
					_LabelScaleMode = LabelScaleMode.small;
					_LTDescr = null;
				});
				_LabelScaleMode = LabelScaleMode.to_small;
				break;
			case LabelScaleMode.to_small:
				break;
		}
	}

	protected override void LateUpdateRun()
	{
		LabelScale();
	}
}
