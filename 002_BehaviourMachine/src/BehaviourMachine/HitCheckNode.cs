/*
 * Check on the master client that sends _success once the target is inside _hitBox during a
 * started battle, then finishes with Success. A gate that fails returns the base status, while a
 * failed hit test returns Running.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class HitCheckNode : CharacterAction
    {
        [VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
	    public FsmEvent _success;
        public HitBox _hitBox;
        public bool ignoreInitialWaitState;
	    public HitCheckNode()
        {
        }

        public override Status Update()
        {
            Status base_status = base.Update();
            if (PhotonNetwork.isMasterClient == false || _hitBox == null) { return base_status; }

            // Unless ignoreInitialWaitState is set, nothing is tested during the stage's initial
            // wait.
            if (ignoreInitialWaitState == false && SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
            {
                return base_status;
            }

            // && binds tighter than ||: the battle counts as started if the BattleStage instance
            // exists and has started, or if the tutorial stage exists and has started.
            if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance && SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart ||
                (TutorialBattleStage.instance != null && TutorialBattleStage.instance.isBattleStart))
            {
                // A target that is not a PlayerCharacter always qualifies; a player target
                // qualifies only once _Intruded is set.
                if (enemy._target.GetComponent<PlayerCharacter>() == null || enemy._target.GetComponent<PlayerCharacter>()._Intruded)
                {
                    if (_hitBox.HitCheck(enemy._target.transform.position))
                    {
                        tree.SendEventMasterOnly(_success.id);
                        return Status.Success;
                    }
                }
            }

            return Status.Running;
        }
    }

}
