/*
 * Base for trigger-only hit volumes. Awake makes the rigidbody kinematic and gravity-free and the
 * collider a trigger, makes sure a BattleCollisionParam sits on the same object, and gives it the
 * nearest CharacterComponent above this object. Each instance points to at most one
 * BattleCollisionGroup and exposes that group's _Active flag.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody),typeof(BoxCollider))]
public abstract class BattleCollision : MonoBehaviour
{
	public BattleCollisionGroup _BattleCollisionGroup;
	[HideInInspector]
	public bool _Weapon;
	
	protected BattleCollisionManager _BattleCollisionManager;
	[HideInInspector]
	public BattleCollisionParam _BattleCollisionParam;
	[HideInInspector]
	private CharacterComponent _CharacterComponent;
	public float _DamageRatio = 1.0f;
	
	public CharacterComponent character{
		get{ return _CharacterComponent; }
	}
	
	public bool isGroupActive{
		get{ return _BattleCollisionGroup._Active; }
	}

	/// <summary>
	/// A non-null group replaces the old one. This first removes this collision from the old
	/// group's list and clears its toggle at this collision's position in the manager's current
	/// list. Passing null only drops the reference and leaves the old group's entries untouched.
	/// </summary>
	public void UpdateBattleCollisionGroup(BattleCollisionGroup aGroup){
		if(aGroup){
			if(_BattleCollisionGroup){
				_BattleCollisionGroup._BattleCollisionList.Remove(this);
				int index = 0;
				List<BattleCollision> coll_list = _BattleCollisionGroup.GetManagerBattleCollisionList();
				for(int i=0;i<coll_list.Count;i++){
					if( coll_list[i] == this ){
						index = i;
						break;
					}
				}
				_BattleCollisionGroup._ToggleList[index] = false;
				_BattleCollisionGroup = aGroup;
			}
			else{
				_BattleCollisionGroup = aGroup;
			}
		}
		else{
			_BattleCollisionGroup = null;
		}
	}

	/// <summary>
	/// The search starts at the parent, so a CharacterComponent on aGo itself is skipped. It climbs
	/// until one is found and returns null once it passes the root without a match.
	/// </summary>
	public static CharacterComponent GetCharacterComponent(GameObject aGo){
		CharacterComponent component = null;
		Transform t = aGo.transform.parent;
		while(true){
			component = t.GetComponent<CharacterComponent>();
			if( component != null ){
				break;
			}
			t = t.parent;
			if( t == null ){
				break;
			}
		}
		return component;
	}
	
	protected virtual void Awake()
	{
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Collider>().isTrigger = true;
		_BattleCollisionParam = GetComponent<BattleCollisionParam>();
		if( _BattleCollisionParam == null ){
			_BattleCollisionParam = gameObject.AddComponent<BattleCollisionParam>();
		}
		_CharacterComponent = GetCharacterComponent(gameObject);
		_BattleCollisionParam._Character = _CharacterComponent;
		_BattleCollisionManager = SingletonAutoInstance<BattleCollisionManager>.instance;
	}
}
