/*
 * Links the player's behaviour-machine states to gameplay on the PlayerCharacter: state enable,
 * update and disable handlers set player flags, call managers and send integer event ids into the
 * main FSM, its child machines or the active skill's FSM. Awake resolves the player and its state
 * and skill switchers. Update accumulates charge time while isCharge holds, and stops this
 * player's sounds one frame after a sub-state change has raised the reset flag. StateList entries
 * tie each top-level state name to its child machine objects, and HAtkRange rows map charge time
 * to hit-area scale. Weapon switching, attack-chain counting and their network sync are run from
 * here through the player's photon view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviourMachine;
using System.Runtime;

public class PlayerEvents : BaseFsmEvents
{
    
    public PlayerCharacter player;
	
	/// <summary>
	/// Child machine of the StateList entry whose name matches the main FSM's enabled state; only
	/// SendChildStateToStay assigns it.
	/// </summary>
	protected BehaviourMachine.StateMachine _currentChildMachine;
	public StateList _currentStateList;
	
	/// <summary>
	/// Event ids passed to SendEvent; each is used only through the name it is given here.
	/// </summary>
	const int StayEventHash = -2104700841;
	const int BasicMainAttackEventHash = -109278783;
	const int MultiJoystickAttackEventHash = -828334715;
	const int ThrownByEnemyEventHash = -1044371492;
	const int ReleaseFromGrabbedEventHash = -3704526;
	const int DeathEventHash = -2033500694;
	const int WakeUpEventHash = -1302437326;
	const int FreezeEventHash = -411014428;
	const int ParalEventHash = -1005820326;
	const int ShockEventHash = -297689509;
	
	[ReadOnly]
	public PlayerStateSwitcher _stateSwitcher;
	
	[ReadOnly]
	public PlayerSkillSwitcher _skillSwitcher;
	
	/// <summary>
	/// Raised by OnAtkEnable with the attack state number, which may be null.
	/// </summary>
	public event Action<string> OnAtkState;
	
	public BehaviourMachine.StateMachine currentChildMachine
	{
		get { return _currentChildMachine;}
	}
	
	
	#region Input
	
	GameObject atkBtn;
	GameObject exBtn;
	GameObject cWeaponBtn;
	GameObject skillBtn;
	
	#endregion
	
	
	[ReadOnly]
	public bool _isChanging = false;
	
	[ReadOnly]
	public bool _isCounter = false;
	
	public HitCollider _hRangeHitColl;
	public PlayerWeaponGroup _hRangeHitGroup;
	public GameObject _hImpactParticle;
	
	/// <summary>
	/// Seconds of charge, summed in Update while isCharge is set, zeroed by OnHChargeStart and read
	/// by OnHChargeExit to choose an HAtkRange.
	/// </summary>
	float _hChargeTimer = 0f;
	
	[ReadOnly]
	public bool isCharge;
	
	[ReadOnly]
	public bool betweenChargeAndAttackEnd;
	
	public HAtkRange _currentHAtkRange;
	/// <summary>
	/// Raised by OnSubStateChange and SendState and consumed by the next Update, which stops sounds
	/// for the player's photon view id and clears it again.
	/// </summary>
	public bool _isResetEffectSoundFlag = false;
	
	SkillMeter _skillMeter;
	
	[SerializeField][ReadOnly]
	Transform _hSwingdownFx;
	
	/// <summary>
	/// Key looked up in the player's effect collection to find the swing-down effect whose parent
	/// OnHChargeExit scales.
	/// </summary>
	static string effectNameHammer3 = "Hammer_Swingdown_Press";
	
	/// <summary>
	/// Deactivated together by OnDmgBlownStartEnable when the player's _eCount is above zero.
	/// </summary>
	public List<GameObject> _elementsList = new List<GameObject>();
	
	[ReadOnly]
	public bool _isMainEquiped = true;
	
	/// <summary>
	/// OnHChargeExit scans this in list order and keeps the last entry whose _time is below the
	/// charge timer. For that to pick the largest reached threshold, entries must be ascending by
	/// _time: with 0.5, 1.0 and 2.0 and a timer of 1.2, the 1.0 entry wins.
	/// </summary>
	public List<HAtkRange> _hAtkRangeList = new List<HAtkRange>();
	
	public void SetIsCharge(bool value)
	{
		isCharge = value;
	}
	
	public void SetBetweenChargeAndAttackEnd(bool value)
	{
		betweenChargeAndAttackEnd = value;
	}
	
	#region MonoBehaviour Life Cycle
	/// <summary>
	/// The player must resolve here, from the inspector or a parent, because the switchers are read
	/// from it straight away.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();
		
		if (player == null)
		{
			player = GetComponentInParent<PlayerCharacter>();
		}
		
		_stateSwitcher = player._StateSwitcher;
		_skillSwitcher = player._SkillSwitcher;
	}
	
	
	protected override void Update ()
	{
		base.Update();
		
		// Only counts while charging; the timer is not cleared here, so a stale value stays until
		// the next OnHChargeStart.
		if (isCharge)
		{
			_hChargeTimer += Time.deltaTime;
		}
		
		// Deferred to Update so the stop runs once per frame, however many state changes raised
		// the flag.
		if (_isResetEffectSoundFlag)
		{
			SingletonMonoBehaviour<SoundManager>.instance.StopSENodeViewId(player.photonView.viewID);
			_isResetEffectSoundFlag = false;
		}
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable();
		
		// Skill meter and the swing-down effect are only looked up in battle scenes; elsewhere
		// _skillMeter stays null and OnIdleEnable skips it.
		if (SceneManager._isBattleScene)
		{
			_skillMeter = SingletonMonoBehaviour<SkillMeter>.instance;

			if (_hSwingdownFx == null)
			{
				// The condition delegate returns true only once the player's effect collection is
				// non-empty. The second delegate then takes the entry keyed by effectNameHammer3
				// and keeps its parent transform.
				this.WaitThenCallbackRoutine(() =>
				{
					if (player.playerEffectManager.effects == null || player.playerEffectManager.effects.Count == 0)
					{
						return false;
					}
					return true;
				}, () =>
				{
					StageEffect s = player.playerEffectManager.effects.First(p => p.Key == effectNameHammer3).Value;
					_hSwingdownFx = s.transform.parent;
				});
				
				
				
			}
		}
	}
	#endregion

	
	/// <summary>
	/// Lazily resolves each entry's child machine and skips entries that still have none. The entry
	/// named like the main FSM's enabled state becomes current, and every other child machine
	/// receives the Stay event.
	/// </summary>
	public void SendChildStateToStay()
	{
		string stateName = _fsm.enabledState.stateName;
		foreach (StateList list in _StateList)
		{
			if (list._childMachine == null)
			{
				list.SetChildMachine();
			}
			if (list._childMachine == null)
			{
				continue;
			}
			
			// Names are matched by comparing their hash codes.
			if (list._stateName.GetHashCode() == stateName.GetHashCode())
			{
				// OnSubStateChange runs before _currentStateList is replaced, so its default
				// back-state name is the state being left.
				if (_currentStateList != list)
				{
					OnSubStateChange();
				}
				_currentChildMachine = list._childMachine;
				_currentStateList = list;
			}
			else
			{
				list._childMachine.SendEvent(StayEventHash);
			}
		}
	}
	
	/// <summary>
	/// Without a photon view nothing happens. Defaults: the back state is the current entry's name
	/// and the next state is empty. The method always raises the sound-reset flag and unsets all
	/// player effects before the skill check.
	/// </summary>
	public void OnSubStateChange(string backStateName = null, string nextStateName = null)
	{
		
		if (player.photonView == null)
			return;
		if (String.IsNullOrEmpty(backStateName))
			backStateName = _currentStateList._stateName;
		if (String.IsNullOrEmpty(nextStateName))
			nextStateName = string.Empty;
		_isResetEffectSoundFlag = true;
		player.AllUnsetEffect();
		// Holds when leaving "skill", or for a remote player whose next state is not "skill"
		// (case-insensitive). For a remote player with no next name given, Compare("skill", "",
		// true) is non-zero, so the skill FX is sent to Stay.
		if (backStateName.Equals("skill") || (!player.isMe && string.Compare("skill", nextStateName, true) != 0))
		{
			if (player._SkillSwitcher._CurrentActiveSkillFx != null)
			{
				var fsm = player._SkillSwitcher._CurrentActiveSkillFx._Fsm;
				// Avoids sending Stay to a skill FSM that is already in Stay.
				if (!fsm.enabledState.stateName.Equals("Stay"))
				{
					fsm.SendEvent(StayEventHash);
				}
			}
		}
	}
	
	/// <summary>
	/// Sends Stay to every state of the main FSM except the one given, which is the only one left
	/// untouched.
	/// </summary>
	public void FSMChildStay(BehaviourMachine.StateBehaviour enableState)
	{
		foreach (var l in _fsm.states)
		{
			if (l == enableState)
				continue;
			l.SendEvent(StayEventHash);
		}
	}
	
	/// <summary>
	/// Finds the child machine under the FSM object whose name hash equals statehash, then its
	/// state whose fullStateName hash equals enablehash, and enables that state if it is not
	/// already enabled. The method returns after the first matching state even when it changed
	/// nothing.
	/// </summary>
	public void SendState(int statehash, int enablehash)
	{
		var machines = _fsm.gameObject.GetComponentsInChildren<BehaviourMachine.StateMachine>();
		for (int i = 0, c = machines.Length; i < c; ++i)
		{
			BehaviourMachine.StateMachine machine = machines[i];
			if (machine.name.GetHashCode() == statehash)
			{
				var states = machine.states;
				for (int x = 0, c_ = states.Count; x < c_; ++x)
				{
					var state = states[x];
					if (state.fullStateName.GetHashCode() == enablehash)
					{
						if (machine.enabledState != state)
						{
							machine.EnableState(state);
							// Only an enabled state with transitions pulls the top-level FSM
							// along; the lowercased machine name is used as the top-level state
							// name.
							if (state.transitions.Length > 0)
							{
								string enearbleStateName = machine.name.ToLower();
								if (!_fsm.enabledState.stateName.Equals(enearbleStateName))
								{
									OnSubStateChange(null, enearbleStateName);
									// For "attack" the main FSM state is left as it is, but
									// OnSubStateChange and the sound reset still run.
									if (enearbleStateName != "attack")
									{
										BehaviourMachine.InternalStateBehaviour stateIb = null;
										for (int y = 0, d_ = _fsm.states.Count; y < d_; ++y)
										{
											var c_state = _fsm.states[y];
											if (c_state.stateName.Equals(enearbleStateName))
											{
												stateIb = c_state;
												break;
											}
										}
										_fsm.EnableState(stateIb);
									}
									_isResetEffectSoundFlag = true;
								}
							}
						}
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Main and sub attacks enter the FSM through different event ids.
	/// </summary>
	public void SendAttackEvent(bool isMain)
	{
		if (isMain)
		{
			_fsm.SendEvent(BasicMainAttackEventHash);
		}
		else
		{
			_fsm.SendEvent(MultiJoystickAttackEventHash);			
		}
	}
	
	/// <summary>
	/// Clears both charge flags, so Update stops accumulating and OnHChargeExit takes its
	/// not-charging branch.
	/// </summary>
	public void OnHAttackStay()
	{	
		isCharge = false;
		betweenChargeAndAttackEnd = false;
		
	}
	
	/// <summary>
	/// Removes any GravitationComponent from the player and, when elements are counted, hides every
	/// object in _elementsList and zeroes the count.
	/// </summary>
	public void OnDmgBlownStartEnable()
	{
		GravitationComponent grav = player.GetComponent<GravitationComponent>();
		if (grav != null)
		{
			Destroy(grav);
		}
		if (player._eCount > 0)
		{
			foreach (var element in _elementsList)
			{
				element.SetActive(false);
			}
			player._eCount = 0;
		}
	}
	
	public void OnDmgBlownEnable()
	{
	}
	
	#region Blown
	/// <summary>
	/// Acts only while the current child machine is "Grabbed". It stores the throw as jump
	/// parameters (time, jumpY, moveX, 0), sets the facing direction and sends the throw event to
	/// that child machine. Otherwise it only logs an error.
	/// </summary>
	public void ThrownByEnemy(float time, float jumpY, float moveX, int direction)
	{
		if (currentChildMachine.name.Equals("Grabbed"))
		{
			_JumpActionParam.SetParams(time, jumpY, moveX, 0f);
			player._direction = direction;
			currentChildMachine.SendEvent(ThrownByEnemyEventHash);
		}
		else
		{
			Debug.LogError("not grabbed.");
		}
	}
	
	/// <summary>
	/// Unlike ThrownByEnemy, the release event goes to the main FSM, and nothing happens when not
	/// grabbed.
	/// </summary>
	public void ReleaseFromGrabbed()
	{
		if (currentChildMachine.name.Equals("Grabbed"))
		{
			_fsm.SendEvent(ReleaseFromGrabbedEventHash);
		}
	}
	#endregion
	
	
	/// <summary>
	/// Marks the player down and drops it as a target of the enemies in player._TargeterEnemies.
	/// </summary>
	public void OnDownEnable()
	{
		player._isDown = true;
		SingletonMonoBehaviour<EnemyManager>.instance.ClearTarget(player, player._TargeterEnemies);
		SingletonMonoBehaviour<SkillManager>.instance.OnDown(player);
	}
	
	/// <summary>
	/// Every call sends exactly one of Death or WakeUp, depending on player._isDead.
	/// </summary>
	public void OnDownUpdate()
	{
		if (player._isDead)
		{
			_fsm.SendEvent(DeathEventHash);
		}
		else
		{
			_fsm.SendEvent(WakeUpEventHash);
		}
	}
	
	public void OnDownDisable()
	{
	}
	
	public void OnDieEnable()
	{
		player.StopBadStatusAll();
		player.OnDeath();
	}
	
	/// <summary>
	/// Gives the player an invincibility time of 1.5 on waking; the down flag is cleared only when
	/// the wake state is left.
	/// </summary>
	public void OnWakeEneble()
	{
		player.invincibleTime = 1.5f;
	}
	
	public void OnWakeDisable()
	{
		player._isDown = false;
	}
	
	#region Intrution
	public void OnIntrutionEnable()
	{
		// Skeleton rendering is switched on through the player's own callback routine.
		player.WaitThenCallbackRoutine(() => {player.SkeletonRenderEnable = true;});
	}
	
	public void OnIntrutionDisable()
	{
	}
	#endregion

	
	
	public void OnDmgSEnable()
	{
	}
	
	public void OnDmgSDisable()
	{
	}
	
	#region Reset
	public void OnResetDisable()
	{
	}
	#endregion
	
	#region Idle
	/// <summary>
	/// Clears the skill meter's active and wait flags when a meter exists. Then, for each listed
	/// bad status, it sends the matching freeze, paralysis or shock event on the player's FSM.
	/// Other status types send nothing, and repeated entries send their event again.
	/// </summary>
	public void OnIdleEnable()
	{
		if (_skillMeter != null)
		{
			_skillMeter._SkillActive = false;
			_skillMeter._SkillWait = false;
		}
		
		foreach (var badStatusType in player._BadStatusTypeList)
		{
			if (badStatusType == BadStatusType.freezing)
			{
				player._fsm.SendEvent(FreezeEventHash);
			}
			else if (badStatusType == BadStatusType.paralysis)
			{
				player._fsm.SendEvent(ParalEventHash);
			}
			else if (badStatusType == BadStatusType.electrification)
			{
				player._fsm.SendEvent(ShockEventHash);
			}
		}
	}
	#endregion
	
	#region Run
	
	#endregion
	
	#region Attack
	/// <summary>
	/// The switch cases do nothing; only the forward of stateNum to OnAtkState subscribers has an
	/// effect.
	/// </summary>
	public void OnAtkEnable(string stateNum = null)
	{
		switch (stateNum)
		{
		case "1_1":
			break;
		case "1_2":
			break;
		case "1_3":
			break;
		case "1_4":
			break;
		}
		if (OnAtkState != null)
		{
			OnAtkState(stateNum);
		}
	}
	void ToFreeze()
	{
		
	}
	public void OnAtkDisable(string stateNum = null)
	{
		switch (stateNum)
		{
		case "1_1":
			break;
		case "1_2":
			break;
		case "1_3":
			break;
		case "1_4":
			break;
		}
	}
	#endregion
	
	#region Counter
	public void OnCounterStart()
	{
		_isCounter = true;
	}
	
	public void OnCounterExit()
	{
		_isCounter = false;
	}
	#endregion
	
	#region HAttack
	/// <summary>
	/// Restarts the timer and notifies SkillManager only when not already charging; isCharge itself
	/// is set through SetIsCharge.
	/// </summary>
	public void OnHChargeStart()
	{
		if (!isCharge)
		{
			_hChargeTimer = 0f;
			SingletonMonoBehaviour<SkillManager>.instance.OnCharge(player);
		}
	}
	
	/// <summary>
	/// Looks up a child transform by name under the effect manager's GameObject; returns null when
	/// the manager or the child is absent.
	/// </summary>
	Transform GetWeaponEffect(string effectName)
	{
		if(player.playerEffectManager != null)
		{
			
			GameObject weapon = player.playerEffectManager.gameObject;
			Transform effect = weapon.transform.FindChild(effectName);
			if(effect != null)
			{
				return effect;
			}
		}
		return null;
	}
	
	/// <summary>
	/// When not charging, the hit group and swing-down effect go back to unit scale. When charging,
	/// the hit group is scaled by the chosen range's factor times attack_area_ratio, and the effect
	/// by attack_area_ratio only. With a factor of 1.5 and a ratio of 1.2 the hit group scales to
	/// 1.8 and the effect to 1.2. If no range was reached, both are set back to unit scale.
	/// </summary>
	public void OnHChargeExit()
	{
		if (!isCharge)
		{
			_hRangeHitGroup.transform.localScale = Vector3.one;
			if(_hSwingdownFx != null)
			{
				_hSwingdownFx.localScale = Vector3.one;
			}
			else{
				Debug.LogError("effect not found");
			}
			_currentHAtkRange = null;
		}
		else
		{
			if (_hRangeHitGroup == null)
			{
				return;
			}
			
			
			_currentHAtkRange = null;
			foreach (var range in _hAtkRangeList)
			{
				if (range._time < _hChargeTimer)
				{
					_currentHAtkRange = range;
				}
			}
			
			if (_currentHAtkRange != null)
			{
				_hRangeHitGroup.transform.localScale = Vector3.one * _currentHAtkRange._collSizeFactor * player._SkillRelatedInfo.attack_area_ratio;
				if(_hSwingdownFx != null)
				{
					_hSwingdownFx.localScale = Vector3.one * player._SkillRelatedInfo.attack_area_ratio;
				}
				else{
					Debug.LogError("effect not found");
				}
			}
			else
			{
				_hRangeHitGroup.transform.localScale = Vector3.one;
				if (_hSwingdownFx != null)
				{
					_hSwingdownFx.localScale = Vector3.one;
				}
			}
		}
	}
	#endregion
	
	#region Ex
	public void OnExEnable()
	{
	}
	
	public void OnExDisable()
	{
	}
	#endregion
	
	#region Attack - Network
	/// <summary>
	/// Starts a new attack sequence and resets the weapon chain count. Only the local call
	/// broadcasts; the remote handler passes isRpc true so it is not echoed.
	/// </summary>
	public void OnAttackSequenceUp(bool isRpc = false)
	{
		player.AttackSequenceCount++;
		player._CurrentWeaponChainCount = 0;
		if (!isRpc)
		{
			player.CallOnAttackSequenceUpSync();
		}
	}
	
	public void OnAttackSequenceReset()
	{
	}
	
	/// <summary>
	/// Counts the chain and decides whether it is a finisher. A weapon with a max attack of 1
	/// finishes only from the second attack sequence on; otherwise the chain finishes once the
	/// count reaches the max, so with a max of 3 the third chain finishes. A finisher sets the
	/// player flag and tells SkillManager, and the next non-finishing chain clears the flag. The
	/// chain is then stamped with both counts, shown to the local player when SHOW_CHAIN is above
	/// zero (default 1), and synced unless isRpc.
	/// </summary>
	public void OnWeaponChain(ChainInfo chain, bool isRpc = false)
	{  
		player._CurrentWeaponChainCount++;
		player._FullAttackSequenceCount++;
		int maxAttack = MEquip.GetEquipWeaponMaxAttack(chain.type);
		if (maxAttack == 1)
		{
			chain.isFinish = player.AttackSequenceCount >= 2;
		}
		else 
		{
			chain.isFinish = maxAttack <= player._CurrentWeaponChainCount;
		}
		
		if (chain.isFinish)
		{
			player._isFinishAttack = true;
			OnStartFinishAttack();
			SingletonMonoBehaviour<SkillManager>.instance.FinishAttackStart(player);
		}
		else if (player._isFinishAttack)
		{
			player._isFinishAttack = false;
			OnEndFinishAttack();
		}
		player._CurrentWeaponChain.Add(chain.type);
		player._CurrentChainInfo.Add(chain);
		chain.sequenceCount = player.AttackSequenceCount;
		chain.curWeaponChainCount = player._CurrentWeaponChainCount;
		if (player.isMe)
		{
			if (PlayerPrefs.GetInt("SHOW_CHAIN", 1) > 0)
			{
				SingletonMonoBehaviour<BattleInput>.instance.ShowChain(chain);
			}
		}
		
		if (!isRpc)
			player.CallOnWeaponChainSync(chain);
	}
	
	public void OnStartFinishAttack()
	{
	}
	
	public void OnEndFinishAttack()
	{
	}
	#endregion
	
	#region Weapon Change
	/// <summary>
	/// Remote handler for the RPC sent by ChangeWeapon; it uses the player's own current equipment
	/// and always flashes.
	/// </summary>
	public void OnChangeWeapon(bool isMain)
	{
		ChangeWeaponInternal(player._CurrentMainWeaponMEquip, player._CurrentSubWeaponMEquip, isMain, true, null);
	}
	
	/// <summary>
	/// 武器を変更する
	/// ※ネットワーク関数
	/// 
	/// </summary>
	/// <param name="isMain">If set to <c>true</c> メイン武器に変更する</param>
	public void ChangeWeapon(bool isMain, bool isFade = false, Action onFinish = null)
	{
		// Only the local player starts a switch. It applies the user's saved equipment locally,
		// then tells other clients unless offline.
		if (PlayerCharacter.LocalPlayer != player)
		{
			return;
		}
		ChangeWeaponInternal(UserDataManager.equipMain.Equip, UserDataManager.equipSub.Equip, isMain, isFade, onFinish);
		
		if (!PhotonNetwork.offlineMode)
		{
			player.photonView.RPC("OnChangeWeapon", PhotonTargets.Others, isMain);
		}
	}
	
	/// <summary>
	/// Same as ChangeWeapon but with no local-player or offline check, and it always flashes.
	/// </summary>
	public void ChangeWeaponAlpha(bool isMain)
	{
		ChangeWeaponInternal(UserDataManager.equipMain.Equip, UserDataManager.equipSub.Equip, isMain, true, null);
		player.photonView.RPC("OnChangeWeapon", PhotonTargets.Others, isMain);
	}
	
	/// <summary>
	/// No flash, so ChangeWeaponInternal refreshes the avatar through UpdateAvatar instead.
	/// </summary>
	public void ChangeWeaponSilently(bool isMain)
	{
		ChangeWeaponInternal(player._CurrentMainWeaponMEquip, player._CurrentSubWeaponMEquip, isMain, false, null);
	}

	/// <summary>
	/// Resets the FSM connections to the children before switching the skill for the chosen slot.
	/// It then moves the battle input to the matching attack button (local player only), updates
	/// battle parameters and atlas state, and records both equipment ids.
	/// </summary>
	public void ChangeWeaponInternal(MEquip equip, MEquip equip_sub, bool isMain, bool doFlash, Action onFinish)
	{
		_isMainEquiped = isMain;

		_stateSwitcher.ResetFsmConnectionToChildren(_StateList);
		
		if (isMain)
		{
			SwitchSkill(equip.GetEquipWeaponType(), player._activeSkillInfoMain.skillId, player._activeSkillInfoMain.slotNo);
		}
		else
		{
			SwitchSkill(equip_sub.GetEquipWeaponType(), player._activeSkillInfoSub.skillId, player._activeSkillInfoSub.slotNo);
		}
		if (player.isMe && SingletonMonoBehaviour<BattleInput>.hasInstance)
		{
			var bi = SingletonMonoBehaviour<BattleInput>.instance;
			var pos = _isMainEquiped ? bi._mainAtkBtn.transform.position : bi._subAtkBtn.transform.position;
			bi.ChangeWeapon(pos);
		}
		player.UpdateBattleParamWithWeaponSwitch(isMain);
		
		player.playerSkeletonAtlasChanger.isStateSubWeapon = !isMain;
		player._AvatarInfo._EquipMain = equip.id.ToString();
		player._AvatarInfo._EquipSub = equip_sub.id.ToString();
		
		// With a flash, the weapon slot turns black, fades to black over 0.1 and then to white
		// over 0.15. onFinish runs at once rather than after the fade.
		if (doFlash)
		{
			player.slotAlphaController.SetColor("weapon", Color.black);
			player.slotAlphaController.SetFade("weapon", Color.black, 0.1f, () =>
			{
				player.slotAlphaController.SetFade("weapon", Color.white, 0.15f, null);
			});
			if (onFinish != null)
				onFinish();
		}
		else
		{
			player.UpdateAvatar(onFinish);
		}
	}
	
	
	
	#endregion
	
	#region Fsm & Skill Switch
	
	/// <summary>
	/// Swaps the FSMs for the weapon types, then reconnects the FSM to the StateList children so
	/// they point at the new machines.
	/// </summary>
	public void SwitchFsm(EquipWeaponType weaponType, EquipWeaponType sub_weaponType = EquipWeaponType.error)
	{
		_stateSwitcher.SwitchFsms(weaponType, sub_weaponType);
		_stateSwitcher.ResetFsmConnectionToChildren(_StateList);
	}
	
	/// <summary>
	/// A skillId of zero or below leaves the active skill unchanged.
	/// </summary>
	public void SwitchSkill(EquipWeaponType weaponType, int skillId, string slot_no)
	{
		if (skillId > 0)
		{
			_skillSwitcher.SwitchActiveSkill(skillId, slot_no, weaponType);
		}
	}
	
	/// <summary>
	/// The FSM switch is immediate, but the skill switch waits until player.ActiveSkillLoaded is
	/// true.
	/// </summary>
	public void SwitchFsmAndSkill(EquipWeaponType weaponType, EquipWeaponType sub_weaponType, int skillId, string slot_no)
	{
		SwitchFsm(weaponType, sub_weaponType);
		
		_stateSwitcher.SettingSkillSwitcher( _skillSwitcher);
		
		player.WaitThenCallbackRoutine(() => player.ActiveSkillLoaded, 
		() =>
		{
		SwitchSkill(weaponType, skillId, slot_no);
		});
	}
	
	public void OnSkillEnable()
	{
		player._skillRoot.SetActive(true);
	}
	
	public void OnSkillDisable()
	{
		player._skillRoot.SetActive(false);
	}
	
	public void RunSkillStartFx()
	{
		player._SkillSwitcher.RunSkillStartFx();
	}
	#endregion
}


/// <summary>
/// Serialized entry tying a top-level state name to its child machine object and any sub-machine
/// objects.
/// </summary>
[System.Serializable]
public class StateList
{
	public string _stateName;
	
	public BehaviourTree _tree;
	
	[HideInInspector]
	public StateMachine _childMachine;
	
	public List<StateMachine> _childMachines;
	
	public GameObject _childObj;
	
	public List<GameObject> _SubChildObj = new List<GameObject>();
	
	/// <summary>
	/// Leaves _childMachine unchanged when _childObj is null; SendChildStateToStay calls this
	/// lazily.
	/// </summary>
	public void SetChildMachine()
	{
		if (_childObj != null)
		{
			_childMachine = _childObj.GetComponent<StateMachine>();
		}
	}	

	/// <summary>
	/// Creates the list if needed and adds each sub-object's StateMachine once; objects without one
	/// contribute a single null.
	/// </summary>
	public void SetSubChildMachines()
	{
		if (_childMachines == null)
		{
			_childMachines = new List<StateMachine>();
		}
		foreach (var ob in _SubChildObj)
		{
	    	var _stateMachine = ob.GetComponent<StateMachine>();
			if (!_childMachines.Contains(_stateMachine))
			{
				_childMachines.Add(_stateMachine);
			}
		}
	}
	/// <summary>
	/// Returns the hash of the child machine's state name, or 0 without a machine.
	/// </summary>
	public int GetCurrentStateCode()
	{
		if (_childMachine != null)
		{
			return _childMachine.stateName.GetHashCode();
		}
		return 0;
	}
	/// <summary>
	/// Same as above but for the child machine's currently enabled state.
	/// </summary>
	public int GetCurrentEnableStateCode()
	{
		if (_childMachine != null)
		{
			return _childMachine.enabledState.stateName.GetHashCode();
		}
		return 0;
	}
}
/// <summary>
/// One charge threshold: charging longer than _time selects this row, and _collSizeFactor scales
/// the hit group.
/// </summary>
[System.Serializable]
public class HAtkRange
{
	public float _time;
	public float _collSizeFactor = 1f;
	public float _dmgFactor = 1f;
}
