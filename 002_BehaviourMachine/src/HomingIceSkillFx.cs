/*
 * Owns a pool of homing ice shots and their network sync. When only one shot is assigned, Init
 * clones it _childFxCloneNum times, then initialises every shot. StartShot enables the first idle
 * shot after _delayShot, and _shotFlag drops further calls until that happens. The full-state sync
 * carries one active shot's slot, target, angle, remaining time and position. A child's target
 * changes go out through SyncChildFxTarget and arrive in ReceiveCurrentFxDataSync, which may wait
 * for the target character to exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HomingIceSkillFx : BaseSkillFx
{
    public HomingIceChildSkillFx[] _shotFxList;
    public float _delayShot;
    private bool _shotFlag;
    /// <summary>
    /// With one assigned shot, the pool holds five: the original plus four clones.
    /// </summary>
    private int _childFxCloneNum = 4;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init( player,  skillId, slot_no, lv);

        if (_shotFxList.Length == 1)
        {
            var childFxList = new List<HomingIceChildSkillFx>();

            var original = _shotFxList[0].gameObject;
            
            childFxList.Add(_shotFxList[0]);

            for (int i = 0; i < _childFxCloneNum; i++)
            {
                var clone = Instantiate(original);
                // Each clone then copies the original's local position and scale.
                clone.ResetTransform(gameObject);
                clone.transform.localPosition = original.transform.localPosition;
                clone.transform.localScale = original.transform.localScale;
                var shotFx = clone.GetComponent<HomingIceChildSkillFx>();

                childFxList.Add(shotFx);
            }
            _shotFxList = childFxList.ToArray();
        }
        foreach (var fx in _shotFxList)
        {
            fx.Init(player, skillId, slot_no, lv);
        }
    }

    public void StartShot()
    {
        // A second StartShot while one is still pending is dropped, not queued.
        if (_shotFlag) return;
        _shotFlag = true;

        this.WaitThenCallbackRoutine(_delayShot, () =>
        {
            // If every shot is in flight nothing fires, but the flag is still cleared.
            var shotFx = _shotFxList.FirstOrDefault(fx => fx.gameObject.activeSelf == false);
            if (shotFx != null)
            {
                shotFx.gameObject.SetActive(true);
            }

            _shotFlag = false;
        });
    }

    public void StopShot()
    {
        foreach (var fx in _shotFxList)
        {
            if (fx.gameObject.activeSelf)
            {
                fx.Deactivate();
            }
        }
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        StopShot();
    }

    #region Override Methods
    // ========== VIRTUAL ==========

    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        if (data == null)
        {
            data = new Dictionary<string, object>();
        }

        // Only the first active shot is written; the keys are fixed, so the break also keeps Add
        // from throwing on a second shot.
        for (int i = 0; i < _shotFxList.Length; i++)
        {
            var fx = _shotFxList[i];
            if (fx.gameObject.activeSelf)
            {
                data.Add("child_fx_index", i);
                data.Add("target_view_id", fx.targetViewId);
                data.Add("cur_angle", fx.curAngle);
                data.Add("remain_time", fx.remainTime);
                // Position is sent only in this full sync, not in SyncChildFxTarget.
                data.Add("pos", fx.transform.position);

                break;
            }
        }

        base.SyncCurrentFxState(data);
    }

    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        base.ReceiveCurrentFxSync(data);

        // Returns when the sender had no active shot, since there is nothing to restore.
        if (!data.ContainsKey("child_fx_index")) return;

        int childFxIdx = (int) data["child_fx_index"];
        int targetViewId = (int) data["target_view_id"];
        float curAngle = (float) data["cur_angle"];
        float remainTime = (float) data["remain_time"];
        var pos = (Vector3) data["pos"];

        // Only shots with more than 3 s left are recreated, in the first idle slot rather than the
        // sender's index.
        if (remainTime > 3f)
        {
            var shotFx = _shotFxList.FirstOrDefault(fx => fx.gameObject.activeSelf == false);
            if (shotFx != null)
            {
                shotFx.StartShotForInitSync(remainTime, pos);
            }
        }
    }

    public void SyncChildFxTarget(HomingIceChildSkillFx childFx)
    {
        var data = new Dictionary<string, object>();

        // The receiving side indexes _shotFxList directly with this slot index.
        int fxIdx = System.Array.FindIndex(_shotFxList, fx => fx == childFx);
        data.Add("child_fx_index", fxIdx);
        data.Add("target_view_id", childFx.targetViewId);
        data.Add("cur_angle", childFx.curAngle);
        data.Add("remain_time", childFx.remainTime);

        SyncCurrentFxData(data);
    }

    public override void ReceiveCurrentFxDataSync(Dictionary<string, object> data)
    {
        int childFxIdx = (int) data["child_fx_index"];
        int viewId = (int) data["target_view_id"];
        float curAngle = (float) data["cur_angle"];
        float remainTime = (float) data["remain_time"];
        
        var shotFx = _shotFxList[childFxIdx];

        shotFx.curAngle = curAngle;
        shotFx.remainTime = remainTime;
        // A view id of 0 means the sender has no target.
        if (viewId == 0)
        {
            shotFx.target = null;
            return;
        }

        var battleStage = SingletonPhotonMonoBehaviour<BattleStage>.instance;
        // The character for this view id may not exist yet on this client, so the assignment waits
        // until the lookup succeeds.
        battleStage.WaitThenCallbackRoutine(() => BattleCharacterList.GetCharacterByViewId(viewId) != null,
            () =>
            {
                BattleCharacter target = BattleCharacterList.GetCharacterByViewId(viewId);
                shotFx.target = (EnemyCharacter) target;
            });
    }

    #endregion
}
