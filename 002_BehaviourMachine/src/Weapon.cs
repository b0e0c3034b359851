/*
 * Turns physics trigger contacts into hits. A contact counts only when this weapon's group is
 * active and has an active attack, and the other collider is an active body. Each active attack in
 * the group then hits that body's group once per activation.
 */
using UnityEngine;

public abstract class Weapon : BattleCollision
{
	WeaponGroup _WeaponGroup;

	public float _SkillChargeRate = 1.0f;

	protected virtual void AddToHitCollList(BattleCollision aBattleCollision)
	{
	}

	public WeaponGroup group
	{
		get
		{
			if(!_WeaponGroup)
			{
				// Cached on first access by casting the base collision group, which must therefore
				// be a WeaponGroup.
				_WeaponGroup = (WeaponGroup)_BattleCollisionGroup;
			}
			
			return _WeaponGroup;
		}
	}

	bool isGroupAttacking
	{
		get
		{
			if(group._ActiveAttackList.Count == 0)
			{
				return false;
			}
			
			return true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		_Weapon = true;
	}

	void OnTriggerEnter(Collider aColl)
	{
		OnTrigger(aColl);
	}

	void OnTriggerStay(Collider aColl)
	{
		// Stay fires on every physics step while colliders touch, which is why Attack skips groups
		// that were already hit.
		OnTrigger(aColl);
	}

	
	void OnTrigger(Collider aColl)
	{
		if(_BattleCollisionManager._Deb)
		{
			DebFunc.Log(gameObject.GetFullPath(), aColl.gameObject.GetFullPath());
		}

		// This check runs before the dictionary lookup below, which needs aColl as a key.
		if(!BattleCollisionManager.IsBattleCollision(aColl))
		{
			if(_BattleCollisionManager._Deb)
			{
				DebFunc.Log("not battale collision");
			}
			return;
		}
		
		BattleCollisionParam colParam = SingletonAutoInstance<BattleCollisionManager>.instance._BattleCollisionParamDic[aColl];

		BattleCollision battleCollision = null;

		if(!isGroupActive)
		{
			return;
		}
		
		if(!isGroupAttacking)
		{
			return;
		}

		// Only body targets count; weapon-to-weapon contacts stop here.
		bool isHit = false;
		
		//AttackCollisionがどっちもありえるのでこの表記に
		if(colParam.isBody)
		{
			isHit = true;
			battleCollision = colParam._BodyBattleCollision;
		}
		else
		{
			if(_BattleCollisionManager._Deb)
			{
				DebFunc.Log("weapon body check fail weapon weapon");
			}
		}
		
		
		if(!isHit)
		{
			return;
		}

		if(!battleCollision.isGroupActive)
		{
			if(_BattleCollisionManager._Deb)
			{
				DebFunc.Log("against not active");
			}
			return;
		}
		
		Attack((Body)battleCollision);
	}

	public void Attack(Body aBody)
	{
		for(int i = 0;i < group._ActiveAttackList.Count; i++)
		{
			AttackComponent activeAttack = group._ActiveAttackList[i];

			BodyGroup check = aBody.group;

			// With two active attacks and a body group touched over three frames, each attack
			// calls OnHit for that group only once.
			if(!activeAttack._HitBodyGroupList.Contains(check))
			{
				activeAttack.OnHit(aBody);

				activeAttack._HitBodyGroupList.Add(check);
			}
		}
	}
}
