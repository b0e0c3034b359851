/*
 * Plays a named motion on a scenario character's AnimationLooper, either at once or from the
 * finish callback of a live CharacterMover when motionStartAfterMove is set. With wait, the
 * command holds until the stack's animation stops playing. For skeleton animations it holds until
 * the looper reports the animation finished or has moved to another stack.
 */
using UnityEngine;

// セリフと完全に同期させるために　導入
public class Command_PlayMotion : CommandCompornent
{
	public ScenarioCharacter target;
	public string motion = string.Empty;
	public bool afterReset;
	public bool afterLoop;
	public bool initMotion;
	public bool wait = true;
	public bool motionStartAfterMove = false;	// 移動後にモーションを開始する
	
	AnimationLooper _anim_looper;
	AnimationStack _stack;
	bool _init;

	public override bool OnInit ()
	{
		CharacterMover _moveControl = target.GetComponent<CharacterMover>();
		// Without a live mover, the motion starts now even if motionStartAfterMove is set.
		if (motionStartAfterMove
			&& _moveControl != null
			&& !_moveControl.DestroyFlag)
		{
			target.GetComponent<CharacterMover>().SetFinishCallBack(() =>
			        {
					MotionSet();
				}
			);
		}
		else
		{
			MotionSet();
		}

		if (wait)
		{
			return false;
		}
		return true;
	}

	void MotionSet()
	{
		_anim_looper = target.gameObject.GetComponent<AnimationLooper>();
		if (_anim_looper != null)
		{
			_stack = _anim_looper.Play(motion, afterLoop, afterReset, initMotion);
		}
		_init = true;
	}

	public override bool OnRun ()
	{
		// モーションの待ち時間の調整
		if (!_init && !motionStartAfterMove)
		{
			_anim_looper = target.gameObject.GetComponent<AnimationLooper>();
			if (_anim_looper != null)
			{
				_stack = _anim_looper.Play(motion, afterLoop, afterReset, initMotion);
			}
			_init = true;
			return false;
		}

		// Still waiting for the mover's finish callback to call MotionSet.
		if (motionStartAfterMove && !_init)
		{
			return false;
		}

		// Both branches end when the animation named by the stack stops playing.
		if (wait && target.character != null && _anim_looper != null)
		{
			if (afterReset)
			{
				return !_anim_looper.animation.IsPlaying(_stack.animationName);
			}
			else
			{
				Animation baseAnim = target.character.GetComponent<Animation>();
				return !_anim_looper.animation.IsPlaying(_stack.animationName);
			}
		}
		else if (wait && _anim_looper != null && _anim_looper.skeletonAnimation != null)
		{
			// The animation counts as done once it has finished, or once another stack has
			// replaced the one this command started.
			if (_anim_looper.skeletonAnimation_finished)
			{
				return true;
			}
			else
			{
				return _anim_looper.nowPlayStack != _stack;
			}
		}
		return true;
	}

	public override void OnFinish ()
	{
		base.OnFinish ();
	}
}
