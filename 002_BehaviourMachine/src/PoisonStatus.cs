/*
 * Poison status: on Init it registers itself with the character and deals effect damage every
 * effect_interval milliseconds while damage is allowed. The ticks stop when the character's hp
 * reaches 0 or the remaining time runs out, and the status then removes itself. The effect follows
 * the character's head bone, and poisonFx2 appears 0.5 s after setup.
 */
using UnityEngine;
using System.Collections;

public class PoisonStatus : BaseBadStatus
{
    public GameObject poisonFx1;
    public GameObject poisonFx2;
    public ZFix _ZFix;
    BoneFollower _bone1 = null;

    protected override void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
    {
        base.Init(battleChara, badStatusData, timeOffset);

        _ZFix._TraBase = battleChara.transform;
        StartCoroutine(StartPoison());
        SetFxPos();
    }

    IEnumerator StartPoison()
    {
        _battleChara.AddBadStatus(this);

        // effect_interval is given in milliseconds. For example, 500 becomes 0.5 s.
        float interval_sec = badStatusData.effect_interval / 1000.0f;

        while (true)
        {
            // If the character is gone, only the effects are despawned; RemoveBadStatus is never
            // reached.
            if (_battleChara == null)
            {
                DespawnFx();
                yield break;
            }

            int damage = badStatusData.effect;
            Vector3 pos = _battleChara.transform.position;

            if (IsAbleToGiveDamage(_battleChara))
            {
                _battleChara.CallOnDamage(damage, pos, BattleDamageType.bad_status, BattleHitType.none);

                // Uses Unity's overloaded bool check, so a character destroyed inside the damage
                // callback ends the coroutine.
                if (_battleChara == false)
                { // このコルーチンはコールバックでコールされているのでオブジェクトが削除されていることに対応する。
                    yield break;
                }

                _battleChara.SetLastDamageAndTarget(damage, null, false);
            }

            // hp is checked after each tick, so the lethal tick ends the loop.
            if (_battleChara._BattleParam.hp <= 0)
            {
                break;
            }

            // _remainingTime belongs to the base class. Once it reaches zero, no further ticks are
            // dealt.
            if (_remainingTime <= 0)
            {
                break;
            }

            yield return new WaitForSeconds(interval_sec);
        }

        _battleChara.RemoveBadStatus(this);
    }

    void SetFxPos()
    {

        if (_bone1 == null)
        {
            _bone1 = gameObject.AddComponent<BoneFollower>();
        }

        SkeletonRenderer renderer = _battleChara.skeletonRenderer;
        _bone1.skeletonRenderer = renderer;
        string boneName = Util.GetHeadBoneName(_battleChara);

        _bone1.boneName = boneName;
        _bone1.followBoneRotation = false;
        _bone1.followZPosition = false;
        _bone1.Reset();

        poisonFx2.SetActive(false);
        // The delayed call checks activeSelf, so an effect despawned within the 0.5 s does not
        // turn poisonFx2 back on.
        LeanTween.delayedCall(gameObject, 0.5f, (System.Action)delegate()
        {
            if (gameObject.activeSelf == false)
                return;

            poisonFx2.SetActive(true);
        });
    }

    void OnDisable()
    {
    }
}
