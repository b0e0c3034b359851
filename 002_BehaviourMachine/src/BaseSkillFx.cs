/*
 * Base class for a player skill effect. Init loads the skill's master data for one level, builds
 * one or two detail objects that do the actual applying, and registers the effect with the player
 * and the skill manager. Check takes a trigger condition type and, when it matches the skill's
 * main condition and passes a random rate roll, calls Apply2Details to apply both details to a
 * target and record that target's view id. For range, timed or state conditions it then starts a
 * per-character coroutine that cancels the effect once the condition stops holding. Sync methods
 * send the running state over Photon RPC so other clients can rebuild it, and sound requests from
 * every instance share one static stack drained by a single coroutine.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BehaviourMachine;
using UnityEngine;

public abstract class BaseSkillFx : HitComponent {
	/// <summary>
	/// The one event id this class both sends to _Fsm (CancelEffectAll, ToStay) and listens for in
	/// both transition handlers to call SkillEnd; transitions carrying any other id are ignored.
	/// </summary>
	private const int AutoTransitionEventId = -2104700841;

	public bool isRootFx = true;
	public StateMachine _Fsm;
	[ReadOnly]
	public PlayerCharacter _Player;
	public float _InvincibleTime = 1.5f;
	public MSkill _SkillData;
	public ActionFactor _ActionFactor;
	protected float _effectTime;
	/// <summary>
	/// Reports the duration only for skills whose effect type is every; for any other type this
	/// reads 0 even though Init still filled _effectTime.
	/// </summary>
	public float effectTime { get { return _SkillData.effect_type == (int)SkillEffectType.every ? this._effectTime : 0f; } }
	protected float _delayTimeForOnButton;
	protected BaseSkillDetail _SkillDetail1;
	protected BaseSkillDetail _SkillDetail2;
	/// <summary>
	/// Filled only in Init, with the details of skills whose active_flag is 0, 2 or 3.
	/// </summary>
	protected List<BaseSkillDetail> _PassiveSkillList = new List<BaseSkillDetail>();
	[SerializeField]
	protected MSkillEffect _SkillDetailData1;
	[SerializeField]
	protected MSkillEffect _SkillDetailData2;
	[ReadOnly]
	public string _SlotNo;
	[ReadOnly]
	public bool? _attachedEquipIsMain;
	protected EquipWeaponType _EquipWeaponType;
	protected SoundManager _SoundManager;
	/// <summary>
	/// View ids of characters already holding this effect. Apply2Details returns early for an id
	/// listed here, and every end-check coroutine clears the whole list when it finishes, not just
	/// its own id.
	/// </summary>
	private List<int> _AppliedViewIds = new List<int>();
	/// <summary>
	/// One end-check coroutine per character. Each runs on the character itself, so stopping one
	/// needs StopCoroutine on that character rather than on this component.
	/// </summary>
	private Dictionary<BattleCharacter, Coroutine> _runningCoroutineDic = new Dictionary<BattleCharacter, Coroutine>();
	protected bool _isMine;
	/// <summary>
	/// Target view ids received through ReceiveCurrentFxSync; cleared after the last synced apply
	/// in Apply2DetailsForInitSync.
	/// </summary>
	[ReadOnly]
	public List<int> _initSyncTargets = new List<int>();

	/// <summary>
	/// Counted down by Update and clamped at 0; CheckSkillEnd_Timer ends the effect when it reaches
	/// 0.
	/// </summary>
	protected float _effectTimeTimer = 0.0f;
	/// <summary>
	/// Remaining time received from another client. When nonzero, the timer coroutine starts from
	/// it instead of the full _effectTime; 0 means no synced value.
	/// </summary>
	protected float _initSymcEffectTimer = 0f;
	protected float _reservedParam;
	private bool _moveCameraForward;
	private GameObject _cameraTarget;
	private CameraController _cameraController;
	private GameObject _defaultCameraTarget;

	protected BaseDurationStatusFx _ParamStatusDurationFx;
	protected BaseDurationStatusFx _HpRecoveryDurationFx;

	/// <summary>
	/// Condition types that make Apply2Details start an end check and record the target. Only
	/// hp_range, combo_range, while_down, while_finish_attack and on_charge have their own checker;
	/// the rest fall to the default case in StartCheckSkillEnd, which starts a timer only for
	/// effect type every.
	/// </summary>
	public static SkillRunConditionType[] RangeConds = {
		SkillRunConditionType.combo_range,
		SkillRunConditionType.hp_range,
		SkillRunConditionType.kill_cnt_range,
		SkillRunConditionType.time_range,
		SkillRunConditionType.while_down,
		SkillRunConditionType.while_finish_attack,
		SkillRunConditionType.on_charge,
		SkillRunConditionType.battle_start,
		SkillRunConditionType.on_player_join,
	};

	/// <summary>
	/// Damage types that mark a skill as an attack skill. IsAttackActiveSkill tests detail 1
	/// against this list, and Apply2Details starts no end check for such skills.
	/// </summary>
	public static SkillDetailType[] AattackDamageTypes = {
		SkillDetailType.Blow,
		SkillDetailType.Missile,
	};

	/// <summary>
	/// One queued sound request. PlaySE treats two requests as duplicates only when category, index
	/// and delay all match.
	/// </summary>
	[Serializable]
	private struct SeInfo
	{
		public int category;
		public int index;
		public float delay;

		public SeInfo(int category, int index, float delay)
		{
			this.category = category;
			this.index = index;
			this.delay = delay;
		}
	}
	/// <summary>
	/// Shared by every instance: one stack, one draining coroutine and the instance that started
	/// it. Being a stack, the last request queued in a frame plays first.
	/// </summary>
	private static Stack<SeInfo> _SeStack = new Stack<SeInfo>();
	private static Coroutine _PlaySERoutine = null;
	private static BaseSkillFx _PlaySEOwner = null;
	protected SoundManager.PlayHandle _CurrentPlayingSE;

	/// <summary>
	/// Subscribes only when a state machine is already assigned at Awake; a _Fsm set later gets no
	/// transition handlers.
	/// </summary>
	protected virtual void Awake() {
		if (this._Fsm != null) {
			this._Fsm.OnAnyStateTransition += OnAnyStateTransition;
			this._Fsm.OnBehaviourTreeTransition += OnBehaviourTreeTransition;
		}
	}

	protected virtual void Start() {
		_SoundManager = SoundManager.instance;
	}

	/// <summary>
	/// The clamp keeps the timer from going negative: with 0.01 s left and a 0.016 s frame it
	/// becomes 0, not -0.006.
	/// </summary>
	protected virtual void Update() {
		if (_effectTimeTimer > 0f) {
			_effectTimeTimer -= Time.deltaTime;
			if (_effectTimeTimer < 0f) {
				_effectTimeTimer = 0f;
			}
		}
	}

	protected virtual void OnAnyStateTransition(StateTransition transition) {
		if(transition.eventID == AutoTransitionEventId) {
			SkillEnd ();
		}
	}
	
	protected void OnBehaviourTreeTransition(StateTransition transition) {
		if(transition.eventID == AutoTransitionEventId) {
			SkillEnd ();
		}
	}

	/// <summary>
	/// Voice, sound and UI run for any player. Invincibility, background dimming from 1 to 0.7 over
	/// 0.3 s, the 1.1 zoom held 1 s and then eased back over 0.2 s, and the ranking score run only
	/// for the local player. Needs Init to have set _Player and _SkillData, and Start to have set
	/// _SoundManager.
	/// </summary>
	public virtual void SkillStart() {

		if (_Player.isMe) {
			this._Player.invincibleTime = _InvincibleTime; 
		}

		SkillEffectUI.instance.SetPlayerActiveSkill(_SkillData.name, _Player.gameObject);
		_Player._isSkillAttack = true;

		if(_SkillData.voice_pattern == 0) {
			_Player.PlayRandomVoice(RandomVoiceInfo.RANDOM_KEYS.PC_SKILL_0);
		} else {
			_Player.PlayRandomVoice(RandomVoiceInfo.RANDOM_KEYS.PC_SKILL_1);
		}

		this._SoundManager.PlaySE(2, 20, 0, false, -1, 0.05f);

		if (_Player.isMe) {
			LeanTween.value(this.gameObject, brightness => { 
				BackgroundManager.instance.SetBgColor(new Color(brightness, brightness, brightness));
			}, 1f, 0.7f, 0.3f);

			CameraController.instance.SetCameraZoomRatio(1.1f);
			LeanTween.delayedCall(this.gameObject, 1f, () => {
				LeanTween.value(this.gameObject, zoomRatio => { CameraController.instance.SetCameraZoomRatio(zoomRatio); }, 1.1f, 1f, 0.2f);
			});
			if (_SkillData.battle_ranking > 0)
				BattleResultRanking.instance.CountSupportScore(_Player, _SkillData.battle_ranking);
		}
	}
	
	/// <summary>
	/// Tweens the background from the first color's red channel back to 1 over 0.3 s. That one
	/// channel drives all three components.
	/// </summary>
	public void SkillEnd() {
		if (_Player == null) {
			Debug.LogError ("_Player is null.");
			return;
		}

		_Player._isSkillAttack = false;

		if (_Player.isMe) {
			if (BackgroundManager.hasInstance) {
				Color targetColor = BackgroundManager.instance.GetBgColorFirst();
				LeanTween.value(this.gameObject, brightness => { 
					BackgroundManager.instance.SetBgColor(new Color(brightness, brightness, brightness));
				}, targetColor.r, 1f, 0.3f);
			} else {
				Debug.LogError("BackgroundManager.instance is null.");
			}
		}
	}
	
	/// <summary>
	/// Must run before Check, Apply2Details or the sync methods, which all use the data and details
	/// built here. Throws when the skill, its main effect for the level, or the sub effect (when
	/// effect_sub_id &gt; 0) is missing, so a partial setup never continues.
	/// </summary>
	public virtual void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
		_SkillData = DatabaseHelper.GetMSkillById( skillId.ToString() );
		if(_SkillData == null) {
			throw new UnityException("no skill data : skill_id : " + skillId);
		}

		this._Player 		= player;
		this._isMine 		= player.isMe;
		if (_WeaponCollGroup != null) {
			(_WeaponCollGroup as PlayerWeaponGroup)._PlayerCharacter = player;
		}
		this._EquipWeaponType = this._SkillData.GetEquipWeaponType();
		this._SlotNo 		= slot_no;
		if (_SlotNo.Contains("main")) {
			_attachedEquipIsMain = true;
		} else if (_SlotNo.Contains("sub")) {
			_attachedEquipIsMain = false;
		}

		_SkillDetailData1 = _SkillData.GetMainSkillEffect(lv);
		if(_SkillDetailData1 == null) {
			throw new UnityException("no skill_effect data1. id : " + _SkillData.id + " : lv : " + lv);
		}

		if(_SkillData.effect_sub_id > 0) {
			_SkillDetailData2 = _SkillData.GetSubSkillEffect(lv);
			if(_SkillDetailData2 == null) {
				throw new UnityException("no skill_effect data2. id : " + _SkillData.id + " : lv : " + lv);
			}
		}

		// A main effect time of 0 or less falls back to the skill's own value; main 0 with skill
		// effect_time 10 gives 10.
		this._effectTime = (_SkillDetailData1.effect_time > 0) ? _SkillDetailData1.effect_time : _SkillData.effect_time;

		_SkillDetail1 = BaseSkillDetail.factory(this, _SkillDetailData1);
		if(_SkillData.effect_sub_id > 0) {
			_SkillDetail2 = BaseSkillDetail.factory(this, _SkillDetailData2);	
		}

		// Only detail 1 raises the passive skill name label; detail 2 never does.
		_SkillDetail1.OnAppliedAction += (chara) => ShowPassiveSkillNameLabel(_SkillDetail1, chara);
		
		if(_SkillData.active_flag == 2 || _SkillData.active_flag == 3 || _SkillData.active_flag == 0) {
			_PassiveSkillList.Add(_SkillDetail1);
			if(_SkillDetail2 != null) {
				_PassiveSkillList.Add(_SkillDetail2);
			}	
		}

		// The key is slot and id joined as text, so slot "main1" with skill 305 gives "main1305".
		// A duplicate key is logged and not added to the player's dictionary, but registration
		// with SkillManager still happens.
		if (isRootFx) {
			string key = slot_no + skillId.ToString();
			if (!player._SkillFxDic.ContainsKey(key)) {
				player._SkillFxDic.Add(key, this);
			} else {
				Debug.LogError ("the skill already exists. : skill_id : " + skillId + " : slot no : " + slot_no + " : lv : " + lv);
			}

			if (SkillManager.hasInstance) {
				SkillManager.instance.RegisterSkillFx(player, this);
			}
		}

		SetParentToSendEvent();
	}

	/// <summary>
	/// Points every SendEventToOther node in this machine's ActionStates at the player's main state
	/// machine object, so those nodes send their events there. The type tests are exact, so
	/// subclasses of either type are skipped. Needs _Player, which is why Init calls it last.
	/// </summary>
	protected void SetParentToSendEvent() {
		var mainFsmObj = _Player._fsm.gameObject;
		if(_Fsm != null) {
			_Fsm.states.Where(s => s.GetType() == typeof(ActionState)).Each(s =>
				{
					(s as ActionState).GetNodes().Where(n => n.GetType() == typeof(SendEventToOther)).Each(n => 
						{
							(n as SendEventToOther).other.Value = mainFsmObj;
						});
				});
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Disabling cancels every effect and sends the state machine its rest event.
		CancelEffectAll();
		// Deactivating the object stops the shared sound routine it started.
		if (_PlaySEOwner == this && !gameObject.activeInHierarchy) {
			_PlaySERoutine = null;
		}
	}

	/// <summary>
	/// Cancels both details, forgets all applied targets, and sends the fixed event that the
	/// transition handlers treat as skill end.
	/// </summary>
	public virtual void CancelEffectAll() {
		if(_SkillDetail1 != null) {
			_SkillDetail1.CancelEffectAll();
		}
		if(_SkillDetail2 != null) {
			_SkillDetail2.CancelEffectAll();
		}
		_AppliedViewIds.Clear();
		if(this._Fsm != null) {
			this._Fsm.SendEvent(AutoTransitionEventId);
		}
 	}

	public virtual void CancelEffect(BattleCharacter target) {
		_SkillDetail1.CancelEffect(target);
		if (_SkillDetail2 != null) {
			_SkillDetail2.CancelEffect(target);
		}
	}

	/// <summary>
	/// Sends the rest event only when the active state is not already named "Stay"; needs _Fsm to
	/// be assigned.
	/// </summary>
	public virtual void ToStay() {
		if (!_Fsm.enabledState.stateName.Equals("Stay")) {
			_Fsm.SendEvent(AutoTransitionEventId);
		}
	}
	
	/// <summary>
	/// Only for active_flag 1 skills on the local player: runs the on_collision condition and, when
	/// detail 1 is an attack, adds the action factor's skill_gauge_up to the combo.
	/// </summary>
	public override void OnHit(BodyCollGroup aBodyCollGroup) {
		if(_SkillData.active_flag == 1 && _Player.isMe) {
			Check(SkillRunConditionType.on_collision, aBodyCollGroup);
			if(_SkillDetail1.IsAttackEffect){
				ComboLabel.instance.AddCombo(_Player, _ActionFactor.skill_gauge_up );
			}
		}		
	}

	public virtual void WeaponChange() {
	}
	
	public void SetDownPermit(bool flag) {
		_ActionFactor.downPermit = flag;
	}
	
	/// <summary>
	/// Entry point for every trigger; the first match against main_condition_type filters out all
	/// other types. Random.Range(0, 100) yields 0 to 99 and the skill runs when rate is at least
	/// the roll: rate 30 passes 30 of 100 rolls, rate 100 always passes, rate 0 passes only on a
	/// roll of 0.
	/// </summary>
	public virtual void Check(SkillRunConditionType type, BodyCollGroup target = null, bool isRpc = false) {

		if(_SkillData == null) {
			throw new UnityException("_SkillData is null.");
		}
		
		if((int)type != _SkillData.main_condition_type) {
			return;
		}

		int rate = UnityEngine.Random.Range(0, 100);
		if(_SkillDetail1._SkillDetailData.rate < rate) {
			return;
		}

		switch(type) {
		case SkillRunConditionType.on_button:
			// On the master client, every boss gains 10 hate toward this player.
			if (PhotonNetwork.isMasterClient) {
				for (int i = 0; i < EnemyManager.instance._bossenemies.Count; i++) {
					BossCharacter boss = EnemyManager.instance._bossenemies[i];
					boss.AddHate(_Player, 10);
				}
			}

			// Applies only for passive flags or when this is the player's current active skill; a
			// delay of exactly 0 applies at once, anything else waits that long first.
			if(_SkillData.active_flag == 2 || _SkillData.active_flag == 3 || _SkillData.active_flag == 0 ||
				_Player._SkillSwitcher._CurrentActiveSkillFx == this) {
				if (_delayTimeForOnButton == 0f)
					Apply2Details(target);
				else
					this.WaitThenCallbackRoutine(_delayTimeForOnButton, () => { Apply2Details(target); });
			}
			break;
		case SkillRunConditionType.battle_start:
			Apply2Details(target);
			break;
		case SkillRunConditionType.on_player_join:
			Apply2Details(target);
			break;
		case SkillRunConditionType.on_collision:
			Apply2Details(target);
			break;
		case SkillRunConditionType.on_hit:
			Apply2Details(target);
			break;
		case SkillRunConditionType.on_damage:
			Apply2Details(target);
			break;
		case SkillRunConditionType.hp_range:
			// HP as a percentage: 300 of 1000 gives 30. Bounds given as 80 to 20 are swapped to
			// 20..80, both ends inclusive, and an HP of 0 never applies.
			float hp = _Player._BattleParam.hp / _Player._BattleParam.hp_max * 100f;
			float condFrom = _SkillData.main_condition_from;
			float condEnd = _SkillData.main_condition_to;
			if(condFrom > condEnd) {
				condFrom = _SkillData.main_condition_to;
				condEnd = _SkillData.main_condition_from;
			}

			if (hp > 0f && condFrom <= hp && hp <= condEnd) {
				Apply2Details(target);
			}
			break;
		case SkillRunConditionType.combo_range:
			int combo = _Player._CurrentComboCnt;
			condFrom = _SkillData.main_condition_from;
			condEnd = _SkillData.main_condition_to;
			if(condFrom > condEnd) {
				condFrom = _SkillData.main_condition_to;
				condEnd = _SkillData.main_condition_from;
			}

			if (condFrom <= combo && combo <= condEnd) {
				Apply2Details(target);
			}
			break;
		case SkillRunConditionType.on_down:
		case SkillRunConditionType.while_down:
			if (_Player._isDown) {
				Apply2Details(target);
			}
			break;
		case SkillRunConditionType.on_finish_attack:
		case SkillRunConditionType.while_finish_attack:
			// The ones digit of the parameter is the required finish number and 0 means any, as
			// does 0 in the tens digit for the weapon; a parameter of 3 applies when
			// AttackSequenceCount is 2 with any weapon.
			int paramFinish = _SkillData.GetConditionParamByDetailId(_SkillDetailData1.id);
			int actvateFinishWeapon = paramFinish / 10;
			int actvateFinishNo = paramFinish % 10; 

			bool isWeaponMatch = actvateFinishWeapon == 0 || 
				(int)(_Player._StateSwitcher._ActiveWeponType) + 10 == actvateFinishWeapon;
			bool isFinishNoMatch = actvateFinishNo == 0 || (_Player.AttackSequenceCount + 1) == actvateFinishNo;
			if (_Player._isFinishAttack && isWeaponMatch && isFinishNoMatch) {
				Apply2Details(target);
			}
			break;
		case SkillRunConditionType.on_dead:
			if (_Player._isDead) {
				Apply2Details(target);
			}
			break;
		case SkillRunConditionType.on_charge:
			// The parameter here is the number of whole seconds the charge must be held.
			int duration = _SkillData.GetConditionParamByDetailId(_SkillDetailData1.id); 
			StartCoroutine(CountdownCoroutine(duration, _Player, target));
			break;
		}
	}

	/// <summary>
	/// After 0.2 s it checks once a second that the player still charges, is alive and not down.
	/// With startTime 3 the checks fall at about 0.2, 1.2 and 2.2 s, and it applies right after the
	/// third. A startTime of 0 or less never applies.
	/// </summary>
	private IEnumerator CountdownCoroutine(int startTime, PlayerCharacter Player, BodyCollGroup target) {

		yield return new WaitForSeconds(0.2f);
		int currentTime = startTime;
		while (currentTime > 0) {
			//　チャージがキャンセルされた or 死んだら条件無効。
			if (Player._PlayerEvents.isCharge && !Player._isDead && !Player._isDown) {
				currentTime--;
			} else {
				yield break;
			}

			if (currentTime > 0) {
				yield return new WaitForSeconds( 1f );
			} else {
				Apply2Details(target);
			}
		}
	}

	/// <summary>
	/// A null target records the local player's view id. Targets already applied are skipped, and
	/// the apply is broadcast through CallOnSkillApplySync unless it came from an RPC, so receivers
	/// do not echo it back. Non-attack skills with a range condition or effect type every get end
	/// checks and their id recorded. Otherwise, if a detail depends on player state, the effect is
	/// cancelled at end of frame and no id is kept, so such a skill can apply again.
	/// </summary>
	public void Apply2Details(BodyCollGroup target, bool isRpc = false) {
	
		int targetId = target != null ?  
			target.BattleCharacter.photonView.viewID :
			PlayerCharacter.LocalPlayer.photonView.viewID; 

		if (_AppliedViewIds.Contains(targetId)) return;

		_SkillDetail1.Apply(target);
		if(_SkillDetail2 != null) {
			_SkillDetail2.Apply(target);
		}

		if (!isRpc) {
			_Player.CallOnSkillApplySync(_SkillData.id, _SlotNo, targetId);
		}

		SkillRunConditionType cond_type = (SkillRunConditionType)_SkillData.main_condition_type;
		if(!this.IsAttackActiveSkill()) {
			if(RangeConds.ContainsTarget(cond_type) || _SkillData.effect_type == (int)SkillEffectType.every) {
				StartCheckSkillEnd(_SkillDetailData1, target);
				if(_SkillDetail2 != null) {
					StartCheckSkillEnd(_SkillDetailData2, target);
				}
				_AppliedViewIds.Add(targetId);
			} else if (_SkillDetail1.HasPlayerStateCondition() || _SkillDetail2 != null && _SkillDetail2.HasPlayerStateCondition()) {
				if (!RangeConds.ContainsTarget(cond_type) && _SkillData.effect_type != (int)SkillEffectType.every) {
					this.WaitEndOfFrame(CancelEffectAll);
				}
			}
		}
	}

	/// <summary>
	/// Skips condition, rate roll, duplicate check and sync; isMain false needs a sub detail to
	/// exist.
	/// </summary>
	public void ApplyDetailDirecrly(BodyCollGroup target, bool isMain) {
		if (isMain) {
			_SkillDetail1.ApplyDirectly(target);
		} else {
			_SkillDetail2.ApplyDirectly(target);
		}
	}

	public bool IsAttackActiveSkill() {
		SkillDetailType damageType = (SkillDetailType)_SkillDetailData1.damage_type;
		return AattackDamageTypes.ContainsTarget(damageType);
	}

	/// <summary>
	/// True only for the two conditions that fire at battle start or when a player joins.
	/// </summary>
	public bool IsFullTimeCondition(int skillDetailId) {
		SkillRunConditionType cond = _SkillData.GetConditionTypeByDetailId(skillDetailId);
		return cond == SkillRunConditionType.battle_start || cond == SkillRunConditionType.on_player_join;
	}

	/// <summary>
	/// Runs for passive flags only; flag 3 shows no level and flags 0 and 2 show the detail's
	/// level. The label's callback always starts detail 1's status-up effect.
	/// </summary>
	private void ShowPassiveSkillNameLabel(BaseSkillDetail detail, BattleCharacter targetChara) {
		if(_SkillData.active_flag == 2 || _SkillData.active_flag == 3 || _SkillData.active_flag == 0) {
			var effectParam = new SkillEffectUI.EffectParam();

			string detailLv = (_SkillData.active_flag == 3 || _SkillData.active_flag == 4) ? 
				string.Empty : detail._SkillDetailData.lv.ToString();

			effectParam.SetParam(_SkillData.about_simple, detailLv, _SlotNo, targetChara, () => { _SkillDetail1.StartStatusUpStartFx(targetChara); });

			SkillEffectUI.instance.SetPlayerPassiveSkillObject(effectParam);
		}
	}

	public virtual void ModifyAttackValues(AttackValues attackValues) {
		// 派生クラスにて乗っ取り
	}

	/// <summary>
	/// Target type 0 checks the owner, 2 every player, 4 every active enemy; any other type uses
	/// the hit target and only logs an error when there is none.
	/// </summary>
	private void StartCheckSkillEnd(BaseMSkillEffect detailData, BodyCollGroup target = null) {
		if(detailData.target_type == 0) {
			StartCheckSkillEnd(_Player);
		} else if(detailData.target_type == 2) {
			var players = BattleCharacterList.players;
			for(int i = 0; i < players.Count; ++i) {
				var player = players[i];
				StartCheckSkillEnd(player);
			}
		} else if(detailData.target_type == 4) {
			var enemies = BattleCharacterList.activeEnemies;
			for(int i = 0; i < enemies.Count; ++i) {
				var enemy = enemies[i];
				StartCheckSkillEnd(enemy);
			}
		} else if(target != null) {
			StartCheckSkillEnd(target.BattleCharacter);
		} else {
			Debug.LogError("target battleCharacter is null when running routine of checking skill end.");
		}
	}

	/// <summary>
	/// Stops any earlier check on the same character first, which also empties _AppliedViewIds, so
	/// the later Add can never hit a duplicate key. Running on the character's own component ties
	/// the coroutine to that character's lifetime.
	/// </summary>
	private void StartCheckSkillEnd(BattleCharacter chara) {
		StopCheckSkillEndRoutine(chara);
		int conditionType = _SkillData.main_condition_type;
		int conditionFrom = _SkillData.main_condition_from;
		int conditionEnd  = _SkillData.main_condition_to;

		Coroutine resetProc = null;
		switch((SkillRunConditionType)conditionType) {
		case SkillRunConditionType.hp_range:
			resetProc = chara.StartCoroutine(CheckSkillEnd_HpRange(chara, conditionFrom, conditionEnd));
			break;
		case SkillRunConditionType.combo_range:
			resetProc = chara.StartCoroutine(CheckSkillEnd_ComboRange(chara, conditionFrom, conditionEnd));
			break;
		case SkillRunConditionType.while_down:
			resetProc = chara.StartCoroutine(CheckSkillEnd_WhileDown(chara));
			break;
		case SkillRunConditionType.while_finish_attack:
			resetProc = chara.StartCoroutine(CheckSkillEnd_WhileFinishAttack(chara));
			break;
		case SkillRunConditionType.on_charge:
			resetProc = chara.StartCoroutine(CheckSkillEnd_Charge(chara));
			break;
		default:
			if (_SkillData.effect_type == (int)SkillEffectType.every) {
				resetProc = chara.StartCoroutine(CheckSkillEnd_Timer(chara));
			}
			break;
		}
	
		if (resetProc != null) {
			_runningCoroutineDic.Add(chara, resetProc);
		}
	}
	
	/// <summary>
	/// Waits one frame, then starts from the synced time or the full effect time. _effectTimeTimer
	/// is a single field, so starting this for a second character resets the countdown for all of
	/// them. Like every end check it closes by cancelling the effect on that character, disposing
	/// state checkers, clearing applied ids and removing its own entry.
	/// </summary>
	private IEnumerator CheckSkillEnd_Timer(BattleCharacter chara) {
		yield return null;

		if (_initSymcEffectTimer == 0) {
			_effectTimeTimer = _effectTime;
		} else {
			_effectTimeTimer = _initSymcEffectTimer;
		}
		while (_effectTimeTimer > 0) {
			yield return null;
		}
		
		CancelEffect(chara);
		DisposeStateChecker();
		_AppliedViewIds.Clear();
		_runningCoroutineDic.Remove(chara);
	}

	/// <summary>
	/// Polls every 0.5 s with inclusive bounds. It ends when the HP percentage leaves the range or
	/// the character dies, so a drop from 40 to 19 with a range of 20..80 ends it at the next poll.
	/// </summary>
	private IEnumerator CheckSkillEnd_HpRange(BattleCharacter chara, int cond_from, int cond_to) {
		yield return null;

		var param 		= chara._BattleParam;
		float hp_ratio = (param.hp / param.hp_max) * 100f;
		float min = cond_from;
		float max = cond_to;

		if (min > max) {
			min = cond_to;
			max = cond_from;
		}
		while (min <= hp_ratio && hp_ratio <= max && !chara._isDead) {
			yield return new WaitForSeconds( 0.5f );
			hp_ratio = (chara._BattleParam.hp / chara._BattleParam.hp_max) * 100f;
		}

		CancelEffect(chara);
		DisposeStateChecker();
		_AppliedViewIds.Clear();
		_runningCoroutineDic.Remove(chara);
	}

	/// <summary>
	/// Reads the owner's combo count, not the target's, while still watching the target for death.
	/// </summary>
	private IEnumerator CheckSkillEnd_ComboRange(BattleCharacter chara, int cond_from, int cond_to) {
		yield return null;

		int cnt = _Player._CurrentComboCnt;
		float min = cond_from;
		float max = cond_to;
		
		if (min > max) {
			min = cond_to;
			max = cond_from;
		}
		while (min <= cnt && cnt <= max && !chara._isDead) {
			yield return new WaitForSeconds( 0.5f );
			cnt = _Player._CurrentComboCnt;
		}

		CancelEffect(chara);
		DisposeStateChecker();
		_AppliedViewIds.Clear();
		_runningCoroutineDic.Remove(chara);
	}

	/// <summary>
	/// Ends at the first half-second poll that finds the character no longer down.
	/// </summary>
	private IEnumerator CheckSkillEnd_WhileDown(BattleCharacter chara) {
		yield return null;

		while (chara._isDown) {
			yield return new WaitForSeconds(0.5f);
		}

		CancelEffect(chara);
		DisposeStateChecker();
		_AppliedViewIds.Clear();
		_runningCoroutineDic.Remove(chara);
	}

	/// <summary>
	/// Casts to PlayerCharacter, so it only fits player targets.
	/// </summary>
	private IEnumerator CheckSkillEnd_WhileFinishAttack(BattleCharacter chara) {
		yield return null;

		while ((chara as PlayerCharacter)._isFinishAttack) {
			yield return new WaitForSeconds(0.5f);
		}

		CancelEffect(chara);
		DisposeStateChecker();
		_AppliedViewIds.Clear();
		_runningCoroutineDic.Remove(chara);
	}

	/// <summary>
	/// Checks at each end of frame and ends when the charge-to-attack-end window closes or the
	/// player switches between main and sub equipment.
	/// </summary>
	private IEnumerator CheckSkillEnd_Charge(BattleCharacter chara) {
		yield return null;
		
		bool checkTargetEquip =  _Player._PlayerEvents._isMainEquiped;
		var waitEndFrame = new WaitForEndOfFrame();
		while (_Player._PlayerEvents.betweenChargeAndAttackEnd && checkTargetEquip == _Player._PlayerEvents._isMainEquiped) {
			yield return waitEndFrame;
		}
		
		CancelEffect(chara);
		DisposeStateChecker();
		_AppliedViewIds.Clear();
		_runningCoroutineDic.Remove(chara);
	}

	/// <summary>
	/// Tests the stored coroutine and the character for null before stopping it, and removes the
	/// entry either way.
	/// </summary>
	protected void StopCheckSkillEndRoutine(BattleCharacter chara) {
		if (_runningCoroutineDic.ContainsKey(chara)) {
			if (_runningCoroutineDic[chara] != null && chara != null) {
				chara.StopCoroutine(_runningCoroutineDic[chara]);
			}
			_runningCoroutineDic.Remove(chara);
			_AppliedViewIds.Clear();
		}
	}

	private void DisposeStateChecker() {
		_SkillDetail1.DisposeStateChecker();
		if(_SkillDetail2 != null) {
			_SkillDetail2.DisposeStateChecker();
		}
	}	

	/// <summary>
	/// Applies to the owning player through detail 1 only; the helpers below do the same.
	/// </summary>
	protected void ApplyStatusUpFx(BattleParameterType type, float ratio = 1f) {
		_SkillDetail1.ApplyStatusUpFx(_Player, type, ratio);
	}

	protected void StopStatusUpDurationFx() {
		_SkillDetail1.StopStatusUpDurationFx(_Player, false);
	}

	protected void ApplyHpRecoveryFx(bool durationFx = false) {
		_SkillDetail1.ApplyHpRecoveryFx(_Player, durationFx);
	}

	protected void StopHpRecoveryDurationFx() {
		_SkillDetail1.StopStatusUpDurationFx(_Player, false);
	}

	/// <summary>
	/// Builds state only while some target is applied. Ids are joined with ':', so [1001, 2002]
	/// becomes "1001:2002". A dictionary passed in by the caller is sent even when nothing is
	/// applied.
	/// </summary>
	public virtual void SyncCurrentFxState(Dictionary<string, object> data = null) {
		if (_AppliedViewIds.Count > 0) {
			if (data == null) {
				data = new Dictionary<string, object>();
			}
			data["slot_no"] = _SlotNo;
			int skillType = _SkillData.main_condition_type;
			switch((SkillRunConditionType)skillType) {
			case SkillRunConditionType.hp_range:
				data["hp"] = _Player._BattleParam.hp;
				break;
			case SkillRunConditionType.combo_range:
				data["combo"] = _Player._CurrentComboCnt;
				break;
			default:
				if (_SkillData.effect_type == (int)SkillEffectType.every) {
					data["sync_timer"] = _effectTimeTimer;
					if (_SkillDetail1._TargetsInFxApply.Count > 0) {
						data["sync_targets1"] = _SkillDetail1._TargetsInFxApply.Select(c => c.photonView.viewID.ToString()).Aggregate((a, b) => a + ":" + b);
					}
					
					if (_SkillDetail2 != null && _SkillDetail2._TargetsInFxApply.Count > 0) {
						data["sync_targets2"] = _SkillDetail2._TargetsInFxApply.Select(c => c.photonView.viewID.ToString()).Aggregate((a, b) => a + ":" + b);
					}
				}
				break;
			}
			data["applied_view_ids"] = _AppliedViewIds.Select(s => s.ToString()).Aggregate((a, b) => a + ":" + b);
		}
		
		if (data != null) {
			_Player.photonView.RPC("OnCurrentSkillFxStateSync", PhotonTargets.Others, _SlotNo, data);
		}
	}
	
	/// <summary>
	/// Ignores data for another slot; data without a slot_no key is accepted. It restores HP or
	/// combo, or the timer and targets, and then replays the apply. An every-type skill without
	/// sync_timer is not replayed.
	/// </summary>
	public virtual void ReceiveCurrentFxSync(Dictionary<string, object> data) {
		if (data.ContainsKey("slot_no") && (string)data["slot_no"] != _SlotNo) {
			return;
		}
		bool  hasToCallRoutine = false;
		int conditionType = _SkillData.main_condition_type;
		switch((SkillRunConditionType)conditionType) {
		case SkillRunConditionType.battle_start: hasToCallRoutine = true; break;
		case SkillRunConditionType.on_player_join: hasToCallRoutine = true; break;
		case SkillRunConditionType.hp_range:
			_Player._BattleParam.hp = (float)data["hp"];
			hasToCallRoutine = true;
			break;
		case SkillRunConditionType.combo_range:
			_Player._CurrentComboCnt = (int)data["combo"];
			hasToCallRoutine = true;
			break;
		default:
			if (_SkillData.effect_type == (int)SkillEffectType.every) {
				if (data.ContainsKey("sync_timer")) {
					_initSymcEffectTimer = (float)data["sync_timer"];

					if (data.ContainsKey("sync_targets1")) {
						var targetIds = ((string)data["sync_targets1"]).Split(':');
						for (int i = 0; i < targetIds.Length; ++i) {
							_initSyncTargets.Add(int.Parse(targetIds[i]));
						}
					}
					if (data.ContainsKey("sync_targets2")) {
						var targetIds = ((string)data["sync_targets2"]).Split(':');
						for (int i = 0; i < targetIds.Length; ++i) {
							_initSyncTargets.Add(int.Parse(targetIds[i]));
						}
					}
					hasToCallRoutine = true;
				}
			}
			break;
		}
		if (hasToCallRoutine) {
			StartCoroutine(Apply2DetailsForInitSync(data));
		}
	}

	/// <summary>
	/// Waits for battle start, and needs an applied_view_ids entry. For each id not yet applied it
	/// waits for that character to exist.
	/// </summary>
	private IEnumerator Apply2DetailsForInitSync(Dictionary<string, object> data) {
		float waitSatrt = Time.time;
		while(!BattleStage._IsBattleStarted) {
			yield return null;
		}

		string[] viewIds = ((string)data["applied_view_ids"]).Split(':');
		int appliedCnt = 0;
		for (int i = 0; i < viewIds.Length; ++i) {
			int viewId = int.Parse(viewIds[i]);
			if (_AppliedViewIds.Contains(viewId)) {
				continue;
			}

			//　表示がguestでは出来ていないときが稀にある。gamemasterからのstate情報が先に到達している模様
			while (BattleCharacterList.GetCharacterByViewId(viewId) == null) {
				yield return null;
			}
			// Waiting time is taken off the synced timer when it exceeds 0.1 s and is shorter than
			// what remains: 5 s left after a 0.4 s wait becomes 4.6 s.
			float waitDiff = Time.time - waitSatrt;
			if (waitDiff > 0.1f && _initSymcEffectTimer > waitDiff) {
				_initSymcEffectTimer -= waitDiff;
				waitSatrt = Time.time;
			}
			var chara = BattleCharacterList.GetCharacterByViewId(viewId);
			// isRpc true keeps this replay from broadcasting again.
			Apply2Details(chara.MainBodyGroup, true);
			if (viewIds.Length == ++appliedCnt) {
				// Let the timer coroutine read the synced time on its first frame before resetting.
				yield return null;
				yield return new WaitForEndOfFrame();
				_initSymcEffectTimer = 0;
				_initSyncTargets.Clear();	
			}

		}

	}

	/// <summary>
	/// Sends subclass data to other clients for the same slot; a null dictionary sends nothing.
	/// </summary>
	public virtual void SyncCurrentFxData(Dictionary<string, object> data) {
		if (data != null) {
			_Player.photonView.RPC("OnCurrentSkillFxDataSync", PhotonTargets.Others, _SlotNo, data);
		}
	}

	public virtual void ReceiveCurrentFxDataSync(Dictionary<string, object> data) {
		// nothing to do here.
	}

	/// <summary>
	/// Pending identical requests are merged. The first call while no drain runs starts the
	/// coroutine on this instance and makes this instance its owner.
	/// </summary>
	public void PlaySE(int category, int index, float delay = 0) {
		bool hasOrder = false;
		foreach(var seInfo in _SeStack) {
			if (seInfo.category == category && seInfo.index == index && seInfo.delay == delay) {
				hasOrder = true;
				break;
			}
		}
		if (!hasOrder) {
			_SeStack.Push(new SeInfo(category, index, delay));
		}
		if (_PlaySERoutine == null) {
			_PlaySERoutine = StartCoroutine(PlaySERoutine());
			_PlaySEOwner = this;
		}
	}

	/// <summary>
	/// Plays one sound per end of frame until the stack is empty; if the sound manager is gone, the
	/// whole queue is dropped.
	/// </summary>
	private IEnumerator PlaySERoutine() {
		if (_SoundManager == null) {
			_SoundManager = SoundManager.instance;
		}
		var endOfFrame = new WaitForEndOfFrame();
		while (_SeStack.Count > 0) {
			yield return endOfFrame;
			if (_SoundManager == null) {
				_SeStack.Clear();
				yield break;
			}
			var se = _SeStack.Pop();
			var seresource = _SoundManager.PlaySE(se.category, se.index, se.delay, false, -1, 0.05f);
			if (seresource != null) {
				_CurrentPlayingSE = seresource;
			}
		}
		_PlaySERoutine = null;
	}

	// schedule用--------------------------------------------

	protected void InitCameraMoveForward() {
		// MoveCameraForward, ReturnCameraPos and ResetCameraPos do nothing until this flag is set
		// here. The default target is captured once the controller has a target.
		_moveCameraForward = true;
		_cameraTarget = new GameObject("camera_target");
		_cameraTarget.ResetTransform(this.gameObject, false);
		_cameraController = CameraController.instance;
		this.WaitThenCallbackRoutine(() => _cameraController.target != null, () => { _defaultCameraTarget = _cameraController.target; } );
	}
	
	/// <summary>
	/// Local owner only: the camera follows a target that moves 5 units along local X over 1 s.
	/// </summary>
	protected void MoveCameraForward() {
		if (_isMine && _moveCameraForward) {
			_cameraController.target = _cameraTarget;
			LeanTween.moveLocalX(_cameraTarget, 5f, 1f);
		}
	}

	/// <summary>
	/// Moves the target back over 0.5 s and restores the default target when the move completes.
	/// </summary>
	protected void ReturnCameraPos() {
		if (_isMine && _moveCameraForward) {
			LeanTween.moveLocalX(_cameraTarget, 0f, 0.5f).setOnComplete(() => {  
				_cameraController.target = _defaultCameraTarget;
			});
		}
	}

	/// <summary>
	/// Cancels the camera target's tweens and snaps it back at once, unlike ReturnCameraPos.
	/// </summary>
	protected void ResetCameraPos() {
		if (_isMine && _moveCameraForward) {
			LeanTween.cancel(_cameraTarget);
			_cameraTarget.transform.localPosition = Vector3.zero;
			if (_cameraController != null) {
				_cameraController.target = _defaultCameraTarget;
			}
		}
	}

	protected virtual void OnDestroy() {
		// Only the owner clears the shared queue; the running routine belongs to the object that
		// started it and Unity stops it when that object is destroyed, so the static handle is
		// reset here to let a new routine start.
		if (_isMine && _SeStack.Count > 0) {
			_SeStack.Clear();
			_PlaySERoutine = null;
		}
		if (_PlaySEOwner == this) {
			_PlaySERoutine = null;
		}
		// Cancels all tweens on this object, including the background and zoom tweens started by
		// SkillStart and SkillEnd.
		LeanTween.cancel(gameObject);
	}

}
