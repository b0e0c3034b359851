/*
 * Applies freezing. It sends "StartFreezing" to the state machine and removes itself once the
 * remaining time has passed. It pins one set of ice effects to different random bones once, at the
 * start. Bosses get the big effects and other characters get the small ones, and only the set in
 * use is bound to bones.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using Spine.Unity;
using Spine;

public class FreezingStatus : BaseBadStatus
{
	//prefab
	public GameObject[] _smallFxList;
	public GameObject[] _bigFxList;

	//member
	private List<BoneFollower> _bones = new List<BoneFollower>();

	protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
	{
		base.Init (battleChara, badStatusData, timeOffset);

		StartCoroutine(StartFreezing());
		// This must run before SetFxPos, so that the visible set matches the set that gets bound.
		CheckCharacterSize();
		SetFxPos();
	}
	
	private IEnumerator StartFreezing()
	{
		_battleChara.AddBadStatus(this);
		_battleChara._fsm.SendEvent("StartFreezing");
		yield return new WaitForSeconds(_remainingTime);
		
		if (_battleChara != null)
		{
			_battleChara.RemoveBadStatus(this);
		}
		else
		{
			DespawnFx();
		}
	}
	
	private void CheckCharacterSize()
	{
		for (int i = 0; i < _bigFxList.Length; i++)
		{
			_bigFxList[i].SetActive(_battleChara is BossCharacter);
		}
		for (int i = 0; i < _smallFxList.Length; i++)
		{
			_smallFxList[i].SetActive(!(_battleChara is BossCharacter));
		}
	}
	
	private void SetFxPos()
	{
		GameObject[] tmpList;
		if (_battleChara is BossCharacter)
		{
			tmpList = _bigFxList;
		}
		else
		{
			tmpList = _smallFxList;
		}
		
		SkeletonRenderer boneRenderer = _battleChara.skeletonRenderer;

		// Followers are added only once per fx object; the list in use follows the current
		// character type.
		_bones.Clear();
		for (int i = 0; i < tmpList.Length; i++)
		{
			// An existing BoneFollower is reused, so a pooled object reused with the same set gets
			// no duplicate follower.
			BoneFollower follower = tmpList[i].GetComponent<BoneFollower>();
			if (follower == null)
			{
				follower = tmpList[i].AddComponent<BoneFollower>();
			}
			_bones.Add(follower);
		}

		for (int i = 0; i < tmpList.Length; i ++) {
			_bones[i].skeletonRenderer = boneRenderer;
		}
		
		ExposedList<Bone> bones = _battleChara.skeletonAnimation.skeleton.bones;

		
		List<int> selectablenNumList = new List<int>();
		// Each chosen index joins the exclusion list, so every follower gets a different bone. The
		// bones are picked only once and never refreshed.
		for (int i = 0; i < _bones.Count; i++)
		{
			int index = GetRandomIndex(0, bones.Count - 1, selectablenNumList.ToArray());
			_bones[i].boneName = bones.Items[index].data.name;
			_bones[i].followBoneRotation = false;
			_bones[i].followZPosition = false;
			_bones[i].Reset();
			selectablenNumList.Add(index);
		}
	}
	
	private void OnDisable()
	{

	}
}
