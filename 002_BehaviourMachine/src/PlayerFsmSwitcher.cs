/*
 * Swaps which weapon's FSM transforms hang under the main FSM. SwitchFsms first sends the attached
 * main and sub sets back to the pool root of the weapon type they came from. It then attaches the
 * whole set for the next main weapon and only the Attack-prefixed members of the next sub weapon's
 * set, keeping each in a name-keyed dictionary. Last, it rebinds every entry of
 * _PlayerEvents._StateList to the new objects by name. The static instance points at the most
 * recently awakened component.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BehaviourMachine;

public class PlayerFsmSwitcher : LordaVik {
	public PlayerEvents						_PlayerEvents;

	public Transform						_MainFsm;

	/// <summary>
	/// Pool roots: a detached FSM set is parked under the root for its weapon type.
	/// </summary>
	public Transform						_SwordPoolTop;
	public Transform						_LancePoolTop;
	public Transform						_HammerPoolTop;
	public Transform						_KnucklePoolTop;
	public Transform						_WandPoolTop;

	/// <summary>
	/// The children's names are the keys used to match states in _PlayerEvents._StateList, so a
	/// name must appear only once within a list.
	/// </summary>
	public List<Transform>					_SwordSetList;
	public List<Transform>					_LanceSetList;
	public List<Transform>					_HammerSetList;
	public List<Transform>					_KnuckleSetList;
	public List<Transform>					_WandSetList;
	/// <summary>
	/// Records which type the attached sets came from; SwitchFsms reads it before overwriting it,
	/// to pick the pool root for returning them.
	/// </summary>
	public EquipWeaponType					_CurrentWeaponType					= EquipWeaponType.sword;
	public EquipWeaponType					_CurrentSubWeaponType				= EquipWeaponType.sword;

	[HideScript]
	public Dictionary<string, Transform>	_CurrentSetList						= new Dictionary<string, Transform>();
	public Dictionary<string, Transform>	_CurrentSubSetList					= new Dictionary<string, Transform>();

	public static PlayerFsmSwitcher instance										= null;
	private void Awake()
	{
		instance	= this;
        _CurrentSetList.Clear();
    }

	private void OnDestroy()
	{
		// Clears the static reference only if no other instance has replaced it since.
		if(instance == this)
		{
			instance	= null;
		}
	}

	public void SwitchFsms(EquipWeaponType nextWeaponType, EquipWeaponType nextSubWeaponType)
	{
		// This has to run before _CurrentWeaponType is updated below, because that value picks the
		// pool root for the outgoing set. A type outside the five cases leaves the transform under
		// _MainFsm.
		foreach(KeyValuePair<string, Transform> obj in _CurrentSetList)
		{
			switch(_CurrentWeaponType)
			{
				case EquipWeaponType.sword:
					obj.Value.parent	= _SwordPoolTop;
					break;
				case EquipWeaponType.lance:
					obj.Value.parent	= _LancePoolTop;
					break;
				case EquipWeaponType.hammer:
					obj.Value.parent	= _HammerPoolTop;
					break;
				case EquipWeaponType.knuckle:
					obj.Value.parent	= _KnucklePoolTop;
					break;
				case EquipWeaponType.wand:
					obj.Value.parent	= _WandPoolTop;
					break;
			}
		}
		foreach(KeyValuePair<string, Transform> obj in _CurrentSubSetList)
		{
			switch(_CurrentSubWeaponType)
			{
				case EquipWeaponType.sword:
					obj.Value.parent	= _SwordPoolTop;
					break;
				case EquipWeaponType.lance:
					obj.Value.parent	= _LancePoolTop;
					break;
				case EquipWeaponType.hammer:
					obj.Value.parent	= _HammerPoolTop;
					break;
				case EquipWeaponType.knuckle:
					obj.Value.parent	= _KnucklePoolTop;
					break;
				case EquipWeaponType.wand:
					obj.Value.parent	= _WandPoolTop;
					break;
			}
		}
		// Cleared so the Add calls below start empty; Add throws on a repeated name, so a set list
		// with two children of the same name fails here.
		_CurrentSetList.Clear();
		_CurrentSubSetList.Clear();

		// A nextWeaponType outside the five cases leaves _CurrentSetList empty, yet that type is
		// still recorded below.
		switch(nextWeaponType)
		{
			case EquipWeaponType.sword:
				foreach(Transform obj in _SwordSetList)
				{
					obj.parent			= _MainFsm;
					obj.gameObject.SetActive(true);

					_CurrentSetList.Add(obj.name, obj);
				}
				break;
			case EquipWeaponType.lance:
				foreach(Transform obj in _LanceSetList)
				{
					obj.parent			= _MainFsm;
					obj.gameObject.SetActive(true);

					_CurrentSetList.Add(obj.name, obj);
				}
				break;
			case EquipWeaponType.hammer:
				foreach(Transform obj in _HammerSetList)
				{
					obj.parent			= _MainFsm;
					obj.gameObject.SetActive(true);

					_CurrentSetList.Add(obj.name, obj);
				}
				break;
			case EquipWeaponType.knuckle:
				foreach(Transform obj in _KnuckleSetList)
				{
					obj.parent			= _MainFsm;
					obj.gameObject.SetActive(true);

					_CurrentSetList.Add(obj.name, obj);
				}
				break;
			case EquipWeaponType.wand:
				foreach(Transform obj in _WandSetList)
				{
					obj.parent			= _MainFsm;
					obj.gameObject.SetActive(true);

					_CurrentSetList.Add(obj.name, obj);
				}
				break;
		}
		_CurrentWeaponType	= nextWeaponType;


		// With error, the old sub set was still detached above, but no new one is attached and
		// _CurrentSubWeaponType keeps its old value.
		if(nextSubWeaponType != EquipWeaponType.error)
		{
			switch(nextSubWeaponType)
			{
				case EquipWeaponType.sword:
					foreach(Transform obj in _SwordSetList)
					{
						// Only children whose name starts with Attack join the sub set: one named
						// Attack2 qualifies, one named Move does not. When main and sub are the
						// same type, these transforms sit in both dictionaries.
						if(obj.name.StartsWith("Attack"))
						{
							obj.parent			= _MainFsm;
							obj.gameObject.SetActive(true);

							_CurrentSubSetList.Add(obj.name, obj);
						}
					}
					break;
				case EquipWeaponType.lance:
					foreach(Transform obj in _LanceSetList)
					{
						if(obj.name.StartsWith("Attack"))
						{
							obj.parent			= _MainFsm;
							obj.gameObject.SetActive(true);

							_CurrentSubSetList.Add(obj.name, obj);
						}
					}
					break;
				case EquipWeaponType.hammer:
					foreach(Transform obj in _HammerSetList)
					{
						if(obj.name.StartsWith("Attack"))
						{
							obj.parent			= _MainFsm;
							obj.gameObject.SetActive(true);

							_CurrentSubSetList.Add(obj.name, obj);
						}
					}
					break;
				case EquipWeaponType.knuckle:
					foreach(Transform obj in _KnuckleSetList)
					{
						if(obj.name.StartsWith("Attack"))
						{
							obj.parent			= _MainFsm;
							obj.gameObject.SetActive(true);

							_CurrentSubSetList.Add(obj.name, obj);
						}
					}
					break;
				case EquipWeaponType.wand:
					foreach(Transform obj in _WandSetList)
					{
						if(obj.name.StartsWith("Attack"))
						{
							obj.parent			= _MainFsm;
							obj.gameObject.SetActive(true);

							_CurrentSubSetList.Add(obj.name, obj);
						}
					}
					break;
			}
			_CurrentSubWeaponType	= nextSubWeaponType;
		}

		// Each state is matched by the name of its current child object, so a new set must reuse
		// the old names. Example: main sword, sub lance, state child named Attack1 gives _childObj
		// the sword's Attack1, and _SubChildObj holds the sword's Attack1 then the lance's. A name
		// in neither dictionary leaves _childObj as it was and _SubChildObj empty.
		foreach(StateList obj in _PlayerEvents._StateList)
		{
			string obj_name = obj._childObj.name;
			obj._SubChildObj.Clear();

			if(_CurrentSetList.ContainsKey(obj_name))
			{
				obj._childObj		= _CurrentSetList[obj_name].gameObject;
				obj._SubChildObj.Add(_CurrentSetList[obj_name].gameObject);
			}

			if(_CurrentSubSetList.ContainsKey(obj_name))
			{
				obj._SubChildObj.Add(_CurrentSubSetList[obj_name].gameObject);
			}
		}
	}
}
