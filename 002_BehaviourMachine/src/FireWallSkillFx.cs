/*
 * Fire-pillar skill. The parent initialises its single child and shows or stops it on request.
 * When enabled, the child detaches and sits at the player's position facing the player's
 * direction. It stops its particles after _time seconds and deactivates 1 second later, going back
 * under its saved parent.
 */
using UnityEngine;

public class FireWallChildSkillFx : BaseSkillFx {
    public float _time;
    private Transform _DefaultParent;
    private ParticleSystem[] _ParticleSystems;

    protected override void Awake() {
        base.Awake();
        _DefaultParent = transform.parent;
        // Includes inactive children, so every particle system underneath is stopped later.
        _ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
    }

    protected override void OnEnable() {
        base.OnEnable();
        transform.parent = null;
        transform.position = _Player.transform.position;
        float degree = 0; // 右方向はy:0で大丈夫
        if (_Player._direction < 0) { // 左方向の場合は回転して向きを変更
            degree = 180;
        }
        // A yaw of 180 degrees mirrors the wall for a negative _direction; zero or positive keeps
        // 0.
        transform.SetEulerAngles(0, degree, 0);

        LeanTween.delayedCall(gameObject, _time, () => {
            foreach (var particle in _ParticleSystems) {
                particle.Stop();
            }
            // Stop only ends emission, so the extra second lets live particles fade; both timers
            // are bound to gameObject, so Deactivate cancels them.
            LeanTween.delayedCall(gameObject, 1f, () => { Deactivate(); });
        });
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);
        PlaySE(3, 2);
    }

    // スキルを非アクティブにします
    public void Deactivate() {
        LeanTween.cancel(gameObject);
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }
}


public class FireWallSkillFx : BaseSkillFx {
    public FireWallChildSkillFx _pillarFx;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _pillarFx.Init(player, skillId, slot_no, lv);
    }

    public void StartFirePillars() {
        _pillarFx.gameObject.SetActive(true);
    }

    public void StopFirePillars() {
        _pillarFx.Deactivate();
    }
}
