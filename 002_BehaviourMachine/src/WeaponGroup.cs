/*
 * Weapon collision group named with the "weapon_group" prefix. On each edit update it also
 * renumbers every AttackComponent below it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponGroup : BattleCollisionGroup {
	private List<AttackComponent> _AttackList = new List<AttackComponent>();
	
	public List<AttackComponent> _ActiveAttackList = new List<AttackComponent>();

	protected override void StartEdit ()
	{
		base.StartEdit ();
	}

	protected override void UpdateEdit ()
	{
		_BaseName = "weapon_group";
		base.UpdateEdit ();
		// The attack list is rebuilt from scratch, inactive children included. Each attack gets
		// its index as _AttackId and a name like "attack_0", so reordering children changes their
		// ids.
		_AttackList.Clear();
		_AttackList.AddRange(GetComponentsInChildren<AttackComponent>(true));
		for(int i=0;i<_AttackList.Count;i++){
			_AttackList[i]._AttackId = i;
			_AttackList[i].name = "attack_" + i;
		}
	}
	
	/// <summary>
	/// Returns a new list copied from the manager's current Weapon list.
	/// </summary>
	public override List<BattleCollision> GetManagerBattleCollisionList ()
	{
		List<BattleCollision> arr = new List<BattleCollision>();
		for(int i=0;i<manager._WeaponListCur.Count;i++){
			arr.Add(manager._WeaponListCur[i]);
		}
		return arr;
	}	
}
