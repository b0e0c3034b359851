/*
 * Plays clipName in loop mode at speed, optionally from a start position, then each tick reads the
 * current clip's position and, once it reaches end, stops clipName by zeroing its speed and sends
 * eventOnFinish to the tree's FSM.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Character/")]
	public class AnimationRangePlayAction : CharacterAction
	{
		public string clipName;

		public FsmEvent eventOnFinish;

		/// <summary>
		/// -1 means leave the clip where it is; any other value is applied as the start position.
		/// </summary>
		public float start = -1f;

		public float end = 1f;

		/// <summary>
		/// When set, start and end are normalized clip times instead of seconds.
		/// </summary>
		public bool normalized;

		public float speed = 1f;

		private AnimationClip _AnimationClip;

		
		public override void Reset()
		{
			base.Reset();
			base.tree.onEnable += new SimpleCallback(this.OnEnable);
		}

		public override void OnEnable()
		{
			base.OnEnable();
			base.character.GetComponent<Animation>().wrapMode = WrapMode.Loop;
			if (this.start != -1f)
			{
				if (this.normalized)
				{
					base.character.GetComponent<Animation>()[this.clipName].normalizedTime = this.start;
				}
				else
				{
					base.character.GetComponent<Animation>()[this.clipName].time = this.start;
				}
			}
			base.character.GetComponent<Animation>()[this.clipName].speed = this.speed;
			base.character.GetComponent<Animation>().Play(this.clipName);
		}

		public override Status Update()
		{
			base.Update();
			// The position checked is that of whichever clip is current, which may differ from
			// clipName.
			AnimationClip curAnimationClip = AnimationControl.GetCurAnimationClip(base.character.GetComponent<Animation>());
			this._AnimationClip = null;
			if (curAnimationClip != null)
			{
				this._AnimationClip = curAnimationClip;
			}
			if (this._AnimationClip != null)
			{
				float clipTime;
				if (this.normalized)
				{
					clipTime = base.character.GetComponent<Animation>()[this._AnimationClip.name].normalizedTime;
				}
				else
				{
					clipTime = base.character.GetComponent<Animation>()[this._AnimationClip.name].time;
				}
				// Nothing latches this, so the event is sent again on each tick while the position
				// stays at or past end.
				if (clipTime >= this.end)
				{
					base.character.GetComponent<Animation>()[this.clipName].speed = 0f;
					base.tree.fsm.SendEvent(this.eventOnFinish.id);
				}
			}
			// Success is returned every tick, whether or not end was reached.
			return Status.Success;
		}
	}
}
