/*
 * Slow status: on Init it multiplies the character's motionSpeedRatio.Base by effect / 100. It
 * waits _remainingTime seconds and then removes itself. DespawnFx divides by the same ratio to
 * undo the slow. _slowFx1 and the start effect both follow the character's head bone.
 */
using UnityEngine;
using System.Collections;

public class SlowStatus : BaseBadStatus
{
    public GameObject _slowFx1;
    public ZFix _ZFix;
    public BaseStatusStartFx _startFx;

    BoneFollower _bone1 = null;
    BoneFollower _boneStart = null;
    float _ratio = 1f;

    protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
    {
        base.Init(battleChara, badStatusData, timeOffset);

        _ZFix._TraBase = battleChara.transform;
        StartCoroutine(StartSlow());
        SetFxPos();
        _startFx.gameObject.SetActive(true);
    }

    IEnumerator StartSlow()
    {
        _battleChara.AddBadStatus(this);

        // Example: effect 60 gives a ratio of 0.6, so a base of 1 becomes 0.6. DespawnFx later
        // divides it back to 1.
        _ratio = badStatusData.effect / 100.0f;
        _battleChara.motionSpeedRatio.Base *= _ratio;
        // The wait uses _remainingTime as it stands when this coroutine starts.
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

    void SetFxPos()
    {
        if (_bone1 == null)
        {
            _bone1 = _slowFx1.gameObject.AddComponent<BoneFollower>();
        }
        _bone1.followBoneRotation = false;

        _boneStart = _startFx.gameObject.AddComponent<BoneFollower>();
        _boneStart.followBoneRotation = false;

        SkeletonRenderer renderer = _battleChara.skeletonRenderer;
        _bone1.skeletonRenderer = renderer;
        _boneStart.skeletonRenderer = renderer;

        string boneName = Util.GetHeadBoneName(_battleChara);

        _bone1.boneName = boneName;
        _bone1.followBoneRotation = false;
        _bone1.followZPosition = false;
        _bone1.Reset();

        _boneStart.boneName = boneName;
        _boneStart.followBoneRotation = false;
        _boneStart.followZPosition = false;
        _boneStart.Reset();
    }

    public override void DespawnFx()
    {
        base.DespawnFx();

        // The speed change is undone only while the character still exists.
        if (_battleChara != null)
        {
            _battleChara.motionSpeedRatio.Base /= _ratio;
        }
    }

    void OnDisable()
    {
    }
}
