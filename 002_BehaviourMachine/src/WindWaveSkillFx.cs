/*
 * Parent of a single wind-wave child: Init initialises it with the same parameters, StartShot
 * enables it after _shotDelay seconds, and StopShot calls its Deactivate.
 */
using UnityEngine;

public class WindWaveSkillFx : BaseSkillFx
{
    public WindWaveChildSkillFx windFx;
    public float _shotDelay = 1f;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init( player,  skillId, slot_no, lv);

        windFx.Init(player, skillId, slot_no, lv);
    }

    public void StartShot()
    {
        // SetActive(true) on an object that is already active does not rerun OnEnable, so a second
        // StartShot while the wave is out has no effect.
        this.WaitThenCallbackRoutine(_shotDelay, () =>
        {
            windFx.gameObject.SetActive(true);
        });
    }

    public void StopShot()
    {
        windFx.Deactivate();
    }
}
