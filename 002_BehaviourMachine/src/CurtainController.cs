/*
 * Plays a two-part curtain transition with LeanTween. StartEffect and EndEffect only store a
 * request in curtainState, and the next Update starts the matching tween and resets the state to
 * none, so each request starts one tween. The start tween stretches curtainStart to 6 on Y over 1
 * second, then gives curtainEnd full height and runs the pending callbacks once. The end tween
 * shrinks curtainEnd back to 1 over 0.6 seconds and hides the parent object.
 */
using System;
using UnityEngine;

public class CurtainController : MonoBehaviour
{
	public bool IsActive
	{
		get
		{
			return this.isactive;
		}
	}

	private void Start()
	{
		this.curtainStart.transform.localScale = Vector3.one;
		this.curtainEnd.transform.localScale = Vector3.one;
	}

	private void Update()
	{
		switch (this.curtainState)
		{
		case CurtainController.CurtainState.none:
			break;
		case CurtainController.CurtainState.init:
			this.curtainStart.transform.localScale = Vector3.one;
			this.curtainEnd.transform.localScale = Vector3.one;
			this.curtainState = CurtainController.CurtainState.none;
			break;
		case CurtainController.CurtainState.start:
			// The callbacks run here only if EndEffect has not already run and cleared them.
			LeanTween.scaleY(this.curtainStart.gameObject, 6f, 1f).setOnComplete(delegate
			{
				this.curtainEnd.transform.localScale = new Vector3(1f, 6f, 1f);
				if (this.action != null)
				{
					this.action();
					this.action = null;
				}
				if (this.otherPlayerAction != null)
				{
					this.otherPlayerAction();
					this.otherPlayerAction = null;
				}
				// Reaching full cover counts as finished, so IsActive turns false here even though
				// the curtain is still shown.
				this.isactive = false;
			});
			this.curtainState = CurtainController.CurtainState.none;
			break;
		case CurtainController.CurtainState.end:
			this.curtainStart.transform.localScale = Vector3.one;
			LeanTween.scaleY(this.curtainEnd.gameObject, 1f, 0.6f).setOnComplete(delegate
			{
				// Deactivating the parent also deactivates this child object, so Update stops
				// until something reactivates it.
				this.transform.parent.gameObject.SetActive(false);
				this.isactive = false;
			});
			this.curtainState = CurtainController.CurtainState.none;
			break;
		default:
			this.curtainState = CurtainController.CurtainState.none;
			break;
		}
	}

	public void StartEffect(Action action = null)
	{
		this.action = action;
		this.isactive = true;
		this.curtainState = CurtainController.CurtainState.start;
	}

	public void SetOtherPlayerDelegate(Action action = null)
	{
		this.otherPlayerAction = action;
	}

	public void EndEffect()
	{
		// Any callback still pending is run now, so the start tween's completion finds it null and
		// skips it.
		if (this.action != null)
		{
			this.action();
			this.action = null;
		}
		if (this.otherPlayerAction != null)
		{
			this.otherPlayerAction();
			this.otherPlayerAction = null;
		}
		this.isactive = true;
		this.curtainState = CurtainController.CurtainState.end;
	}

	public UISprite curtainStart;

	public UISprite curtainEnd;

	private bool isactive;

	private Action action;

	private Action otherPlayerAction;

	private CurtainController.CurtainState curtainState;

	private enum CurtainState
	{
		none,
		init,
		start,
		end
	}
}
