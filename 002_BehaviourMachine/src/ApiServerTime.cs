/*
 * Keeps a server-supplied Unix time in seconds and advances it with Unity's real-time clock, so
 * the static getters give the current server time without a new request. The Time setter stores
 * the server value along with the local second it arrived. The string, date, weekday and midnight
 * getters all read Time and convert it through UnixTime. When the app resumes outside the battle
 * scene, it sends a ping.
 */
using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// APIgwにアクセスして時刻を手動で取得する用
/// </summary>
public class ApiServerTime : MonoBehaviour
{
    /// <summary>
    /// サーバー時間
    /// </summary>
    private static long _srvTime = 0;
	
    /// <summary>
    /// 時間測定の開始
    /// </summary>
    private static long _localStartTime;

	private static Action cca;

	private static Action ccb;

    void Awake()
    {
        _srvTime = (long)UnityEngine.Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Every 10 seconds this converts the current server time to a DateTime. The loop never exits,
    /// so only stopping its coroutine ends it.
    /// </summary>
    private IEnumerator NowTimeLog()
    {
        while (true)
        {
            DateTime nowTime = UnixTime.FromUnixTime(ApiServerTime.Time);
            yield return new WaitForSeconds(10.0F);
        }
    }

    /// <summary>
    /// UnixTimeを取得
    /// </summary>
    public static long Time
    {
        get
        {
            // Adds the elapsed local seconds to the stored server time. Both readings are
            // truncated, so the result can be off by up to a second. If Time is set to 1000 at
            // 12.7 s, it reads 1000 + 20 - 12 = 1008 at 20.3 s.
            return _srvTime + (long)UnityEngine.Time.realtimeSinceStartup - _localStartTime;
        }
        set
        {
            _srvTime = value;
            _localStartTime = (long)UnityEngine.Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// "yyyy-MM-dd HH:mm:ss"の形式で返却するGetter
    /// </summary>
    public static String TimeString
    {
        get
        {
            return UnixTime.FromUnixTime(ApiServerTime.Time).ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    /// <summary>
    /// TimeStringから時間データだけ除外して返却する。
    /// 指定したフォーマットのみ有効なのとstringなのは何卒...
    /// </summary>
    public static string TimeStringYearMonthDay
    {
        get
        {
            return UnixTime.FromUnixTime(ApiServerTime.Time).ToString("yyyyMMdd");
        }
    }

    /// <summary>
    /// TimeStringをintに変換したのち
    /// 月曜起点で開始地点から何日たったかを割り出す
    /// </summary>
    public static int MondayOfWeek
    {
        get
        {
            DateTime dt = UnixTime.FromUnixTime(ApiServerTime.Time);
            int intDate = dt.ToString("yyyyMMdd").ToInt();
            int day = 0;
            // Gives the weekday's offset from Monday, from Monday 0 through Sunday 6; a Wednesday
            // gives 2.
            switch (DayOfWeek())
            {
                case System.DayOfWeek.Monday:
                    day = 0;
                    break;
                case System.DayOfWeek.Tuesday:
                    day = 1;
                    break;
                case System.DayOfWeek.Wednesday:
                    day = 2;
                    break;
                case System.DayOfWeek.Thursday:
                    day = 3;
                    break;
                case System.DayOfWeek.Friday:
                    day = 4;
                    break;
                case System.DayOfWeek.Saturday:
                    day = 5;
                    break;
                case System.DayOfWeek.Sunday:
                    day = 6;
                    break;
                default:
                    break;
            }
            return day;
        }
    }

    /// <summary>
    /// ApiServerTimeから今日の0時をUnixTimeで取得する。月初を基準にとる時は別途使用してください
    /// </summary>
    public static long Today()
    {
        // A fixed en-US culture keeps the date text the same on every device locale. That text
        // parses back with the same culture, and the literal 00:00:00 sets the time to midnight.
        var culture = new System.Globalization.CultureInfo("en-US", false);
        DateTime today = UnixTime.FromUnixTime(ApiServerTime.Time);
        String firstdate = today.ToString("yyyy/MM/dd 00:00:00", culture);
        DateTime dt = System.DateTime.ParseExact(
    firstdate,
    "yyyy/MM/dd HH:mm:ss",
    culture);

        long time = UnixTime.FromDateTime(dt);

        return time;
    }

    public static DayOfWeek DayOfWeek()
    {
        return UnixTime.FromUnixTime(ApiServerTime.Time).DayOfWeek;
    }

    /// <summary>
    /// iosはフォーク使えないです・・・仮ではあるがおそらくここにくるときにはネットワーク繋がっているので
    /// 目安にはなる
    /// フォーカスがなくなるのは
    /// 少なくともホーム、カメラデバイス、アプリ移動、他アプリ
    /// このゲームにおいて直近のユーザー操作で上記画面に移動することはないはず
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
		// Unity passes false when the app resumes. Only then, and only outside the battle scene, a
		// ping is sent with empty callbacks.
		bool isFocus = !pauseStatus;
		if (isFocus && !SceneManager._isBattleScene) {
			ApiPing p = new ApiPing ();
			p.SendRequest (() => {
			}, () => {
			});
		}
    }

}
