/*
 * Fireball skill. The parent initialises its pool of child balls and activates the first inactive
 * one _delayShot after each StartShot. A child detaches and spawns ahead of the player, turns its
 * weapon collider on after _delay, and tweens along X. Finishing the move deactivates it, while a
 * hit during flight swaps to the bomb visual with a 0.5-second explosion collider and a sound.
 * OnDisable cancels tweens and restores the saved parent at the end of the frame.
 */
using System.Linq;
using UnityEngine;

public class FireBallChildSkillFx : BaseSkillFx {
    public float _move;
    public float _time;
    public float _delay = 0f;
    public LeanTweenType _moveTweenType = LeanTweenType.linear; // LeanTweenのEaseカーブのEnum(Linearの移動曲線を変えたい時用)
    public Transform _BallFx;
    public Transform _BombFx;
    public Animator _BombAnim;
    public GameObject _BombColliderObj;
    private Transform _DefaultParent;

    protected override void Awake() {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable() {
        base.OnEnable();
        transform.parent = null;
        // Spawns 2 units ahead along the player's facing and 2 up, e.g. a player at (0,0) with
        // _direction -1 gives (-2, 2).
        transform.position = _Player.transform.position + new Vector3(_Player._direction * 2f, 2.0f, 0);
        transform.rotation = _Player.transform.rotation;
        _BallFx.gameObject.SetActive(true);
        _BombFx.gameObject.SetActive(false);
        _BombColliderObj.SetActive(false);
        // Kept off until _delay passes, matching the delay on the move tween.
        _WeaponCollGroup.gameObject.SetActive(false);
        LeanTween.delayedCall(_delay, () => {
            _WeaponCollGroup.gameObject.SetActive(true);
        });

        // 時間をかけて移動してきます
        float pos_x = _Player.transform.position.x + (_Player._direction * _move);
        // The target is measured from the player's X, e.g. player x=1, _direction 1 and _move 6
        // give a target of x=7.
        LeanTween.moveX(gameObject, pos_x, _time).setEase(_moveTweenType).setDelay(_delay).setOnComplete(() => { Deactivate(); });
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);

        // ヒット後は飛来中なら爆発開始
        if (_BallFx.gameObject.activeSelf) {
            // Only while the ball is visible, so later hits during the explosion do not restart
            // it.
            StartBomb();
        }
    }

    private void StartBomb() {
        // Cancels the flight together with its completion callback, so the bomb stays where the
        // ball was.
        LeanTween.cancel(gameObject);
        _BallFx.gameObject.SetActive(false);
        _BombFx.gameObject.SetActive(true);
        _BombColliderObj.SetActive(true);
        LeanTween.delayedCall(gameObject, 0.5f, () => { _BombColliderObj.SetActive(false); }); // 見た目的に爆裂のアクティブはすぐに切って消滅
        PlaySE(3, 1);
    }

    // スキルを非アクティブにします
    public void Deactivate() {
        LeanTween.cancel(gameObject);
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Also covers disabling by other means than Deactivate. The re-parent is deferred through the
    /// player as coroutine host because this object, now inactive, cannot start coroutines itself.
    /// </summary>
    protected override void OnDisable() {
        base.OnDisable();
        LeanTween.cancel(gameObject);
        CoroutineExtensions.WaitEndOfFrame(_Player, () => {
            transform.parent = _DefaultParent;
        });
    }
}


public class FireBallSkillFx : BaseSkillFx {
    public FireBallChildSkillFx[] _shotFxList;
    public float _delayShot;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);

        // 子スキルがあれば初期化する(これを忘れると再アクティベートできなくなる)
        foreach (var shotFx in _shotFxList) {
            shotFx.Init(player, skillId, slot_no, lv);
        }
    }

    // 子スキルを発射(複数ある場合に使う)
    public void StartShot() {
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayShot, () => {
            // 非アクティのものを1つアクティベート
            var shotFx = _shotFxList.First(fx => !fx.gameObject.activeSelf);
            shotFx.gameObject.SetActive(true);
        });
    }

    // 子スキルを停止して非アクティブにします
    public void StopShot() {
        foreach (var shotFx in _shotFxList) {
            // Only active children are deactivated, so idle ones keep their current parent
            // untouched.
            if (shotFx.gameObject.activeSelf) {
                shotFx.Deactivate();
            }
        }
    }
}
