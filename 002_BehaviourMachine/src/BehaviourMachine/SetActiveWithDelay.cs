/*
 * Once waitTime seconds of ticks have passed, sets gameObject active or inactive a single time and
 * returns Success. Every other tick, before or after, returns Error. Reset and OnDisable rearm it.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/GameObject/",
        icon = "GameObject"
    )]
	public class SetActiveWithDelay : ActionNode
	{
		public GameObject gameObject;
		public bool newValue;
        public float waitTime;

        private float _timer;
        private bool _done;

		public override void Reset()
		{
			base.Reset();
            _timer = 0;
            _done = false;
		}

		public override Status Update()
		{
            _timer += Time.deltaTime;

            // Example: waitTime 0.5 at 60 frames per second returns Error for about 30 ticks
            // before the switch.
            if (gameObject == null || _done || (_timer <= waitTime)) return Status.Error;
			
			gameObject.SetActive(newValue);
            _done = true;

            return Status.Success;
		}

        public override void OnDisable()
        {
            base.OnDisable();
            _timer = 0;
            _done = false;
        }
	}
}
