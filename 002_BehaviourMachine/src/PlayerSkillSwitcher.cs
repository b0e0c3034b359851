/*
 * Loads, stores and swaps a player character's skill effect objects. PrepareActiveSkill and
 * PreparePassiveSkill load prefabs asynchronously and keep the instances under this transform,
 * keyed by slot number plus skill id. IsPrefabLoaded compares the request and completion counters.
 * SwitchActiveSkill moves one stored active skill under the state switcher's skill transform,
 * points the skill node's send event at it, and parks the previous one back here. The Drop methods
 * cancel and destroy stored effects and purge the player's _SkillFxDic, while OnDisable destroys
 * everything and resets the counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class PlayerSkillSwitcher : LordaVik {
	/// <summary>
	/// Holds one skill FSM transform per weapon type, reachable by EquipWeaponType through the
	/// indexer.
	/// </summary>
	[System.Serializable]
	public class SkillFsmTraList
	{
		public Transform						_SwordSkil;
		public Transform						_LanceSkil;
		public Transform						_HammerSkil;
		public Transform						_KnuckleSkil;
		public Transform						_WandSkil;

		public Transform this[EquipWeaponType weaponType] 
		{
            get
			{
                switch(weaponType)
				{
					case EquipWeaponType.sword:
						return _SwordSkil;
					case EquipWeaponType.lance:
						return _LanceSkil;
					case EquipWeaponType.hammer:
						return _HammerSkil;
					case EquipWeaponType.knuckle:
						return _KnuckleSkil;
					case EquipWeaponType.wand:
						return _WandSkil;
					// Reading any other weapon type throws, while writing one in the setter is
					// silently ignored.
					default:
						throw new UnityException("unmanaged EquipWeaponType.");
				}
			}
            set 
			{
				switch(weaponType)
				{
					case EquipWeaponType.sword:
						_SwordSkil	= value;
						break;
					case EquipWeaponType.lance:
						_LanceSkil	= value;
						break;
					case EquipWeaponType.hammer:
						_HammerSkil	= value;
						break;
					case EquipWeaponType.knuckle:
						_KnuckleSkil	= value;
						break;
					case EquipWeaponType.wand:
						_WandSkil	= value;
						break;
					default:
						break;
				}
			}
        }
	}

	/// <summary>
	/// Raised from SwitchActiveSkill just before the current active skill is released.
	/// </summary>
	public event Action					_OnWeaponChangeAction;

	[SerializeField]
	PlayerCharacter							_Player;
	[SerializeField]
	PlayerEvents							_PlayerEvents;
	[SerializeField]
	Transform								_MainFsm;
	[SerializeField]
	List<Transform>							_StoredSkillFxList;
	[HideInInspector]
	public Dictionary<string, Transform>	_StoredActiveSkillFxDic;		// slot_no + skill_id <> skill
	[HideInInspector]
	public Dictionary<string, List<Transform>> _StoredPassiveSkillFxDic;	// slot_no + skill_id <> skill

	[SerializeField]
	[ReadOnly]
	private int								_loadingCnt						= 0;
	[ReadOnly]
	[SerializeField]
	private int								_loadedCnt						= 0;

	const string							prefResFolderName				= "prefab_skill";

	public SkillFsmTraList					_SkillFsmTraList;

	[SerializeField]
	Transform								_CurrentActiveSkillFxTra;		// skill fxs transform

	public BaseSkillFx						_CurrentActiveSkillFx			= null;	// activated skill
	[HideInInspector]
	public BehaviourMachine.SendEventToOther	_CurrentSkillNodeSendEvent;

	private GameObject						_SkillStartFxObj;

	private void Awake()
	{
		_StoredActiveSkillFxDic								= new Dictionary<string, Transform>();
		_StoredPassiveSkillFxDic							= new Dictionary<string, List<Transform>>();
	}

	private void OnEnable()
	{
		// The start effect is loaded only in battle scenes; elsewhere _SkillStartFxObj stays null.
		if(SceneManager._isBattleScene)
		{
			ResourceManager.instance.getResourceAsync<GameObject>(prefResFolderName, "Skill/Effect/skill_start", delegate(GameObject pref)
			{
				// A repeated enable replaces any earlier instance instead of keeping two.
				if(_SkillStartFxObj != null)
				{
					GameObject.DestroyImmediate(_SkillStartFxObj);
				}

				_SkillStartFxObj	= Instantiate(pref) as GameObject;
				_SkillStartFxObj.ResetTransform(this.gameObject);
				_SkillStartFxObj.SetActive(false);
			});
		}
	}

	public void SwitchActiveSkill(int skill_id, string slot_no, EquipWeaponType weaponType)
	{
		// Example: slot_no "2" and skill_id 15 give "215", the same form the Prepare methods store
		// under.
		string arrKey		= slot_no + skill_id;

		// Releases the previous active skill first: listeners are notified, the effect is told of
		// the change, and its transform goes back under this object.
		if(_CurrentActiveSkillFxTra != null)
		{
			if(_OnWeaponChangeAction != null)
			{
				_OnWeaponChangeAction();
			}

			_CurrentActiveSkillFx.WeaponChange();
			_CurrentActiveSkillFxTra.parent		= this.transform;
			_CurrentActiveSkillFxTra			= null;
			_CurrentActiveSkillFx				= null;
		}

		// An unknown key leaves no active skill, because both current references were reset above.
		if(_StoredActiveSkillFxDic.ContainsKey(arrKey))
		{
			Transform tra_skill					= _StoredActiveSkillFxDic[arrKey];
			tra_skill.parent					= _PlayerEvents._stateSwitcher.GetSkillTransform();
			_CurrentActiveSkillFxTra			= tra_skill;
			_CurrentActiveSkillFx				= tra_skill.GetComponent<BaseSkillFx>();

			BehaviourMachine.SendEventToOther sendEvent	= _PlayerEvents._stateSwitcher.GetSkillNodeSendEvent();
			// Retargets the skill node's event so it is sent to this skill's object.
			sendEvent.other.Value				= tra_skill.gameObject;
		}
	}

	public void PrepareActiveSkill(int skill_id, string slot_no, int lv, string pref_name)
	{
		_loadingCnt++;

		string arrKey	= slot_no + skill_id;
		ResourceManager.instance.getResourceAsync<GameObject>(prefResFolderName, pref_name, delegate(GameObject pref)
		{
			// Throwing here stops before _loadedCnt is raised, so IsPrefabLoaded stays false for
			// this batch.
			if(pref == null)
			{
				throw new UnityException("couldnot load skill prefab : " + pref_name);
			}

			GameObject obj		= Instantiate(pref) as GameObject;
			obj.transform.ResetTransform(this.transform);
			_StoredSkillFxList.Add(obj.transform);
			// Add throws if the same slot and skill id are prepared twice with no drop in between.
			_StoredActiveSkillFxDic.Add(arrKey, obj.transform);

			// An id of 0 or below leaves the effect uninitialised, but the load still counts as
			// finished.
			if(skill_id > 0)
			{
				BaseSkillFx explosion	= obj.GetComponent<BaseSkillFx>();
				explosion.Init(_Player, skill_id, slot_no, lv);
			}
			else
			{
				Debug.LogError("skill id is 0 in preparing skill. : " + pref_name);
			}

			_loadedCnt++;
		});
	}

	public void PreparePassiveSkill(int skill_id, string slot_no, int lv, string pref_name)
	{
		_loadingCnt++;

		string arrKey		= slot_no + skill_id;
		ResourceManager.instance.getResourceAsync<GameObject>(prefResFolderName, pref_name, delegate(GameObject pref)
		{
			if(pref == null)
			{
				throw new UnityException("couldnot load skill prefab : " + pref_name);
			}

			GameObject obj		= Instantiate(pref) as GameObject;
			obj.ResetTransform(this.gameObject);
			_StoredSkillFxList.Add(obj.transform);
			if(!_StoredPassiveSkillFxDic.ContainsKey(arrKey)) 
			{ 
				_StoredPassiveSkillFxDic.Add(arrKey, new List<Transform>()); 
			}
			_StoredPassiveSkillFxDic[arrKey].Add(obj.transform);

			if(skill_id > 0)
			{
				BaseSkillFx explosion	= obj.GetComponent<BaseSkillFx>();
				explosion.Init(_Player, skill_id, slot_no, lv);
			}

			_loadedCnt++;
		});
	}

	public bool IsPrefabLoaded()
	{
		// Returns false when nothing was requested. Example: 3 requested and 2 done gives false, 3
		// and 3 gives true.
		return _loadingCnt > 0 && _loadingCnt == _loadedCnt;
	}


	public void DropAllActiveSkill()
	{
		if(_StoredActiveSkillFxDic == null || _StoredActiveSkillFxDic.Count == 0) 
		{ 
			return; 
		}

		foreach(KeyValuePair<string, Transform> pair in _StoredActiveSkillFxDic)
		{
			string key				= pair.Key;
			Transform obj			= pair.Value;
			BaseSkillFx skillEffect	= obj.GetComponent<BaseSkillFx>();
			// Each effect is cancelled on the player before its object is destroyed.
			skillEffect.CancelEffect(_Player);

			_StoredSkillFxList.Remove(obj);
			Destroy(obj.gameObject);
		}

		// Removes entries that are null or active; the passive drop removes null or inactive ones,
		// so calling both clears every entry.
		List<string> storedSkillKeys = _Player._SkillFxDic.Where(p => p.Value == null || p.Value._SkillData.isActive).Select(p => p.Key).ToList();
		foreach(string key in storedSkillKeys)
		{
			_Player._SkillFxDic.Remove(key);
		}
		_StoredActiveSkillFxDic.Clear();
	}

	private void DropAllPassiveSkill()
	{
		if(_StoredPassiveSkillFxDic == null || _StoredPassiveSkillFxDic.Count == 0) { return; }
		foreach(KeyValuePair<string, List<Transform>> pair in _StoredPassiveSkillFxDic)
		{
			foreach(Transform obj in pair.Value)
			{
				BaseSkillFx skillEffect	= obj.GetComponent<BaseSkillFx>();
				skillEffect.CancelEffect(_Player);

				_StoredSkillFxList.Remove(obj);
				Destroy(obj.gameObject);
			}
		}
		List<string> storedSkillKeys = _Player._SkillFxDic.Where(p => p.Value == null || !p.Value._SkillData.isActive).Select(p => p.Key).ToList();
		foreach(string key in storedSkillKeys)
		{
			_Player._SkillFxDic.Remove(key);
		}
		_StoredPassiveSkillFxDic.Clear();
	}

	public void DropAllSkills()
	{
		DropAllActiveSkill();
		DropAllPassiveSkill();
		// Duration effects are cleared only when _Player.isMe is true.
		if(_Player.isMe)
		{
			BaseSkillDetail.RemoveAllDurationFx();
		}
	}

	public void RunSkillStartFx()
	{
		// Works only after the start effect load begun in OnEnable has completed.
		_SkillStartFxObj.SetActive(true);
	}

	void OnDisable()
	{
		// The counters are reset so IsPrefabLoaded returns false until new loads are requested and
		// finished.
		_loadingCnt						= 0;
		_loadedCnt						= 0;

		_Player._isSkillAttack			= false;

		if(_StoredSkillFxList.Count > 0)
		{
			foreach(Transform obj in _StoredSkillFxList)
			{
				// Skips transforms that have already been destroyed.
				if(obj != null && obj.gameObject != null)
				{
					Destroy(obj.gameObject);
				}
			}
			_StoredSkillFxList.Clear();
		}

		// The dictionaries are only cleared here, because their objects were also in
		// _StoredSkillFxList and were destroyed above.
		_StoredActiveSkillFxDic.Clear();
		_StoredPassiveSkillFxDic.Clear();

		if(_SkillStartFxObj != null)
		{
			Destroy(_SkillStartFxObj);
		}
	}
}
