/*
 * Forwards Init to every child bullet and lets StartBullet enable one child by index; an
 * out-of-range index throws.
 */
using UnityEngine;

public class SonicBoomSkillFx : BaseSkillFx
{
    public SonicBoomChildSkillFx[] bullets;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        foreach (var bullet in bullets)
        {
            bullet.Init(player, skillId, slot_no, lv);
        }
    }

    public void StartBullet(int index)
    {
        bullets[index].gameObject.SetActive(true);
    }
    
}
