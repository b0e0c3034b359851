/*
 * Fires a volley of child spears. Init passes the same setup to every child. ShotStart waits 1 s,
 * then enables one child every 0.2 s until the skill's missile count is reached. FxEnd hides them
 * all.
 */
using UnityEngine;
using System.Collections;

public class BlizzardSpearSkillFx : BaseSkillFx 
{
    public BlizzardSpearChildSkillFx[] _ShotFxList;

    protected override void Awake()
    {
        base.Awake();
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        foreach (var shotFx in _ShotFxList)
        {
            shotFx.Init(player, skillId, slot_no, lv);
        }
    }
    public void ShotStart()
    {
        // 여기에서 딜레이 주고 shot
        StartCoroutine(ShotStartRoutine());
    }

    IEnumerator ShotStartRoutine()
    {
        yield return new WaitForSeconds(1f);
        int i = 0;
        while(i < _SkillDetail1._SkillDetailData.missiles)
        {
            // Same result as i % Length: with 3 children and 5 missiles the order is 0, 1, 2, 0,
            // 1. Length must be above zero whenever missiles is.
            int index = (i >= _ShotFxList.Length) ? i % _ShotFxList.Length : i;
            _ShotFxList[index].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            ++i;
        }
    }

    public void FxEnd()
    {
        foreach (var shotFx in _ShotFxList)
        {
            shotFx.gameObject.SetActive(false);
        }
    }
    protected override void OnDestroy()
    {
        // Children detach themselves while flying, so they are destroyed here rather than left to
        // the hierarchy.
        foreach (var shotFx in _ShotFxList)
        {
            if (shotFx.gameObject != null)
            {
                Destroy(shotFx.gameObject);
            }
        }
    }
}
