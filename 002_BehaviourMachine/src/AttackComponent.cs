/*
 * Tracks one attack while it is active under a WeaponGroup. Enabling the object adds it to the
 * group's active attack list and disabling removes it, so the group's weapons only deal hits while
 * some attack is enabled. Each activation starts with an empty hit list, so each BodyGroup is
 * struck at most once per activation, while the history list keeps every group hit.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AttackComponent : ExecInEdit
{
	[HideInInspector] public int _AttackId;

	WeaponGroup _WeaponGroup;
	protected BattleParam _BattleParam;//character

	public abstract void OnHit(Body aBody);

	/// <summary>
	/// Cleared on every enable and disable; Weapon.Attack checks it to skip body groups this
	/// activation has already hit.
	/// </summary>
	[HideInInspector] public List<BodyGroup> _HitBodyGroupList = new List<BodyGroup>();

	/// <summary>
	/// OnHit appends to it and it is not cleared here, so it grows across activations.
	/// </summary>
	[HideInInspector] public List<BodyGroup> _HitBodyGroupHistoryList = new List<BodyGroup>();

	public float _DamageRatio = 1.0f;

	protected BattleCharacter character
	{
		get
		{
			return _WeaponGroup.character;
		}
	}

	/// <summary>
	/// Reads _BattleParam through the parent WeaponGroup's character, so the parent must already
	/// carry a WeaponGroup with a character here.
	/// </summary>
	void Awake()
	{
		if(_WeaponGroup == null)
		{
			_WeaponGroup = transform.parent.GetComponent<WeaponGroup>();
		}

		_BattleParam = character._BattleParam;
	}

	protected override void StartBoth()
	{
		_WeaponGroup = transform.parent.GetComponent<WeaponGroup>();

		// Attacks start inactive; enabling the object is what begins an attack.
		gameObject.SetActive(false);

	}

	protected override void OnEnableRun ()
	{
		_HitBodyGroupList.Clear();
		if(_WeaponGroup)
		{
			_WeaponGroup._ActiveAttackList.Add(this);
		}
	}

	protected override void OnDisableRun ()
	{
		_HitBodyGroupList.Clear();
		if(_WeaponGroup)
		{
			_WeaponGroup._ActiveAttackList.Remove(this);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		for(int i = 0; i < _WeaponGroup._BattleCollisionList.Count; i++)
		{
			Gizmos.DrawWireCube(_WeaponGroup._BattleCollisionList[i].transform.position, Vector3.one);
			
			Gizmos.DrawWireCube(_WeaponGroup._BattleCollisionList[i].transform.position, Vector3.one * 2);

			Gizmos.DrawWireCube(_WeaponGroup._BattleCollisionList[i].transform.position, Vector3.one * 3);
		}
	}




	//---------------------------------------
	//declare follows to ensure link overall
	//---------------------------------------
	public float Attack()
	{
		return 0;
	}

	public int AtkPlusS()
	{
		return 0;
	}

	public int AtkPlusL()
	{
		return 0;
	}

	/// <summary>
	/// Any character that is not a PlayerCharacter is read as an EnemyCharacter.
	/// </summary>
	public int AttackType()
	{
		if(character is PlayerCharacter)
		{
			return (character as PlayerCharacter).AttackType;
		}
		else
		{
			return (character as EnemyCharacter).AttackType;
		}
	}

	public GameObject GetParent()
	{
		return character.gameObject;
	}

	public float HitStopTime()
	{
		return 0.12f;
	}

	public float SkillChargeRate()
	{
		return 0.0f;
	}

	public GameObject DamageEffect()
	{
		return null;
	}
}
