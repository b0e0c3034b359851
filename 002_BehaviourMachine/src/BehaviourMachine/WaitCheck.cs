/*
 * Ends an enemy's initial wait by clearing the stage manager's _InitialWaitState once the battle
 * has started and an intruded player stands inside _hitBox. On later Updates, with the wait
 * cleared, onFinish is sent to the tree. Only the master client, or a client whose enemy is not
 * network-synced, makes this check.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Check/",
        icon = "Blackboard"
    )]
    public class WaitCheck : CharacterAction
    {
        public HitBox _hitBox;

        [VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
        public FsmEvent onFinish = GlobalBlackboard.Instance.GetFsmEvent(GlobalEvents.ON_FINISH);

        public WaitCheck() { }

        public override Status Update()
        {
            //Allow only master client judge
            if (!PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled == true)
            {
                return Status.Running;
            }

            base.Update();

            if (_hitBox == null)
            {
                return Status.Running;
            }

            // This runs before the player scan, so the event goes out on the Update after the wait
            // is cleared, and again on each Update after that.
            if (!SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
            {
                tree.SendEvent(onFinish.id);
            }

            foreach (PlayerCharacter _player in BattleCharacterList.players)
            {
                // Reads as (battle stage exists and has started) or (tutorial stage exists and has
                // started).
                if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance && SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart || TutorialBattleStage.instance != null && TutorialBattleStage.instance.isBattleStart)
                {
                    if (_player._Intruded)
                    {
                        if (_hitBox.HitCheck(_player.transform.position))
                        {
                            SingletonMonoBehaviour<StageManager>.instance._InitialWaitState = false;
                        }
                    }
                }
            }

            return Status.Running;
        }
    }
}
