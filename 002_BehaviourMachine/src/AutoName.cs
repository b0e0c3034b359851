/*
 * Moves the object to the origin and names it after its runtime class.
 */
using UnityEngine;

public class AutoName : DefaultManagedExecInEdit {

    protected override void UpdateEdit()
    {
        this.transform.position = Vector3.zero;
        this.name = this.GetType().Name;
    }
}
