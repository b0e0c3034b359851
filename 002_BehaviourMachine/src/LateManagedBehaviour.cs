/*
 * Managed behaviour that registers with the late-time update manager rather than the default one
 * while enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LateManagedBehaviour : ManagedBehaviour {
	
	protected override void InsertToUpdateManager() {
		LateTimeUpdateManager.Add(this);
	}

	protected override void RemoveFromUpdateManager() {
		LateTimeUpdateManager.Remove(this);
	}
}
