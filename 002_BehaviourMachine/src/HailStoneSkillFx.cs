/*
 * Hailstone skill in three levels. The top effect initialises a pool of root effects and activates
 * the first inactive one on each StartFx. Each root detaches, sits ahead of the player turned to
 * its facing, and on StartShot activates all its child stones at once. A stone flies along its own
 * angle when ShotMove is called and sends Continue to its state machine on arrival or on a hit.
 * Each stone's Deactivate reports to ReturnShots, and the root hides itself once the count reaches
 * its number of stones.
 */
using System.Linq;
using UnityEngine;

public class HailStoneChildRootSkillFx : BaseSkillFx {
    public HailStoneChildSkillFx[] _shotFxList;
    private Transform _DefaultParent;
    /// <summary>
    /// Counts stones that have reported back since the last enable; OnEnable resets it.
    /// </summary>
    private int _shotCnt;

    protected override void Awake() {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        for (int i = 0; i < _shotFxList.Length; i++) {
            _shotFxList[i].Init(player, skillId, slot_no, lv);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        transform.parent = null;
        // Spawns 2.5 units ahead and 2 up, e.g. a player at x=0 with _direction -1 gives x=-2.5.
        transform.position = _Player.transform.position + new Vector3(_Player._direction * 2.5f, 2.0f, 0);

        // プレイヤーの向きに合わせて回転
        if (_Player._direction > 0) {
            // A _direction of exactly 0 falls into the else branch and turns the root to 180
            // degrees.
            transform.rotation = Quaternion.Euler(0, 0, 0);
        } else {
            transform.rotation = Quaternion.Euler(0, 180f, 0);
        }
        _shotCnt = 0;
    }

    // 子の弾を全て発射
    public void StartShot() {
        for (int i = 0; i < _shotFxList.Length; i++) {
            _shotFxList[i].gameObject.SetActive(true);
        }
    }

    public void StopShot() {
        for (int i = 0; i < _shotFxList.Length; i++) {
            _shotFxList[i].Deactivate();
        }
        // Each child's Deactivate already calls ReturnShots, which may hide this root first; these
        // lines re-parent and hide it in any case.
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }

    // 子の弾が戻ってくる
    public void ReturnShots() {
        _shotCnt++;
        // 全部が戻ってきたら終了
        if (_shotCnt >= _shotFxList.Length) {
            transform.parent = _DefaultParent;
            gameObject.SetActive(false);
        }
    }
}


public class HailStoneChildSkillFx : BaseSkillFx {
    public float _move;
    public float _time;
    public float _degree;
    /// <summary>
    /// Back-reference Deactivate uses to report this stone's return.
    /// </summary>
    [SerializeField] public HailStoneChildRootSkillFx _RootFx;
    // 初期位置
    private Vector3 _defaultLocalPosition = Vector3.zero;

    protected override void Awake() {
        base.Awake();
        // Captured once while under the root, so every shot restarts from the same local offset.
        _defaultLocalPosition = transform.localPosition;
    }

    protected override void OnEnable() {
        base.OnEnable();
        transform.localPosition = _defaultLocalPosition;
        // The collider stays off until ShotMove, so a stone waiting to fire cannot hit.
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    // 攻撃可能になった瞬間に撃つ感じ
    public void ShotMove() {
        float degree = 0; // 右方向はy:0で大丈夫
        if (_Player._direction < 0) { // 左方向の場合は回転して向きを変更
            degree = 180;
        }
        // Yaw flips for left facing, and roll is this stone's launch angle.
        transform.rotation = Quaternion.Euler(0, degree, _degree);

        _WeaponCollGroup.gameObject.SetActive(true);

        // 発射角度に向けて時間をかけて飛んでゆく
        var rad = _degree * Mathf.Deg2Rad;
        var cos = Mathf.Cos(rad);
        var sin = Mathf.Sin(rad);

        // The offset is local to the root, which is already turned to the player's facing.
        // Example: _degree 30 and _move 4 add about (3.46, 2, 2), because sine is used for both y
        // and z.
        Vector3 movePos = _defaultLocalPosition + new Vector3(cos, sin, sin) * _move;
        // Arrival only sends Continue to the state machine; it does not hide the stone.
        LeanTween.moveLocal(gameObject, movePos, _time).setOnComplete(() => { _Fsm.SendEvent(CommandEvent.Continue); });
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);
        // Cancelling the flight first keeps the arrival callback from sending a second Continue.
        LeanTween.cancel(gameObject);
        _Fsm.SendEvent(CommandEvent.Continue);
        PlaySE(3, 3);
    }

    // スキルを非アクティブにします
    public void Deactivate() {
        LeanTween.cancel(gameObject);
        transform.localPosition = _defaultLocalPosition;
        // Reported before hiding, so the root's count includes this stone even if the root hides
        // itself during this call.
        _RootFx.ReturnShots();
        gameObject.SetActive(false);
    }

}


public class HailStoneSkillFx : BaseSkillFx {
    public HailStoneChildRootSkillFx[] _shotsRootList;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);

        for (int i = 0; i < _shotsRootList.Length; i++) {
            _shotsRootList[i].Init(player, skillId, slot_no, lv);
        }
    }

    public void StartFx() {
        // 非アクティベートの単純にFirstのものを起動する
        var shotFx = _shotsRootList.First(fx => !fx.gameObject.activeSelf);
        // The First call above throws when every root is active, so the pool size caps overlapping
        // casts.
        shotFx.gameObject.SetActive(true);
    }

    public void StopShots() {
        for (int i = 0; i < _shotsRootList.Length; i++) {
            _shotsRootList[i].StopShot();
        }
    }
}
