/*
 * Three magic-up effects that share a delay setting. Variants 1 and 3 copy _delayTimeToApply into
 * the inherited _delayTimeForOnButton after base initialisation, while variant 2 runs the base hit
 * handling only after that delay. Variants 2 and 3 also collect every particle system underneath,
 * inactive ones included, in Awake so StopParticles can halt emission on demand.
 */
using UnityEngine;

public class MagicUp1SkillFx : BaseSkillFx {

    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }
}

public class MagicUp2SkillFx : BaseSkillFx {

    public float _delayTimeToApply;
    private ParticleSystem[] _ParticleSystems;

    protected override void Awake() {
        base.Awake();
        _ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        // The whole base hit handling waits _delayTimeToApply seconds; with a value of 0 it runs
        // after the smallest wait the helper allows.
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayTimeToApply, () => {
            base.OnHit(aBodyCollGroup);
        });
    }

    public void StopParticles() {
        // Stop ends emission, and particles already emitted live out their lifetime.
        for (int i = 0; i < _ParticleSystems.Length; i++) {
            _ParticleSystems[i].Stop();
        }
    }

}

public class MagicUp3SkillFx : BaseSkillFx {

    public float _delayTimeToApply;
    private ParticleSystem[] _ParticleSystems;

    protected override void Awake() {
        base.Awake();
        _ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
    }

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }

    public void StopParticles() {
        for (int i = 0; i < _ParticleSystems.Length; i++) {
            _ParticleSystems[i].Stop();
        }
    }

}
