/*
 * Base for chained actions. When an action is disabled at run time, it enables _NextAction and
 * then runs the OnDisableSub hook, so disabling one action starts the next.
 */
using UnityEngine;

public class MonoAction : DefaultManagedExecInEdit
{
    public PlayerCharacter _PlayerCharacter;
    public MonoAction _NextAction;

	protected virtual void OnDisableSub(){
	}

	protected override void OnDisableRun() {
		if( _NextAction ){
			_NextAction.enabled = true;
		}

		OnDisableSub();
	}
}
