/*
 * Decides at login whether to request the daily bonus. If the day number stored in PlayerPrefs
 * equals today's server day, the request is skipped and the town scene loads. Otherwise
 * ApiLoginBonus is sent; on success the bonus scene loads and today's day is stored. On error code
 * "8" the player returns to the title and nothing is stored. On any other error the day is stored
 * and the flow continues as if the bonus were finished.
 */
using UnityEngine;

/// <summary>
/// ログインボーナス処理用静的クラス
/// </summary>
public class LoginBonus {
    private static string keyname = "LastLoginBonus";

    /// <summary>
    /// ログインボーナスリスト取得
    /// </summary>
    /// <param name="OnFinish">受け取り完了時に呼ぶコールバック この関数を通ったタイミングでPlayerPrefsに保存がされている</param>
    public static void CheckBonus(System.Action OnFinish = null) {

        int day = (int)ApiServerTime.Today();

        int lastDay = 0;
        // Tutorial users skip this check, so they always send the request even if today is already
        // stored.
        if (UserDataManagerBase.t_user.isTutorialUser == false && PlayerPrefs.HasKey(keyname))
        {
            lastDay = PlayerPrefs.GetInt(keyname);
            if (day == lastDay)
            {	// 本日のログイン取得日数 = 本日のストレージに格納されている日数だった場合。
                SceneManager.LoadTownScene();
                return;
            }
        }

        var api = new ApiLoginBonus();
        api.SendRequest(() =>
        {
            SceneManager.LoadLoginBonus(OnFinish);
            // The day is stored only on success or on a non-"8" error, so a code "8" failure lets
            // the request run again at the next login.
            PlayerPrefs.SetInt(keyname, day);
            PlayerPrefs.Save();
        },
        ()=> {
			// ログインボーナスAPIでエラーが発生した時は、タイトルに戻るようにする。
			if (GameApiManager.ERROR_CODE == "8"){
                
                // The OK button and the second callback do the same thing: play a sound, close the
                // dialog and load the title.
                DialogManager.OpenDialogOneButton("", "データの読み込みに失敗しました。タイトルに戻ります。", "OK", () => { 
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false, -1, 0.05f);
                    DialogManager.Close();
					SceneManager.LoadTitleScene();
				}, () => { 
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false, -1, 0.05f);
                    DialogManager.Close();
					SceneManager.LoadTitleScene();
				} );

			}
			else{
				if ( OnFinish != null )	OnFinish();
				else	SceneManager.LoadTownScene();
				
				PlayerPrefs.SetInt(keyname, day);
				PlayerPrefs.Save();
				
				Debug.LogError("ログイン受け取り時間ではありません。");
			}
		});
    }
}
