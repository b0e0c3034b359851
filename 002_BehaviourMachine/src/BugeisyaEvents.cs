/*
 * Runs a boss's grab-and-throw attack: a hitbox picks a player, the player is held at an offset
 * transform, then thrown and released. The grabbed player sits in _targetplayer, which the hit,
 * grab-start, hold and throw handlers share. Update clears it, and sends that player an event,
 * once the child state machine leaves the state named Atk9. Atk9Hit has to run first so the later
 * handlers have a target to work on.
 */
using UnityEngine;

public class BugeisyaEvents : BossEvents {

    // members
    public BossCharacter _Self;          // 親のキャラクター
    public PlayerCharacter _targetplayer;// 掴んでるプレイヤー
    public Transform _offset;            // イベント動かし用の起点（マスター専用）
    public EnemyAtk _atkhit_playercheck; // EnemyAtk

    // 特殊能力
    public bool berserker;

    // private
    GameObject _grabbtarget;      // 掴む相手
    Vector3 randomJumper;

    // cache
    public BehaviourMachine.BehaviourTree Atk9Check;

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void Update(){
        base.Update();
        // Checked every frame: once the active child state is no longer Atk9, a still-held player
        // gets the release event and the reference is dropped.
        if (bossCharacter.currentChildFsm.enabledState.name != "Atk9" && _targetplayer != null) {
            _targetplayer._fsm.SendEvent(-308281843);
            _targetplayer = null;
        }
    }

    // ------------------------------------------------------ //

    public override void OnDmgBlownStartEnable(){
        base.OnDmgBlownStartEnable();
    }
    public void OnDmgBlownEnable(){
    }

    // ダウン
    public override void OnDownEnable() {
        base.OnDownEnable();
    }

    public void Atk2Start() {
        // x and y are fixed at 3 and 3.6 and only z is random, within ±0.8; SetParams receives
        // 0.65, then y, x and z in that order.
        randomJumper = new Vector3(3f, 3.6f, Random.Range(-0.8f, 0.8f));
        _JumpActionParam.SetParams(0.65f, randomJumper.y, randomJumper.x, randomJumper.z);
    }

    public void Atk9Hit() {
        if (_atkhit_playercheck._BodyCollGroupHitList.Count == 0)return;
        // Only the first body group the hitbox recorded is used, and the cast assumes it belongs
        // to a player.
        _targetplayer = (_atkhit_playercheck._BodyCollGroupHitList[0] as PlayerBodyGroup)._Player;
        StateMachineExtention.SendEventMasterOnly(bossCharacter.currentChildFsm, -334498039);
    }

    public void Atk9GrabbStart() {
        StateMachineExtention.SendEventMasterOnly(_targetplayer._fsm, -1075724193);
    }

    public void Atk9Grabbed() {
        // Moves the held player onto the offset transform's position, one axis at a time.
        _targetplayer.gameObject.transform.SetPositionX(_offset.position.x);
        _targetplayer.gameObject.transform.SetPositionY(_offset.position.y);
        _targetplayer.gameObject.transform.SetPositionZ(_offset.position.z);
    }

    public void Atk9Throw() {
        // Launches the player in the boss's facing direction, applies the hit through the same
        // attack that did the grab check, then sends the release event. Clearing the reference
        // afterwards keeps Update from releasing the player a second time.
        _targetplayer._PlayerEvents.ThrownByEnemy(0.5f, 6f, -4f, _atkhit_playercheck._EnemyCharacter._direction);
        _atkhit_playercheck.OnHit(_targetplayer._MainBodyGroup);
        _targetplayer._fsm.SendEvent(-1044371492);
        _targetplayer = null;
    }

    public void Berserker_Soul() {
    }
}
