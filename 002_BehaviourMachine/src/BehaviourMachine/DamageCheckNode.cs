/*
 * On the Photon master client, hooks the damage callback of the enemy's main body so that each hit
 * has a _percent chance of sending _OnSuccess to the tree. OnEnable installs the callback and
 * OnDisable clears it.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class DamageCheckNode : CharacterAction
    {
        /// <summary>
        /// The default event is looked up from the global blackboard by a fixed id.
        /// </summary>
        public FsmEvent _OnSuccess = GlobalBlackboard.Instance.GetFsmEvent(-489674914);

        public int _percent = 50;

        public DamageCheckNode()
        {
           
        }

        public override void OnEnable()
        {
            if(!PhotonNetwork.isMasterClient) { return; }
            base.OnEnable();

            // Assignment replaces any callback already held in _OnDamage rather than adding to it.
            enemy._MainBodyGroup._OnDamage = () =>
            {
                Selector();
            };
        }

        public override void OnDisable()
        {
            enemy._MainBodyGroup._OnDamage = null;
        }

        public void Selector()
        {
            if (PhotonNetwork.isMasterClient)
            {
                // Integer Range(0, 100) yields 0 to 99, so _percent 50 matches 50 of the 100
                // values. A value of 0 or less never sends, and 100 or more always does.
                int r = UnityEngine.Random.Range(0, 100);

                if(r < _percent)
                {
                    tree.SendEvent(_OnSuccess.id);
                }
            }
        }
    }
}
