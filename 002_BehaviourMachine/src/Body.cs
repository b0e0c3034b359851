/*
 * Body-type battle collision that sets _Weapon to false and exposes its group cast to BodyGroup.
 */
using UnityEngine;

public class Body : BattleCollision
{
	private BodyGroup _BodyGroup;
	
	public BodyGroup group{
		get{
			if(!_BodyGroup){
				_BodyGroup = (BodyGroup)_BattleCollisionGroup;
			}
			return _BodyGroup;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_Weapon = false;
	}
}
