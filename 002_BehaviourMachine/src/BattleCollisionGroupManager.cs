/*
 * Runs in edit mode under a battle character and keeps every weapon and body group in step with
 * the collisions found under that character. On each edit update it rescans its child groups and
 * numbers them by order. It also rescans all Weapon and Body components under its parent,
 * including inactive ones. It then compares this scan with the previous one to get added and
 * removed indices, hands both lists to every group, and stores the current scan as the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCollisionGroupManager : ExecInEditNoLateUpdate {
	private BattleCharacter _BattleCharacter;
	public List<WeaponGroup> _WeaponGroupList = new List<WeaponGroup>();
	public List<BodyGroup> _BodyGroupList = new List<BodyGroup>();
	
	public List<Weapon> _WeaponListCur = new List<Weapon>(); 
	public List<Body> _BodyListCur = new List<Body>(); 

	public List<Weapon> _WeaponListLast = new List<Weapon>(); 
	public List<Body> _BodyListLast = new List<Body>(); 
	
	public List<int> _WeaponAddList = new List<int>(); 
	public List<int> _BodyAddList = new List<int>(); 
	
	public List<int> _WeaponRemovedList = new List<int>(); 
	public List<int> _BodyRemovedList = new List<int>(); 
	
	public BattleCharacter character{
		get{
			if(!_BattleCharacter){
				_BattleCharacter = transform.parent.GetComponent<BattleCharacter>();
			}
			return _BattleCharacter;
		}
	}
	
	#region Update
	private void UpdateWeaponList(){
		if(_WeaponGroupList == null){
			_WeaponGroupList = new List<WeaponGroup>();
		}
		_WeaponGroupList.Clear();
		_WeaponGroupList.AddRange(GetComponentsInChildren<WeaponGroup>());
		for(int i=0;i<_WeaponGroupList.Count;i++){
			_WeaponGroupList[i]._GroupId = i;
		}

		if(_WeaponListCur == null){
			_WeaponListCur = new List<Weapon>();
		}
		_WeaponListCur.Clear();
		// The scan runs from the parent, so it covers the whole character, and the true argument
		// includes inactive objects.
		_WeaponListCur.AddRange(transform.parent.GetComponentsInChildren<Weapon>(true));
		if(_WeaponAddList == null){
			_WeaponAddList = new List<int>();
		}
		_WeaponAddList.Clear();
		for(int i=0;i<_WeaponListCur.Count;i++){
			// An index is recorded when its component was not present last time. For example, last
			// [A,B] and now [A,C,B] gives an add list of [1].
			if(!_WeaponListLast.Contains(_WeaponListCur[i])){
				_WeaponAddList.Add(i);
			}
		}
		if(_WeaponRemovedList == null){
			_WeaponRemovedList = new List<int>();
		}
		_WeaponRemovedList.Clear();
		for(int i=0;i<_WeaponListLast.Count;i++){
			// Only entries that now compare equal to null, meaning destroyed objects, count as
			// removed. The indices refer to positions in the previous list.
			if(_WeaponListLast[i] == null){
				_WeaponRemovedList.Add(i);
			}
		}
		
		if(_WeaponGroupList == null){
			_WeaponGroupList = new List<WeaponGroup>();
		}
		for(int i=0;i<_WeaponGroupList.Count;i++){
			_WeaponGroupList[i].OnAddCollision(_WeaponAddList);
			_WeaponGroupList[i].OnRemoveCollision(_WeaponRemovedList);
		}
		if(_WeaponListLast == null){
			_WeaponListLast = new List<Weapon>();
		}
		_WeaponListLast.Clear();
		// The contents are copied, so the next Clear of the current list does not empty the last
		// list.
		_WeaponListLast.AddRange(_WeaponListCur.ToArray());
	}
	
	private void UpdateBodyList(){
		_BodyGroupList.Clear();
		_BodyGroupList.AddRange(GetComponentsInChildren<BodyGroup>());
		for(int i=0;i<_BodyGroupList.Count;i++){
			_BodyGroupList[i]._GroupId = i;
		}

		_BodyListCur.Clear();
		_BodyListCur.AddRange(transform.parent.GetComponentsInChildren<Body>(true));
		_BodyAddList.Clear();
		for(int i=0;i<_BodyListCur.Count;i++){
			if(!_BodyListLast.Contains(_BodyListCur[i])){
				_BodyAddList.Add(i);
			}
		}
		_BodyRemovedList.Clear();
		for(int i=0;i<_BodyListLast.Count;i++){
			if(_BodyListLast[i] == null){
				_BodyRemovedList.Add(i);
			}
		}
		
		for(int i=0;i<_BodyGroupList.Count;i++){
			_BodyGroupList[i].OnAddCollision(_BodyAddList);
			_BodyGroupList[i].OnRemoveCollision(_BodyRemovedList);
		}

		_BodyListLast.Clear();
		_BodyListLast.AddRange(_BodyListCur.ToArray());
	}
	#endregion
	
	protected override void UpdateEdit () {
		UpdateWeaponList();
		UpdateBodyList();
		
		// The manager is pinned to its parent's origin and its name is reset on every edit update.
		transform.localPosition = Vector3.zero;
		name = "battle_collision_group_manager";
	}
}
