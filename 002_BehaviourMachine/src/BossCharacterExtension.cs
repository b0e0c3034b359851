/*
 * Caches the BossCharacter on the same GameObject in AwakeEdit, after the base AwakeEdit runs.
 */
using UnityEngine;
using BehaviourMachine;
using Spine;

public class BossCharacterExtension : DefaultManagedExecInEdit
{
    public BossCharacter _BossCharacter;

    protected override void AwakeEdit()
    {
        base.AwakeEdit();
        _BossCharacter = GetComponent<BossCharacter>();
    }
}
