/*
 * Edit-time base for a named set of weapon or body collisions under a BattleCollisionGroupManager.
 * _ToggleList holds one flag per entry of the manager's current collision list, index for index.
 * The manager keeps it aligned through OnAddCollision and OnRemoveCollision each edit update. The
 * group also renames itself and re-links every listed collision back to itself.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BattleCollisionGroup : ExecInEditNoLateUpdate {
	public string _Name;
	protected string _BaseName;
	public int _GroupId;
	[SerializeField]
	private bool _Init = false;
	public bool _Active = true;
	
	
	private BattleCollisionGroupManager _Manager;

	public List<BattleCollision> _BattleCollisionList = new List<BattleCollision>();
	/// <summary>
	/// _ToggleList[i] refers to the collision at index i of GetManagerBattleCollisionList(), not of
	/// _BattleCollisionList.
	/// </summary>
	public List<bool> _ToggleList = new List<bool>();
	
	public BattleCollisionGroupManager manager{
		get{
			if(!_Manager){
				_Manager = transform.parent.GetComponent<BattleCollisionGroupManager>();
			}
			return _Manager;
		}
	}
	
	public BattleCharacter character{
		get{ return manager.character; }
	}

	public abstract List<BattleCollision> GetManagerBattleCollisionList();
	
	protected override void AwakeEdit()
	{
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// _Init is serialized, so the toggles are filled only once per saved object rather than on
	/// every reload.
	/// </summary>
	protected override void StartEdit ()
	{
		if(!_Init){
			for(int i=0;i<GetManagerBattleCollisionList().Count;i++){
				_ToggleList.Add(false);
			}
			_Init = true;
		}
	}
	
	protected override void UpdateEdit () {
		if(!string.IsNullOrEmpty(_Name)){
			// For example, _BaseName "body_group", _GroupId 2 and _Name "head" give
			// "body_group_2_head".
			name = _BaseName + "_" + _GroupId + "_" + _Name;
		}
		else{
			name = _BaseName + "_" + _GroupId;
		}
		for(int i=0;i<_BattleCollisionList.Count;i++){
			_BattleCollisionList[i]._BattleCollisionGroup = this;
		}
	}
	
	public void SelectAll(){
		for(int i=0;i<_ToggleList.Count;i++){
			_ToggleList[i] = true;
		}
	}
	
	public void UnselectAll(){
		for(int i=0;i<_ToggleList.Count;i++){
			_ToggleList[i] = false;
		}
	}

	/// <summary>
	/// The indices are positions in the new current list, added in ascending order, so each insert
	/// lands at its final place. For example, toggles [a,b] with a new item at index 1 become
	/// [a,false,b].
	/// </summary>
	public void OnAddCollision(List<int> aAddList){
		for(int i=0;i<aAddList.Count;i++){
			_ToggleList.Insert(aAddList[i],false);
		}
	}
	public void OnRemoveCollision(List<int> aRemovedList){
		for(int i=aRemovedList.Count-1;i>=0;i--){
			// Indices arrive in ascending order, so removal runs from the last one back and each
			// RemoveAt leaves the earlier indices still valid.
			_ToggleList.RemoveAt(aRemovedList[i]);
		}
		// Entries whose objects were destroyed now compare equal to null and are dropped from the
		// membership list.
		List<BattleCollision> nullColl = new List<BattleCollision>();
		for(int i=0;i<_BattleCollisionList.Count;i++){
			if(!_BattleCollisionList[i]){
				nullColl.Add(_BattleCollisionList[i]);
			}
		}
		for(int i=0;i<nullColl.Count;i++){
			_BattleCollisionList.Remove(nullColl[i]);
		}
	}
	
	protected override void OnDestroyEdit () {
		for(int i=0;i<_BattleCollisionList.Count;i++){
			_BattleCollisionList[i]._BattleCollisionGroup = null;
		}
	}
}
