/*
 * Applies the decoy mark. ApplyDecoy adds it only when the character is not already decoyed. The
 * mark lasts for the number of seconds the caller passes, not a value from the status data. Init
 * skips the base Init, so no countdown runs, and the mark follows the character's head bone.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class DecoyedStatus : BaseBadStatus
{

	[SerializeField] GameObject _markFx;

	BoneFollower _bone1;

	protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
	{
		_battleChara = battleChara;
		this.badStatusType = BadStatusType.decoyed;
		_fxName = GetPrefFxName(badStatusType);

		// 上書きも可能かつ、範囲系での魔法では効果時間が可変なので、Hashから効果時間を設定できるようにした.
		StartCoroutine(StartDecoyed(timeOffset));

		SetFxPos();
	}
	
	public static void ApplyDecoy(BattleCharacter battleChara, float time)
	{
		BadStatusType type = BadStatusType.decoyed;
		
		//静電気がかかっていなかった時だけ状態異常を発生させる。
		if (battleChara.HasBadStatus(type))
		{
			// An existing decoy is neither replaced nor extended.
			return;
		}
		
		// Poolからエフェクト取得.
		string fx_pref_name = GetPrefFxName(type);
		GameObject pool_instance = GameObjectPool.GetPool (fx_pref_name).GetInstance( Vector3.zero );
		if( pool_instance != null ){
			// trans.
			pool_instance.ResetTransform( battleChara.gameObject );

			// initialize.
			DecoyedStatus component = pool_instance.GetComponent<DecoyedStatus>();
			// The duration arrives through the timeOffset parameter and is used as the whole
			// duration.
			component.Init(battleChara, null, time);
		}
	}
	
	private IEnumerator StartDecoyed(float time)
	{
		_battleChara.AddBadStatus(this);
		
		yield return new WaitForSeconds(time);
		
		// If the character was cleared in the meantime, the object goes straight back to its pool.
		if (_battleChara != null)
		{
			_battleChara.RemoveBadStatus(this);
		}
		else
		{
			DespawnFx();
		}
	}

	private void SetFxPos()
	{
		if (_bone1 == null)
		{
			_bone1 = gameObject.AddComponent<BoneFollower>();
		}
		
		SkeletonRenderer sRender = _battleChara.skeletonRenderer;
		// The pooled prefab must carry a ZFix. Its base becomes the skeleton's transform, and the
		// bone follower sits on this object itself.
		ZFix fix = GetComponent<ZFix>();
		fix._TraBase = sRender.transform;
		_bone1.skeletonRenderer = sRender;
		_bone1.boneName = Util.GetHeadBoneName(_battleChara);
		_bone1.followBoneRotation = false;
		_bone1.Reset();
	}

	
	private void OnDisable()
	{

	}
}
