/*
 * Beam-type skill. The parent initialises its pool of child beams, activates one after _delayShot
 * on each StartShot, and can show a flash object after _delayFlash. Each child detaches and spawns
 * ahead of the player, turns its weapon collider on after _delay, and calls HitActivate every
 * _hitActiveTimeSpan seconds through a coroutine. It slides along X until the tween completes and
 * deactivates it. Animator triggers fire 0.4 seconds before the move ends.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class DevineShotChildSkillFx : BaseSkillFx {
    public float _moveX = 10;
    public float _time = 1f;
    public float _delay = 0f;
    public LeanTweenType _moveTweenType = LeanTweenType.linear; // LeanTweenのEaseカーブのEnum(Linearの移動曲線を変えたい時用)
    public Transform _beamBody;
    public Transform _beamHead;
    public Animator _beamBodyAnim;
    public Animator _beamHeadAnim;
    public float _hitActiveTimeSpan = 0.5f;
    private Transform _DefaultParent;

    protected override void Awake() {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable() {
        base.OnEnable();
        transform.parent = null;
        // Spawns 4 units ahead along the player's facing and 2 up; the rotation copy makes the
        // beam face the same way as the player.
        transform.position = _Player.transform.position + new Vector3(_Player._direction * 4f, 2.0f, 0);
        transform.rotation = _Player.transform.rotation;
        _WeaponCollGroup.gameObject.SetActive(false);
        // This delayed call is not bound to gameObject, so LeanTween.cancel(gameObject) does not
        // affect it.
        LeanTween.delayedCall(_delay, () => {
            _WeaponCollGroup.gameObject.SetActive(true);
        });
        // The loop never ends on its own; Unity stops the coroutine when the object is
        // deactivated, and the next OnEnable starts a fresh one.
        StartCoroutine(HitActiveContinuously());

        // 時間をかけて移動してきます
        float pos_x = _Player.transform.position.x + (_Player._direction * _moveX);
        // The target is measured from the player's X, not the beam's spawn X. For example, with
        // the player at x=0 facing +1 and the defaults, the beam spawns at 4 and moves to 10 over
        // 1s.
        LeanTween.moveX(gameObject, pos_x, _time).setEase(_moveTweenType).setDelay(_delay).setOnComplete(() => { Deactivate(); });

        // Fires 0.4s before the move finishes, e.g. at 0.6s with the defaults _delay 0 and _time
        // 1.
        LeanTween.delayedCall(gameObject, _delay + _time - 0.4f, () => {
            _beamBodyAnim.SetTrigger("go_next");
            _beamHeadAnim.SetTrigger("go_next");
        });
    }

    // 一定間隔で敵に当たり判定を出してくる
    private IEnumerator HitActiveContinuously() {
        while (true) {
            // Calls the inherited HitActivate immediately and then again every _hitActiveTimeSpan
            // seconds, 0.5 by default.
            HitActivate();
            yield return new WaitForSeconds(_hitActiveTimeSpan);
        }
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);
        PlaySE(2, 10);
    }

    // スキルを非アクティブにします
    public void Deactivate() {
        LeanTween.cancel(gameObject);
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }
}


public class DevineShotSkillFx : BaseSkillFx {
    public DevineShotChildSkillFx[] _shotFxList;
    public float _delayShot;
    public float _delayFlash;
    public GameObject _flashObj;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);

        // 子スキルがあれば初期化する(これを忘れると再アクティベートできなくなる)
        foreach (var shotFx in _shotFxList) {
            shotFx.Init(player, skillId, slot_no, lv);
        }
    }

    // 子スキルを発射(複数ある場合に使う)
    public void StartShot() {
        // The child is picked when the delay ends, not at call time, so First sees the pool as it
        // is then and throws if every child is active.
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayShot, () => {
            // 非アクティのものを1つアクティベート
            var shotFx = _shotFxList.First(fx => !fx.gameObject.activeSelf);
            shotFx.gameObject.SetActive(true);
        });
    }

    // 子スキルを停止して非アクティブにします
    public void StopShot() {
        foreach (var shotFx in _shotFxList) {
            shotFx.Deactivate();
        }
    }

    // 発動演出
    public void StartFlash() {
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayFlash, () => {
            _flashObj.SetActive(true);
        });
    }
}
