/*
 * Overrides both manager hooks so instances register with LateTimeUpdateManager instead.
 */
using UnityEngine;

public class LateManagedExecInEdit : DefaultManagedExecInEdit {
	protected override void InsertToUpdateManager ()
	{
		LateTimeUpdateManager.Add (this);
	}
	protected override void RemoveFromUpdateManager (){
		LateTimeUpdateManager.Remove (this);
	}
}
