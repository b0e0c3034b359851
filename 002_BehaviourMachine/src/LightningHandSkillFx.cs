/*
 * Keeps its weapon collision group off from Awake; everything else is inherited.
 */
using UnityEngine;

public class LightningHandSkillFx : BaseSkillFx 
{

    protected override void Awake()
    {
        base.Awake();
        _WeaponCollGroup.gameObject.SetActive(false);
    }

}
