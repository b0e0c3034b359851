/*
 * Idle wait for an enemy. OnEnable draws a random duration from waitingSettings, and Update raises
 * the FINISHED event and returns Success once the timer passes that duration. Every frame,
 * HitCheck also scans waiting-attack hitboxes for the current target. After the target has been
 * inside one for longer than _reactionTime, a roll against _waiterAtkPer can send a "ToAttack"
 * plus attack-number event to the enemy FSM. On a non-master client whose character is
 * network-driven, the node only reports Running.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	//------------------------------------------------------------------------------------------------  PUBLIC CLASSES  -----

	[NodeInfo(
		category = "Extends/Action/",
		icon     = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
		)]
    public class WaitingAfterIdle : CharacterAction
    {
        //---------------------------------------------------------------------------------------  PUBLIC PROPERTIES  ----


        
        //-------------------------------------------------------------------------------------  CONSTRUCTION / DESTRUCTION  ----
    
        // Local
        private float _time;

        private float _timer;

        private float _reactionTimer;

		[VariableInfo( tooltip = "The interval time in seconds to wait before execute the child again" )]
        public FsmEvent _success = GlobalBlackboard.Instance.GetFsmEvent( "FINISHED" );

        //---------------------------------------------------------------------------------------------  CONSTRUCTION  ----

        //---------------------------------------------------------------------------------------------  PUBLIC METHODS  ----

/// <summary> The call when the Behaviour is enabled. </summary> 
        public override void OnEnable ()
		{
     		base.OnEnable();

            _time = UnityEngine.Random.Range(enemy.waitingSettings.idleTimeMin, enemy.waitingSettings.idleTimeMax);

            _timer = 0f;
        }

/// <summary> A new frame</summary> 
        public override Status Update()
        {
            if (!PhotonNetwork.isMasterClient) {
                // The && conditions bind tighter than ||, so either a networked player or a
                // networked enemy makes this client only wait.
                if (character is PlayerCharacter && player.networkCharacter.enabled ||
                    character is EnemyCharacter && enemy.networkCharacter.enabled) {
                    return Status.Running;
                }
            }

            var status = base.Update();

            // HitCheck's returned status is discarded; it can only affect the node by sending an
            // FSM event.
            HitCheck();
            
            // Checked before adding deltaTime, so Success arrives on the first frame after the
            // timer exceeds _time.
            if (_timer > _time)
            {
                status = Status.Success;
                tree.SendEvent(_success.id);
            }

            _timer += Time.deltaTime;

            return status;
        }

        private Status HitCheck()
        {
            foreach (var _hitbox in enemy._hitBoxes)
            {
                if (!_hitbox._isWaitingAtk) continue;
                // CheckHitBox is an override hook where returning true skips a box; the base
                // version skips none.
                if (CheckHitBox(_hitbox)) continue;
                if (enemy._target == null) continue;

                if (_hitbox.HitCheck(enemy._target.transform.position))
                {
                    // Not reset in OnEnable, so reaction time already accumulated carries into the
                    // next activation.
                    _reactionTimer += Time.deltaTime;

                    if (_reactionTimer > enemy._reactionTime)
                    {
                        _reactionTimer = 0f;

                        // The integer Range gives 0–99, so _waiterAtkPer 30 means a 30% chance of
                        // attacking.
                        var rand = UnityEngine.Random.Range(0, 100);

                        if (rand < enemy._waiterAtkPer)
                        {
                            var _nextState = "ToAttack" + _hitbox._AttackNum;
                            enemy._fsm.SendEvent(_nextState);
                        }

                        // Returns on the first box whose reaction time elapsed, so at most one
                        // attack event is sent per frame.
                        return Status.Success;
                    }
                }
            }

            return Status.Running;
        }

        protected virtual bool CheckHitBox(HitBox box)
        {
            return false;
        }
    }
}
