using System.Collections;
using UnityEngine;

/// <summary>
/// Poolee.cs
/// Pooleクラスが持つデータ
/// </summary>
public class Poolee
{
    /// <summary>
    /// Viewのid
    /// </summary>
    public int ViewId;

    /// <summary>
    /// ゲームオブジェクト
    /// </summary>
    public GameObject Enemyobj;

    /// <summary>
    /// EnemyCharacter
    /// </summary>
    public EnemyCharacter EnemyCharacter;

    /// <summary>
    /// 敵キャラID
    /// </summary>
    public int EnemyId;

    /// <summary>
    /// プレハブ名
    /// </summary>
    public string PrefabName = string.Empty;

    /// <summary>
    /// 湧き出しモード
    /// </summary>
    public bool IsSummons;

    private bool __IsActive;
    public bool IsActive
    {
        get { return __IsActive; }
        set
        {
            // Assigning the same value sends nothing, so repeated sets do not flood the network.
            if (__IsActive != value)
            {
                // 値が変わったら、他のクライアントに状態を通知する
                __IsActive = value;
                // EnemyNo is read at the moment of the change, so it should be set before
                // IsActive.
                NoticePoolStatusPhoton(ViewId, EnemyId, __IsActive,IsSummons,EnemyNo);
            }
        }
    }


    /// <summary>
    /// 敵No
    /// </summary>
    public int EnemyNo;

    /// <summary>
    /// プール状態をPhotonで他のクライアントに通知
    /// </summary>
    /// <param name="view_id"></param>
    /// <param name="active"></param>
    private void NoticePoolStatusPhoton(int view_id, int enemyId, bool active, bool Summons,int EnemyNo)
    {
        // With no other players there is nobody to notify.
        if (PhotonNetwork.offlineMode == true)
        {
            // 一人プレイならする必要なし
            return;
        }

        // Only the master client sends, so each change is announced once rather than by every
        // client.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }


        // イベント送信
        ExitGames.Client.Photon.Hashtable content = new ExitGames.Client.Photon.Hashtable();
        // The keys are one-letter codes; the receiving handler must read the same keys.
        content.Add("v", view_id);
        content.Add("e", enemyId);
        content.Add("a", active);
        content.Add("s", Summons);
        content.Add("n", EnemyNo);
        // Event code 109 must match the code other clients listen for; the true argument sends it
        // reliably.
        PhotonNetwork.RaiseEvent(109, content, true, null);
    }
}
