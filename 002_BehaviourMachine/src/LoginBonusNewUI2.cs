/*
 * Runs the login bonus screen. On wake it works out the current week and the day within that week
 * from the user's login count, fills the seven daily reward icons and the reward dialog, and shows
 * the stamps for earlier days. On start it reads the round bonus table to set the current and next
 * round rewards, the remaining days or rounds counter, and which animation sequence to play.
 * UpdateRun starts that sequence once as a coroutine: it lights today's slot, presses its stamp,
 * may roll the counters, then opens the reward dialog. Only the round reward sequence ends in a
 * tap-to-leave state, where a press calls GoTownScene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusNewUI2 : UIParts2
{
    //ログインボーナス動作状態
    private enum LoginBonusState
	{
        /// <summary>
        /// none is the idle value: UpdateRun does nothing with it, and each other value is set back
        /// to none as soon as its sequence starts.
        /// </summary>
        none,
        /// <summary>
        /// StartRun sets one of these five values from nokoriDay, the days left until the next
        /// round reward. In declaration order they cover: more than 7 and not a multiple of 7, more
        /// than 7 and a multiple of 7, exactly 7, 1 to 6, and 0.
        /// </summary>
        day7OverNoChangeWeek,
        day7OverChangeWeek,
        day7UnderNoGetWeekItem,
        day6UnderNoGetWeekItem,
        getWeekItem,
        /// <summary>
        /// Set only when the next-round effect finishes at the end of GetWeekItem; UpdateRun then
        /// waits for a press before leaving.
        /// </summary>
        tapScreen
    }

    //待ち時間
    private const float moveNowWeekTime = 2.0f;
    /// <summary>
    /// All times are in seconds and are passed to WaitForSeconds or Util.WaitSec; nowWeekCountTime
    /// also scales the stamp fade length in FadeOutStamp.
    /// </summary>
    private const float weekItemGetStampWaitTime = 2.0f;
    private const float flameFlashTime = 2.0f;
    private const float dayStampTime = 1.0f;
    private const float weekStampTime = 1.0f;
    private const float nowWeekCountTime = 1.0f;
    private const float moveMinusWeekDayTime = 1.2f;
    private const float waitDialogTime = 1.5f;
    private const float waitNextWeekItemTime = 1.0f;
    private const float waitNextWeekItemAnimationTime = 1.0f;
    private const float waitGoNextWeekEffectTime = 0.5f;
    private const float waitTapScreenEffectTime = 1.0f;
    
    //ログインボーナス状態
    private LoginBonusState loginBonusState = LoginBonusState.none;

	//変数　//

    //ページ最初の一週間の報酬アイコン
    private parts_all_icon weekIcon;
    //ページ最初の次の一週間の報酬アイコン
    private parts_all_icon nextWeekIcon;
    
    //現在の時間
    private int nowTime;
    //現在のログイン日数
    private int nowDayTime;
    //今の周回
    private int nowWeek;
    //残り周回
    private int nokoriWeek;
    //残り日
    private int nokoriDay;
    
    //現在の周回
    private PanelCountClip panelCountClipTop;
    //今の周回と残り週回
    private PanelCountClip panelCountClipWeekDay;
    //次の周回と残り週回
    private PanelCountClip panelCountClipWeekDayNext;

	//ロジック　//
    private List<parts_all_icon> dayIconList = new List<parts_all_icon>();
	
	//パーツ　//
	
	//デイリーボーナスパーツ//
	//公開//
	
    //周回の報酬オブジェクト
    public GameObject roundBonusRoot;
    //１周回の各日の判子の位置
	public UIWidget[] dayStampWidget;
    //今日のログインアイコンの発砲エフェクト
	public GameObject[] dayStampFlameLight;
    //画面ダブルタップでトップ行くエフェクト
	public GameObject tapScreenEffect;
    //周回報酬取ったときの判子
	public GameObject weekItemGetStamp;

	//非公開//
    private PanelDialogLoginBonus panelDialogLoginBonus;
	
	//####################################
	
	//カットイン切り替え//
	
	//非公開//
    //今の周回数の物
    private SwitcherRoot swt_L_lbl;
    //次の周回数の物
    private SwitcherRoot swt_L_lbl_next;
	
	//####################################
	
	//Static　//

    //ログインボーナス後にコールバックされる物
    public static Action OnFinishEvent = null;

	//非公開static変数　//
    
    //デイリーボーナスの判子部分
    private SwitcherRoot dayStampObject;
    //１周回の各日の判子配列
	private SwitcherRoot[] dayStamp = new SwitcherRoot[7];


	//スクリプト文//


	/// <summary>
	/// 初期化専用
	/// </summary>
	protected override void AwakeRun()
	{
		base.AwakeRun();
        //装備変更を拒否する
        PlayerArrow.instance.UnsetPlayerSeed();
        loginBonusState = LoginBonusState.none;


        //判子のエフェクトを一度すべてFalseにする
        tapScreenEffect.SetActive(false);
        weekItemGetStamp.SetActive(false);
        foreach (GameObject obj in dayStampFlameLight)
        {
            obj.SetActive(false);
        }

        //ログイン日数を格納
        nowTime = UserDataManagerBase.t_user_login.times;
        nowWeek = (nowTime - 1) / 7;
        nowDayTime = GetNowDayTime(nowTime);

        // nowDayTime must be set before this call, because GetPartsAllIcon uses it to decide which
        // day stamps are already pressed and which one is today's.
        GetPartsAllIcon();
        SetWeekAllIcon();

        panelDialogLoginBonus = SingletonMonoBehaviour<DialogDispatcher>.instance.GetDialogEff<PanelDialogLoginBonus>();

        // Each present received at login becomes a row in the dialog, and SetUIGrid then lays
        // those rows out; with no present data the dialog is only laid out.
        if (UserDataManager.instance._UserDataAdd != null && UserDataManager.instance._UserDataAdd.t_user_present != null)
        {
            for (int i = 0; i < UserDataManager.instance._UserDataAdd.t_user_present.Length; i++)
            {
                panelDialogLoginBonus.SetItem(UserDataManager.instance._UserDataAdd.t_user_present[i].commodity_type, UserDataManager.instance._UserDataAdd.t_user_present[i].commodity_id, UserDataManager.instance._UserDataAdd.t_user_present[i].commodity_num);
            }
        }

        panelDialogLoginBonus.SetUIGrid();
		
		//オープニングからここに来た場合は、フェードインがかかっているので、かからないと逆に変になる
		FadeManager.FadeBlack(false, 0.5f);
	}

	/// <summary>
	/// 現在のログイン回数から、今の日にちを取得
	/// </summary>
	private int GetNowDayTime(int nowTime)
    {
        // Returns the 1-based day within the current 7-day week. Examples: 8 gives (8-1)%7 = 0, so
        // day 1; 10 gives 10%7 = 3; 14 gives 14%7 = 0, so day 7.
        int nowDayTime = 0;

        // 0 needs its own check in the condition below, because in C# (0-1)%7 is -1, not 0.
        bool nowTimeDay = (((nowTime - 1) % 7) == 0);

        //0が来た場合は1日目で、2周回目もあり得るので、1日目とする
        if (nowTime == 0 || nowTime == 1 || nowTimeDay)
        {
            nowDayTime = 1;
        }
        else
        {
            nowDayTime = nowTime % 7;
            if (nowDayTime == 0)
            {
                nowDayTime = 7;
            }
        }

        return nowDayTime;
    }

	/// <summary>
	/// 初期化関数
	/// </summary>
	protected override void StartRun()
	{
		base.StartRun();
	
		// The top counter shows the one-based week, so nowWeek 0 is shown as 1.
		panelCountClipTop.SetNum(nowWeek + 1);

        // The x offset follows how many digits are shown: nowWeek below 9 shows one digit, and
        // below 99 two digits. nowTime 693 gives nowWeek 98 (shown as 99) and nowDayTime 7, the
        // day MoveNowWeekCount rolls this counter to 100, so it takes the three-digit offset.
        if (nowWeek < 9)
        {
            panelCountClipTop.gameObject.transform.localPosition = new Vector3(95, panelCountClipTop.gameObject.transform.localPosition.y, panelCountClipTop.gameObject.transform.localPosition.z);
        }
        else if (nowWeek < 99 && nowTime != 693)
        {
            panelCountClipTop.gameObject.transform.localPosition = new Vector3(105, panelCountClipTop.gameObject.transform.localPosition.y, panelCountClipTop.gameObject.transform.localPosition.z);
        }
        else
        {
            panelCountClipTop.gameObject.transform.localPosition = new Vector3(121, panelCountClipTop.gameObject.transform.localPosition.y, panelCountClipTop.gameObject.transform.localPosition.z);
        }

        //周回ボーナステーブル取得
        IList<MLoginBonusAround> bonusAround = DatabaseHelper.GetLoginBonusAroundList();

		//今の周回数で分岐する
        int targetNo = 0;
        int targetTimes = 0;
        // Uses the first row, in list order, whose times is greater than nowWeek; that row is the
        // next round reward. Example: times 4 and nowTime 20 give nowWeek 2, nokoriWeek 4-3 = 1
        // and nokoriDay 28-20 = 8. If no row matches, weekIcon, nokoriWeek and nokoriDay are left
        // unchanged.
        for (int i = 0; i < bonusAround.Count; i++)
        {
            if (nowWeek < bonusAround[i].times)
            {
                weekIcon.SetCommodity(bonusAround[i].commodity_type, bonusAround[i].commodity_id, string.Empty, 0, false);
                weekIcon.SetLabel("x" + bonusAround[i].commodity_num.ToString());

                nokoriWeek = bonusAround[i].times - (nowWeek + 1);
                nokoriDay = (bonusAround[i].times * 7) - nowTime;

                //次のカットインのためにNOを記録しておく
                targetNo = bonusAround[i].no + 1;
                targetTimes = bonusAround[i].times;

                //１回該当したらループは抜ける
                break;
            }
        }

        //次の位置を探す
        for (int i = 0; i < bonusAround.Count; i++)
        {
            // The row whose no follows the target gives the reward after next. Its gap in times
            // sets the label: a gap of 2 or more is shown in rounds, and a gap of 1 is shown as 7
            // days. If no row has that no, the next icon and counter are left as they were.
            if (targetNo == bonusAround[i].no)
            {
                int nextTimes = bonusAround[i].times - targetTimes;
                if (nextTimes >= 2)
                {
                    swt_L_lbl_next.Activate("AtLast_Round");
                    panelCountClipWeekDayNext.gameObject.transform.localPosition = new Vector3(-286.2f, panelCountClipWeekDayNext.gameObject.transform.localPosition.y, panelCountClipWeekDayNext.gameObject.transform.localPosition.z);
                    panelCountClipWeekDayNext.SetNum(nextTimes);
                }
                else
                {
                    swt_L_lbl_next.Activate("AtLast_Day");
                    panelCountClipWeekDayNext.gameObject.transform.localPosition = new Vector3(-310.76f, panelCountClipWeekDayNext.gameObject.transform.localPosition.y, panelCountClipWeekDayNext.gameObject.transform.localPosition.z);
                    panelCountClipWeekDayNext.SetNum(nextTimes * 7);
                }

                nextWeekIcon.SetCommodity(bonusAround[i].commodity_type, bonusAround[i].commodity_id, string.Empty, 0, false);
                nextWeekIcon.SetLabel("x" + bonusAround[i].commodity_num.ToString());

                break;
            }
        }

        //動作状態を決める
        if (nokoriDay > 7 && nokoriDay % 7 != 0)
        {
            // nokoriDay is times*7 - nowTime, so it is a multiple of 7 exactly when nowTime is.
            // Here it is not, so today is not day 7 and only the daily stamp plays.
            loginBonusState = LoginBonusState.day7OverNoChangeWeek;
        }
        else if (nokoriDay > 7 && nokoriDay % 7 == 0)
        {
            // A multiple of 7 means today is day 7 of a week: the top week counter rolls up and
            // the remaining-rounds counter rolls down. Example: times 4 and nowTime 14 give
            // nokoriDay 14.
            loginBonusState = LoginBonusState.day7OverChangeWeek;
        }
        else if (nokoriDay == 7)
        {
            loginBonusState = LoginBonusState.day7UnderNoGetWeekItem;
        }
        else if (nokoriDay <= 6 && nokoriDay != 0)
        {
            loginBonusState = LoginBonusState.day6UnderNoGetWeekItem;
        }
        else if (nokoriDay == 0)
        {
            // 0 means today completes the round. A negative nokoriDay matches no branch, so the
            // state stays none and no sequence plays.
            loginBonusState = LoginBonusState.getWeekItem;
        }

        //今と次のシリンダーの数字を配置
		if(nokoriDay == 7)
		{
            // With exactly 7 days left the counter shows 7 and stays there, because
            // Day7UnderNoGetWeekItem never calls MoveMinusWeekDayTime.
            swt_L_lbl.Activate("AtLast_Day");
            panelCountClipWeekDay.SetNum(nokoriDay);
            panelCountClipWeekDay.gameObject.transform.localPosition = new Vector3(-310.76f, panelCountClipWeekDay.gameObject.transform.localPosition.y, panelCountClipWeekDay.gameObject.transform.localPosition.z);
        }
        else if (nokoriDay < 7)
        {
            swt_L_lbl.Activate("AtLast_Day");
            // Shown one higher so that MoveMinusWeekDayTime can roll it down to the true value:
            // nokoriDay 3 shows 4 and rolls to 3, and nokoriDay 0 shows 1 and rolls to 0.
            panelCountClipWeekDay.SetNum(nokoriDay + 1);
            panelCountClipWeekDay.gameObject.transform.localPosition = new Vector3(-310.76f, panelCountClipWeekDay.gameObject.transform.localPosition.y, panelCountClipWeekDay.gameObject.transform.localPosition.z);
        }
        else
        {
            swt_L_lbl.Activate("AtLast_Round");
            // With more than a week left the counter shows rounds remaining instead of days.
            panelCountClipWeekDay.SetNum(nokoriWeek);
            panelCountClipWeekDay.gameObject.transform.localPosition = new Vector3(-286.2f, panelCountClipWeekDay.gameObject.transform.localPosition.y, panelCountClipWeekDay.gameObject.transform.localPosition.z);
        }
    }

	/// <summary>
	/// 更新関数
	/// </summary>
	protected override void UpdateRun()
	{
		base.UpdateRun();
	
        // Each sequence state starts its coroutine and returns to none in the same frame, so every
        // sequence runs only once for each time its state is set.
        switch (loginBonusState)
        {
            case LoginBonusState.none:
                break;

            case LoginBonusState.day7OverNoChangeWeek:
                StartCoroutine(Day7OverNoChangeWeek());
                loginBonusState = LoginBonusState.none;
                break;

            case LoginBonusState.day7OverChangeWeek:
                StartCoroutine(Day7OverChangeWeek());
                loginBonusState = LoginBonusState.none;
                break;

            case LoginBonusState.day7UnderNoGetWeekItem:
                StartCoroutine(Day7UnderNoGetWeekItem());
                loginBonusState = LoginBonusState.none;
                break;

            case LoginBonusState.day6UnderNoGetWeekItem:
                StartCoroutine(Day6UnderNoGetWeekItem());
                loginBonusState = LoginBonusState.none;
                break;

            case LoginBonusState.getWeekItem:
                StartCoroutine(GetWeekItem());
                loginBonusState = LoginBonusState.none;
                break;

            case LoginBonusState.tapScreen:
                // GetMouseButton stays true while the button is held; resetting the state to none
                // makes the leave happen only once.
                if (Input.GetMouseButton(0))
                {
                    GoTownScene();
                    loginBonusState = LoginBonusState.none;
                }
                break;

            default:
                loginBonusState = LoginBonusState.none;
                break;
        }
    }

    /// <summary>
    /// 週最終日　前周回持ち越し処理
    /// </summary>
    private IEnumerator Day7OverNoChangeWeek()
    {
        // Every sequence opens the same way: wait, light today's slot, wait, then press today's
        // stamp.
        yield return new WaitForSeconds(moveNowWeekTime);
        OpenFlameLight();
        yield return new WaitForSeconds(dayStampTime);

        PushDailyStamp();
        yield return new WaitForSeconds(waitDialogTime);

        //ここでサウンドを入れる
        PlaySoundOpenDailyDialog();
        OpenRewardDialog();
    }

    /// <summary>
    /// 週最終日　周回翌日処理
    /// </summary>
    private IEnumerator Day7OverChangeWeek()
    {
        yield return new WaitForSeconds(moveNowWeekTime);
        OpenFlameLight();
        yield return new WaitForSeconds(dayStampTime);

        PushDailyStamp();

        // After the stamp, the top week counter rolls up and the remaining-rounds counter rolls
        // down at the same moment.
        yield return new WaitForSeconds(weekStampTime);
        MoveNowWeekCount();
        MoveMinusWeekDayTime();
        yield return new WaitForSeconds(waitDialogTime);

        //ここでサウンドを入れる
        PlaySoundOpenDailyDialog();
        OpenRewardDialog();
    }

    /// <summary>
    /// 3日以内（上記も万能）　通常処理
    /// </summary>
    private IEnumerator Day7UnderNoGetWeekItem()
    {
        yield return new WaitForSeconds(moveNowWeekTime);
        OpenFlameLight();
        yield return new WaitForSeconds(dayStampTime);

        PushDailyStamp();
        yield return new WaitForSeconds(waitDialogTime);

        //ここでサウンドを入れる
        PlaySoundOpenDailyDialog();
        OpenRewardDialog();
    }
    
    /// <summary>
    /// 6~5日
    /// </summary>
    private IEnumerator Day6UnderNoGetWeekItem()
    {
        yield return new WaitForSeconds(moveNowWeekTime);
        OpenFlameLight();
        yield return new WaitForSeconds(dayStampTime);

        PushDailyStamp();
        // The remaining-days counter rolls down after its own delay, for example from 4 to 3.
        yield return new WaitForSeconds(moveMinusWeekDayTime);
        MoveMinusWeekDayTime();
        yield return new WaitForSeconds(waitDialogTime);

        //ここでサウンドを入れる
        PlaySoundOpenDailyDialog();
        OpenRewardDialog();
    }

    /// <summary>
    /// 周回報酬ゲット時
    /// </summary>
    private IEnumerator GetWeekItem()
    {
        yield return new WaitForSeconds(moveNowWeekTime);
        OpenFlameLight();
        yield return new WaitForSeconds(dayStampTime);

        PushDailyStamp();

        yield return new WaitForSeconds(nowWeekCountTime);
        MoveNowWeekCount();
        MoveMinusWeekDayTime();

        yield return new WaitForSeconds(weekStampTime);
        // The round reward stamp appears one step after both counters have started moving.
        PushWeekStamp();

        yield return new WaitForSeconds(waitDialogTime);

        //ここでサウンドを入れる
        PlaySoundOpenWeeklyDialog();
        // Only this sequence gives the dialog a callback. When the dialog runs it, the chain runs
        // on the GameCoreRoot singleton's coroutines: after 1 s the round reward slides aside, 0.5
        // s later the day stamps fade and the next-round effect plays, and that effect's callback
        // turns on tap-to-leave.
        OpenRewardDialog(()=>
        {
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitSec(waitNextWeekItemTime, () => 
            {
                MoveRoundRewardRoot();

                //モーションが動いた後にフェードアウトを追加する
                SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitSec(waitGoNextWeekEffectTime, () => 
                {
                    FadeOutAllStamp();

                    SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect("parts_NextRound_fx", ()=>
                    {
                        //ウィンドウクリック可能にする
                        tapScreenEffect.SetActive(true);
                        loginBonusState = LoginBonusState.tapScreen;
                    }, waitTapScreenEffectTime);
                }));
            }));
        });
    }

    /// <summary>
    /// トップ画面に戻る処理
    /// </summary>
    static public void GoTownScene()
    {
        // OnFinishEvent is used instead of the town scene and is cleared after one call. A later
        // call with no new handler set loads the town scene.
        if (OnFinishEvent != null)
        {
            OnFinishEvent();
            OnFinishEvent = null;
        }
        else
        {
            SceneManager.LoadTownScene();
        }
    }


	//各gameObject取得

	//デイリーボーナスのUIコンポーネント//
    private void GetPartsAllIcon()
    {
        // The seven day icons, parts_all_icon_0 to parts_all_icon_6, are stored in day order so
        // SetWeekAllIcon can fill them by index.
        for (int i = 0; i < 7; i++)
        {
            dayIconList.Add(GetParts<parts_all_icon>("parts_all_icon_" + i.ToString()));
        }

        weekIcon = GetParts<parts_all_icon>("parts_all_icon_week");
        nextWeekIcon = GetParts<parts_all_icon>("parts_all_icon_week_next");

		panelCountClipTop = GetParts<PanelCountClip>("Panel_Count_Clip_top");
		panelCountClipWeekDay = GetParts<PanelCountClip>("Panel_Count_Clip_week_day");
		panelCountClipWeekDayNext = GetParts<PanelCountClip>("Panel_Count_Clip_week_day_next");

        //カットイン切り替え
        swt_L_lbl = _SwitcherRootDic["swt_L_lbl"];
        swt_L_lbl_next = _SwitcherRootDic["swt_L_lbl_next"];


        //判子
        bool firstActiveFlag = false;
        if(dayStampObject == null)
        {
            dayStampObject = GetComponent<SwitcherRoot>();
        }

        if(dayStampObject == null)
        {
            dayStampObject = gameObject.AddComponent<SwitcherRoot>();
        }

        // Days before today show their pressed stamp, while today and later days are hidden. The
        // first hidden one, at index nowDayTime-1, becomes dayStampObject, the stamp
        // PushDailyStamp animates. Example: nowDayTime 3 stamps days 1 and 2 and picks
        // dayStamp[2]. Because nowDayTime is always 1 to 7, this replaces any component found
        // above.
        for (int i = 0; i < 7; i++)
        {
            dayStamp[i] = _SwitcherRootDic["Stamp_Root_" + (i + 1)];
            if(nowDayTime - 2 < i)
            {
                dayStamp[i].gameObject.SetActive(false);
                if (!firstActiveFlag)
                {
                    dayStampObject = dayStamp[i];
                    firstActiveFlag = true;
                }
                continue;
            }

            dayStamp[i].Activate("Stamp_Obj");
        }

    }

	
	//各gameObject取得関数おわり/////////
	
	//各アニメーション呼出//
	
	/// <summary>
	/// 炎を発生させる
	/// </summary>
	private void OpenFlameLight()
	{
        // nowDayTime runs from 1 to 7, so subtracting 1 gives today's zero-based slot.
        dayStampFlameLight[nowDayTime - 1].SetActive(true);
    }

	/// <summary>
	/// デイリーボーナスのスタンプを押す
	/// </summary>
	private void PushDailyStamp()
	{
		if(dayStampObject != null)
		{
            //判子の消えを短くしたので、動きを早くする
            CoroutineExtensions.WaitThenCallbackRoutine(this, 0.2f, ()=> 
            {
                PlaySoundDailyStamp();
            });

            // Today's stamp was hidden in GetPartsAllIcon; here it is shown and its press
            // animation starts, with the stamp sound scheduled 0.2 s later.
            dayStampObject.gameObject.SetActive(true);
			dayStampObject.Activate("Stamp_Anime");
		}
	}

	/// <summary>
	/// Weekのスタンプを押す
	/// </summary>
	private void PushWeekStamp()
	{
        //WeekはUIWidgetを用いたアニメーションではなく、UIに何かがつくタイプ
        weekItemGetStamp.SetActive(true);
    }


    /// <summary>
    /// ６周目までの判子を消す
    /// </summary>
    private void FadeOutAllStamp()
    {
        float reRoundTime = 0.0f;
        // Each stamp starts fading 0.25 s after the one before it; for example, the third widget
        // starts at 0.5 s.
        for(int i = 0; i < dayStampWidget.Length; i++)
        {
            FadeOutStamp(dayStampWidget[i], reRoundTime);
            reRoundTime += 0.25f;
        }
    }

    /// <summary>
    /// 判子を消す
    /// </summary>
    private void FadeOutStamp(UIWidget stampWidget, float waitTime)
    {
        StartCoroutine(Util.WaitSec(waitTime, () => 
        {
            // Alpha goes from 1 to 0 over nowWeekCountTime × 1.25 = 1.25 s.
            LeanTween.value(stampWidget.gameObject, (float val) =>
            {
                stampWidget.alpha = val;
            }, 1.0f, 0.0f, nowWeekCountTime * 1.25f);
        }));


    }


    /// <summary>
    /// プラス演出　０〜９・０９・９、９９のパターンを認識し、表示
    /// </summary>
    private void MoveNowWeekCount()
    {
		// The shown week number only moves up on day 7, when the next login starts a new week.
		if(nowDayTime == 7)
		{
        	panelCountClipTop.MovePlusCount();
		}
    }

    /// <summary>
    /// マイナス演出　０　又は　０〜６　で動作を変更　（０〜６は0001m等）
    /// </summary>
    private void MoveMinusWeekDayTime()
    {
        // PanelCountClip.MoveMinusCount decides whether anything moves; values of 0 or with more
        // than one digit stay still.
        panelCountClipWeekDay.MoveMinusCount();
    }
	

	//各アニメーション呼出しおわり/////////
	
	
	//ステート処理，及び通常処理　//

    
    /// <summary>
    /// 週のアイテムに表記する関数
    /// </summary>
    private void SetWeekAllIcon()
    {
        IList<MLoginBonus> login_bonus = DatabaseHelper.GetLoginBonusList();
        // Row i of the daily login bonus table fills day icon i, in table order.
        for(int i = 0; i < login_bonus.Count; i++)
        {
            dayIconList[i].SetCommodity(login_bonus[i].commodity_type, login_bonus[i].commodity_id, "x" + login_bonus[i].commodity_num.ToString());
        }
    }
	
	//通常処理おわり/////////
	

	//カットイン呼び出し//

    /// <summary>
    /// ボーナス表示カットイン
    /// </summary>
    private void OpenRewardDialog(Action action = null)
    {
        if (action != null)
        {
            panelDialogLoginBonus.SetAction(action);
        }

        panelDialogLoginBonus.Show();
    }

    /// <summary>
    /// 1周回報酬が端に移動する処理
    /// </summary>
    private void MoveRoundRewardRoot()
    {
        // Slides the round reward group to local x -930 over 1 s with a cubic ease in and out.
        LeanTween.moveLocalX(roundBonusRoot, -930.0f, 1.0f).setEase(LeanTweenType.easeInOutCubic);
    }

    /// <summary>
    /// スタンプ音
    /// </summary>
    private void PlaySoundDailyStamp()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(3, 16, 0.0f, false, -1, 0.05f);
    }

    private void PlaySoundOpenDailyDialog()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(12);
    }

    private void PlaySoundOpenWeeklyDialog()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(7);
    }


}//LoginBonusNewUI2.cs
