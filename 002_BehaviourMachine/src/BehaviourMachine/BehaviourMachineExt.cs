/*
 * Behaviour-tree nodes that drive battle characters. They make characters jump, either with two
 * chained tweens or by stepping a launch velocity each tick. They play animation clips singly, in
 * sequence or for a set loop count, play sound effects and pick the next attack pattern. They also
 * turn on-screen button state into FSM events and set the local player's facing. Most nodes read
 * and write shared fields on the character component, such as _height, _isJump, _direction and
 * _previousAnimClip, so jump, animation and input nodes affect each other through that object.
 * Results go back to the tree as Status values or as events sent to the tree or its root FSM.
 */
using System.Collections;
using UnityEngine;

namespace BehaviourMachine
{
	// jump
	[NodeInfo (
		category = "Extends/Action/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class PillbugJumpAction : CharacterAction
	{
		/// <summary>
		/// Sent once the whole jump has landed and the FSM has left the state that was active when
		/// the jump began; SendFinishEvent reads its id with no null or isNone check.
		/// </summary>
		[VariableInfo(requiredField = false, nullLabel = "Don't Send",
		              tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent onSuccess;

		// Cache
		public UnityEngine.GameObject character_gameobject;
		public UnityEngine.GameObject skeleton_gameobject;
		public UnityEngine.Transform character_transform;
		public UnityEngine.Transform skeleton_transform;
		/// <summary>
		/// Default total rise time in seconds and rise height; a one-shot JumpActionParam on the
		/// battle character can replace both for a single jump.
		/// </summary>
		public float _time = 0.6f;
		public float _jump_y = 2.4f;
		public LeanTweenType upEasingType = LeanTweenType.easeOutSine;
		public LeanTweenType downEasingType = LeanTweenType.easeOutSine;
		public float _move_x = 3.0f;
		public float _move_z = 0.0f;
		
		/// <summary>
		/// Set while the rise or fall tween is live, so a new Jump cancels the tweens running on
		/// the character object before it starts its own.
		/// </summary>
		private bool _tweening = false;
		/// <summary>
		/// Keeps Update from launching Jump on every tick; OnDisable clears it so the next time the
		/// node is enabled it jumps again.
		/// </summary>
		private bool _run_already = false;

		/// <summary>
		/// Name of the FSM state that was enabled when the jump started; the finish coroutine waits
		/// until the enabled state has a different name.
		/// </summary>
		private string _check_state_name = null;
		private float _delay = 0f;

		public override void OnDisable()
		{
			this._run_already = false;
		}
		
		public override Status Update()
		{
			// Jumps only on the first tick after enabling and then reports Running on every tick,
			// so the tree never moves on through this node's status; it moves on through the
			// onSuccess event.
			if (! this._run_already)
			{
				this.Jump();
				this._run_already = true;
			}
			
			return Status.Running;
		}
		
		private void Jump()
		{
			// Fills the caches lazily; the skeleton lookup searches the character's children for a
			// SkeletonAnimation and leaves both skeleton fields null when none is found.
			if(null == this.character)
			{
				this.SetCharacterComponent();
			}
			
			if(null == this.character_gameobject)
			{
				this.character_gameobject = this.character.gameObject;
			}
			
			if(null == this.character_transform)
			{
				this.character_transform = this.character.transform;
			}
			
			if(null == this.skeleton_gameobject || null == this.skeleton_transform)
			{
				SkeletonAnimation skeletonAnimation = this.character.gameObject.GetComponentInChildren<SkeletonAnimation>();
				
				if(skeletonAnimation)
				{
					this.skeleton_gameobject = skeletonAnimation.gameObject;
					this.skeleton_transform = skeletonAnimation.transform;
				}
			}
			
			this._check_state_name = this.tree.fsm.enabledState.stateName;

#region map action param from BattleCharaBase
			float time = _time;
			float jump_y = _jump_y;
			JumpActionParam param = null;
			// A JumpActionParam with _active set overrides time and height, and clearing _active
			// makes the override apply to this one jump only.
			if (battleChara != null)
			{
				param = battleChara._BaseFsmEvents._JumpActionParam;
			}
			if (param != null && param._active)
			{
				time = param._time;
				jump_y = param._jump_y;
				param._active = false;
			}
#endregion

			this.character._isJump = true;
			
			Vector3 origin_skeleton_local_pos = this.skeleton_transform.localPosition;
			
			if(this._tweening)
			{
				LeanTween.cancel(this.character_gameobject);
				this._tweening = false;
			}
			this._tweening = true;
			
			// The peak is the skeleton's starting local height plus the jump height, and the rise
			// takes 90% of the configured time.
			float dist_y = origin_skeleton_local_pos.y + jump_y;
			float up_time = time * 0.9f;
			// The fall lasts longer when the start height is above zero. With jump_y 2.4 and time
			// 0.6 from y 0, dist_y is 2.4 and both phases take 0.54 s. From y 1.2, dist_y is 3.6
			// and the fall is 0.54 × √1.5 ≈ 0.66 s.
			float fall_down_time = up_time * Mathf.Sqrt(dist_y / jump_y);

			// The rise tween writes each value through updateHaight, and its completion starts the
			// fall tween from the peak down to 0. The fall's completion clears the jump flags and,
			// if the character object is still active, starts the coroutine that sends onSuccess.
			LeanTween.value(this.character_gameobject, updateHaight, origin_skeleton_local_pos.y, dist_y, up_time).setDelay(this._delay).setEase(upEasingType)
				.setOnComplete(() => 
				{
					LeanTween.value(this.character_gameobject, updateHaight, dist_y, 0.0f, fall_down_time).setEase(downEasingType)
						.setOnComplete(() => 
						{
							this.character._isJump = false;
							this._tweening = false;

							if(this.character_gameobject.activeSelf)
							{
								this.character.StartCoroutine(this.SendFinishEvent());
							}
						});
				});
		}

		
		/// <summary>
		/// Tween callback; it stores the animated value as the character's logical height and does
		/// not move the transform.
		/// </summary>
		public void updateHaight(float val)
		{
			this.character._height = val;
		}

		IEnumerator SendFinishEvent()
		{
			// Polls once per frame until the enabled FSM state name differs from the one captured
			// in Jump, then sends onSuccess to that FSM.
			while (this._check_state_name.Equals(this.tree.fsm.enabledState.stateName))
			{
				yield return null;
			}
			this.tree.fsm.SendEvent(this.onSuccess.id);
			yield break;
		}
	}


	// Plays the current animation
	[NodeInfo (
		category = "Extends/Animation/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class PlayAnimationClip : CharacterAction
	{
		/// <summary>
		/// Null or the tree's own object both resolve to the character's game object in Update.
		/// </summary>
		[VariableInfo(requiredField = false, nullLabel = "Use Self",
		              tooltip = "The game object that has an animation")]
		public GameObject gameObject;

		[VariableInfo(requiredField = false, nullLabel = "Default Animation",
		              tooltip = "You can play a specific animation by name")]
		public StringVar animationName;
		
		[Tooltip("このオフセットに0以外を指定すると、先頭からオフセットまでの間にアニメーションクリップに張られたイベントは普通に全無視されるので注意。スキップした先にOnMotionStartイベントをオフセットを指定して置いておくなどの工夫が必要。")]
		public float startNormalizedTime;

		/// <summary>
		/// Multiplied in Update by the character's motion-speed ratios; Reset sets it to 1.
		/// </summary>
		public float speed; 
		public bool loop;
		/// <summary>
		/// When true it overrides startNormalizedTime, so the clip always restarts from its
		/// beginning.
		/// </summary>
		public bool resetable;
		/// <summary>
		/// When true, the node returns Success without replaying if the clip is already the
		/// dominant one, as judged by IsAlreadyPlayed.
		/// </summary>
		public bool nonOverlaid;
		public bool isChildStateMacine;

		[Tooltip("- StopSameLayer: all animations in the same layer will be stopped\n- StopAll: all animations currently playing will be stopped")]
		public PlayMode playMode;

		// Cache
		protected AnimationState _state;
		protected UnityEngine.Animation animation;
		
		/// <summary>
		/// Editor-style reset that points the node at the character and its Animation component;
		/// with no character it leaves every field unchanged.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			if (character == null)
			{
				return;
			}
			gameObject = character.gameObject;
			animation = gameObject.GetComponent<UnityEngine.Animation>();
			speed = 1.0f;
			playMode = PlayMode.StopSameLayer;
		}
		
		public override void OnEnable()
		{
			base.OnEnable();			

			if (animation == null && gameObject != null)
			{
				animation = gameObject.GetComponent<UnityEngine.Animation>();
			}
		}

		public override void OnDisable()
		{
			base.OnDisable();

			// Clearing the recorded clip name means the next playback is not treated as a repeat
			// of the old clip.
			if(character)
			{
				character._previousAnimClip = string.Empty;
			}
		}

		/// <summary>
		/// Virtual so subclasses can choose the clip name; Update builds the real name from this
		/// value and also uses it to pick the speed ratio.
		/// </summary>
		public virtual string GetAnimationName()
		{
			return animationName.Value;
		}

		private bool IsAlreadyPlayed(string animationName)
		{
			AnimationState weightedState = null;
			// Takes the first enabled state whose blend weight is above 0.5, in the component's
			// iteration order, and compares its clip name. With no such state the clip counts as
			// not playing.
			foreach (AnimationState state in animation)
			{
				if (state.enabled && state.weight > 0.5f)
				{
					weightedState = state;
					break;
				}
			}
			if (weightedState) {
				return weightedState.clip.name == animationName;
			}
			return false;
		}
		
		public override Status Update()
		{
			base.Update();
			
			// Resolves the target on each tick, so an unset or self-pointing field always ends up
			// on the character's object.
			if (gameObject == null || gameObject == self)
			{
				gameObject = character.gameObject;
			}

			if (animation == null)
			{
				animation = gameObject != null ? gameObject.GetComponent<UnityEngine.Animation>() : null;
				if (animation == null)
				{
					Debug.LogError("PlayAnimatonClip : has no animation component.");
					return Status.Error;
				}
			}
			
			if(SceneManager._isInitScene)
			{
				Debug.LogError("Scene is not initialized.",gameObject);
				return Status.Error;
			}

			// An inactive object makes the node wait with Running rather than fail, so it retries
			// once the object is active again.
			if (!gameObject.activeInHierarchy)
			{
				return Status.Running;
			}

			// With no name set, the component's default clip is played through playMode and none
			// of the speed, wrap or offset settings below apply.
			if (animationName.isNone)
			{
				if (nonOverlaid && IsAlreadyPlayed(GetAnimationName()))
				{
					return Status.Success;
				}
				else if (!animation.Play(playMode))
				{
					Debug.LogError("Animation was not started.", gameObject);
					return Status.Failure;
				}
			}
			else
			{
				string anim_prefix = string.Empty;

				// For the player, a main weapon of type knuckle turns any clip name containing
				// "run" into its "k_" variant, so "run" becomes "k_run"; the overlay check and
				// lookup use that variant name.
				if(isPlayer)
				{
					TUserEquip mainEquip = UserDataManager.equipMain;
					EquipWeaponType e_weapon_type = mainEquip.GetEquipWeaponType();

					// ナックルなら走りアニメに特殊アニメ「k_xxx」を使う
					if (e_weapon_type == EquipWeaponType.knuckle && this.GetAnimationName().Contains("run"))
					{
						anim_prefix += "k_";
					}
				}

				string real_anim_name = anim_prefix + this.GetAnimationName();
				
				if (nonOverlaid && this.IsAlreadyPlayed(real_anim_name))
				{
					return Status.Success;
				}
				
				this._state = animation[real_anim_name];

				// If the clip name is missing from the component, the node fails before it changes
				// any state.
				if (this._state == null)
				{
					return Status.Failure;
				}

				this._state.normalizedTime = this.startNormalizedTime;
				
				if (resetable)
				{
					this._state.normalizedTime = 0;
				}
				
				// set current playing anim state
				this.character._currentPlayingAnimState = this._state;

				CharacterComponent.MotionSpeedRatio ratio = this.character.motionSpeedRatio;

				// "atk" is tested before "ex", so a name with both uses the attack ratio. With
				// speed 1, Attack 1.2 and Base 1.0, the clip plays at 1.2.
				if (this.GetAnimationName().Contains("atk"))
				{
					this._state.speed = this.speed * ratio.Attack * ratio.Base;
				}
				else if (this.GetAnimationName().Contains("ex"))
				{
					this._state.speed = this.speed * ratio.Skill * ratio.Base;
				}
				else
				{
					this._state.speed = this.speed * ratio.Move * ratio.Base;
				}

				// Without loop it falls back to the clip's default wrap mode rather than forcing
				// Once.
				this._state.wrapMode = this.loop ? WrapMode.Loop : WrapMode.Default;

				if (!animation.Play(this._state.name, playMode))
				{
					return Status.Failure;
				}

				// The name, including any prefix, is recorded only after Play has succeeded.
				this.character._previousAnimClip = real_anim_name;
			}
			return Status.Success;
		}
	}

	/// <summary>
	/// Plays the clips in animationNameArr one after another, each for loopCntArr passes at
	/// speedArr speed. The three arrays are read with the same index, so they must be the same
	/// length, and it always reports Running.
	/// </summary>
	[NodeInfo (
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class PlayAnimationClipList : ActionNode
	{
		public FsmEvent onFinish;
		public GameObjectVar character;
		public StringVar[] animationNameArr = new StringVar[1];
		public int[] loopCntArr = new int[1];
		public float[] speedArr = new float[1];
		
		int _CurAni;
		Seq _Seq;
		/// <summary>
		/// Subscribes to the tree's enable and disable so the sequence restarts from the first clip
		/// whenever the tree is enabled.
		/// </summary>
		public override void Awake() {
			tree.onEnable += this.OnEnable;
			tree.onDisable += this.OnDisable;
		}
		
		public override void OnEnable()
		{
			this._CurAni = 0;
			this._Seq = Seq.ani_start;
		}
		public override void OnDisable() { }

		enum Seq {
			ani_start,
			ani_playing,
		}
		public override Status Update() {
			UnityEngine.Animation anim = character.Value.GetComponent<UnityEngine.Animation>();
			switch(this._Seq) {
				// Stops every clip, starts the current one and sets its speed. More than one pass
				// uses the component's Loop mode, and one or zero passes use Once.
				case Seq.ani_start:
					anim.Stop();
					anim.Play(animationNameArr[this._CurAni]);
					anim[animationNameArr[this._CurAni]].speed = speedArr[this._CurAni];
					if( this.loopCntArr[this._CurAni] > 1 ) {
						anim.wrapMode = WrapMode.Loop;
					} else {
						anim.wrapMode = WrapMode.Once;
					}
					this._Seq = Seq.ani_playing;
					break;
				case Seq.ani_playing:
					bool goNext = false;
					// In Loop mode normalizedTime keeps climbing past 1, so a count of 3 moves on
					// once it reaches 3.0.
					if( anim.wrapMode == WrapMode.Loop ) {
						if( anim[animationNameArr[this._CurAni]].normalizedTime >= loopCntArr[this._CurAni] ) {
							goNext = true;
						}
					} else {
						// A Once clip that has finished stops playing and is rewound to
						// normalizedTime 0, and this pair of checks detects that.
						if( !anim.isPlaying && anim[animationNameArr[this._CurAni]].normalizedTime == 0 ) {
							goNext = true;
						}
					}
					if( goNext == true ) {
						this._Seq = Seq.ani_start;
						this._CurAni ++;
						// After the last clip the index equals the array length. The next
						// ani_start would then index past the end, so onFinish moves the tree away,
						// or with onFinish unset the last clip is kept.
						if( this._CurAni == animationNameArr.Length ) {
							if (!onFinish.isNone) {
								tree.SendEvent(onFinish.id);
							} else {
								this._CurAni = animationNameArr.Length - 1;
								this._Seq = Seq.ani_playing;
							}
						}
					}
					break;
			}
			return Status.Running;
		}
	}
	
	/// <summary>
	/// Loops one clip and fires onFinish when its normalizedTime reaches loopCnt. It always reports
	/// Running, and it sends the event on every tick at which the count has been reached and
	/// onFinish is set.
	/// </summary>
	[NodeInfo (
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class PlayAnimationClipLoopCnt : ActionNode
	{
		public FsmEvent onFinish;
		public GameObjectVar character;
		public StringVar animationName;
		public int loopCnt;
		public float speed;
		
		public override void Awake() {
			// Only enable is hooked, so every time the tree is enabled the clip is stopped and
			// restarted in Loop mode.
			tree.onEnable += this.OnEnable;
		}
		
		public override void OnEnable() {
			UnityEngine.Animation anim = character.Value.GetComponent<UnityEngine.Animation>();
			anim.Stop();
			anim.Play(animationName);
			anim[animationName].speed = speed;
			anim.wrapMode = WrapMode.Loop;
		}
		public override Status Update() {
			UnityEngine.Animation anim = character.Value.GetComponent<UnityEngine.Animation>();
			bool goNext = false;
			// Reads the Animation component again on each tick instead of caching it.
			if( anim[animationName].normalizedTime >= loopCnt ) {
				goNext = true;
			}
			if( goNext == true && !onFinish.isNone) {
				tree.fsm.SendEvent(onFinish.id);
			}
			return Status.Running;
		}
	}

	[NodeInfo (
		category = "Extends/Sound/",
		icon = "Animation",
		description = "Play a sound in the Target."
	)]
	public class PlaySE : CharacterAction
	{
		/// <summary>
		/// Category, index and delay are passed to SoundManager.PlaySE as they are; _nodeId is
		/// combined with the owner's view id by getNodeId.
		/// </summary>
		public int _category = 0;
		public int _index = 0;
		public float _delay = 0f;
		public int _nodeId = 0;

		private SoundManager _SoundManager = null;

		public override void Awake()
		{
			base.Awake();
			// Outside play mode the manager is not looked up; OnEnable tries again if it is still
			// null.
			if(Application.isPlaying)
			{
				this._SoundManager = SoundManager.instance;
			}
		}

		public override void OnEnable()
		{
			base.OnEnable();
			if(_SoundManager == null)
			{
				this._SoundManager = SoundManager.instance;
			}
		}

		public override Status Update()
		{
			// Requests the sound only while the node's status is still None, so later Running
			// ticks do not repeat it.
			if(status == Status.None)
			{
				this._SoundManager.PlaySE(this._category,this._index,this._delay,false,this.getNodeId());
			}
			return Status.Running;
		}

		/// <summary>
		/// Gives each networked owner its own id range by adding the photon view id times 1000:
		/// node id 5 on view 12 gives 12005. A player takes precedence over an enemy, and with
		/// neither the raw node id is used.
		/// </summary>
		public int getNodeId()
		{
			if(player != null)
			{
				return this._nodeId + this.player.photonView.viewID * 1000; 
			}
			else if(enemy != null)
			{
				return this._nodeId + this.enemy.photonView.viewID * 1000; 
			}
			return this._nodeId;
		}
	}
	
	/// <summary>
	/// Chooses the next attack in a combo and sends its event: Patterns_Event[i] is the event for
	/// the i-th attack in the sequence.
	/// </summary>
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class PlayerAttackPattern : CharacterAction
	{
		public FsmEvent[] Patterns_Event;

		public bool		isExStateEnable = false;
		bool		_ToEx;

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void OnEnable()
		{
			base.OnEnable();
			
			// Clears the pressed flag of every attack button on enable, so input from before this
			// state cannot trigger a combo step.
			Blackboard bb = this.blackboard as Blackboard;
			foreach (AttackButtonCheck.AttackButton button in AttackButtonCheck.AttackButtonList) {
				BoolVar flag = bb.GetBoolVar(AttackButtonCheck._PressedFlagKey(button.buttonType));
				if (flag != null) {
					flag.Value = false;
				}
			}
		}

		public override void OnDisable()
		{
			base.OnDisable();
		}

		public override Status Update()
		{
			// Acts only for the locally controlled player and only until that player's
			// doneFirstUpdate is set; in every other case it waits with Running.
			if (!this.player.isMe || this.player.doneFirstUpdate)
			{
				return Status.Running;
			}

			// ここでフラグを落としておけばコンボはできないはず
			Blackboard bb = this.blackboard as Blackboard;
			foreach (AttackButtonCheck.AttackButton button in AttackButtonCheck.AttackButtonList) {
				BoolVar flag = bb.GetBoolVar(AttackButtonCheck._PressedFlagKey(button.buttonType));
				if (flag != null) {
					flag.Value = false;
				}
			}

			#region WEAPON_CHAIN
			ChainInfo info = new ChainInfo();
			// With an empty weapon chain and no weapon change under way, starts a chain from the
			// equipped weapon's type, using the main or sub equip id to match which one is active.
			if(this.player._CurrentWeaponChain.Count == 0 && !this.player._PlayerEvents._isChanging)
			{
				info.type = MEquip.GetEquipWeaponType(this.player._PlayerEvents._isMainEquiped?this.player._CurrentMainWeaponEquipId:this.player._CurrentSubWeaponEquipId);
				info.isMain = this.player._PlayerEvents._isMainEquiped;
				
				this.player._PlayerEvents.OnWeaponChain(info, false);
			}
			#endregion

			int __MotionCount = this.player.AttackSequenceCount;
			// Clamps the sequence index to the last pattern, so with 3 events an
			// AttackSequenceCount of 5 selects index 2.
			if(__MotionCount >= this.Patterns_Event.Length)
			{
				__MotionCount = this.Patterns_Event.Length - 1;
			}

			// Consumes the weapon-change flag; if the change lands on the first attack of a
			// sequence, it also asks for effect sounds to be reset.
			if(player._PlayerEvents._isChanging)
			{
				player._PlayerEvents._isChanging = false;
				if (__MotionCount == 0)
				{
					player._PlayerEvents._isResetEffectSoundFlag = true;
				}
			}

			tree.SendEvent(this.Patterns_Event[__MotionCount].id);

			return Status.Success;
		}
	}

	/// <summary>
	/// Succeeds on the tick a button is pressed and sends onSuccess to the root FSM. An attack
	/// event for the weapon that is not equipped becomes a weapon-change event, and the skill
	/// button also notifies the SkillManager.
	/// </summary>
	[NodeInfo (
		category = "Extends/Condition/Input/",
		icon = "Keyboard",
		description = "Returns Success while the user holds down the \"Key Code\"; otherwise returns Failure"
	)]
	public class PlayerButtonEnter : ConditionNode
	{
		public ButtonType _btnType;
		
		UIButton _button;
		
		BattleInput _input;

		public override void OnEnable()
		{
			base.OnEnable();
			
			if (!SceneManager._isBattleScene)
			{
				return;
			}
			
			if (_input == null)
			{
				_input = SingletonMonoBehaviour<BattleInput>.instance;
			}
			// Cleared on each enable so that Update looks up the button again.
			_button = null;
		}

		public override Status Update()
		{
			// Input belongs only to the local player; on any other character this condition waits
			// with Running.
			if(! this.owner.root.GetComponent<PlayerEvents>().player.isMe)
			{
				return Status.Running;
			}
			
			if (!SceneManager._isBattleScene)
			{
				return Status.Running;
			}
			
			if (_button == null)
			{
				GetButtonObj();
			}
			
			if (_input == null)
			{
				return Status.Running;
			}
			
			// Checks the button type first and then the specific UI button, so either source
			// counts as a press.
			if (_input.pressed(_btnType) || _input.KeyDown(_button))
			{
				if (onSuccess.id != 0)
				{
					PlayerCharacter player = PlayerCharacter.LocalPlayer;
					// TO_ATTACK while the sub weapon is equipped, or TO_SUB_ATTACK while the main
					// one is, sends TO_CHANGE_WEAPON instead. The equipped state is read from the
					// local player, not from this tree's owner.
					if(onSuccess.id == (int)FsmEventId.TO_ATTACK && !player._PlayerEvents._isMainEquiped || // スライディング
						onSuccess.id == (int)FsmEventId.TO_SUB_ATTACK && player._PlayerEvents._isMainEquiped) // スライディング
					{
						owner.root.SendEvent((int)FsmEventId.TO_CHANGE_WEAPON);	// スライディング
					}
					else
					{
						owner.root.SendEvent(onSuccess.id);
					}
				}
				
				if (_btnType == ButtonType.skill)
				{
					SkillManager skillManager = SingletonMonoBehaviour<SkillManager>.instance;
					skillManager.OnButton(PlayerCharacter.LocalPlayer);
				}

				return Status.Success;
			}
			return Status.Failure;
		}

		/// <summary>
		/// Maps the button type to the matching UI button on BattleInput; types with no case leave
		/// _button null, which is still passed to KeyDown.
		/// </summary>
		private void GetButtonObj()
		{
			if (_input == null)
			{
				return;
			}
			switch (_btnType)
			{
				case ButtonType.mainAtk:
					_button = _input._mainAtkBtn;
					break;
				case ButtonType.subAtk:
					_button = _input._subAtkBtn;
					break;
				case ButtonType.ex:
					_button = _input._exBtn;
					break;
				case ButtonType.cWeapon:
					_button = _input._cWeaponBtn;
					break;
				case ButtonType.skill:
					_button = _input._skillBtn;
					break;
				default:
					break;
			}
		}
	}
	
	/// <summary>
	/// Release-detecting variant: it reports Success and sends onSuccess on the tick the button is
	/// let go. The existing comment in Update describes its tick-by-tick results.
	/// </summary>
	[NodeInfo (
		category = "Extends/Condition/Input/",
		icon = "Keyboard",
		description = "Returns Success while the user holds down the \"Key Code\"; otherwise returns Failure"
	)]
	public class PlayerButtonPressed : ConditionNode
	{
		public ButtonType _btnType;

		UIButton _button;

		string _sceneName = string.Empty;

		BattleInput _input;

		bool _pressed;

		public override void OnEnable()
		{
			base.OnEnable();

			// The scene name is read once per enable, and Update only acts when it contains
			// "BattleScene".
			_sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			
			if (_input == null)
			{
				// Finds the input by the "ButtonGroup" tag, so an object with that tag and a
				// BattleInput component has to exist when the node is enabled.
				_input = GameObject.FindWithTag("ButtonGroup").GetComponent<BattleInput>();
			}
			if (_button == null)
			{
				GetButtonObj();
			}
		}

		public override Status Update()
		{
			if (!_sceneName.Contains("BattleScene"))
			{
				return Status.Running;
			}
			
			// With no input or no mapped button the condition waits with Running and never fails.
			if (_input == null || _button == null)
			{
				return Status.Running;
			}

			// Returns Failure while the button is held, and Success with the event only on the
			// first tick after release. _pressed is cleared then, so later ticks fail.
			if (_input.pressed(_button) || _input.KeyDown(_button))
			{
				_pressed = true;
				return Status.Failure;
			}
			else if (_pressed)
			{
				_pressed = false;
				if (onSuccess.id != 0)
				{
					owner.root.SendEvent(onSuccess.id);
				}

				return Status.Success;
			}

			return Status.Failure;
		}

		/// <summary>
		/// Same mapping as the other input nodes; this variant does not guard against a null
		/// _input.
		/// </summary>
		private void GetButtonObj()
		{
			switch (_btnType)
			{
				case ButtonType.mainAtk:
					_button = _input._mainAtkBtn;
					break;
				case ButtonType.subAtk:
					_button = _input._subAtkBtn;
					break;
				case ButtonType.ex:
					_button = _input._exBtn;
					break;

				case ButtonType.cWeapon:	// 武器チェンジ
					this._button = this._input._cWeaponBtn;
					break;

				case ButtonType.skill:	// 必殺技
					this._button = this._input._skillBtn;
					break;
			}
		}
	}
	
	/// <summary>
	/// Keeps the local player's facing in line with the joystick or touch pointer, both on enable
	/// and on every tick; it always reports Running.
	/// </summary>
	[NodeInfo (
		category = "Extends/Action/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class PlayerDirectionAction : CharacterAction
	{
		private Pointer _pointer;
		
		private TouchPointer _touchPointer;

		public override void OnEnable()
		{
			base.OnEnable();
			
			this.SyncDirection();
		}

		public override Status Update()
		{
			base.Update();
			
			this.SyncDirection();
			
			return Status.Running;
		}
		
		public void SyncDirection()
		{
			// Only the pointer for the active input mode is cached, chosen by
			// DefConst.usingJoystick.
			if(DefConst.usingJoystick && this._pointer == null)
			{
				this._pointer = player._Pointer;
			}
			
			if(!DefConst.usingJoystick && this._touchPointer == null)
			{
				this._touchPointer = TouchPointer.instance;
			}
			
			// Remote players keep whatever facing they already had.
			if(this.player != PlayerCharacter.LocalPlayer)
			{
				return;
			}
			
			// The direction is updated while the joystick is pressed with input enabled, or
			// whenever a touch pointer exists with a nonzero horizontal speed.
			if((!this.player.dontMove
			    && this._pointer != null && this._pointer.Pressed && SingletonMonoBehaviour<InputManager>.instance.isInput)
			   || (this._touchPointer != null && this._touchPointer.Speed.x != 0.0f))
			{
				Vector2 __PointerDirection = Vector2.zero;
				if(DefConst.usingJoystick)
				{
					__PointerDirection = this._pointer.Speed;
				}
				else
				{
					__PointerDirection = this._touchPointer.Speed;
				}
				// Only the sign of the horizontal speed matters: 0.3 gives 1 and anything not
				// above zero gives -1.
				this.player._direction = __PointerDirection.x>0.0f?1:-1;
			}
		}

		public override void OnDisable()
		{
			base.OnDisable();
		}
	}

	
	/// <summary>
	/// Moves from idle to walking: while the pointer is held on a tree tagged "Player", it sends
	/// eventToSend, or the global START_WALK event if none is set, and succeeds.
	/// </summary>
	[NodeInfo (
		category = "Extends/Action/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class PlayerIdleAction : ActionNode
	{
		private Pointer pointer;
		CharacterComponent character;

		[TooltipAttribute("The event to send")]
		public FsmEvent eventToSend;
		
		/// <summary>
		/// Reset variables.
		/// </summary>
		public override void Reset()
		{
			// The pointer and character are looked up only here, so they stay null until Reset has
			// run, and the node then reports Failure.
			base.Reset();
			pointer = SingletonMonoBehaviour<Pointer>.instance;
			character = tree.gameObject.GetComponent<CharacterComponent>();
			eventToSend = new FsmEvent();
		}

		/// <summary>
		/// Update the action.
		/// </summary>
		/// <returns>Returns the <see cref="BehaviourMachine.Status"/> of the action.</returns>
		public override Status Update()
		{
			if (pointer != null && pointer.Pressed && tree.tag == "Player")
			{
				if (eventToSend != null && !eventToSend.isNone)
				{
					tree.root.SendEvent(eventToSend.id);
				}
				else
				{
					tree.root.SendEvent(GlobalBlackboard.Instance.GetFsmEvent("START_WALK").id);
				}
				return Status.Success;
			}
			
			return Status.Failure;
		}
	}
	
	/// <summary>
	/// Reports Success while the mapped button is held, or in key-up mode while it is not held, and
	/// sends onSuccess to the root FSM on each successful tick.
	/// </summary>
	[NodeInfo (
		category = "Extends/Condition/Input/",
		icon = "Keyboard",
		description = "Returns Success while the user holds down the \"Key Code\"; otherwise returns Failure"
	)]
	public class PlayerIsKey : ConditionNode
	{
		ButtonPrefabStorage _Button;

		public ButtonType _btnType;

		public bool _KeyUpAction;

		UIButton _button;

		BattleInput _input;
		
		/// <summary>
		/// Looks up the BattleInput lazily, and only in a battle scene; outside one it returns
		/// whatever is cached, which may be null.
		/// </summary>
		public BattleInput input
		{
			get
			{
				if ( SceneManager._isBattleScene == true && this._input == null )
					this._input = UnityEngine.Object.FindObjectOfType<BattleInput>();
				
				return this._input;
			}
		}

		public override void Awake()
		{
			base.Awake();
		}

		public override Status Update()
		{
			if (!SceneManager._isBattleScene)
			{
				return Status.Running;
			}
			
			if (_input == null)
			{
				 _input = input;
			}
			
			if (_button == null)
			{
				GetButtonObj();
			}
			
			if (_input == null || _button == null)
			{
				return Status.Running;
			}
			
			bool result = false;
			// KeyPress is tested in key-up mode and KeyDown otherwise, and pressed is then
			// accepted in both modes as a fallback.
			if (_KeyUpAction)
			{
				if (_input.KeyPress(_button))
				{
					result = true;
				}
			}
			else
			{
				if (_input.KeyDown(_button))
				{
					result = true;
				}
			}

			if(! result)
			{
				if(_input.pressed(_button))
				{
					result = true;
				}
			}
			
			// Key-up mode inverts the result, so it succeeds only when neither the key test nor
			// pressed reports the button.
			if (_KeyUpAction)
			{
				result = !result;
			}
			
			if (result)
			{
				if (onSuccess.id!=0)
				{
					owner.root.SendEvent(onSuccess.id);
				}
				return Status.Success;
			}

			return Status.Failure;
		}

		private void GetButtonObj()
		{
			if (_input == null)
			{
				return;
			}
			switch (_btnType)
			{
				case ButtonType.mainAtk:
					_button = _input._mainAtkBtn;
					break;
				case ButtonType.subAtk:
					_button = _input._subAtkBtn;
					break;
				case ButtonType.ex:
					_button = _input._exBtn;
					break;

				case ButtonType.cWeapon:	// 武器チェンジ
					this._button = this._input._cWeaponBtn;
					break;

				case ButtonType.skill:	// 必殺技
					this._button = this._input._skillBtn;
					break;
			}
		}
	}

	/// <summary>
	/// Moves the player through a jump by adding a fixed launch velocity to the stored jump vector,
	/// then stepping height and horizontal position each unpaused tick until height drops below
	/// zero.
	/// </summary>
	[NodeInfo (
		category = "Extends/Action/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class PlayerJumpAction : CharacterAction
	{
		[HideInInspector]
		public Vector3 vector;
		
		public bool clearVector = false;

		Transform skeleton;

		[VariableInfo(requiredField = false, nullLabel = "Don't Send",
		              tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent onSuccess;

		public float speed = 10f;

		public float angle = 75f;

		/// <summary>
		/// Downward acceleration in units per second squared, taken away from the vertical velocity
		/// after each step.
		/// </summary>
		public float gravity = 20f;

		float x;

		float y;
		
		Vector2 originPos;
		
		Vector2 vec = Vector2.zero;
		
		public override void OnEnable()
		{
			if (this.player == null)
			{
				SetCharacterComponent();
			}
			
			if (skeleton == null)
			{
				skeleton = this.player._skeleton;
			}

			if (clearVector)
			{
				vector = Vector3.zero;
			}

			// Starts from the player's stored _jumpVec and adds the speed and angle launch on top
			// of it.
			vector = player._jumpVec;
			vec = vector;
			
			vec.x += speed * Mathf.Cos(0.017444445f * angle);
			vec.y += speed * Mathf.Sin(0.017444445f * angle);
			
			// The jump height starts at the skeleton's local height; x is taken from the world
			// position and is not used to move the player.
			originPos = this.skeleton.transform.localPosition;
			originPos.x = this.player.transform.localPosition.x;
			
			x = this.player.transform.position.x;
			y = originPos.y;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void OnDisable()
		{
			if (this.player != null)
			{
				player._isJump = false;
			}
		}

		public override Status Update()
		{
			if (this.player == null)
			{
				SetCharacterComponent();
			}
			
			if (skeleton == null)
			{
				skeleton = this.player._skeleton;
			}

			// While paused, no time passes for the jump, and the height and velocity stay where
			// they were.
			if(player.IsPausing())
			{
				return Status.Running;
			}
			
			originPos.x = this.player.transform.localPosition.x;

			// Position moves with the old velocity before gravity is applied. With vec.y 10,
			// gravity 20 and a 0.02 s frame, y rises by 0.2 and vec.y falls to 9.6.
			x = x + vec.x * Time.deltaTime;
			y = y + vec.y * Time.deltaTime;

			vec.y = vec.y - gravity * Time.deltaTime;
			vector = vec;

			Status __Result = Status.Running;

			// Landing is when height drops below 0. The node then clears the jump flag, succeeds
			// and sends onSuccess, or event id -10 if none is set.
			if (y < 0f)
			{
				player._isJump = false;
				__Result = Status.Success;
				if(this.onSuccess.isNone)
				{
					tree.SendEvent(-10);
				}
				else
				{
					tree.SendEvent(this.onSuccess.id);
				}
			}
			else
			{
				player._isJump = true;
				
				player._height = y;
				
				// Horizontal motion is applied against _direction: with vec.x 2.6, a 0.02 s frame
				// and direction 1, the player's local x shifts by -0.052.
				this.player.transform.AddLocalPositionX(vec.x * Time.deltaTime * -player._direction);
			}

			return __Result;
		}
	}
}
