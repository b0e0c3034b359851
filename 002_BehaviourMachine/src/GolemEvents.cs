/*
 * Event handlers for a golem boss, called by its animations and state machines. They set jump
 * targets and jump parameters, throw a rock by turning a linked object into a Bullet, and shake
 * players. They also choose follow-up states by sending events, and several counters carry state
 * between calls. OnHitReceived sends a break event each time the damage taken passes another
 * multiple of a threshold that Start computes from maximum HP. CounterReset must run before
 * another break can trigger.
 */
using UnityEngine;
using BehaviourMachine;

public class GolemEvents : BossEvents {

    /// <summary>
    /// Percent chance, compared against Random.Range(0, 100), used by Atk7Selector while _atk7Count
    /// is 1 or 2.
    /// </summary>
    public int _atk7Per2nd = 50;
    public int _atk7Per3rd = 50;
    /// <summary>
    /// Share of maximum HP, in percent, that makes up one break step; Start turns it into
    /// _brokenHp.
    /// </summary>
    public int _brokenHpPercent = 30;

    public int _atk7Count;                  // 攻撃７の回数
    public LinkTransform _throwRockLinkTra; // LinkTransform
    private int _brokenHp;                  // 怯み値
    /// <summary>
    /// Four landing points, one per quarter of the movable area, filled by Atk5SetJumpTarget.
    /// </summary>
    public Vector3[] _target = new Vector3[4];//ゴーレムが攻撃５で使う座標用意変数
    public float _rockSpeed = 20f;          // 魔法の水晶の速さ
    public float _rockAngle;                // 魔法の水晶の角度
    public float _rockGravity = 10f;        // 魔法の水晶の重力
    public Vector3 _set_target;             // ２方向にジャンプ、set_targetで取る
    public float Atk5DisplacePositionX = 2; // (5方向にジャンプでのX方向ずらし)

    // 体の水晶を消す用
    public GameObject body_core;
    public int random_i;
    /// <summary>
    /// Number of the next break step. It starts at 1, so the first break needs more than _brokenHp
    /// damage, the second more than twice that, and so on.
    /// </summary>
    int _brokenCount = 1;
    /// <summary>
    /// Position in SequentialCount's cycle; it runs from 0 to 5 and then wraps back to 0.
    /// </summary>
    int sequence_count;

    // ---------- //
    // 追加攻撃2
    int Atk4Count;
    int Atk4Counter;

    // -------------------------------------------------- //
    // 初期化

    protected override void Start() {
        base.Start();

        // 怯みHPを設定
        _brokenHp = (int)(bossCharacter._BattleParam.hp_max * _brokenHpPercent / 100f);
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Break tracking and both counters restart on each enable, so a re-enabled golem begins
        // again from the first break step.
        _counter = false;
        _brokenCount = 1;

        sequence_count = 0;
        Atk4Count = 0;

        // 体の水晶を消す
        if (body_core != null) {
            body_core.SetActive(false);
        }
    }
    // ------------------------------------------------------------ //
    // カウンター

    bool _counter = false;
    // 被ダメージ後イベント
    public override void OnHitReceived() {
        // HPが初回では1段階下 & 怯み途中ではない & 死んでないなら怯む
        if ((bossCharacter._BattleParam.hp_max - bossCharacter._BattleParam.hp > _brokenHp * _brokenCount) && _counter == false) {
            if (bossCharacter._isDead || bossCharacter._isJump) {
                bossCharacter._counterFlag = false;
                return;
            }
            // The step advances even when the current state is already a Break state, which uses
            // up that threshold without sending another break.
            _brokenCount++;

            // 怯み
            if (bossCharacter._fsm.enabledState.stateName.Contains("Break") == false) {
                // _counter then stays true and blocks further breaks until CounterReset clears it;
                // every path that does not start a break clears the character's _counterFlag.
                bossCharacter._fsm.SendEvent(-553283748);
                _counter = true;
            } else {
                bossCharacter._counterFlag = false;
            }
        } else {
            bossCharacter._counterFlag = false;
        }
    }

    public void CounterReset() {
        _counter = false;
        _EnemyCharacter._counterFlag = false;
    }

    // -------------------------------------------------- //
    // アニメーションイベント

    // アクション3
    // --------------------
    public void Atk3Shake() {
        // Sends the event only to players who are not jumping, not skill-attacking, not in super
        // armor, not down, and whose main body group is active.
        foreach (PlayerCharacter player in BattleCharacterList.players) {
            if (!player._isJump && !player._isSkillAttack && !player._isSuperArmor && !player._isDown &&
                    (player._MainBodyGroup).gameObject.activeSelf == true) {
                player._fsm.SendEvent(-308281843);
            }
        }
    }

    // アクション6
    // --------------------
    public void Atk6Start() {
        _throwRockLinkTra.transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    public void Atk6Throw() {
        if (_throwRockLinkTra == null) {
            return;
        }
        // Detaches the rock from its link and adds a Bullet that moves in the boss's facing
        // direction with this component's speed, angle and gravity, starting from the boss's
        // position.
        _throwRockLinkTra.enabled = false;
        Bullet buf = _throwRockLinkTra.gameObject.AddComponent<Bullet>();
        buf.direction = bossCharacter._direction;
        buf.removeSelf = true;
        buf.speed = _rockSpeed;
        buf.angle = _rockAngle;
        buf.gravity = _rockGravity;
        buf.origin = bossCharacter.transform.position;
    }

    public void Atk6End() {
        // Hides the rock and turns the link back on; each call to Atk6Throw adds a new Bullet
        // component.
        _throwRockLinkTra.gameObject.SetActive(false);
        _throwRockLinkTra.enabled = true;
    }

    // アクション7
    // --------------------
    public void Atk7Init() {
        _atk7Count = 0;
    }
    public void Atk7Start() {
        _atk7Count++;
    }
    public void Atk7Selector() {
        int random = Random.Range(0, 100);
        // Cases 1 and 2 share one roll against _atk7Per2nd; with 50, rolls 0 to 49 send the first
        // event. Any other count, or a failed roll, falls through to the -10 event.
        switch (_atk7Count) {
            // 1回目
            case 1:
            case 2:
                // 2回目の確率
                if (random < _atk7Per2nd) {
                    StateMachineExtention.SendEventMasterOnly(
                        bossCharacter.currentChildFsm.enabledState, 
                        -438573369);
                    return;
                }
                break;
            default:
                break;
        }
        StateMachineExtention.SendEventMasterOnly(
            bossCharacter.currentChildFsm.enabledState,
            -10);
    }


    // ----------- ５方向ジャンプ用
    // シーケンスカウント
    public void SequentialCount() {
        // Sends one event per call: counts 1 to 5 each map to their own event and 0 sends the
        // default one. Because OnEnable zeroes the counter, the order is default, 1, 2, 3, 4, 5,
        // then default again.
        switch (sequence_count) {
            case 1:
                StateMachineExtention.SendEventMasterOnly(
                    bossCharacter.currentChildFsm.enabledState, 
                    -438573369);
                break;
            case 2:
                StateMachineExtention.SendEventMasterOnly(
                    bossCharacter.currentChildFsm.enabledState, 
                    -497158117);
                break;
            case 3:
                StateMachineExtention.SendEventMasterOnly(
                    bossCharacter.currentChildFsm.enabledState, 
                    -432847666);
                break;
            case 4:
                StateMachineExtention.SendEventMasterOnly(
                    bossCharacter.currentChildFsm.enabledState,
                    -822562612);
                break;
            case 5:
                StateMachineExtention.SendEventMasterOnly(
                    bossCharacter.currentChildFsm.enabledState, 
                    -1491636884);
                break;
            default:
                StateMachineExtention.SendEventMasterOnly(
                    bossCharacter.currentChildFsm.enabledState,
                    -304398350);
                break;
        }

        sequence_count++;
        if (sequence_count > 5) {
            sequence_count = 0;
        }
    }

    // ５方向ジャンプ開始
    public void Atk5SetJumpTarget() {
        // Each target sits a quarter of the area's width and height from its center, is pulled
        // Atk5DisplacePositionX toward the center on x, and keeps the golem's current z. Example:
        // center (0,0), size (20,8) and a shift of 2 give x = ±3 and y = ±2.
        int b_area_size = 4;
        _target[0] = new Vector3(BackgroundInfo._CurMovableArea.center.x + BackgroundInfo._CurMovableArea.size.x / 4 - Atk5DisplacePositionX,
        BackgroundInfo._CurMovableArea.center.y - BackgroundInfo._CurMovableArea.size.y / b_area_size,
        _EnemyCharacter.transform.position.z);

        _target[1] = new Vector3(BackgroundInfo._CurMovableArea.center.x - BackgroundInfo._CurMovableArea.size.x / 4 + Atk5DisplacePositionX,
          BackgroundInfo._CurMovableArea.center.y - BackgroundInfo._CurMovableArea.size.y / b_area_size,
          _EnemyCharacter.transform.position.z);

        _target[2] = new Vector3(BackgroundInfo._CurMovableArea.center.x + BackgroundInfo._CurMovableArea.size.x / 4 - Atk5DisplacePositionX,
        BackgroundInfo._CurMovableArea.center.y + BackgroundInfo._CurMovableArea.size.y / b_area_size,
        _EnemyCharacter.transform.position.z);

        _target[3] = new Vector3(BackgroundInfo._CurMovableArea.center.x - BackgroundInfo._CurMovableArea.size.x / 4 + Atk5DisplacePositionX,
          BackgroundInfo._CurMovableArea.center.y + BackgroundInfo._CurMovableArea.size.y / b_area_size,
          _EnemyCharacter.transform.position.z);

        // 座標をランダムに決める
        random_i = Random.Range(0, 4);
        _set_target = _target[random_i];

        // _Jumptarget becomes the offset from the golem to the chosen point; the jump uses its
        // absolute x and its signed y.
        _Jumptarget = _set_target - _EnemyCharacter.transform.position;
        _JumpActionParam.SetParams(0.6f, 10, Mathf.Abs(_Jumptarget.x), _Jumptarget.y);

        // The master also sends the same four values to other clients by RPC, wrapped in Fixed, so
        // remote copies use the master's random choice.
        if (PhotonNetwork.isMasterClient) {
            bossCharacter.photonView.RPC("OnSetJumpActionParam", PhotonTargets.Others, 
                new Fixed(0.6f), new Fixed(10), new Fixed(Mathf.Abs(_Jumptarget.x)), new Fixed(_Jumptarget.y));
        }
    }

    // 攻撃</２>
    public void Atk7SetJumpTarget() {//playerにジャンプ
        _set_target = _EnemyCharacter._target.transform.position;
        _Jumptarget = _set_target - _EnemyCharacter.transform.position;
        // ジャンプ距離が9を超える場合は目標を手前に縮める
        float theta = Mathf.Atan2(_Jumptarget.y, _Jumptarget.x);
        float a = 1 / Mathf.Cos(theta) * _Jumptarget.x;
        // Shortens the offset to length 9 along its own direction; for example, (12, 5) has length
        // 13, is reduced by 4, and becomes about (8.31, 3.46).
        if (a > 9) _Jumptarget -= _Jumptarget.normalized * (a - 9);

        _JumpActionParam.SetParams(0.6f, 6, Mathf.Abs(_Jumptarget.x), _Jumptarget.y);
    }
    public void ConvertJumpTarget() {
        // _Jumptarget must already hold a world position; subtracting the golem's position turns
        // it into the same kind of relative offset the other setters produce.
        _Jumptarget -= _EnemyCharacter.transform.position;
        _JumpActionParam.SetParams(0.6f, 6, Mathf.Abs(_Jumptarget.x), _Jumptarget.y);
    }

    public void BackSetJumpTarget() {
        // x is half the area width, taken from world x 0 on the side opposite the facing
        // direction; width 20 with direction 1 gives -10. y and z stay at the golem's own values.
        _set_target = new Vector3(-BackgroundInfo._CurMovableArea.size.x / 2 * _EnemyCharacter._direction,
            _EnemyCharacter.transform.position.y,
            _EnemyCharacter.transform.position.z);

        _Jumptarget = _set_target - _EnemyCharacter.transform.position;
        // The distance passed is the x offset multiplied by the facing direction, and height is 0
        // because the target keeps the golem's y.
        _JumpActionParam.SetParams(0.75f, 4.2f, _Jumptarget.x * _EnemyCharacter._direction, 0);
    }

    public void Atk4CounterSet() {
        // Integer Range excludes 25, so the walk limit is 14 to 24.
        Atk4Counter = Random.Range(14, 25);
    }

    public void Atk4WalkCount() {
        Atk4Count++;
        // Once the count passes the limit (for example, the 15th call with a limit of 14), the
        // walk-ending event is sent and the count restarts. Otherwise one of two events is chosen
        // by whether the golem is below or above its target in y.
        if (Atk4Count > Atk4Counter) {
            StateMachineExtention.SendEventMasterOnly(bossCharacter.currentChildFsm.enabledState, -432847666);
            Atk4Count = 0;
            return;
        }
        if (_EnemyCharacter.transform.position.y < _EnemyCharacter._target.transform.position.y) {
            StateMachineExtention.SendEventMasterOnly(bossCharacter.currentChildFsm.enabledState, -438573369);
        } else {
            StateMachineExtention.SendEventMasterOnly(bossCharacter.currentChildFsm.enabledState, -497158117);
        }
    }

}
