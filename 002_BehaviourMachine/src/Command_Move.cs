/*
 * Moves a target object from its current local position to a destination over a set time by
 * setting up a CharacterMover on it, reusing an existing mover unless it is flagged for
 * destruction. OnInit works out the destination: absolute, relative to the start with AddMode, or
 * offset toward another object with the time derived from moveSpeed. It then applies axis freezes,
 * the height offset, the motion and the facing, and starts the mover. With wait, OnRun polls the
 * mover and OnFinish pops the motion stack; otherwise the mover destroys itself and the command
 * ends at once. Awake resolves moveToTarget either from a child of the battle stage by name or
 * from the main camera.
 */
using UnityEngine;

public class Command_Move : CommandCompornent
{
	[Tooltip("動かす対象")]
	public GameObject target;
	[Tooltip("動かす座標\nAddModeの場合、指定した値動かす")]
	public Vector3 to;
	[Tooltip("対象キャラクターの高さを動かす\nAddModeの影響を受けない")]
	public float height ;
	[Tooltip("動かす時間")]
	public float time;
	[Tooltip("動いている間に使用するモーション")]
	public string motion;
	[Tooltip("横移動を行わない")]
	public bool freezeX;
	[Tooltip("縦移動を行わない")]
	public bool freezeY;
	[Tooltip("移動方向へ振り向かない")]
	public bool freezeFlip;
	[Tooltip("現在位置から指定数値分移動する")]
	public bool AddMode;
	[Tooltip("ターゲットを指定して移動する")]
	public MoveToTarget moveToTarget;
	[System.Serializable]
	public struct MoveToTarget
	{
		public GameObject target;
		public string target_name;
		public float moveSpeed;
		public bool look_mainCamera;
	}

	/// <summary>
	/// Start position captured in OnInit. It is the base for AddMode and the value that freezeX and
	/// freezeY restore on their axis.
	/// </summary>
	Vector3 from;
	CharacterMover _characterMover;
	float _timecount;

	[Tooltip("移動後に行う行動")]
	public AfterBeSet afterBeSet;
	[Tooltip("高さ調整時の移動アニメーション")]
	public Easing.EasingType heightEasingType = Easing.EasingType.linear;
	[Tooltip("移動終了後、次のコマンドへ移る")]
	public bool wait = true;

	public void SetTarget(GameObject target)
	{
		this.target = target;
	}
	public void SetParam(float time, Vector3 to, string motionName = null)
	{
		this.time = time;
		this.to = to;
		this.motion = motionName;
	}
	/// <summary>
	/// Prefers the ScenarioCharacter's own transform, so positions are read from it rather than
	/// from the object's root transform.
	/// </summary>
	public Transform getTargetTransform()
	{
		if (target.GetComponent<ScenarioCharacter>() != null)
		{
			return target.GetComponent<ScenarioCharacter>().getTransform();
		}
		return target.transform;
	}

	[System.Serializable]
	public struct AfterBeSet
	{
		public bool NonResetMotion;
		public bool FlipRight;
		public bool FlipLeft;
		public bool InitMotion;
		/// <summary>
		/// FlipLeft wins when both flags are set, because AfterSetCharacterFlip checks it first.
		/// </summary>
		public bool IsFlip()
		{
			return FlipLeft || FlipRight;
		}
	}

	void Awake()
	{
		// A non-empty target_name takes priority, so look_mainCamera is ignored whenever a name is
		// given.
		if (moveToTarget.target_name != null && moveToTarget.target_name != string.Empty)
		{
			moveToTarget.target = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform.FindChild(moveToTarget.target_name).gameObject;
		}
		else if (moveToTarget.look_mainCamera)
		{
			moveToTarget.target = SingletonExecInEditNoLateUpdate<CameraController>.instance.gameObject;
		}
	}

	public override bool OnInit ()
	{
		if (target != null)
		{
			from = getTargetTransform().localPosition;
		}
		_characterMover = target.GetComponent<CharacterMover>();
		// A mover marked DestroyFlag is about to go away, so a fresh component is added instead of
		// reusing it.
		if (
			_characterMover == null ||
			_characterMover.DestroyFlag
		)
		{
			_characterMover = target.AddComponent<CharacterMover>();
		}
		_characterMover.target = target;
		if (AddMode)
		{
			// For example, from (1,0,0) with to (2,1,0) gives a destination of (3,1,0).
			_characterMover.to = from + to;
		}
		else
		{
			_characterMover.to = to;
		}

		// When aiming at another object, the destination is offset by that object's world position
		// less the parent's, and time becomes distance over moveSpeed, so moving 6 units at
		// speed 3 takes 2 seconds.
		if (moveToTarget.target != null)
		{
			// The object offset is added on top of the computed destination, so `to` works as an
			// extra offset here.
			_characterMover.to += moveToTarget.target.transform.position - target.transform.parent.position;
			if (freezeX)
			{
				_characterMover.to.x = from.x;
			}
			if (freezeY)
			{
				_characterMover.to.y = from.y;
			}

			// Vector2.Distance drops z, so depth differences do not lengthen the move.
			float dist = Vector2.Distance(from, _characterMover.to);
			time = dist / moveToTarget.moveSpeed;
		}
		else{
			if (freezeX)
			{
				_characterMover.to.x = from.x;
			}
			if (freezeY)
			{
				_characterMover.to.y = from.y;
			}
		}

		_characterMover.time = time;

		_characterMover.from = from;
		_characterMover.motionInit = afterBeSet.InitMotion;

		// Only plain moves let a non-waiting mover remove the motion itself; a waiting move leaves
		// this to BackStack in OnFinish.
		if (!afterBeSet.NonResetMotion && !afterBeSet.InitMotion)
		{
			_characterMover.motionRemove = !wait;
		}
		else
		{
			_characterMover.motionRemove = false;
		}


		ScenarioCharacter _scenarioCharacter = target.GetComponent<ScenarioCharacter>();
		if (_scenarioCharacter != null)
		{
			if (_scenarioCharacter.character)
			{
				// `height` is an absolute height, so the mover gets the difference from the
				// current one: height 2 with a current _height of 0.5 gives 1.5.
				_characterMover.height = height - _scenarioCharacter.character._height;
			}
			else
			{
				_characterMover.height = height - _scenarioCharacter.characterObject.transform.localPosition.y;
			}
			_characterMover.heightEasingType = heightEasingType;
			// An instant move (time 0) starts no motion and, below, changes no facing.
			if (!string.IsNullOrEmpty(motion) && time != 0)
			{
				AnimationLooper _anim_looper = _scenarioCharacter.animationLooper;
				if (_anim_looper != null)
				{
					_anim_looper.Play(motion, true, !afterBeSet.NonResetMotion);
				}
				else
				{
					Debug.LogError("Command_Move.OnInit: Mo Anim_Looper");
				}
			}


			// The character faces right when the destination x is greater than the start x; equal
			// x counts as left. Without a CharacterComponent, the x scale becomes 1 or -1 instead.
			if (!freezeFlip && time != 0)
			{
				if (_scenarioCharacter.character != null)
				{
					_scenarioCharacter.character.SetFlip(_characterMover.to.x > _characterMover.from.x);
				}
				else
				{
					_scenarioCharacter.transform.SetLocalScaleX((_characterMover.to.x > _characterMover.from.x) ? 1 : -1);
				}
			}
		}

		if (afterBeSet.IsFlip())
		{
			_characterMover.SetFinishCallBack(() => AfterSetCharacterFlip());
		}

		_characterMover.Execute();

		// When waiting, the mover must outlive the move, so OnRun can read isRunning.
		if (wait)
		{
			_characterMover.autoDestroy = false;
			return false;
		}
		else
		{
			_characterMover.autoDestroy = true;
			return true;
		}
	}

	public override bool OnRun()
	{
		if (wait && _characterMover != null)
		{
			return !_characterMover.isRunning;
		}
		return true;
	}
	public override void OnFinish ()
	{
		// The AnimationLooper is looked up on the target object itself, so BackStack is skipped
		// when the looper lives only elsewhere.
		AnimationLooper anim_looper = target.gameObject.GetComponent<AnimationLooper>();
		if (wait &&
		    anim_looper != null &&
		    !afterBeSet.NonResetMotion
		    )
		{
			anim_looper.BackStack();
		}
		base.OnFinish();
	}

	void AfterSetCharacterFlip()
	{
		// Only objects with a CharacterComponent are turned; SetFlip(false) faces left,
		// SetFlip(true) faces right.
		CharacterComponent _character = target.GetComponent<ScenarioCharacter>().character;
		if (_character == null)
		{
			return;
		}
		if (afterBeSet.FlipLeft)
		{
			_character.SetFlip(false);
		}
		else if (afterBeSet.FlipRight)
		{
			_character.SetFlip(true);
		}
	}
}
