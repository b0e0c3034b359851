/*
 * Fires volt-ball child shots from a fixed pool. StartShot enables the first inactive child after
 * _delayShot seconds, and StopShot deactivates every active one. Init passes the same player,
 * skill id, slot and level to each child.
 */
using System.Linq;
using UnityEngine;

public class VoltBallSkillFx : BaseSkillFx
{
    public VoltBallChildSkillFx[] _shotFxList;
    public float _delayShot;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init( player,  skillId, slot_no, lv);

        foreach (var fx in _shotFxList)
        {
            fx.Init(player, skillId, slot_no, lv);
        }
    }

    public void StartShot()
    {
        this.WaitThenCallbackRoutine(_delayShot, () =>
        {
            // First throws InvalidOperationException when every child is already active, so the
            // pool size caps how many shots can be out at once.
            var shotFx = _shotFxList.First(fx => fx.gameObject.activeSelf == false);
            shotFx.gameObject.SetActive(true);
        });
    }

    public void StopShot()
    {
        foreach (var fx in _shotFxList)
        {
            if (fx.gameObject.activeSelf)
            {
                fx.Deactivate();
            }
        }
    }
}
