/*
 * Drives the ice hammer skill around its dragon child. Init and both sync calls are forwarded to
 * the child, while ShowDragonFx, ShakeCamera and the player attack toggles handle timing, the
 * camera and the player.
 */
using UnityEngine;

public class IceDragonHammerSkillFx : BaseSkillFx
{
    public IceDragonHammerChildSkillFx _dragonFx;

    public float _delayDragonFx;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _dragonFx.Init(player, skillId, slot_no, lv);
    }

    public void ShowDragonFx()
    {
        // Delays the activation by _delayDragonFx; the child's OnEnable then places and runs
        // itself.
        this.WaitThenCallbackRoutine(_delayDragonFx, () =>
        {
            _dragonFx.gameObject.SetActive(true);
        });
    }

    public void ShakeCamera()
    {
        // Tied to this GameObject, so LeanTween.cancel on it also drops the pending shake.
        LeanTween.delayedCall(gameObject, 0.15f, () =>
        {
            CameraController.instance._CameraShaker.DoShake(0.5f, 0.05f);
        });
    }

    #region Deactivate player atk for fx action
    public void DeactivatePlayerAtk()
    {
        for (int i = 0; i < _Player._PlayerAtkList.Length; i++)
        {
            _Player._PlayerAtkList[i].enabled = false;
        }
    }
    public void ActivatePlayerAtk()
    {
        // Returns early when the player or its attack list is missing or empty.
        if (_Player == null || _Player._PlayerAtkList == null || _Player._PlayerAtkList.Length == 0) return;
        for (int i = 0; i < _Player._PlayerAtkList.Length; i++)
        {
            _Player._PlayerAtkList[i].enabled = true;
        }
    }
    #endregion

    #region ItemFxSyncable Members
    public override void SyncCurrentFxState(System.Collections.Generic.Dictionary<string, object> data = null)
    {
        _dragonFx.SyncCurrentFxState(data);
    }
    public override void ReceiveCurrentFxSync(System.Collections.Generic.Dictionary<string, object> data)
    {
        _dragonFx.ReceiveCurrentFxSync(data);
    }
    #endregion
}
