/*
 * Freezes the character's current Animation clip and skeleton animation, after an optional delay,
 * until time seconds have passed since enable, then restores the saved speed and sends
 * eventOnFinish to the tree's FSM.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Character/", icon = "Animation")]
	public class AnimationPauseAction : CharacterAction
	{
		public FsmEvent eventOnFinish;

		public float time = 1f;

		public float delay;

		private AnimationClip animationClip;

		private float curTime;

		private float previousSpeed;

		private bool stopped;

		
		public override void Reset()
		{
			base.Reset();
			// Hooks OnEnable to the tree's enable callback, so the clip lookup and timer reset run
			// whenever the tree is enabled.
			base.tree.onEnable += new SimpleCallback(this.OnEnable);
		}

		public override void OnEnable()
		{
			base.OnEnable();
			this.animationClip = AnimationControl.GetCurAnimationClip(base.character.GetComponent<Animation>());
			this.stopped = false;
			// A delay of zero or below pauses at once; otherwise Update pauses once curTime
			// reaches delay.
			if (this.delay < 3E-45f)
			{
				this.Pause();
			}
			this.curTime = 0f;
		}

		/// <summary>
		/// Saves the clip's speed and stops the clip and the skeleton.
		/// </summary>
		private void Pause()
		{
			if (this.animationClip)
			{
				this.previousSpeed = base.character.GetComponent<Animation>()[this.animationClip.name].speed;
				base.character.GetComponent<Animation>()[this.animationClip.name].speed = 0f;
			}
			else
			{
				// With no current clip there is no speed to save, so 1 is kept for restoring the
				// skeleton's timeScale.
				this.previousSpeed = 1f;
			}
			if (base.character.skeletonAnimation)
			{
				base.character.skeletonAnimation.timeScale = 0f;
			}
			this.stopped = true;
		}

		public override Status Update()
		{
			Status result = base.Update();
			// When the base update leaves status at Failure, only curTime advances.
			if (this.status != Status.Failure)
			{
				if (!this.stopped && this.curTime >= this.delay)
				{
					this.Pause();
				}
				// curTime counts from enable, so the delay is part of time: delay 0.5 and time 1
				// freeze for about 0.5 seconds.
				if (this.curTime >= this.time)
				{
					if (this.animationClip)
					{
						base.character.GetComponent<Animation>()[this.animationClip.name].speed = this.previousSpeed;
					}
					if (base.character.skeletonAnimation)
					{
						// The skeleton gets the clip's saved speed, not its own earlier timeScale.
						base.character.skeletonAnimation.timeScale = this.previousSpeed;
					}
					base.tree.fsm.SendEvent(this.eventOnFinish.id);
					return Status.Success;
				}
			}
			this.curTime += Time.deltaTime;
			return result;
		}
	}
}
