/*
 * Animates a UI element in and out with LeanTween and keeps the NGUI depths of nested parts in
 * order. SetActiveTransition chooses the tweens from _TransitionMode. Each started tween raises
 * _TweenCnt and ends in OnTweenComplete. When the count returns to zero, the object is deactivated
 * after a hide, and OnTransitionDoneAll releases the TownUIManager blocker and fires the one-shot
 * callback. Alpha goes to a UIPanel if present, otherwise to a UIWidget. SetParent and
 * OffsetDepthRecursive shift depths through _WidgetInfoList, which UpdateMaxDepth keeps sorted
 * deepest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIParts2 : UIBtnJack2
{
	[ReadOnly]
	public UIParts2 _UIParts2Root;

	[ReadOnly]
	public UIParts2 _UIParts2Parent;

	/// <summary>
	/// Set by SetParent to the parent's _MaxDepth + 1.
	/// </summary>
	[ReadOnly]
	private int _DepthOffset;

	/// <summary>
	/// Highest listed depth, plus _DepthOffset once SetParent has run.
	/// </summary>
	[SerializeField]
	[ReadOnly]
	public int _MaxDepth;

	[ReadOnly]
	public UIWidget _UIWidgetMaxDepth;

	/// <summary>
	/// SetParent fills this list on the parent, and OffsetDepthRecursive walks it.
	/// </summary>
	[ReadOnly]
	public List<UIParts2> _UIParts2Child = new List<UIParts2>();

	/// <summary>
	/// Pairs each widget with its base depth, sorted deepest first.
	/// </summary>
	[ReadOnly, SerializeField]
	public List<WidgetInfo> _WidgetInfoList = new List<WidgetInfo>();

	/// <summary>
	/// Latest requested visibility, so a show requested during a running hide keeps the object
	/// active when those tweens end.
	/// </summary>
	private bool _InternalSetActive;

	/// <summary>
	/// Alpha target only when no UIPanel was found.
	/// </summary>
	protected UIWidget _UIWidgetAlpha;

	protected UIPanel _UIPanelAlpha;

	/// <summary>
	/// These values are static, so changing them retimes every UIParts2 at once.
	/// </summary>
	protected static float gAlphaTime = 0.25f;

	protected static float gAlphaOut = 0f;

	/// <summary>
	/// Shown parts shrink from 1.1 to 1, and hidden parts grow to 1.1 while fading.
	/// </summary>
	protected static float gScaleOut = 1.1f;

	protected static float gScaleTime = 0.2f;

	/// <summary>
	/// With a default X of 0, from_left starts at -150 and from_right at 150.
	/// </summary>
	protected static float gMoveDistance = 150f;

	protected static float gMoveTime = 0.2f;

	private static LeanTweenType gLeanTweenTypeIn = LeanTweenType.easeOutSine;

	private static LeanTweenType gLeanTweenTypeOut = LeanTweenType.easeInSine;

	protected static float gVerticalScaleOut = 0.7f;

	protected static float gVerticalScaleTime = 0.15f;

	public UIParts2.TransitionMode _TransitionMode;

	/// <summary>
	/// Captured once by the first move call, so repeated slides end at the same X.
	/// </summary>
	private bool _DefPosInit;

	private Vector3 _V3DefPos;

	/// <summary>
	/// Every increment needs a matching OnTweenComplete, or the transition never finishes.
	/// </summary>
	protected int _TweenCnt;

	/// <summary>
	/// One-shot: OnTransitionDoneAll clears each callback after calling it.
	/// </summary>
	public Action _OnTransitionAllDoneIn;

	public Action _OnTransitionAllDoneOut;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// SetActiveTransition resolves the components again before each animated show.
		if (this._TransitionMode == UIParts2.TransitionMode.none)
		{
			return;
		}
		this.SetComponent();
	}

	/// <summary>
	/// Prefers a UIPanel, else an existing UIWidget, and adds a UIWidget if neither exists.
	/// </summary>
	private void SetComponent()
	{
		this._UIPanelAlpha = base.GetComponent<UIPanel>();
		if (!(bool)this._UIPanelAlpha)
		{
			this._UIWidgetAlpha = base.GetComponent<UIWidget>();
		}
		if (!(bool)this._UIPanelAlpha && !(bool)this._UIWidgetAlpha)
		{
			this._UIWidgetAlpha = base.gameObject.AddComponent<UIWidget>();
		}
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();
		// Clears the blocker even when the object is disabled partway through a transition.
		if (SingletonMonoBehaviour<TownUIManager>.hasInstance)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(base.gameObject, false);
		}
	}

	public void SetActive(bool aActive)
	{
		// No tween, blocker or callback.
		base.gameObject.SetActive(aActive);
	}

	public void SetActiveTransition(bool aActive, bool aDontTransit = false)
	{
		// Cleared again by OnTransitionDoneAll or OnDisableRun.
		if (!aDontTransit && this._TransitionMode != UIParts2.TransitionMode.none && SingletonMonoBehaviour<TownUIManager>.hasInstance && base.gameObject != null)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(base.gameObject, true);
		}
		if (aActive)
		{
			base.gameObject.SetActive(true);
			// Zero alpha keeps the element invisible until the deferred start below.
			if (this._TransitionMode != UIParts2.TransitionMode.none)
			{
				this.SetComponent();
				if (this._UIPanelAlpha)
				{
					this._UIPanelAlpha.alpha = 0f;
				}
				else
				{
					this._UIWidgetAlpha.alpha = 0f;
				}
			}
			// With aDontTransit the instant variants still count and complete a step, so the
			// callbacks fire; mode none starts nothing, so the in-callback is not called here.
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(3, delegate
			{
				switch (this._TransitionMode)
				{
				case UIParts2.TransitionMode.fade_and_scale_from_left:
					this.TransitionShow(aDontTransit);
					this.TransitionMoveIn(aDontTransit);
					break;
				case UIParts2.TransitionMode.fade_and_scale_from_right:
					this.TransitionShow(aDontTransit);
					this.TransitionMoveIn(aDontTransit);
					break;
				case UIParts2.TransitionMode.fade_and_scale:
					this.TransitionShow(aDontTransit);
					break;
				case UIParts2.TransitionMode.vertical_scale:
					this.TransitionVerticalOpen(aDontTransit);
					break;
				case UIParts2.TransitionMode.custom_transition:
					this.TransitionCustomOpen(aDontTransit);
					break;
				}
			});
		}
		else if (aDontTransit)
		{
			// Deactivates at once with no tween and no out-callback.
			base.gameObject.SetActive(aActive);
			this._InternalSetActive = aActive;
		}
		else
		{
			// The object stays active until OnTweenComplete deactivates it.
			switch (this._TransitionMode)
			{
			case UIParts2.TransitionMode.none:
				base.gameObject.SetActive(false);
				break;
			case UIParts2.TransitionMode.fade_and_scale_from_left:
				this.TransitionHide(aDontTransit);
				this.TransitionMoveOut(aDontTransit);
				break;
			case UIParts2.TransitionMode.fade_and_scale_from_right:
				this.TransitionHide(aDontTransit);
				this.TransitionMoveOut(aDontTransit);
				break;
			case UIParts2.TransitionMode.fade_and_scale:
				this.TransitionHide(aDontTransit);
				break;
			case UIParts2.TransitionMode.vertical_scale:
				this.TransitionVerticalClose(aDontTransit);
				break;
			case UIParts2.TransitionMode.custom_transition:
				this.TransitionCustomClose(aDontTransit);
				break;
			}
		}
		// Recorded after dispatch; OnTweenComplete reads it only when the last tween ends.
		this._InternalSetActive = aActive;
	}

	/// <summary>
	/// activeSelf tells a finished show from a finished hide, because OnTweenComplete has already
	/// deactivated the object after a hide.
	/// </summary>
	private void OnTransitionDoneAll()
	{
		if (SingletonMonoBehaviour<TownUIManager>.hasInstance)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(base.gameObject, false);
		}
		if (base.gameObject.activeSelf)
		{
			if (this._OnTransitionAllDoneIn != null)
			{
				this._OnTransitionAllDoneIn();
				this._OnTransitionAllDoneIn = null;
			}
		}
		else if (this._OnTransitionAllDoneOut != null)
		{
			this._OnTransitionAllDoneOut();
			this._OnTransitionAllDoneOut = null;
		}
	}

	protected void OnTweenComplete()
	{
		this._TweenCnt--;
		if (this._TweenCnt == 0)
		{
			if (!this._InternalSetActive && base.gameObject)
			{
				base.gameObject.SetActive(false);
			}
			this.OnTransitionDoneAll();
		}
	}

	/// <summary>
	/// Example with the default values: alpha runs from 0 to 1 over 0.25 s and scale from 1.1 to 1
	/// over 0.2 s, so the count of two reaches zero after 0.25 s. The instant path sets the shown
	/// values and completes one counted step through a second deferred callback.
	/// </summary>
	public void TransitionShow(bool aDontTransit = false)
	{
		if (aDontTransit)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(delegate
			{
				if (this._UIPanelAlpha)
				{
					this._UIPanelAlpha.alpha = 1f;
				}
				else
				{
					this._UIWidgetAlpha.alpha = 1f;
				}
				base.gameObject.transform.localScale = Vector3.one;
				this._TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, new Action(this.OnTweenComplete));
			});
		}
		else
		{
			this._TweenCnt++;
			if (this._UIPanelAlpha)
			{
				LeanTween.value(base.gameObject, delegate(float val)
				{
					this._UIPanelAlpha.alpha = val;
				}, UIParts2.gAlphaOut, 1f, UIParts2.gAlphaTime).setOnComplete(new Action(this.OnTweenComplete));
			}
			else
			{
				LeanTween.value(base.gameObject, delegate(float val)
				{
					this._UIWidgetAlpha.alpha = val;
				}, UIParts2.gAlphaOut, 1f, UIParts2.gAlphaTime).setOnComplete(new Action(this.OnTweenComplete));
			}
			this._TweenCnt++;
			base.transform.localScale = Vector3.one * UIParts2.gScaleOut;
			LeanTween.scale(base.gameObject, Vector3.one, UIParts2.gScaleTime).setOnComplete(new Action(this.OnTweenComplete));
		}
	}

	/// <summary>
	/// Alpha always starts from 1, while scale tweens from its current value to gScaleOut.
	/// </summary>
	public void TransitionHide(bool aDontTransit = false)
	{
		if (aDontTransit)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(delegate
			{
				if (this._UIPanelAlpha)
				{
					this._UIPanelAlpha.alpha = UIParts2.gAlphaOut;
				}
				else
				{
					this._UIWidgetAlpha.alpha = UIParts2.gAlphaOut;
				}
				base.gameObject.transform.localScale = Vector3.one * UIParts2.gScaleOut;
				this._TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, new Action(this.OnTweenComplete));
			});
		}
		else
		{
			this._TweenCnt++;
			if (this._UIPanelAlpha)
			{
				LeanTween.value(base.gameObject, delegate(float val)
				{
					this._UIPanelAlpha.alpha = val;
				}, 1f, UIParts2.gAlphaOut, UIParts2.gAlphaTime).setOnComplete(new Action(this.OnTweenComplete));
			}
			else
			{
				LeanTween.value(base.gameObject, delegate(float val)
				{
					this._UIWidgetAlpha.alpha = val;
				}, 1f, UIParts2.gAlphaOut, UIParts2.gAlphaTime).setOnComplete(new Action(this.OnTweenComplete));
			}
			this._TweenCnt++;
			LeanTween.scale(base.gameObject, Vector3.one * UIParts2.gScaleOut, UIParts2.gScaleTime).setOnComplete(new Action(this.OnTweenComplete));
		}
	}

	public virtual void TransitionMoveIn(bool aDontTransit = false)
	{
		if (!this._DefPosInit)
		{
			this._V3DefPos = base.transform.localPosition;
			this._DefPosInit = true;
		}
		if (aDontTransit)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(delegate
			{
				base.gameObject.transform.SetLocalPositionX(this._V3DefPos.x);
				this._TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, new Action(this.OnTweenComplete));
			});
		}
		else
		{
			this._TweenCnt++;
			LTDescr lTDescr = null;
			// from_left jumps gMoveDistance to the left and from_right to the right, then each
			// eases back to the default X; other modes skip the jump.
			switch (this._TransitionMode)
			{
			case UIParts2.TransitionMode.fade_and_scale_from_left:
				base.transform.AddLocalPositionX(-UIParts2.gMoveDistance);
				break;
			case UIParts2.TransitionMode.fade_and_scale_from_right:
				base.transform.AddLocalPositionX(UIParts2.gMoveDistance);
				break;
			}
			lTDescr = LeanTween.moveLocalX(base.gameObject, this._V3DefPos.x, UIParts2.gMoveTime);
			lTDescr.setEase(UIParts2.gLeanTweenTypeIn).setOnComplete(new Action(this.OnTweenComplete));
		}
	}

	public virtual void TransitionMoveOut(bool aDontTransit = false)
	{
		if (!this._DefPosInit)
		{
			this._V3DefPos = base.transform.localPosition;
			this._DefPosInit = true;
		}
		if (aDontTransit)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(delegate
			{
				// Always lands left of the default X, whichever side the mode names.
				base.gameObject.transform.SetLocalPositionX(this._V3DefPos.x - UIParts2.gMoveDistance);
				this._TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, new Action(this.OnTweenComplete));
			});
		}
		else
		{
			this._TweenCnt++;
			LTDescr lTDescr = null;
			// SetActiveTransition calls this only for the two modes that create a tween here.
			switch (this._TransitionMode)
			{
			case UIParts2.TransitionMode.fade_and_scale_from_left:
				lTDescr = LeanTween.moveLocalX(base.gameObject, this._V3DefPos.x - UIParts2.gMoveDistance, UIParts2.gMoveTime);
				break;
			case UIParts2.TransitionMode.fade_and_scale_from_right:
				lTDescr = LeanTween.moveLocalX(base.gameObject, this._V3DefPos.x + UIParts2.gMoveDistance, UIParts2.gMoveTime);
				break;
			}
			lTDescr.setEase(UIParts2.gLeanTweenTypeOut).setOnComplete(new Action(this.OnTweenComplete));
		}
	}

	private void TransitionVerticalOpen(bool aDontTransit = false)
	{
		if (aDontTransit)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(delegate
			{
				if (this._UIPanelAlpha)
				{
					this._UIPanelAlpha.alpha = 1f;
				}
				else
				{
					this._UIWidgetAlpha.alpha = 1f;
				}
				base.gameObject.transform.SetLocalScaleY(1f);
				this._TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, new Action(this.OnTweenComplete));
			});
		}
		else
		{
			// Full alpha is set at once, and only the Y scale animates, from 0.7 to 1 over 0.15 s.
			if (this._UIPanelAlpha)
			{
				this._UIPanelAlpha.alpha = 1f;
			}
			else
			{
				this._UIWidgetAlpha.alpha = 1f;
			}
			this._TweenCnt++;
			base.transform.SetLocalScaleY(UIParts2.gVerticalScaleOut);
			LeanTween.scaleY(base.gameObject, 1f, UIParts2.gVerticalScaleTime).setOnComplete(new Action(this.OnTweenComplete));
		}
	}

	private void TransitionVerticalClose(bool aDontTransit = false)
	{
		if (aDontTransit)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(delegate
			{
				if (this._UIPanelAlpha)
				{
					this._UIPanelAlpha.alpha = UIParts2.gAlphaOut;
				}
				else
				{
					this._UIWidgetAlpha.alpha = UIParts2.gAlphaOut;
				}
				base.gameObject.transform.SetLocalScaleY(0f);
				this._TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, new Action(this.OnTweenComplete));
			});
		}
		else
		{
			this._TweenCnt++;
			// Alpha stays as it is while the Y scale shrinks to 0, and the object is then
			// deactivated.
			LeanTween.scaleY(base.gameObject, 0f, UIParts2.gVerticalScaleTime).setOnComplete(new Action(this.OnTweenComplete));
		}
	}

	/// <summary>
	/// An override must count each tween and call OnTweenComplete, or a custom hide never
	/// deactivates the object or reaches OnTransitionDoneAll.
	/// </summary>
	protected virtual void TransitionCustomOpen(bool aDontTransit = false)
	{
	}

	protected virtual void TransitionCustomClose(bool aDontTransit = false)
	{
	}

	/// <summary>
	/// Example: a parent _MaxDepth of 10 and base depths 0 and 3 give an offset of 11, widget
	/// depths of 11 and 14, and a _MaxDepth of 14. Base depths stay unchanged, and calling this
	/// again adds this part to the child list a second time.
	/// </summary>
	public void SetParent(UIParts2 aUIParts2Parent)
	{
		this._UIParts2Parent = aUIParts2Parent;
		this._UIParts2Parent._UIParts2Child.Add(this);
		this._DepthOffset = aUIParts2Parent._MaxDepth + 1;
		for (int i = 0; i < this._WidgetInfoList.Count; i++)
		{
			this._WidgetInfoList[i]._UIWidget.depth = this._WidgetInfoList[i]._Depth + this._DepthOffset;
		}
		this.UpdateMaxDepth();
		// UpdateMaxDepth reads the unshifted base depths, so the offset is added afterwards; an
		// empty list keeps the old value.
		if (this._WidgetInfoList.Count != 0)
		{
			this._MaxDepth += this._DepthOffset;
		}
	}

	/// <summary>
	/// Unlike SetParent, this writes the shifted depth back as the base, so an offset of 5 turns 14
	/// into 19 permanently; it then repeats for each child.
	/// </summary>
	public static void OffsetDepthRecursive(UIParts2 aUIParts2, int aOffset)
	{
		for (int i = 0; i < aUIParts2._WidgetInfoList.Count; i++)
		{
			aUIParts2._WidgetInfoList[i]._UIWidget.depth += aOffset;
			aUIParts2._WidgetInfoList[i]._Depth = aUIParts2._WidgetInfoList[i]._UIWidget.depth;
		}
		aUIParts2.UpdateMaxDepth();
		for (int j = 0; j < aUIParts2._UIParts2Child.Count; j++)
		{
			UIParts2.OffsetDepthRecursive(aUIParts2._UIParts2Child[j], aOffset);
		}
	}

	/// <summary>
	/// Only the enabled flags change; GameObject state and transitions are untouched.
	/// </summary>
	public void WidgetHide()
	{
		for (int i = 0; i < this._WidgetInfoList.Count; i++)
		{
			this._WidgetInfoList[i]._UIWidget.enabled = false;
		}
	}

	public void WidgetShow()
	{
		for (int i = 0; i < this._WidgetInfoList.Count; i++)
		{
			this._WidgetInfoList[i]._UIWidget.enabled = true;
		}
	}

	protected override void OnValidateEdit()
	{
		// When the inherited _Update flag is set, lists every UIWidget here and in the children,
		// inactive ones included, and records each current depth as the base.
		if (this._Update)
		{
			this._WidgetInfoList.Clear();
			List<UIWidget> list = new List<UIWidget>();
			list.AddRange(base.GetComponentsInChildren<UIWidget>(true));
			for (int i = 0; i < list.Count; i++)
			{
				WidgetInfo item = new WidgetInfo(list[i], list[i].depth);
				this._WidgetInfoList.Add(item);
			}
			this.UpdateMaxDepth();
		}
		base.OnValidateEdit();
	}

	/// <summary>
	/// Depths 2, 7 and 4 sort to 7, 4, 2, so _MaxDepth becomes 7.
	/// </summary>
	public void UpdateMaxDepth()
	{
		this._WidgetInfoList.Sort((WidgetInfo a, WidgetInfo b) => b._Depth - a._Depth);
		if (this._WidgetInfoList.Count != 0)
		{
			this._MaxDepth = this._WidgetInfoList[0]._Depth;
			this._UIWidgetMaxDepth = this._WidgetInfoList[0]._UIWidget;
		}
	}

	/// <summary>
	/// Leaves _MaxDepth unchanged, so call UpdateMaxDepth afterwards to refresh it.
	/// </summary>
	public void AddWidgetInfoList(List<WidgetInfo> aWidgetInfoList)
	{
		this._WidgetInfoList.AddRange(aWidgetInfoList);
		this._WidgetInfoList.Sort((WidgetInfo a, WidgetInfo b) => b._Depth - a._Depth);
	}

	/// <summary>
	/// The first call stores each sprite, texture or label colour, and later calls replace only its
	/// alpha, so a stored alpha of 0.8 with a ratio of 0.5 gives 0.5. Other widget types are
	/// skipped.
	/// </summary>
	public void SetAlphaRatio(float aAlphaRatio)
	{
		for (int i = 0; i < this._WidgetInfoList.Count; i++)
		{
			UIWidget uIWidget = this._WidgetInfoList[i]._UIWidget;
			UISprite uISprite = uIWidget as UISprite;
			if (uISprite != null)
			{
				if (!this._WidgetInfoList[i]._OriColorSet)
				{
					this._WidgetInfoList[i]._OriColor = uISprite.color;
					this._WidgetInfoList[i]._OriColorSet = true;
				}
				Color color = this._WidgetInfoList[i]._OriColor;
				color.a = aAlphaRatio;
				uISprite.color = color;
			}
			UITexture uITexture = uIWidget as UITexture;
			if (uITexture != null)
			{
				if (!this._WidgetInfoList[i]._OriColorSet)
				{
					this._WidgetInfoList[i]._OriColor = uITexture.color;
					this._WidgetInfoList[i]._OriColorSet = true;
				}
				Color textureColor = this._WidgetInfoList[i]._OriColor;
				textureColor.a = aAlphaRatio;
				uITexture.color = textureColor;
			}
			UILabel uILabel = uIWidget as UILabel;
			if (uILabel != null)
			{
				if (!this._WidgetInfoList[i]._OriColorSet)
				{
					this._WidgetInfoList[i]._OriColor = uILabel.color;
					this._WidgetInfoList[i]._OriColorSet = true;
				}
				Color labelColor = this._WidgetInfoList[i]._OriColor;
				labelColor.a = aAlphaRatio;
				uILabel.color = labelColor;
			}
		}
	}

	/// <summary>
	/// none only activates or deactivates, while custom_transition uses the virtual hooks.
	/// </summary>
	public enum TransitionMode
	{
		none,
		fade_and_scale_from_left,
		fade_and_scale_from_right,
		fade_and_scale,
		vertical_scale,
		custom_transition
	}
}
