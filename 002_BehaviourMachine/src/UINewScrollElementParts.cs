/*
 * Base for scroll list entries. Each late update compares the target widget's isVisible with the
 * previous frame's value and calls a visible or invisible hook when it changes. Subclasses bind
 * their data in Substantiate.
 */
using System;
using UnityEngine;

public abstract class UINewScrollElementParts : UIParts2
{
	public object _Obj;

	[ReadOnly] public Boolean _IsVisible;
	[ReadOnly] public Boolean _IsVisibleLast;
	
	public UIWidget _UIWidgetTarget;
	
	public Boolean _IsScrollElement;
	public Boolean _OutByWidgetVisible;
	
	public NewScrollElementDummy _NewScrollElementDummy;
	
	protected override void LateUpdateRun()
	{
		base.LateUpdateRun();
		
		if (_UIWidgetTarget)
		{
			var tpIsVisible = _UIWidgetTarget.isVisible ;
			
			_IsVisible = tpIsVisible;
			
			// Edge-triggered: a widget that stays visible fires OnBecameWidgetVisible only once,
			// and with no _UIWidgetTarget no hook fires.
			if ((tpIsVisible) && (!_IsVisibleLast))		OnBecameWidgetVisible();
			if ((!tpIsVisible) && (_IsVisibleLast))		OnBecameWidgetInvisible();
			
			_IsVisibleLast = _IsVisible ;
		}
	}
	
	protected virtual void OnBecameWidgetVisible()
	{
	}
	
	protected virtual void OnBecameWidgetInvisible()
	{
	}
	
	public abstract void Substantiate(object aObj);	
	public virtual void UnSubstantiate(object aObj)
	{
	}
	public void SubstantiateInternal(object aObj)
	{
		_IsScrollElement = true;
		
		Substantiate(aObj);
	}
	public void UnSubstantiateInternal(object aObj)
	{
		UnSubstantiate(aObj);
	}
	
}
