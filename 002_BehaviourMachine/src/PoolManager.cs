/*
 * Keeps the networked enemy objects that can be reused, keyed by PhotonView viewID, and switches
 * them on and off for spawn slots. FindPoolViewId picks an idle object to reuse. AddEnemyPool
 * creates a new scene object when no idle one fits. EnablePool and DisablePool then bind an object
 * to a slot and release it. Both update the matching EnemyStatus in StageManager, whose setters
 * fire callbacks and, on the master, Photon events. The Tutorial variants do the same work without
 * EnemyStatus updates, and they defer the call when the enemy is still playing its death.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    /// <summary>
    /// Keyed by viewID; AddPool overwrites any entry already stored under the same id.
    /// </summary>
    public static Dictionary<int, Poolee> _Pool = new Dictionary<int, Poolee>();

    public static void Init()
    {
        _Pool.Clear();
    }

    public static void AddPool(Poolee p)
    {
        _Pool[p.ViewId] = p;
    }

    /// <summary>
    ///     プールが足りなかった時に新しくプールを生成して返す
    /// </summary>
    public static int AddEnemyPool(int enemyid, int enemyNo)
    {
        // The resource path has the form "category:prefabName".
        var prefabName = SingletonMonoBehaviour<StageManager>.instance.GetPrefabName(enemyid);
        var rc = BattleModel.GetEnemyResourceCategory(prefabName);
        var resourcePath = rc + ":" + prefabName;

        //テレビ出現とかの初期化が必要な敵の為に用意
        object[] data = null;
        // enemyNo is sent as instantiation data so the new object can set itself up for that slot.
        data = new object[] { enemyNo };

        // Spawned as a room-owned scene object at (0,-3,0). Its viewID is returned, but this
        // method does not call AddPool.
        var Enemyobj = PhotonNetwork.InstantiateSceneObject(resourcePath,
                new Vector3(0, -3, 0), Quaternion.identity, 0,
                data);

        var pv = Enemyobj.GetComponent<PhotonView>();
        var ec = Enemyobj.GetComponent<EnemyCharacter>();

        //isDeadはDisablePoolでも使われるので、isMakedも
        SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[enemyNo].isDead = false;

        if (!SceneManager._isTutorialScene)
            ec.PrepareOnBattleStart();

        return pv.viewID;
    }


    /// <summary>
    /// The first pool entry with a matching EnemyNo decides the result; false when none matches.
    /// </summary>
    public static bool IsActiveInPool(int enemyNo)
    {
        foreach (Poolee p in _Pool.Values)
            if (p.EnemyNo == enemyNo)
                return p.IsActive;

        return false;
    }

    /// <summary>
    /// 同じプレハブ名かつ同じEnemyIdで非アクティブのプールを検索し、そのviewIDを返却する。
    /// 見つからない場合はプール数を増やして新しいIDを返す
    /// </summary>
    public static int FindPoolViewId(string Prefabname, int EnemyId)
    {
        // The first idle entry in dictionary order whose prefab and enemy id match wins; summoned
        // enemies are never reused.
        foreach (int key in _Pool.Keys)
            if (!_Pool[key].IsActive && _Pool[key].PrefabName == Prefabname && _Pool[key].EnemyId == EnemyId && !_Pool[key].EnemyCharacter.summons.isSummoned)
                return key;
        // No reuse candidate was found. Outside the tutorial this returns 0 while still raising
        // _MaxPoolCount, and EnablePool rejects 0 as a viewID.
        int poolId = 0;
        //_Poolが空かつ、もっとプールがあったらチュートリアルの時だけ
        if (TutorialBattleStage.instance != null)
        {
            TutorialBattleStage.instance.AddPool(EnemyId, 1);

           //↓↓↓ちゅーとりある用処理一個とばしてる
            poolId = SingletonMonoBehaviour<StageManager>.instance._MaxPoolCount;
        }

        SingletonMonoBehaviour<StageManager>.instance._MaxPoolCount++;
        return poolId;
    }


    /// <summary>
    /// Poolを有効化して初期化。
    /// </summary>
    /// <param name="EnemyNo">masterをserver側で登録した時にキー指定したIDもしくはviewID</param>
    /// <param name="ViewId">使われるviewIDを使用する</param>
    /// <param name="v3">時間か距離で消す敵は発射角度とかを再送する必要があった</param>
    public static void EnablePool(int EnemyNo, int ViewId, int EnemyId, bool isSummons, Vector3? v3)
    {
        // Each guard logs and returns without changing anything: a viewID that is not positive, an
        // unregistered one, or one already active.
        if (ViewId <= 0)
        {
            Debug.LogError("EnablePool:Error:ViewIdが不正です。 ViewId = " + ViewId);
            return;
        }


        if (!_Pool.ContainsKey(ViewId))
        {
            Debug.LogError("EnablePool:Error:_Poolに登録されてません。 EnemyNo = " + EnemyNo);
            return;
        }

        if (_Pool[ViewId].IsActive)
        {
            Debug.LogError("EnablePool:Error:既にアクティブです EnemyNo = " + EnemyNo);
            return;
        }


        try
        {
            var status = SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[EnemyNo];
            // On the master, marking the slot as made broadcasts event 114.
            status.isMade = true;

            //他メンでのデータも差し替えしとく
            _Pool[ViewId].EnemyCharacter.SetMasterId(EnemyId);
            _Pool[ViewId].EnemyCharacter.enemy_no = EnemyNo;

            //埋め込まれたパラメータ
            _Pool[ViewId].EnemyId = EnemyId;
            _Pool[ViewId].EnemyNo = EnemyNo;

            // Only when a position is given is the object switched on and moved; with null, its
            // active state is left as it is, though IsActive still becomes true below.
            if (v3 != null)
            {
                _Pool[ViewId].Enemyobj.SetActive(true);  //必ずなんかのプロパティを設定した後にEnableを呼ぶこと！
                _Pool[ViewId].Enemyobj.transform.position = (Vector3)v3;
            }

            _Pool[ViewId].IsActive = true;

            EnemyStatus status2 = SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[EnemyNo];
            status2.EnemyCharacter = _Pool[ViewId].EnemyCharacter;
            // The isDead setter may fire callbacks and, on the master, event 115 if the slot was
            // dead.
            status2.isDead = false;
            status2.poolEnable = true;
        }
        catch (Exception e)
        {
            // Steps done before the exception are not undone, so the pool entry and status may be
            // left half updated.
            Debug.LogError("EnablePool:Error:" + e.Message);
        }


    }


    public static void DisablePool(int EnemyNo, int ViewId, bool isSummons = false)
    {
        if (ViewId <= 0)
        {
            Debug.LogError("EnablePool:Error:ViewIdが不正です。 ViewId = " + ViewId);
            return;
        }


        if (!_Pool.ContainsKey(ViewId))
        {
            Debug.LogError("EnablePool:Error:_Poolに登録されてません。 EnemyNo = " + EnemyNo);
            return;
        }

        Poolee pool = _Pool[ViewId];
        EnemyCharacter ec = pool.EnemyCharacter;
        if (!pool.IsActive)
        {
            Debug.LogError("EnablePool:Error:既に非アクティブです EnemyNo = " + EnemyNo);
            return;
        }

        // A dying enemy is left active with no log; the caller has to disable it again later.
        if (ec.isDying)
            return;

        try
        {
            pool.Enemyobj.SetActive(false);
            pool.IsActive = false;


            //タイムアウトとかで呼び出された時用
            EnemyStatus status = SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[EnemyNo];
            // Setting isDead on the master broadcasts event 115 and notifies BattleStage through
            // CallOnNoticeDeadEnemy.
            status.isDead = true;
            status.poolEnable = false;

            if (ec.networkCharacter != null)
                ec.networkCharacter.AbandonRemotePosition();

            SingletonMonoBehaviour<StageManager>.instance.waveDead = true;
        }
        catch (Exception e)
        {
            Debug.LogError("DisablePool:Error:" + e.Message);
            return;
        }


        // Only reached when the try block succeeded, because the catch returns.
        if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
            SingletonPhotonMonoBehaviour<BattleStage>.instance.lastDeathTime = UnixTime.Now();
    }




    /// <summary>
    /// Tutorial spawn. It also overwrites the object's PhotonView viewID with the pool key, and it
    /// does not update EnemyStatus.
    /// </summary>
    public static void TutorialEnablePool(int EnemyNo, int ViewId, int EnemyId, bool isSummons, Vector3 v3)
    {
        if (EnemyId <= 0)
        {
            Debug.LogError("EnemyIDが不正です。 EnemyID = " + EnemyId);
        }
        if (!_Pool.ContainsKey(ViewId))
            return;

        if (!_Pool[ViewId].IsActive)
        {

            _Pool[ViewId].EnemyCharacter.SetMasterId(EnemyId);
            _Pool[ViewId].EnemyCharacter.enemy_no = EnemyNo;

            //tutorial専用。
            _Pool[ViewId].EnemyCharacter.photonView.viewID = ViewId;
            GameObject Enemyobj = _Pool[ViewId].EnemyCharacter.gameObject;
            Enemyobj.SetActive(true);  //必ずなんかのプロパティを設定した後にEnableを呼ぶこと！
            Enemyobj.transform.position = v3;

            _Pool[ViewId].EnemyId = EnemyId;
            _Pool[ViewId].EnemyNo = EnemyNo;
            _Pool[ViewId].IsActive = true;
        }
        else if (_Pool[ViewId].EnemyCharacter._isDead)
        {
            //waitThenCallback
            CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () => (_Pool[ViewId].EnemyCharacter.isDeadEnd && !_Pool[ViewId].IsActive), () => { Debug.LogError("Enemyが死ぬまでちょっと待ってる...サブのラグ分処理完了" + " viewId = " + ViewId); EnablePool(EnemyNo, ViewId, EnemyId, isSummons, v3); });
        }
    }

    /// <summary>
    /// Tutorial release. Unlike DisablePool, it leaves EnemyStatus untouched.
    /// </summary>
    public static void TutorialDisablePool(int EnemyNo, int ViewId, bool isSummons = false)
    {
        if (_Pool.ContainsKey(ViewId))
        {
            EnemyCharacter enemy = _Pool[ViewId].EnemyCharacter;
            // A death still in progress re-queues this same call for when isDeadEnd becomes true.
            if (enemy._isDead && !enemy.isDeadEnd)
            {
                CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () => (enemy._isDead && enemy.isDeadEnd), () => { TutorialDisablePool(EnemyNo, ViewId, isSummons); });
            }
            else if (_Pool[ViewId].IsActive)
            {
                _Pool[ViewId].Enemyobj.SetActive(false);
                _Pool[ViewId].IsActive = false;

                if (_Pool[ViewId].EnemyCharacter.networkCharacter) _Pool[ViewId].EnemyCharacter.networkCharacter.AbandonRemotePosition();

                SingletonMonoBehaviour<StageManager>.instance.waveDead = true;

                // Only the master removes a summoned enemy from SummonsManager.
                if (PhotonNetwork.isMasterClient && isSummons)
                {
                    SingletonMonoBehaviour<SummonsManager>.instance.RemoveSummons();
                }
            }
        }
    }



}
