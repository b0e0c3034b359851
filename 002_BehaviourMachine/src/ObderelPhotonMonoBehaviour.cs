/*
 * Base component for Photon networking, with join and room state kept in static flags shared by
 * every instance. It can hand the master-client role to another player, or to a client that
 * reports a higher frame rate. It also makes the local player leave a room that holds more players
 * than a limit, and shows a dialog when the connection drops. A failed connection sets
 * IsReConnect; the next Update then starts a coroutine that resolves the server host and probes it
 * with a TCP socket every 3 seconds until the probe succeeds and PhotonManager.Connect is called.
 * CheckRoomUsers and CheckPlayersObject reschedule themselves through Invoke every 10 seconds.
 */
#define _DEBUGLOGFATAL

using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// PhotonのMessage受信などの基礎を行う
/// </summary>
public class ObderelPhotonMonoBehaviour : Photon.MonoBehaviour
{
    /// <summary>
    /// Static flags shared across all instances. _IsTryJoin is cleared on Awake, on a refused join
    /// and on a self disconnect. _IsJoinRoom ends both reconnect loops and decides whether the
    /// disconnect dialog appears.
    /// </summary>
    static public bool _IsTryJoin = false;
    static public bool _IsJoinRoom = false;
    static public bool _IsReConnected = false;

    /// <summary>
    /// Kept on the instance so that Update can restart ReConnect with the same callback and
    /// deadline after another failure. A time of 0 means no deadline.
    /// </summary>
    public System.Action TimeOutCallBack = null;
    public long ExecCallbackTime = 0;
    public bool IsReConnect = false;

    static public string _JoinIpAddress = string.Empty;

    /// <summary>エラーログ</summary>
    public List<int> errs = new List<int>();

    /// <summary>
    /// Ensures ReConnectEx calls its errorAction only once per run.
    /// </summary>
    bool IseErrorActionFlag = false;

    /// <summary>
    /// Awakeイベント
    /// </summary>
    protected virtual void Awake()
    {
        _IsTryJoin = false;
        // Loads the stored exclusive room password, falling back to an empty string.
        UserDataManager._ExclusivePassword = PlayerPrefsEx.GetString("EXCLUSIVE_ROOM", String.Empty);
    }

    /// <summary>
    /// セッションのホストを切り替える
    /// </summary>
    public void SwitchMasterClient()
    {
        if (PhotonNetwork.connected == false)
        {
            return;
        }

        // Client自身がホストならセッション内で次の人をホストを切り替える
        if (PhotonNetwork.isMasterClient == true)
        {
            // The master skips itself and hands the role to the first non-master entry in
            // playerList. If it is alone in the room, nothing changes.
            PhotonPlayer[] playerList = PhotonNetwork.playerList;
            foreach (PhotonPlayer p in playerList)
            {
                if (p.isMasterClient == false)
                {
                    bool masterClient = PhotonNetwork.SetMasterClient(p);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 対戦参加最大人数化はチェック
    /// </summary>
    /// <param name="limit"></param>
    /// <returns></returns>
    public bool CheckPlayerCount(int limit)
    {
        PhotonPlayer[] playerList = PhotonNetwork.playerList;
        // Sorting by ID ascending means the players counted past the limit are those with the
        // highest IDs. Example: with limit 4 and five players, only the fifth is checked, and if
        // its name's part before '_' equals the local user id, this client leaves and returns
        // false. Other over-limit players are not removed here, and names that do not split into
        // exactly two parts are ignored.
        IEnumerable<PhotonPlayer> sortedPlayers = playerList.OrderByNum(x => x.ID);
        int count = 0;
        foreach (PhotonPlayer p in sortedPlayers)
        {
            count++;
            if (limit < count)
            {
                // string.Split("_")プレイヤー名がユーザHashID+"_"+1+"(度目の再入室以降は番号カウント)"となっているので。
                string[] sp = p.name.Split('_');
                if (sp.Length == 2)
                {
                    int userId = sp[0].ToInt();
                    if (userId == UserDataManager.instance._UserDataCur.t_user.id)
                    {
                        PhotonNetwork.LeaveRoom(); // ルームから退出します。

                        // 対戦の入室に失敗
                        ObderelPhotonMonoBehaviour._IsTryJoin = false;
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// プレイヤーの生存状態を送信する
    /// </summary>
    public void SendMasterKeepAlive()
    {
        if (PhotonNetwork.isMasterClient == false)
        {
            return;
        }

        object content = null;
        // Only the master raises event 22, reliably and with no content.
        PhotonNetwork.RaiseEvent(22, content, true, null);
    }

    /// <summary>
    /// 正常にPhotonの接続を切る
    /// </summary>
    public void SelfPhotonDisconnect()
    {
        ObderelPhotonMonoBehaviour._IsTryJoin = false;
        // The flag is set before disconnecting so that DisconnectDialog returns without showing an
        // error.
        PhotonManager._IsSelfDisconnect = true;
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    public void DisconnectDialog()
    {
        if (PhotonManager._IsSelfDisconnect)
        {
            return;
        }
        // The dialog appears only if a room had been joined. Any recorded error codes are appended
        // as JSON, and both supplied callbacks return to the title scene.
        if (_IsJoinRoom)
        {
            string errorCodeText = string.Empty;
            if (errs.Count != 0)
            {
                errorCodeText = "Code:" + CollectionUtils.ToJson(errs);
            }

            DialogManager.OpenDialog("通信エラー", "サーバーとの接続が切れました。" + errorCodeText, "OK", string.Empty, () =>
            {
                SceneManager.LoadTitleScene();
            }
                , null
                , () =>
                {
                    SceneManager.LoadTitleScene();
                }
            );
        }

        // After a self disconnect the early return above skips this line, so _IsJoinRoom is left
        // as it was.
        _IsJoinRoom = false;
    }

    /// <summary>
    /// 認証エラー
    /// </summary>
    /// <param name="message"></param>
    void OnCustomAuthenticationFailed(string message)
    {
    }

    /// <summary>
    /// アップデートされたフレンドリスト
    /// </summary>
    void OnUpdatedFriendList()
    {
        List<FriendInfo> frinedList = PhotonNetwork.Friends;
        foreach (FriendInfo f in frinedList)
        {
        }
    }

    /// <summary>
    /// 現在のマスターとして使用するPlayerIDを送る
    /// </summary>
    public void GetMaster()
    {
        Dictionary<string, object> content = new Dictionary<string, object>();
        // Sends the local player ID to every other client through the SetMaster RPC.
        content["id"] = PhotonNetwork.player.ID;

        PhotonView photonView = this.gameObject.GetComponent<PhotonView>();
        photonView.RPC("SetMaster", PhotonTargets.Others, content);
    }

    [PunRPC]
    public void SetMaster(Dictionary<string, object> data)
    {
    }

    public void ReportStatus()
    {
    }

    /// <summary>
    /// FPS値を送る
    /// </summary>
    public void ReportFps()
    {
        // Only non-master clients report their FPS; the master compares it in GetReportFps.
        if (PhotonNetwork.isMasterClient == true)
        {
            return;
        }

        Dictionary<string, object> content = new Dictionary<string, object>();
        content["id"] = PhotonNetwork.player.ID;
        content["fps"] = FrameRate.GetFps();

        PhotonView photonView = this.gameObject.GetComponent<PhotonView>();
        photonView.RPC("GetReportFps", PhotonTargets.Others, content);
    }

    [PunRPC]
    /// <summary>
    /// ローカルで受け取ったFPS値に応じて、マスタが自身がクライアントより低いインジケータが存在した場合にマスタ権遷移
    /// </summary>
    /// <param name="data"></param>
    public void GetReportFps(Dictionary<string, object> data)
    {
        if (PhotonNetwork.isMasterClient == false)
        {
            return;
        }

        int id = CollectionUtils.GetInt(data, "id");
        float fps = CollectionUtils.GetFloat(data, "fps");

        PhotonPlayer[] playerList = PhotonNetwork.playerList;
        foreach (PhotonPlayer p in playerList)
        {
            if (id == p.ID)
            {
                // Example: if the master runs at 30 fps and a client reports 55, the master hands
                // its role to that client. Equal or lower rates leave the role where it is.
                if (fps > FrameRate.GetFps())
                {
                    PhotonNetwork.SetMasterClient(p);
                }
            }
        }
    }

    private void OnDisconnectedFromPhoton()
    {
    }

    private void OnConnectionFail(DisconnectCause cause)
    {
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // Only sets a flag; Update starts the reconnect on the next frame, reusing the stored
        // callback and deadline.
        IsReConnect = true;
    }

    private void OnJoinedRoom()
    {
    }

    protected virtual void Update()
    {
        if (IsReConnect == true)
        {
            // The flag is cleared before the call so each failure starts just one coroutine.
            IsReConnect = false;
            CallReConnect(this.TimeOutCallBack, this.ExecCallbackTime);
        }
    }

    public void CallReConnect(System.Action timeOutCallBack=null,long execCallbackTime=0)
    {
        StartCoroutine(ReConnect(timeOutCallBack,execCallbackTime));
    }
    

    // 無限ループ回避
    private System.Collections.IEnumerator ReConnect(System.Action timeOutCallBack=null,long execCallbackTime=0)
    {
        // 3秒間隔の無限ループ
        TimeOutCallBack = timeOutCallBack;
        // Stored so that a restart from Update keeps the same deadline.
        ExecCallbackTime = execCallbackTime;
        int count = 0;
        while (!_IsJoinRoom)
        {
            count++;//UI表示では使えない放置カウンター


            // The deadline is checked before each 3-second wait. Once UnixTime.Now() passes a
            // nonzero execCallbackTime, the callback runs once, the stored values clear and the
            // loop ends.
            if (execCallbackTime != 0 && execCallbackTime < UnixTime.Now() && timeOutCallBack != null)
            {
                timeOutCallBack();
                TimeOutCallBack = null;
                ExecCallbackTime = 0;
                yield break;
            }

            yield return new WaitForSeconds(3f);

            // Photonに接続できるかをチェック。
            var Address = string.Empty;
            System.Net.IPHostEntry iphe = null;
            try
            {
                
                // Resolves the configured host and uses its first address; a lookup exception
                // skips to the next wait and retry.
                iphe = System.Net.Dns.GetHostEntry(PhotonIpAddress.instance.ipAddress);
                System.Net.IPAddress[] adList = iphe.AddressList;
                if (adList.Length > 0)
                {
                    Address = adList[0].ToString();
                }
            }
            catch (Exception ex)
            {
                continue;
            }

            // A lookup that succeeds but yields no address shows an error dialog, returns to the
            // title scene and ends the loop.
            if (string.IsNullOrEmpty(Address))
            {
                DialogManager.OpenDialogOneButton("通信エラー", "通信接続に失敗しました。接続状況を確認してください。", "OK", () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    SceneManager.LoadTitleScene();
                }, null);

                yield break;
            }


            System.Net.Sockets.TcpClient tcp = null;
            try
            {
                // This TcpClient constructor connects synchronously, so the frame blocks until the
                // connection succeeds or throws. A throw retries after the next wait.
                tcp = new System.Net.Sockets.TcpClient(Address, 4520);
            }
            catch (Exception ex)
            {
                continue;
            }
            // Photonに接続できる時
            if (tcp.Connected)
            {
                // The probe socket is closed before the real connection is made, and the coroutine
                // then ends.
                tcp.Close();
                // 再接続処理。
                PhotonManager.Connect();
                yield break;
            }
        }
        // Reached only when _IsJoinRoom becomes true, which clears the stored timeout.
        TimeOutCallBack = null;
        ExecCallbackTime = 0;
    }

    // 無限ループ回避
    public void CallReConnectEx(System.Action errorAction,int waitTime)
    {
        StartCoroutine(ReConnectEx(errorAction,waitTime));
    }
    
    /// <summary>
    /// Works like ReConnect with these differences: it has no deadline, it waits waitTime seconds
    /// after each probe, and it calls errorAction after the first failed probe. A failed lookup
    /// waits and retries without calling errorAction.
    /// </summary>
    private System.Collections.IEnumerator ReConnectEx(System.Action errorAction,int waitTime)
    {
        int count = 0;
        this.IseErrorActionFlag = false;
        while (!_IsJoinRoom)
        {
            count++;//放置カウンター

            // Photonに接続できるかをチェック。
            var Address = string.Empty;
            System.Net.IPHostEntry iphe = null;
            bool isLookupFailed = false;
            try
            {
                iphe = System.Net.Dns.GetHostEntry(PhotonIpAddress.instance.ipAddress);
                System.Net.IPAddress[] adList = iphe.AddressList;
                if (adList.Length > 0)
                {
                    Address = adList[0].ToString();
                }
            }
            catch (Exception ex)
            {
                isLookupFailed = true;
            }

            if (isLookupFailed)
            {
                yield return new WaitForSeconds(waitTime);
                continue;
            }

            if (string.IsNullOrEmpty(Address))
            {
                DialogManager.OpenDialogOneButton("通信エラー", "通信接続に失敗しました。接続状況を確認してください。", "OK", () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    SceneManager.LoadTitleScene();
                }, null);

                yield break;
            }

            System.Net.Sockets.TcpClient tcp = null;
            try
            {
                tcp = new System.Net.Sockets.TcpClient(Address, 4520);
            }
            catch (Exception ex)
            {
                tcp = null;
            }
            // Photonに接続できる時
            yield return new WaitForSeconds(waitTime);
            if (tcp != null && tcp.Connected)
            {
                tcp.Close();
                // 再接続処理。
                PhotonManager.Connect();
                yield break;
            }

            if (this.IseErrorActionFlag == false)
            {
                errorAction();
                this.IseErrorActionFlag = true;
            }
        }
    }

    public void CheckRoomUsers()
    {
        // Once called, this repeats every 10 seconds through Invoke.
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            string nickName = string.Empty;

            if (player.allProperties.ContainsKey("name"))
            {
                nickName = (string)player.allProperties["name"];
            }
        }
        Invoke("CheckRoomUsers", 10);
    }

    public void CheckPlayersObject()
    {
        // The next run is scheduled before the master check, so a client that later becomes master
        // starts cleaning up on its next run.
        Invoke("CheckPlayersObject", 10);

        if (PhotonNetwork.isMasterClient == false)
        {
            return;
        }

        GameObject[] targets = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject target in targets)
        {
            PhotonView view = target.GetComponent<PhotonView>();

            // A Player-tagged object whose PhotonView has no owner has its buffered RPCs removed
            // and is then destroyed across the network.
            if (view != null && view.owner == null && PhotonNetwork.isMasterClient == true)
            {
                PhotonNetwork.RemoveRPCs(view);
                PhotonNetwork.DestroyPlayerObjects(view.viewID);
                PhotonNetwork.Destroy(view);
            }
        }
    }
}
