/*
 * On enable, hides _parent if the current quest id is in _QuestTargetList. Other quests leave it
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
public class obstaclesetactive : DefaultManagedExecInEdit {
	public GameObject _parent;

	public List<int> _QuestTargetList = new List<int>();

	protected override void OnEnableRun () {
		for(int i = 0; i < _QuestTargetList.Count; i++) {
		}
		//障害物を壊していないクエストは障害物を消さない（消さない→非アクティブにしない）。
		if (_QuestTargetList.Contains (UserDataManager._QuestId)) {
			_parent.SetActive (false);
			
		}
	}
}
