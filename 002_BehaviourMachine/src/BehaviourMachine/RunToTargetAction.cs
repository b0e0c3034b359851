/*
 * Moves a character in a straight line from a start point toward a chosen player, as a
 * behaviour-tree action node, slowing to a stop over _time. OnEnable picks the target through
 * SetTarget, which uses either enemy._target or, with _targetDistand, SelectRangePlayer. OnEnable
 * also fixes the start point, the unit direction _diff and the facing. Update then moves the
 * character each frame, on the master client only. With _RockOnTheTarget the start point comes
 * from a hit box, and Update ends early by sending hitsuccess once the enemy's target has stayed
 * inside that box longer than enemy._reactionTime.
 */
using UnityEngine;
using BehaviourMachine;
using System;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/")]
    public class RunToTargetAction : CharacterAction
    {
        private Vector3 v3Ground = Vector3.zero;
        public Transform _target;
        public FsmEvent _onFinish;               
        public AniCurve _aniCurve;
        public float _time;
        public float _speed;
        public bool _To_Target;
        public bool _targetDistand;
        public bool _RockOnTheTarget;
        private float _CurTime;
        private Vector3 _V3Target;
        private Vector3 _V3Start;
        private Vector3 _diff;
        private HitBox[] _hitBoxes;
        private HitBox _hitBox;
        private Vector3 _hitOffset;
        private float _reactionTimer;
        private DefConst _AttackEventList;
        private bool OnTimeStart = true;  //X速度の加速度を始めるか

        /// <summary>
        /// Its id is matched against DefConst.AttackEventList to pick the hit box in OnEnable, and
        /// it is also the event sent when the hit check succeeds in Update.
        /// </summary>
        public FsmEvent hitsuccess; 
        public RunToTargetAction(){
        }
        public override void OnEnable()
        {
            base.OnEnable();
            //ターゲット選択
            SetTarget();
            // With no target the rest of setup is skipped, and Update later returns Failure.
            if (_target == null)
            {
                return;
            }
            //位置取る座標の設定
            if(_RockOnTheTarget){
                if (_hitBoxes == null)
                {
                    // Hit boxes are looked up once and reused on later activations.
                    _hitBoxes = character.GetComponentsInChildren<HitBox>();
                }
                // Falls back to the first hit box when none maps to the hitsuccess event.
                _hitBox = _hitBoxes[0];
                foreach (HitBox hit in _hitBoxes)
                {
                    if (DefConst.AttackEventList[hit._AttackNum] == hitsuccess.id)
                    {
                        _hitBox = hit;
                        break;
                    }
                }
                _hitOffset = Vector3.zero;
                if (_hitBox != null)
                {
                    // The lock point is jittered by up to 0.2 in x and 0.1 in y and pushed a third
                    // of the box width along x; e.g. a box at (4, 1) with width 3 and zero jitter
                    // gives (5, 1, 1), its z copying y.
                    float randomWidth = UnityEngine.Random.Range(-0.2f,0.2f);
                    float randomHeight = UnityEngine.Random.Range(-0.1f, 0.1f);
                    var hitposition = _hitBox.transform.position;
                    float rockonX = hitposition.x + randomWidth + _hitBox._Rect.width / 3;
                    float rockonY = hitposition.y + randomHeight;
                    float rockonZ = rockonY;
                    _hitOffset = new Vector3( rockonX,rockonY,rockonZ);
                }
                _V3Start = _hitOffset;
            }else{
                _V3Start = character.transform.position;
            }

            _V3Target = _target.position;
            _CurTime = 0.0f;
            _reactionTimer = 0.0f;
            if (_To_Target)
            {
                // _To_Target forces a one-second run whose clock stays frozen until Update sees
                // the character pass the target.
                _time = 1.0f;
                OnTimeStart = false;
            }
            // Only the direction is kept; distance travelled comes from _speed and the clock, not
            // from the gap to the target.
            _diff = (_V3Target - _V3Start).normalized;

            //向きの変更
            if (_target.position.x < enemy.transform.position.x)
            {
                enemy._direction = -1;
            }
            else
            {
                enemy._direction = 1;
            }
        }
		public override Status Update ()
        {

            //接続前か何かで思考してない場合は飛ばす
            if (!PhotonNetwork.isMasterClient || battleChara._stopMove)
            {
                // Returning Running keeps the node alive while a non-master client or a stopped
                // character waits.
                return Status.Running;
            }
            if (_target == null)
            {
                return Status.Failure;
            }
            // The reaction timer only grows on frames where the target is inside the hit box, and
            // it is not reset when the target leaves.
            if (_RockOnTheTarget && enemy._target != null && _hitBox.HitCheck(enemy._target.transform.position))
            {
                _reactionTimer += Time.deltaTime;
                if (_reactionTimer > enemy._reactionTime)
                {
                    _reactionTimer = 0.0f;
                    tree.SendEvent(hitsuccess.id);
                    return Status.Success;
                }
            }
            if (_CurTime > _time)
            {
                _CurTime = _time;
            }
            // The per-frame step, not scaled by deltaTime, shrinks linearly to zero at _time; e.g.
            // _speed 0.2, _time 1 and _CurTime 0.5 move the character 0.1 along _diff.
            v3Ground = _diff * _speed * (1 - _CurTime / _time);
            //アニメーションカーブでの移動の場合はここを調整する
            character.transform.position += v3Ground;

            // Matching signs on both axes mean the character is past the target in the direction
            // of travel, which starts the clock; a zero component of _diff only matches when the
            // positions are equal on that axis.
            if (System.Math.Sign(_diff.x) == System.Math.Sign(character.transform.position.x - _target.position.x))
            {
                if (System.Math.Sign(_diff.y) == System.Math.Sign(character.transform.position.y - _target.position.y))
                {
                    OnTimeStart = true;
                }
            }
            // After clamping, the finish event is sent on every Update that runs while the clock
            // sits at _time.
            if (_CurTime == _time && !_onFinish.isNone)
            {
                tree.SendEvent(_onFinish.id);
            }
            if (OnTimeStart)
            {
                _CurTime += Time.deltaTime;
            }
            return Status.Success;

        }
        /// <summary>
        /// When enemy._target is null, _target keeps whatever it held from an earlier activation.
        /// </summary>
        protected virtual void SetTarget(){

            if(_targetDistand){
                SelectRangePlayer();
            }else{
                if (enemy._target == null)
                {
                    return;
                }
                _target = enemy._target.transform;
            }

        }
        /// <summary>
        /// Keeps the player with the greatest distance from the enemy, so players at distances 3
        /// and 7 yield the one at 7; if no player is found, the first object tagged Player is used.
        /// </summary>
        protected virtual void SelectRangePlayer(){
            float distand = 0.0f;
            GameObject targetPlayer = null;
            var _transform= enemy.transform.position;
            if(BattleCharacterList.players.Count > 0){
                foreach(PlayerCharacter _player in BattleCharacterList.players){
                    if(_player == null ){
                        continue;
                    }
                    if(targetPlayer == null){
                        targetPlayer = _player.gameObject;
                        distand = Vector3.Distance(_transform,targetPlayer.transform.position);
                        continue;
                    }
                    
                    if(Vector3.Distance(_transform,_player.gameObject.transform.position) >  distand){
                        
                        targetPlayer = _player.gameObject;
                        distand = Vector3.Distance(_transform,targetPlayer.transform.position);
                    }
                }
            }

            _target = targetPlayer != null ? targetPlayer.transform : null;
            if (_target == null)
            {
                GameObject goPlayer = GameObject.FindWithTag("Player");
                if (goPlayer != null)
                {
                    _target = goPlayer.gameObject.transform;
                }
            }
        }

    }
}
