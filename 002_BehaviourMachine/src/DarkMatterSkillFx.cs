/*
 * Fires dark-matter projectiles. The parent effect initialises a pool of child effects and
 * activates the first inactive one on each StartShot. Each child detaches from its parent, flies
 * forward while bobbing up and down, then switches from ball to bomb visuals. The bomb phase
 * starts either when the horizontal tween completes or on a hit while the ball is still showing.
 * It stops particles after 1 second and deactivates after 3 seconds, and Deactivate puts the child
 * back under its saved parent for reuse.
 */
using System.Linq;
using UnityEngine;

public class DarkMatterChildSkillFx : BaseSkillFx {
    public float _moveX = 10;
    public float _moveY = 1.0f;
    public float _timeX = 3f;
    public float _timeY = 0.8f;
    public float _delay = 0.8f;
    public Transform _BombFx;
    public Transform _SmokeFx;
    public Transform _BallFx;
    public Animator _BallAnim;
    private Transform _DefaultParent;
    private ParticleSystem[] _ParticleSystems;

    protected override void Awake() {
        base.Awake();
        // Saved here because OnEnable unparents the object, so Deactivate can put it back under
        // its original parent.
        _DefaultParent = transform.parent;
        // The true argument includes inactive children, so particles under the bomb object, hidden
        // at first, are also collected for stopping later.
        _ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Unparented so the tweens move it in world space and the owner's later movement does not
        // carry it along.
        transform.parent = null;
        // Spawns 2 units ahead along the player's facing and 2 units up, e.g. a player at x=5 with
        // _direction -1 gives x=3.
        transform.position = _Player.transform.position + new Vector3(_Player._direction * 2f, 2.0f, 0);
        _BallFx.gameObject.SetActive(true);
        _BombFx.gameObject.SetActive(false);

        // X移動
        float pos_x = transform.position.x + (_Player._direction * _moveX);
        // Both tweens wait _delay first; with the defaults the ball waits 0.8s, then travels 10
        // units in 3s, and reaching the end starts the bomb.
        LeanTween.moveX(gameObject, pos_x, _timeX).setDelay(_delay).setOnComplete(() => { StartBomb(); });

        // Y移動
        float pos_y = transform.position.y + _moveY;
        // The ping-pong loop has no end of its own; only LeanTween.cancel in StartBomb or
        // Deactivate stops it.
        LeanTween.moveY(gameObject, pos_y, _timeY).setDelay(_delay).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);

        // ヒット後は飛来中なら爆発開始
        if (_BallFx.gameObject.activeSelf) {
            // The activeSelf check keeps a later hit during the bomb phase from restarting the
            // explosion and its timers.
            StartBomb();
        }
    }

    private void StartBomb() {
        // Cancels both movement tweens, including the endless bob and the completion callback, so
        // the bomb stays where the ball was.
        LeanTween.cancel(gameObject);
        _BallFx.gameObject.SetActive(false);
        _BombFx.gameObject.SetActive(true);
        _BallAnim.SetTrigger("go_next");

        LeanTween.delayedCall(gameObject, 1.0f, () => {
            foreach (var particle in _ParticleSystems) {
                particle.Stop();
            }
        });
        // Both timers are bound to gameObject, so Deactivate's cancel also drops them if the shot
        // is stopped early.
        LeanTween.delayedCall(gameObject, 3.0f, () => {
            Deactivate();
        });
    }

    // スキルを非アクティブにします
    public void Deactivate() {
        LeanTween.cancel(gameObject);
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }

}


public class DarkMatterSkillFx : BaseSkillFx {
    public DarkMatterChildSkillFx[] _shotFxList;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);

        // 子スキルがあれば初期化する(これを忘れると再アクティベートできなくなる)
        foreach (var shotFx in _shotFxList) {
            shotFx.Init(player, skillId, slot_no, lv);
        }
    }

    // 子スキルを発射(複数ある場合に使う)
    public void StartShot() {
        // 非アクティのものを1つアクティベート
        var shotFx = _shotFxList.First(fx => !fx.gameObject.activeSelf);
        // The First call above throws InvalidOperationException when every child is already
        // active, so the pool size caps how many shots can be in flight.
        shotFx.gameObject.SetActive(true);
    }

    // 子スキルを停止して非アクティブにします
    public void StopShot() {
        foreach (var shotFx in _shotFxList) {
            // Called on every child, active or not, so each one ends up under its saved parent and
            // hidden.
            shotFx.Deactivate();
        }
    }
}
