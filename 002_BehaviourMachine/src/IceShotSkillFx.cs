/*
 * Ice-shot skill. The parent initialises its pool of child shots and activates the first inactive
 * one on each StartShot. A child detaches and spawns 3 units ahead of the player with its collider
 * off, and moves only when ShotMove is called. Arriving or hitting sends Continue to its state
 * machine, and Deactivate cancels the tween and puts it back under its saved parent.
 */
using System.Linq;
using UnityEngine;

public class IceShotChildSkillFx : BaseSkillFx {
    [SerializeField] private float _move;
    [SerializeField] private float _time;
    private Transform _DefaultParent;
    [SerializeField] private LeanTweenType _moveTweenType = LeanTweenType.linear; // LeanTweenのEaseカーブのEnum(Linearの移動曲線を変えたい時用)

    protected override void Awake() {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable() {
        base.OnEnable();
        transform.parent = null;
        // Spawns 3 ahead along the player's facing and 2 up, copying the player's rotation.
        transform.position = _Player.transform.position + new Vector3(_Player._direction * 3f, 2.0f, 0);
        transform.rotation = _Player.transform.rotation;
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    // 飛来する移動
    public void ShotMove() {
        // The target is measured from the shot's own current X, e.g. spawn x=3, _direction 1 and
        // _move 5 give x=8.
        float pos_x = transform.position.x + (_Player._direction * _move);
        LeanTween.moveX(gameObject, pos_x, _time).setEase(_moveTweenType).setOnComplete(() => { _Fsm.SendEvent(CommandEvent.Continue); });
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);
        // Cancelling first means the arrival callback cannot also send Continue for the same shot.
        LeanTween.cancel(gameObject);
        _Fsm.SendEvent(CommandEvent.Continue);
        PlaySE(3, 3);
    }

    // スキルを非アクティブにします
    public void Deactivate() {
        LeanTween.cancel(gameObject);
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }
}


public class IceShotSkillFx : BaseSkillFx {
    [SerializeField] private IceShotChildSkillFx[] _shotFxList;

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
        // The First call above throws when every shot is active.
        shotFx.gameObject.SetActive(true);
    }

    // 子スキルを停止して非アクティブにします
    public void StopShot() {
        foreach (var shotFx in _shotFxList) {
            // Only active shots are deactivated, leaving idle ones where they are.
            if (shotFx.gameObject.activeSelf) {
                shotFx.Deactivate();
            }
        }
    }
}
