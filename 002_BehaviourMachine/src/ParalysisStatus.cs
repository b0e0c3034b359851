/*
 * Applies paralysis. It registers the status, sends the same "StartElectrification" event as
 * ElectrificationStatus and removes itself once the remaining time has passed. Meanwhile, four
 * effects jump to four different random bones every second.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class ParalysisStatus : BaseBadStatus
{
	// date.
	public GameObject _palsyFx1;
	public GameObject _palsyFx2;
	public GameObject _palsyFx3;
	public GameObject _palsyFx4;

	// member.
	BoneFollower _bone1;
	BoneFollower _bone2;
	BoneFollower _bone3;
	BoneFollower _bone4;

		
	protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
	{
		base.Init (battleChara, badStatusData, timeOffset);

		StartCoroutine(StartParalysis());
		StartCoroutine (SwitchFxPosRoutine());
	}
	
	private IEnumerator StartParalysis()
	{
		_battleChara.AddBadStatus(this);
		_battleChara._fsm.SendEvent("StartElectrification");
		
		// The wait length is _remainingTime as it stood when Init ran.
		yield return new WaitForSeconds(_remainingTime);
		
		// If the character was cleared, the object returns to its pool through DespawnFx instead.
		if (_battleChara != null)
		{
			_battleChara.RemoveBadStatus(this);
		}
		else
		{
			DespawnFx();
		}
	}

	private IEnumerator SwitchFxPosRoutine()
	{
		// Followers are added once per effect object, and a reused pooled instance reuses them.
		if (_bone1 == null)
		{
			_bone1 = _palsyFx1.AddComponent<BoneFollower>();
		}
		if (_bone2 == null)
		{
			_bone2 = _palsyFx2.AddComponent<BoneFollower>();
		}
		if (_bone3 == null)
		{
			_bone3 = _palsyFx3.AddComponent<BoneFollower>();
		}
		if (_bone4 == null)
		{
			_bone4 = _palsyFx4.AddComponent<BoneFollower>();
		}
		
		
		SkeletonRenderer sRender = _battleChara.skeletonRenderer;
		_bone1.skeletonRenderer = sRender;
		_bone1.followBoneRotation = false;
		_bone1.followZPosition = false;
		_bone2.skeletonRenderer = sRender;
		_bone2.followBoneRotation = false;
		_bone2.followZPosition = false;
		_bone3.skeletonRenderer = sRender;
		_bone3.followBoneRotation = false;
		_bone3.followZPosition = false;
		_bone4.skeletonRenderer = sRender;
		_bone4.followBoneRotation = false;
		_bone4.followZPosition = false;
		
		// The bones come from the character bound when the routine starts.
		ExposedList<Bone> spineBones = _battleChara.skeletonAnimation.skeleton.bones;
		
		while (true)
		{
			int index1 = GetRandomIndex(0, spineBones.Count - 1);
			_bone1.boneName = spineBones.Items[index1].data.name;
			_bone1.Reset();
			
			int index2 = GetRandomIndex(0, spineBones.Count - 1, index1);
			_bone2.boneName = spineBones.Items[index2].data.name;
			_bone2.Reset();
			
			int index3 = GetRandomIndex(0, spineBones.Count - 1, index1, index2);
			_bone3.boneName = spineBones.Items[index3].data.name;
			_bone3.Reset();
			
			// This index excludes the three earlier ones, so all four effects use different bones.
			int index4 = GetRandomIndex(0, spineBones.Count - 1, index1, index2, index3);
			_bone4.boneName = spineBones.Items[index4].data.name;
			_bone4.Reset();
			
			yield return new WaitForSeconds(1);//1秒ごとにbone差し替え
		}
	}
	
	private void OnDisable()
	{

	}
}
