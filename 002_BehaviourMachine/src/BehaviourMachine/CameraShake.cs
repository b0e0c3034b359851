/*
 * Starts one camera shake with _time and _decay through the CameraShaker on the camera controller,
 * then returns Running on every later tick.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/", icon = "UnityEditor.AnimationWindow", description = "Waits an interval of time to tick its child")]
	public class CameraShake : CharacterAction
	{
		[VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
		public float _time = 0.75f;

		public float _decay = 0.075f;

		private bool _end;

		
		public override void OnEnable()
		{
			// Only the one-shot flag is rearmed; base.OnEnable is not called.
			this._end = false;
		}

		public override Status Update()
		{
			if (!this._end)
			{
				CameraShaker shaker = SingletonExecInEditNoLateUpdate<CameraController>.instance.GetComponent<CameraShaker>();
				if (shaker != null)
				{
					shaker.DoShake(this._time, this._decay);
				}
				// The flag is set even if no shaker was found, so there is no retry.
				this._end = true;
			}
			return Status.Running;
		}
	}
}
