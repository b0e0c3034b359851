/*
 * Wraps Unity's Social API for sign-in and keeps a persisted on/off flag in PlayerPrefs under
 * "GGS_enabled". Login and CheckAchevementLogin proceed only when GameApiManager reports isClose.
 * Every authentication result passes through ProcessAuthentication, which rewrites the flag. A
 * failed sign-in therefore stops CheckAchevementLogin's automatic attempts until a later success
 * sets the flag back. CheckAndLogin skips authentication entirely when the user is already
 * authenticated.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class SocialHelper
{
    private static SocialHelper _instance;
    /// <summary>
    /// Created lazily on first access and reused afterwards; the class holds no instance fields, so
    /// the instance only gives access to Login and CheckAndLogin.
    /// </summary>
    public static SocialHelper instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new SocialHelper();
            }
            return _instance;
        }
    }

    /// <summary>
    /// GPSにログイン済みか(認証済みか)どうか
    /// </summary>
    public static bool isLogined
    {
        get
        {
            return Social.Active.localUser.authenticated;
        }
    }

    /// <summary>
    /// ログインを行う
    /// </summary>
    public void Login()
    {
        // When isClose is false, nothing is authenticated and ProcessAuthentication never runs, so
        // the stored flag stays as it was.
        if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose) {
            return;
        }
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    /// <summary>
    /// 未ログインならログインして、ログインした結果をコールバックで返す
    /// </summary>
    /// <param name="callback">ログインした結果</param>
    public void CheckAndLogin(System.Action<bool> callback)
    {
        if(!isLogined)
        {
            // The callback runs after ProcessAuthentication, so the stored flag already matches
            // the result when the caller sees it; unlike Login, this path does not check isClose.
            Social.localUser.Authenticate((bool success) =>
            {
                ProcessAuthentication(success);
                callback(success);
            });
        }
        else
        {
            callback(true);
        }
    }

    /// <summary>
    /// ログイン結果を処理する
    /// </summary>
    /// <param name="success"></param>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            SwitchGGSEnabled(true);
        }
        else
        {
            Debug.LogError("ログインに失敗しました : state:" + Social.localUser.state
                             + " : userName : " + Social.localUser.userName
                             + " : underage : " + Social.localUser.underage);
            SwitchGGSEnabled(false);
        }
    }

    /// <summary>
    /// 実績ログインチェック
    /// </summary>
    public static void CheckAchevementLogin()
    {
        if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose) {
            return;
        }
        // OnClick_Login() と動作が競合しないように、何もなければCheckAchevementLogin を終了する。
        bool enable = GetGGSEnabled();
        // The flag defaults to enabled when it was never stored, so on a first launch this
        // attempts a login.
        if (enable)
        {
            instance.Login();
        }
    }

    /// <summary>
    /// GGSのenableのステータスを返す
    /// </summary>
    /// <returns></returns>
    public static bool GetGGSEnabled()
    {
        // A missing key yields the default 1 (enabled); any stored value other than 1 counts as
        // disabled.
        return PlayerPrefs.GetInt("GGS_enabled", 1) == 1;
    }

    /// <summary>
    /// GGSを、enableまたはdisableに切り替える
    /// </summary>
    /// <param name="enable"></param>
    public static void SwitchGGSEnabled(bool enable)
    {
        PlayerPrefs.SetInt("GGS_enabled", enable ? 1 : 0);
        // Save writes the preference immediately instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
