/*
 * Stun status with a fixed 5-second duration. ApplyStun is the entry point: it does nothing if the
 * character is already stunned. Otherwise it takes an instance from the pool by the stun prefab
 * name, attaches it to the character and calls Init with null data. Init sets only the character,
 * the type and the effect name, and does not call base.Init.
 */
using UnityEngine;
using System.Collections;

public class StunStatus : BaseBadStatus
{
    public GameObject _piyoFx;
    BoneFollower _bone1 = null;

    protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
    {

        // base.Init is not called, so nothing here reads badStatusData, which ApplyStun passes as
        // null.
        _battleChara = battleChara;

        badStatusType = BadStatusType.stun;
        _fxName = GetPrefFxName(badStatusType);
        StartCoroutine(StartStun());
        SetFxPos();
    }

    public static void ApplyStun(BattleCharacter battleChara)
    {
        BadStatusType badStatusType = BadStatusType.stun;

        // 既にスタンなら再スタンしない
        if (battleChara.HasBadStatus(badStatusType))
        {
            return;
        }

        var stun_bad_status_prefab_name = GetPrefFxName(badStatusType);
        // If the pool returns null, no stun is applied.
        GameObject obj_stun = GameObjectPool.GetPool(stun_bad_status_prefab_name).GetInstance(default(Vector3));
        if (obj_stun != null)
        {
            obj_stun.ResetTransform(battleChara.gameObject, false);
            StunStatus stun = obj_stun.GetComponent<StunStatus>();
            stun.Init(battleChara, null, 0.0f);
        }
    }

    IEnumerator StartStun()
    {
        _battleChara.AddBadStatus(this);

        // The duration is fixed at 5 s rather than taken from data.
        yield return new WaitForSeconds(5.0f);

        if (_battleChara != null)
        {
            _battleChara.RemoveBadStatus(this);
        }
        else
        {
            DespawnFx();
        }

    }

    void SetFxPos()
    {
        if (_bone1 == null)
        {
            _bone1 = gameObject.AddComponent<BoneFollower>();
        }

        SkeletonRenderer renderer = _battleChara.skeletonRenderer;
        ZFix fix = GetComponent<ZFix>();
        // ZFix is based on the renderer's transform here, while Poison and Slow use the
        // character's transform.
        fix._TraBase = renderer.transform;
        _bone1.skeletonRenderer = renderer;
        _bone1.boneName = Util.GetHeadBoneName(_battleChara);
        _bone1.followBoneRotation = false;
        _bone1.followZPosition = false;
        _bone1.Reset();
    }

    void OnDisable()
    {
    }
}
