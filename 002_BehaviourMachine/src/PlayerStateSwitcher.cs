/*
 * Holds one prepared list of player state-machine objects per weapon. SwitchFsms moves the lists
 * for the main and sub weapon under the single _MainFsm transform, activates attack states,
 * collects skill states, and points their message nodes at that FSM. The result sits in
 * _CurrentStateList, keyed by weapon type. SendEvent, GetWeaponState, SettingSkillSwitcher and
 * ResetFsmConnectionToChildren all read that dictionary, so SwitchFsms must run before them.
 * ResetFsmConnectionToChildren then rewires a caller's state list to the child machines of the
 * weapon in hand. ResetStateList returns every object to its stored parent and deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviourMachine;

public class PlayerStateSwitcher : LordaVik {
	/// <summary>
	/// Set in Awake, so whichever switcher woke last is the one other code reaches.
	/// </summary>
	public static PlayerStateSwitcher instance = null;
	public EquipWeaponType _ActiveWeponType{
		// Yields the main weapon type while _isMainEquiped is true, otherwise the sub weapon type.
		get {return _PlayerEvents._isMainEquiped ? _CurrentWeaponType : _CurrentSubWeaponType;}
	}

	public PlayerEvents _PlayerEvents;
	//各武器状態一覧
	public Transform _MainFsm;
	public List<PlayerStateMachine> _SwordSetList;
	public List<PlayerStateMachine> _LanceSetList;
	public List<PlayerStateMachine> _HammerSetList;
	public List<PlayerStateMachine> _KnuckleSetList;
	public List<PlayerStateMachine> _WandSetList;

	//現在の武器
	public EquipWeaponType _CurrentWeaponType = EquipWeaponType.sword;
	public EquipWeaponType _CurrentSubWeaponType = EquipWeaponType.sword;

	//メインフィーチャーと、現在装備の武器メインとサブのセット
	[HideScript]
	public Dictionary<EquipWeaponType,List<PlayerStateMachine>> _CurrentStateList = new Dictionary<EquipWeaponType, List<PlayerStateMachine>>();
	/// <summary>
	/// Skill states from both weapons, gathered by SwitchFsms; ResetFsmConnectionToChildren hides
	/// all of them before it re-enables the ones it links.
	/// </summary>
	protected List<PlayerStateMachine> _SkillStateList = new List<PlayerStateMachine>();

	void Awake () {
		instance = this;
		_CurrentStateList.Clear();
	}

	public void SwitchFsms(EquipWeaponType mainWeaponType,EquipWeaponType subWeaponType){
		//↓前の武器の更新
		foreach(KeyValuePair<EquipWeaponType, List<PlayerStateMachine>> weaponStates in _CurrentStateList){
		    // Tears down the previous set: each object goes back to its stored parent and is
		    // deactivated. Clearing the value lists empties only the lists built by an earlier
		    // call, not the per-weapon set lists.
		    foreach(PlayerStateMachine stateMachine in weaponStates.Value){
				stateMachine.obj.parent = stateMachine.parent;
				stateMachine.obj.gameObject.SetActive(false);
		    }
			weaponStates.Value.Clear();
		}
		_CurrentStateList.Clear();
		_SkillStateList.Clear();
		//↑

		List<PlayerStateMachine> stateList = null;
		// A fresh list, so the inspector set lists keep their contents; their elements are shared,
		// though, and the renames below change them in place.
		List<PlayerStateMachine> setList = new List<PlayerStateMachine>();

		//メイン武器の保存とセット
		switch(mainWeaponType){
		case EquipWeaponType.sword:
			stateList = _SwordSetList;
			break;
		case EquipWeaponType.lance:
			stateList = _LanceSetList;
			break;
		case EquipWeaponType.hammer:
			stateList = _HammerSetList;
			break;
		case EquipWeaponType.knuckle:
			stateList = _KnuckleSetList;
			break;
		case EquipWeaponType.wand:
			stateList = _WandSetList;
			break;
		}
		// stateList stays null when the type matches no case (for example error) or when the
		// inspector list for that weapon is null.
		if(stateList!=null){
			foreach(PlayerStateMachine p in stateList){
				if(p.name.Contains("attack")){
					// The shared element is renamed to exactly "attack", and that name persists on
					// it for later switches and lookups.
					p.name = "attack";
					p.obj.gameObject.SetActive(true);
				}else if(p.name.Contains("skill")){
					_SkillStateList.Add(p);
					p.obj.gameObject.SetActive(false);
				}else{
					p.obj.gameObject.SetActive (false);
				}

				p.obj.parent = _MainFsm;
				setList.Add(p);
			}
			// Add cannot collide here, because the dictionary was cleared at the start of this
			// call.
			_CurrentStateList.Add(mainWeaponType,setList);
			_CurrentWeaponType = mainWeaponType;
		}else{
			Debug.LogError("PlayerbStateSwitcher:SwitchFsms: failed mainWeapon states");
		}

		// A sub weapon of error or of the enum's zero value means none is equipped, and this block
		// is skipped.
		if((subWeaponType !=EquipWeaponType.error)&&(subWeaponType != 0)){
			stateList = null;
			List<PlayerStateMachine> setList2 = new List<PlayerStateMachine>();

			switch(subWeaponType){
			case EquipWeaponType.sword:
				stateList = _SwordSetList;
				break;
			case EquipWeaponType.lance:
				stateList = _LanceSetList;
				break;
			case EquipWeaponType.hammer:
				stateList = _HammerSetList;
				break;
			case EquipWeaponType.knuckle:
				stateList = _KnuckleSetList;
				break;
			case EquipWeaponType.wand:
				stateList = _WandSetList;
				break;
			}

			if(stateList!=null){
				foreach(PlayerStateMachine p in stateList){
					
					//同じ武器に対応する名前は変更する
					if(p.name.Contains("attack")){
						// With main and sub the same weapon, these are the same objects the main
						// loop just named "attack"; they become "any_attack". SendEvent and
						// ResetFsmConnectionToChildren treat that name as matching any attack
						// state name.
						if(mainWeaponType == subWeaponType){
							p.name = "any_attack";
						}else{
							p.name = "sub_attack";
						}
						p.obj.gameObject.SetActive(true);
					//スキルステートは保存する
					}else if(p.name.Contains("skill")){ 
						_SkillStateList.Add(p);
						p.obj.gameObject.SetActive(false);
					}else{ ;}
					p.obj.parent = _MainFsm;
					setList2.Add(p);
				}
				//↓メインと異なる武器がサブ武器ではない場合更新する
				if(!_CurrentStateList.ContainsKey(subWeaponType)){
					// Example: main sword with sub sword. The sword key already exists, so
					// setList2 is dropped and the main entry holds the renamed objects.
					_CurrentStateList.Add(subWeaponType,setList2);
				}
				_CurrentSubWeaponType = subWeaponType;
			}else{
				// Logs which list was missing, to tell an unmatched type apart from an unassigned
				// inspector list.
				Debug.LogError("PlayerStateSwitcher:SwitchFsms: failed subWeapon states "+subWeaponType);
				switch(subWeaponType){
				case EquipWeaponType.sword:
					if(_SwordSetList == null){Debug.LogError("    _SwordSetList is null");}
					break;
				case EquipWeaponType.lance:
					if(_LanceSetList == null){Debug.LogError("    _LanceSetList is null");}
					break;
				case EquipWeaponType.hammer:
					if(_HammerSetList == null){Debug.LogError("    _HammerSetList is null");}
					break;
				case EquipWeaponType.knuckle:
					if(_KnuckleSetList == null){Debug.LogError("    _KnuckleSetList is null");}
					break;
				case EquipWeaponType.wand:
					if(_WandSetList == null){Debug.LogError("    _WandSetList is null");}
					break;
				}
			}
		}

		//↓章断ノードの通信先補完
		foreach(KeyValuePair<EquipWeaponType, List<PlayerStateMachine>> weaponStates in _CurrentStateList){
			// Every node whose runtime type name is exactly BehaviourMachine.SendMessage is
			// retargeted at _MainFsm, so messages from child trees reach the main FSM.
			foreach(PlayerStateMachine stateMachine in weaponStates.Value){
				foreach(BehaviourTree B in stateMachine.obj.GetComponents<BehaviourTree>()){
					foreach (var n in B.GetNodes()){
						switch (n.GetType().ToString()){
						case "BehaviourMachine.SendMessage":
							SendMessage sendNode = n as SendMessage;
							sendNode.gameObject = this._MainFsm.gameObject;
							break;
						}
					}
				}
			}
		}
	}

	//↓指定したステートのイベント送信
	public void SendEvent(EquipWeaponType type,string StateName,int EventId){
		// Only weapons present in _CurrentStateList can receive events; any other type is logged
		// and ignored.
		if(_CurrentStateList.ContainsKey(type)){
			foreach(PlayerStateMachine p in _CurrentStateList[type]){
				// Name matching here and below compares string hash codes, so it relies on exact
				// full names; a shared "any_attack" state also accepts any attack state name.
				if(StateName.GetHashCode() == p.name.GetHashCode() ||
				   StateName.Contains("attack") && p.name.Contains("any_attack")){
					// Only the first matching state gets the event, and the method returns at
					// once.
					p.machine.SendEvent(EventId);
					return;
				}
			}
			Debug.LogError("PlayerStateSwitcher:SendEvent: failed send noneState"+type.ToString()+"->"+EventId.ToString());
		}else{
			Debug.LogError("PlayerStateSwitcher:SendEvent: failed send noneWeaponType"+type.ToString()+"->"+EventId.ToString());
		}
	}

	/// <summary>
	/// Returns the live list from the dictionary rather than a copy, or null when the weapon is not
	/// equipped.
	/// </summary>
	public List<PlayerStateMachine> GetWeaponState(EquipWeaponType type){
		if(_CurrentStateList.ContainsKey(type)){
			return _CurrentStateList[type];
		}
		return null;
	}

	public void SettingSkillSwitcher(PlayerSkillSwitcher switcher){
		foreach(KeyValuePair<EquipWeaponType, List<PlayerStateMachine>> weaponStates in _CurrentStateList){
			foreach(PlayerStateMachine stateMachine in weaponStates.Value){
				// Only a state named exactly "skill" qualifies. The indexer overwrites the
				// switcher's entry for each equipped weapon key.
				if(stateMachine.name.GetHashCode() == "skill".GetHashCode()){
					switcher._SkillFsmTraList[weaponStates.Key] = stateMachine.obj.transform;
				}
			}
		}
	}

	/// <summary>
	/// Searches _PlayerEvents._StateList, not the weapon lists, and returns null when no state is
	/// named "skill".
	/// </summary>
	public Transform GetSkillTransform(){
		foreach(StateList s in _PlayerEvents._StateList){
			if(s._stateName.GetHashCode() == "skill".GetHashCode()){
				return s._childObj.transform;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first SendEventToOther node found on the "skill" state's ActionState components,
	/// and throws when there is none.
	/// </summary>
	public SendEventToOther GetSkillNodeSendEvent(){
		foreach(StateList s in _PlayerEvents._StateList){
			if(s._stateName.GetHashCode() == "skill".GetHashCode()){
				foreach(ActionState B in s._childObj.GetComponents<ActionState>()){
					foreach (var n in B.GetNodes()){
						switch (n.GetType().ToString()){
						case "BehaviourMachine.SendEventToOther":
							return n as SendEventToOther;
						}
					}
				}
			}
		}
		throw new System.Exception("PlayerStateSwitcher.GetSkillSendEvent >> Nothing SkillNode");
	}

	//↓ステートリストの変更時その子供ノードの通信を変える
	public void ResetFsmConnectionToChildren(List<StateList> _StateList){
		//スキルステートの更新
		foreach(PlayerStateMachine p in _SkillStateList){
			// All skill states are hidden first; the second pass below re-enables only those it
			// links.
			p.obj.gameObject.SetActive(false);
		}

		// Example: main lance, sub wand, _isMainEquiped false. skillType is wand and subSkillType
		// is lance.
		EquipWeaponType skillType = 
			_PlayerEvents._isMainEquiped?_CurrentWeaponType:_CurrentSubWeaponType;
		EquipWeaponType subSkillType = 
			_PlayerEvents._isMainEquiped?_CurrentSubWeaponType:_CurrentWeaponType;

		//断ノードの追加と攻撃スキル更新時の切り替え
		foreach(KeyValuePair<EquipWeaponType, List<PlayerStateMachine>> weaponStates in _CurrentStateList){
			// getTarget marks the list of the weapon in hand, whose skill node becomes the
			// switcher's current send node.
			bool getTarget = (weaponStates.Key == skillType);
			foreach(PlayerStateMachine stateMachine in weaponStates.Value){
				bool SkillNodeCheck = stateMachine.name.GetHashCode() == "skill".GetHashCode();
				foreach(ActionState B in stateMachine.obj.GetComponents<ActionState>()){
					foreach (var n in B.GetNodes()){
						switch (n.GetType().ToString()){
						case "BehaviourMachine.SendEventToOther":
							SendEventToOther sendNode = n as SendEventToOther;
							if(getTarget && SkillNodeCheck){
								// Only the "skill" state of the weapon in hand publishes its node
								// to the skill switcher.
								_PlayerEvents._skillSwitcher._CurrentSkillNodeSendEvent = sendNode;
							}
							// Every SendEventToOther in every child state is pointed back at the
							// main FSM.
							sendNode.other.Value = _MainFsm.gameObject;
							break;
						}
					}
				}
			}
		}
		
		// Second pass: each SendEventToOther in the caller's state trees is pointed at the
		// matching child object.
		foreach(StateList p in _StateList){
			foreach (var n in p._tree.GetNodes()){
				switch (n.GetType().ToString()){
				case "BehaviourMachine.SendEventToOther":
					SendEventToOther send1 = n as SendEventToOther;
					// States whose name contains "sub_" link into the other weapon's list; all
					// other states link into the list of the weapon in hand.
					List<PlayerStateMachine> switchingList = null;
					//攻撃の切り替え
					if(p._stateName.Contains("sub_")){
						switchingList = GetWeaponState(subSkillType);
					}else{
						switchingList = GetWeaponState(skillType);
					}

					if(switchingList!=null){
						bool checkAttack = p._stateName.Contains("attack");
						foreach(PlayerStateMachine controModule in switchingList){
							bool checkSame = controModule.name.Contains("any_attack");
							// Matches on the exact name, or an attack state against an
							// "any_attack" module. Example: "sub_attack" with both weapons sword
							// finds "any_attack" in the sword list. The first match wins.
							if(controModule.name.GetHashCode() == p._stateName.GetHashCode() ||
							   checkAttack && checkSame){
								p._childMachine = controModule.machine;
								p._childObj = controModule.obj.gameObject;
								// The linked module is activated, which also brings back a skill
								// state hidden at the top of this method.
								if(!controModule.obj.gameObject.activeSelf){
									controModule.obj.gameObject.SetActive(true);
								}
								break;
							}
						}
					}

					// When nothing matched, p._childObj keeps its earlier value and the node is
					// pointed there; only a null child leaves the target untouched.
					if(p._childObj != null){
						send1.other.Value = p._childObj;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Performs the same teardown that opens SwitchFsms, leaving no weapon states equipped.
	/// </summary>
	public void ResetStateList(){
		//↓前の武器の更新
		foreach(KeyValuePair<EquipWeaponType, List<PlayerStateMachine>> weaponStates in _CurrentStateList){
			foreach(PlayerStateMachine stateMachine in weaponStates.Value){
				stateMachine.obj.parent = stateMachine.parent;
				stateMachine.obj.gameObject.SetActive(false);
			}
			weaponStates.Value.Clear();
		}
		_CurrentStateList.Clear();
		_SkillStateList.Clear();
		//↑
	}
}
