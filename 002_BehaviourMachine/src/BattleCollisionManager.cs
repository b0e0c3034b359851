/*
 * HitColls pairs one battle collision with the one it struck. BattleCollisionManager is an
 * auto-instanced singleton that maps colliders to their character and their BattleCollisionParam;
 * BattleCollisionParam.Start fills these maps.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitColls{
	public BattleCollision _Self;
	public BattleCollision _Against;
	
	public HitColls(BattleCollision aSelf, BattleCollision aAgainst){
		_Self = aSelf;
		_Against = aAgainst;
	}
}

public class BattleCollisionManager : SingletonAutoInstance<BattleCollisionManager>{
	public Dictionary<Collider,CharacterComponent> _CharacterComponentDic;
	public Dictionary<Collider,BattleCollisionParam> _BattleCollisionParamDic;
	public List<HitColls> _PlayerWeaponHitList = new List<HitColls>();
	public List<HitColls> _EnemyWeaponHitList = new List<HitColls>();
	
	public bool _Deb;

	/// <summary>
	/// True only for colliders whose BattleCollisionParam has already run Start and registered.
	/// </summary>
	public static bool IsBattleCollision(Collider aColl){
		if(instance._CharacterComponentDic.ContainsKey(aColl)){
			return true;
		}
		return false;
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The maps are created here, so reading them before this Awake runs would find them null.
		_CharacterComponentDic = new Dictionary<Collider, CharacterComponent>();
		_BattleCollisionParamDic = new Dictionary<Collider, BattleCollisionParam>();
	}
}
