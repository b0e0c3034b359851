/*
 * Eases the character's height toward _moveY over _time seconds, with an optional sideways drift
 * of _moveX per second in the facing direction. The direction is fixed on enable: rising if the
 * height is below _moveY, falling otherwise. When time runs out or the height gets within 0.1 of
 * the target, it snaps the height and the skeleton's local y to _moveY and returns Success. It
 * also sends onSuccess to the root when its id is nonzero. A paused character is not updated.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class RiseAction : CharacterAction
	{
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip="Event to send to the root parent when the condition is met")]
		public FsmEvent onSuccess;
		public float _time;
		public float _moveY;
		public float _moveX;
		public Easing.EasingType _easingType;
		public bool _reverse;
		public float _durationSpeed;

		Easing _easing;
		
		float _count;
		bool switcher;
		
		SkeletonAnimation skeleton;

		public override void Reset()
		{
			base.Reset();
			onSuccess = new FsmEvent();
			_time = 0f;
			_moveY = 0f;
			_moveX = 0f;
			_easingType = Easing.EasingType.easeOutSine;

			if (character != null)
			{
				skeleton = character.skeletonAnimation;
			}
		}

		public override void OnEnable()
		{
			base.OnEnable();
			if (character != null)
			{
				skeleton = character.skeletonAnimation;
			}

			_count = _time;

			// The easing covers the whole remaining distance. Example: height 1 and _moveY 3 give
			// a change of 2 over _time. _durationSpeed adds a constant amount per second on top.
			_easing = Easing.create( _easingType, _time , _moveY - character._height, false);

			character._isJump = true;
			switcher = character._height < _moveY;
		}

		public override void OnDisable()
		{
			base.OnDisable();
		}

		public override Status Update()
		{
			base.Update();
			Status returnStatus = Status.Running;

			if (character.IsPausing())
			{
				return returnStatus;
			}

			float curHeight = character._height;
			if (switcher)
			{
				// The 0.1 margin ends the ease just before the target, and the snap finishes it.
				// Example: target 3 and height 2.95 give 3.05, which is not below 3, so the snap
				// runs.
				curHeight += 0.1f;
				// _count goes down only on frames that reach this check, so paused frames don't
				// use up time.
				if((_count -= Time.deltaTime) > 0 && curHeight < _moveY)
				{
					float _move = _easing.Update() + _durationSpeed * Time.deltaTime;
					if(_moveX != 0f)
					{
						float velocityX = _moveX * character._direction * Time.deltaTime;
						character.transform.AddLocalPositionX(velocityX);
						
					}
					
					character._height += _move;
				}
				else
				{
					// The skeleton is taken from the character in OnEnable.
					skeleton.transform.SetLocalPositionY(_moveY);
					character._height = _moveY;
					returnStatus = Status.Success;
					if(onSuccess.id != 0)
						owner.root.SendEvent(onSuccess.id);
				}
			}
			else
			{
				curHeight -= 0.1f;
				if((_count -= Time.deltaTime) > 0 && curHeight > _moveY)
				{
					float _move = _easing.Update() + _durationSpeed * Time.deltaTime;
					if(_moveX != 0f)
					{
						float velocityX = _moveX * character._direction * Time.deltaTime;
						character.transform.AddLocalPositionX(velocityX);
						
					}
					
					character._height += _move;
				}
				else
				{
					skeleton.transform.SetLocalPositionY(_moveY);
					character._height = _moveY;
					returnStatus = Status.Success;
					if(onSuccess.id != 0)
						owner.root.SendEvent(onSuccess.id);
				}
			}

			return returnStatus;
		}
	}

}
