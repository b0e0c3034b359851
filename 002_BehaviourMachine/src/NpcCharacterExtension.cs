/*
 * Caches the NpcCharacter on the same object during the edit-time awake.
 */
using UnityEngine;

public class NpcCharacterExtension : DefaultManagedExecInEdit {
    public NpcCharacter _NpcCharacter;

    protected override void AwakeEdit()
    {
        base.AwakeEdit();
        _NpcCharacter = GetComponent<NpcCharacter>();
    }
}
