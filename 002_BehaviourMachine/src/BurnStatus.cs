/*
 * Applies burn: every effect_interval milliseconds the character takes badStatusData.effect
 * damage, until the base countdown ends or hp reaches zero, and then the status removes itself.
 * Three fire effects jump to different random skeleton bones once a second, but only if the object
 * was active when the status started.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class BurnStatus : BaseBadStatus
{
	// date
	public GameObject _fireFx1;
	public GameObject _fireFx2;
	public GameObject _fireFx3;

	// member
	BoneFollower _bone1;
	BoneFollower _bone2;
	BoneFollower _bone3;

	protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
	{
		base.Init (battleChara, badStatusData, timeOffset);

		StartCoroutine(StartBurn());
		// Unity cannot start a coroutine on an inactive game object, so the bone routine starts
		// only when the object is active.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine (SwitchFxPosRoutine());
		}
	}
	
	//everyAbnomalCommonMethod
	//毒とか燃焼とか生存状態じゃなくても効力を発するやつ。
	private IEnumerator StartBurn()
	{
		_battleChara.AddBadStatus(this);
		
		// For example, an effect_interval of 500 gives 0.5 seconds between ticks.
		float interval_sec = badStatusData.effect_interval / 1000f;//毒間隔時間[sec] 

		while (true) 
		{
			//キャラの消滅をチェック
			if (_battleChara == null) 
			{//destroy gameobject.
				// _battleChara becomes null when DespawnFx has already run.
				DespawnFx ();
				yield break;
			}
			
			int damage = badStatusData.effect;
			Vector3 pos = _battleChara.transform.position;
			
			// The first tick hits immediately, before any wait, and only the client chosen by
			// IsAbleToGiveDamage applies it.
			if (IsAbleToGiveDamage(_battleChara))
			{
				_battleChara.CallOnDamage(damage, pos, BattleDamageType.bad_status, BattleHitType.none);
				// Destory済みだったら処理を止める. 一応再チェック.
				if (!_battleChara) {
					yield break;
				}
				_battleChara.SetLastDamageAndTarget(damage, null);
			}

			//キャラが死んだら終了。
			if (_battleChara._BattleParam.hp <= 0)
			{
				break;
			}
			
			//状態異常経過時間。
			if (_remainingTime <= 0)
			{
				break;
			}
			
			yield return new WaitForSeconds(interval_sec);//インターバルごとにループ
		}
		
		//毒を解除
		_battleChara.RemoveBadStatus(this);//ここでDestroyされちゃう.
	}
	
	private IEnumerator SwitchFxPosRoutine()
	{
		if (_bone1 == null)
		{
			_bone1 = _fireFx1.AddComponent<BoneFollower>();
		}
		if (_bone2 == null)
		{
			_bone2 = _fireFx2.AddComponent<BoneFollower>();
		}
		if (_bone3 == null)
		{
			_bone3 = _fireFx3.AddComponent<BoneFollower>();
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

		ExposedList<Bone> bones = _battleChara.skeletonAnimation.skeleton.bones;		

		while (true)
		{
			// Each later index excludes the earlier ones, so the three fires sit on different
			// bones.
			int index1 = GetRandomIndex(0, bones.Count - 1);
			_bone1.boneName = bones.Items[index1].data.name;
			_bone1.Reset();
			
			int index2 = GetRandomIndex(0, bones.Count - 1, index1);
			_bone2.boneName = bones.Items[index2].data.name;
			_bone2.Reset();
			
			int index3 = GetRandomIndex(0, bones.Count - 1, index1, index2);
			_bone3.boneName = bones.Items[index3].data.name;
			_bone3.Reset();

			yield return new WaitForSeconds(1f);
		}
	}
	
	private void OnDisable()
	{

	}
}
