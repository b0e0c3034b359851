/*
 * Runs the login bonus screen. Two frames after Start it fills the reward dialog with the user's
 * new presents and freezes the treasure boxes. It then derives the lap and the day within the lap
 * from the login count, shows the next lap reward, and places the row of boxes. Update steps a
 * small state machine. Each day state starts one timed coroutine and drops to none; the delayed
 * callback slides the row and sets dialogOpen. That state plays the box animation and opens the
 * dialog after a further delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoginBonusNewUI : SingletonMonoBehaviour<LoginBonusNewUI>
{
	enum LoginBonusState
	{
		none,
		day1,
		day7,
		dayEtc,
		dialogOpen,
	}
	
	public GameObject[] TreasureBox;
	
	public UILabel labelLapNum;				//ログイン周回数
	public UILabel lastLapNum;					//次の周回ログイン数
	public parts_all_icon lapPresentCardIcon;	//次の周回のアイコン
	public UILabel lapPresentName;				//周回プレゼント名称
	
	/// <summary>
	/// Local X of the box row for each of the seven slots, 400 units apart. Index 0 is the position
	/// used for the first day.
	/// </summary>
	float[]		treasureBoxPosition	= {
		0f,
		-400f,
		-800f,
		-1200f,
		-1600f,
		-2000f,
		-2400f
	};
	float		moveTime			= 0.4f;
	
	/// <summary>
	/// Stays none until Start's delayed callback picks a day state, so Update does nothing before
	/// then.
	/// </summary>
	LoginBonusState loginBonusState;
	
	PanelDialogLoginBonus panelDialogLoginBonus;
	public GameObject loginBoxRoot;

	int nowTime;				//現在の日数
	int nowWeek;				//現在の周回数
	int nowDay;				//現在の1週間での何日目か
	
	public GameObject loginBonusFx;
	public GameObject presentCardIconEffect;
	
	public static System.Action	OnFinishEvent;
	bool						dialogFlag;
	
	void Start ()
	{
		StartCoroutine(Util.Wait2Frame(()=>{
			
			lapPresentCardIcon	= GameObject.Find("parts_all_icon").GetComponent<parts_all_icon>();
			
			loginBonusFx.SetActive(false);
					
			panelDialogLoginBonus	= SingletonMonoBehaviour<DialogDispatcher>.instance.GetDialogEff<PanelDialogLoginBonus>();
			
			foreach(TUserPresent getItem in UserDataManager.instance._UserDataAdd.t_user_present) {
				panelDialogLoginBonus.SetItem(getItem.commodity_type, getItem.commodity_id, getItem.commodity_num);
			}
			panelDialogLoginBonus.SetUIGrid();

			//宝箱のアニメーションを停める
			foreach(GameObject tBox in TreasureBox) {
				tBox.GetComponent<Animator>().enabled = false;
				
				ParticleSystem particleSystem = tBox.GetComponentInChildren<ParticleSystem>();
				if(particleSystem != null) {
					particleSystem.transform.gameObject.SetActive(false);
				}
			}
			//ログイン数を取得
			nowTime = UserDataManagerBase.t_user_login.times;
			// Zero-based lap number. Logins 1 to 7 give lap 0, and login 8 gives lap 1.
			nowWeek = ((nowTime -1) / 7);	

			//ログイン周回数表示
			labelLapNum.text = (nowWeek + 1).ToString();	//周回数は現在の周回数なので、＋１する
			
			var	lapPresentList	= DatabaseHelper.GetLoginBonusAroundList();
			// Takes the first list entry, in list order, whose times exceeds the current lap. If
			// no entry matches, the lap reward labels keep their previous text.
			for(int i=0; i<lapPresentList.Count; i++){
				if(nowWeek < lapPresentList[i].times){
					lapPresentCardIcon.SetCommodity( lapPresentList[i].commodity_type, lapPresentList[i].commodity_id);
					lapPresentCardIcon.SetLabel( lapPresentList[i].commodity_num.ToString() );
					// Laps left until that reward. For example, times 2 in lap 0 gives "1"; when
					// it reaches "0", the dialogOpen state plays the extra effect.
					lastLapNum.text = (lapPresentList[i].times - (nowWeek + 1)).ToString();	//周回数は現在の周回数なので、＋１する
					lapPresentName.text = GetIconAndName.GetItemName(lapPresentList[i].commodity_type, lapPresentList[i].commodity_id);
					// 周回プレゼントの名称も代入する。
					break;
				}
			}
			
			//ブラックアウト解除
			FadeManager.FadeBlack(false, 0.5f);

			//1日目
			if(nowTime == 1){	
				loginBoxRoot.transform.localPosition = new Vector3(treasureBoxPosition[0], -208f, 0);
				nowDay = 1; 	//rootを-1の位置に設定し、nowDayを1に設定
				loginBonusState = LoginBonusState.day1;
			}
			else if((nowTime -1) % 7 == 0){	//7日ごと	7日目
				loginBoxRoot.transform.localPosition = new Vector3(treasureBoxPosition[6], -208f, 0);
				nowDay = 1;		//rootを-6の位置に設定し、nowDayを1に設定
				loginBonusState = LoginBonusState.day7;
			}
			else{	//2日目～6日目　8日目～13日目
				// Example with login 10: 9 % 7 = 2, so the row starts at index 1 and Update slides
				// it to index 2, and nowDay = 10 % 7 = 3. With login 7, nowDay comes out 0 and is
				// turned into 7.
				loginBoxRoot.transform.localPosition = new Vector3(treasureBoxPosition[(nowTime -1) % 7 -1], -208f, 0);
				nowDay = nowTime % 7 ;
				if(nowDay == 0){
					nowDay = 7;
				}
				loginBonusState = LoginBonusState.dayEtc;
			}
		}));
	}
	
	void Update ()
	{
		switch(loginBonusState)
		{
			//ボタンを押すのを待つ
			case LoginBonusState.none:
				break;
			//１日目初期位置のまま
			case LoginBonusState.day1:
				// Each day state starts its coroutine and immediately switches to none, so the
				// coroutine starts only once; its callback later sets dialogOpen.
				StartCoroutine( WaitSec(0.3f,
				        ()=>{
							loginBonusState = LoginBonusState.dialogOpen;
							return;
				}) );	//0.3f
				loginBonusState = LoginBonusState.none;
				break;
			
			case LoginBonusState.day7:
				StartCoroutine( WaitSec(1f,
				        ()=>{
							//指定の位置へ移動
				            LeanTween.moveLocalX(loginBoxRoot, treasureBoxPosition[0], moveTime);
							loginBonusState = LoginBonusState.dialogOpen;
							return;
				}) );	//1f
				loginBonusState = LoginBonusState.none;
				break;
			
			case LoginBonusState.dayEtc:
				StartCoroutine( WaitSec(1f,
				        ()=>{
							//指定の位置へ移動
				            LeanTween.moveLocalX(loginBoxRoot, treasureBoxPosition[(nowTime -1)% 7], moveTime);
							loginBonusState = LoginBonusState.dialogOpen;
							return;
				}) );	//1f
				loginBonusState = LoginBonusState.none;
				break;
			
			//報酬物オープンを演出するダイアログを表示
			case LoginBonusState.dialogOpen:
				// The 5-second extra effect plays only on day 7 of a lap when the next lap
				// reward's countdown has reached "0".
				if(nowDay == 7 && lastLapNum.text == "0")
				{
					StartCoroutine( WaitSecEffect(1f + moveTime, 5,
				        ()=>{
							//エフェクトを発生させる
							SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(12, null);
							// nowDay runs from 1 to 7, so it maps to boxes 0 to 6.
							TreasureBox[nowDay-1].GetComponentInChildren<Animator>().enabled = true;
							StartCoroutine(WaitOpenDialog());
					}));
				}
				else
				{
					StartCoroutine( WaitSec(1f + moveTime,
				        ()=>{
							//エフェクトを発生させる
							SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(12, null);
							TreasureBox[nowDay-1].GetComponentInChildren<Animator>().enabled = true;
							StartCoroutine(WaitOpenDialog());
					}));
				}
				loginBonusState = LoginBonusState.none;

				break;
			
			default:
				break;
		}
	}
	
	IEnumerator	WaitSec(float seconds, System.Action action=null)
	{
		yield return new WaitForSeconds(seconds);
		if(action != null)
		{
			action();
		}
		yield return 0;
	}
	
	/// <summary>
	/// action is invoked without a null check, so callers must pass one.
	/// </summary>
	IEnumerator	WaitSecEffect(float seconds, float effectSeconds, System.Action action)
	{
		yield return new WaitForSeconds(seconds);
		loginBonusFx.SetActive(true);
		yield return new WaitForSeconds(effectSeconds);
		loginBonusFx.SetActive(false);
		action();
		yield return 0;
	}
	
	IEnumerator	WaitOpenDialog()
	{
		// Waits 2.4 s after the box animation starts before it hides the icon effect and shows the
		// reward dialog.
		yield return new WaitForSeconds(2.4f);
		presentCardIconEffect.SetActive(false);
		panelDialogLoginBonus.Show(null);
		yield return 0;
	}
	
	//タウンシーンへ行く
	public void		GoTownScene()
	{
		//フェードさせる必要は、このタイミングではもうないはず。
		
		StartCoroutine( WaitSec(0.1f,
		        ()=>{
				// OnFinishEvent is static; when it is null, the town scene loads instead.
				if ( OnFinishEvent != null )	OnFinishEvent();
				else{
					SceneManager.LoadTownScene();
				}
		}));
	}
}
