/*
 * Managed behaviour that registers with the early-time update manager, not the default one, while
 * enabled.
 */
using UnityEngine;

public class EarlyManagedBehaviour : ManagedBehaviour
{
	protected override void InsertToUpdateManager()
	{
		EarlyTimeUpdateManager.Add(this);
	}
	protected override void RemoveFromUpdateManager()
	{
		EarlyTimeUpdateManager.Remove(this);
	}
}
