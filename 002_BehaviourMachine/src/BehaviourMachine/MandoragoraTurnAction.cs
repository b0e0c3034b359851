/*
 * On the master client, turns the enemy to face its current target. _direction becomes -1 when the
 * target is to the left and 1 otherwise, which includes equal x. Other clients get Running and the
 * enemy is not turned.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/")]
    public class MandoragoraTurnAction : CharacterAction
    {
		private Transform target;

        //constructor
        public MandoragoraTurnAction() : base() { }

        //update and return Status
        public override Status Update()
        {
			if (!PhotonNetwork.isMasterClient) return Status.Running;

            Status status = base.Update();

            //狙う対象の更新
			if (enemy._target != null && target != enemy._target)
            {
				target = enemy._target.transform;
            }

			// Until a target has been seen, the base status is returned without turning.
			if(target == null)
				return status;

            Turn();

			return status;

        }

        void Turn()
        {
			if(target.position.x < enemy.transform.position.x)
			{
				enemy._direction = -1;
			}
			else
			{
				enemy._direction = 1;
			}
        }

    }
}
