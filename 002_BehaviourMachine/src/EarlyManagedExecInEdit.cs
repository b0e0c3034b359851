/*
 * Follows the same lifecycle as its base but registers with EarlyTimeUpdateManager instead of
 * DefaultUpdateManager.
 */
using UnityEngine;

public class EarlyManagedExecInEdit : DefaultManagedExecInEdit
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
