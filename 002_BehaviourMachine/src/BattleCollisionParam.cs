/*
 * Per-collider data holder. It registers its collider with the BattleCollisionManager and records
 * whether the same object carries a Weapon, a Body or both.
 */
using UnityEngine;

public class BattleCollisionParam : MonoBehaviour
{
	public BattleCollision _WeaponBattleCollision;
	public BattleCollision _BodyBattleCollision;
	public CharacterComponent _Character;
	
	private BattleCollisionManager _BattleCollisionManager;

	public bool isWeapon{
		get{ return _WeaponBattleCollision != null; }
	}
	
	public bool isBody{
		get{ return _BodyBattleCollision != null; }
	}
	
	void Awake(){
		_BattleCollisionManager = SingletonAutoInstance<BattleCollisionManager>.instance;
	}

	void Start(){
		// A collider that is already present is not added again, so a repeat Start or a duplicate
		// does not throw.
		if(_BattleCollisionManager._CharacterComponentDic.ContainsKey(GetComponent<Collider>()) == false){
			_BattleCollisionManager._CharacterComponentDic.Add(GetComponent<Collider>(), _Character);
		}
		if(_BattleCollisionManager._BattleCollisionParamDic.ContainsKey(GetComponent<Collider>()) == false){
			_BattleCollisionManager._BattleCollisionParamDic.Add(GetComponent<Collider>(), this);
		}
		// These lookups are done in Start, so isWeapon and isBody read false before Start has run.
		_WeaponBattleCollision = GetComponent<Weapon>();
		_BodyBattleCollision = GetComponent<Body>();
	}
}
