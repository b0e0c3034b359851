/*
 * On the master client, waits a random time between _timeMin and _timeMax seconds, drawn on each
 * enable. After that it sends _success to the tree and returns Success on every following tick.
 * Other clients stay Running without advancing the timer.
 */
using UnityEngine;

namespace BehaviourMachine {
	[NodeInfo(
		category = "Extends/Action/",
		icon = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
    )]
	public class RandomTime : CharacterAction
    {
        private float _time;
        private float _timer;

        [VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
        public FsmEvent _success = GlobalBlackboard.Instance.GetFsmEvent("FINISHED");

        public float _timeMin = 0.5f;

        public float _timeMax = 1.25f;

        public override void OnEnable()
        {
            base.OnEnable();
            _time = Random.Range(_timeMin, _timeMax);
            _timer = 0;
        }

		public override Status Update()
        {
            if (!PhotonNetwork.isMasterClient) return Status.Running;
            Status ret = base.Update();
            // Checked before the increment, so the first tick after enable always sees 0.
            if (_timer > _time)
            {
                ret = Status.Success;
                tree.SendEvent(_success.id);
            }
            _timer += Time.deltaTime;
			return ret;
		}
	}
}
