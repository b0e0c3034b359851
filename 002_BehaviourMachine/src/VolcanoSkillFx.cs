/*
 * Sets off a row of fire pillars in front of the player, one every 0.3 s. It forwards Init to each
 * pillar and destroys them along with itself, since they detach while active.
 */
using UnityEngine;
using System.Collections;

public class VolcanoSkillFx : BaseSkillFx
{
    public VolcanoChildSkillFx[] pillars;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        foreach (var pillar in pillars)
        {
            pillar.Init(player, skillId, slot_no, lv);
        }
    }

    public void StartFirePillars()
    {
        // Runs on the player, so the sequence does not depend on this object staying active.
        _Player.StartCoroutine(StartFirePillarsRoutine());
    }

    IEnumerator StartFirePillarsRoutine()
    {
        int i = 0;
        Vector3 pos = _Player.transform.position;
        int dir = _Player._direction;
        foreach (var pillar in pillars)
        {
            pillar.gameObject.SetActive(true);
            // Position and facing are taken once at the start: with dir 1 the pillars land at x
            // +2.5, +4.5, +6.5 from that point.
            float next_x_pos = pos.x + (i * 2f + 2.5f) * dir;
            pillar.transform.position = new Vector3(next_x_pos, pos.y, pos.z);
            yield return new WaitForSeconds(0.3f);
            ++i;
        }
    }

    public void ShakeCamera()
    {
        LeanTween.delayedCall(gameObject, 0.1f, () =>
        {
            CameraController.instance._CameraShaker.DoShake(0.5f, 0.05f);
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        foreach (var pillar in pillars)
        {
            if (pillar != null && pillar.gameObject != null)
            {
                Destroy(pillar.gameObject);
            }
        }
    }
}
