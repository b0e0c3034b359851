/*
 * Shows the end-of-quest result screen and animates the rewards in sequence, driven by a small
 * state machine that UpdateRun reads each frame. Init fills the label references and the reward
 * totals, old values and equip queues. It then fades the panel in and picks the normal or event
 * tally. When a tally ends, it moves to the first-clear effect or straight to the tap prompt;
 * equip popups are shown one per tap in between. Tapping at the end exits to the town flow.
 * Quest-end ticket and speed-clear data in UserDataManager are cleared as their effects play, and
 * all of it is cleared when the panel is destroyed.
 */
#define _DEBUGLOGFATAL
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;

public class Panel_QuestNewResult2 : UIParts2
{
	//従来資源
	private UILabel questNameLabel;
	/// <summary>
	/// Gold reward after any ticket multiplier; the tally tweens count from 0 up to this value.
	/// </summary>
	private int getGold;
	/// <summary>
	/// Experience before this quest (current exp minus getExp); the gauge animation starts from
	/// here.
	/// </summary>
	private int expOld;
	/// <summary>
	/// Experience reward after any ticket multiplier; 0 makes StartAnimation finish at once.
	/// </summary>
	private int getExp;
	/// <summary>
	/// Running amount shown by StartAnimation, raised in steps until it equals getExp.
	/// </summary>
	private int expNum;
	private MUserLv oldUserLv;
	/// <summary>
	/// Level currently shown; SetExpGuage compares each looked-up level with it to detect a
	/// level-up.
	/// </summary>
	private int oldLv;
	
	//パネル
	public	UIPanel		resultPanel;
	
	//レベル表示
	private UILabel  lvLabel;
	private UISlider expSlider;
	public	GameObject	levelUpEffect;

	/// <summary>
	/// Switcher that chooses between the normal and event status layouts.
	/// </summary>
	private SwitcherRoot switcherStatusRoot;

	private	UILabel		normalGoldLabel;
	private	UILabel		normalExpLabel;

	//イベント資源
	private UILabel eventGoldLabel;
	private UILabel eventExpLabel;

	/// <summary>
	/// Event points read from the user data at Init, already including this quest's gain.
	/// </summary>
	private int nowEventPoint;
	/// <summary>
	/// Points shown before the tally: nowEventPoint minus getEventPoint, or the display cap if
	/// nowEventPoint has reached it.
	/// </summary>
	private int oldEventPoint;
	private int getEventPoint;
	/// <summary>
	/// Event-point reward row kept when a speed clear applies; its unboosted commodity_num drives
	/// the first point tween.
	/// </summary>
	private MQuestReward getSpeedClearMQuestReward;
	private UILabel eventPointLabel;

	/// <summary>
	/// Medal count held after the quest; oldEventMedal is derived from it by taking away
	/// getEventMedal.
	/// </summary>
	private int nowEventMedal;
	private int oldEventMedal;
	private int getEventMedal;
	private UILabel eventMedalLabel;

	//画面タップ
	private	UIButton	resultPanelButton;
	public	BoxCollider resultPanelCollider;
	public	GameObject	tapScreen;
	
	//グミ
	private UIGrid			partsAllIconGrid;
	/// <summary>
	/// Drop slots under the reward grid, sorted in Init; the code fills them and hides the unused
	/// ones among the first five.
	/// </summary>
	private parts_all_icon[]	partsAllIconList;
	private	FirstClearEffect	firstClearEffect;
	
	/// <summary>
	/// Set by the first level change in SetExpGuage so that the level-up jingle plays only once per
	/// screen.
	/// </summary>
	public bool isLevelUpRun = false;
	/// <summary>
	/// Stops the StartAnimation loop; it is never reset, so the loop runs only the first time the
	/// coroutine is started.
	/// </summary>
	private bool expAnimationFlag = false;

	//アイテムドロップ
	parts_battleresult_equip_description partsBattleResultEquipDescription;

	public	GameObject	speedClearBonusEffect;
	private	GameObject	speedClearEffectObj;
	SpeedClearBonusEffect speedClearBonus;
	/// <summary>
	/// True when AwakeRun found speed-clear data; it selects the boosted event-point path in Init
	/// and EventQuestUpdate.
	/// </summary>
	bool speedClearFlag = false;
	/// <summary>
	/// Local position given to the instantiated speed-clear effect under this panel.
	/// </summary>
	readonly Vector3 speedClearToubatuPointPosition = new Vector3 (150, 83, 0);
	MQuestReward mQuestRewardEventPoint;

	/// <summary>
	/// Static set from outside this class; Init matches reward ids against it to build equip icons,
	/// and LoadTownScene clears it.
	/// </summary>
	public static TUserEquipRecord[] TUserEquipRecordAdd;

	[SerializeField]
	GameObject gamelibTicketEffect_Gold;
	[SerializeField]
	GameObject gamelibTicketEffect_Exp;
	[SerializeField]
	GameObject gamelibTicketEffect_Gold_event;
	[SerializeField]
	GameObject gamelibTicketEffect_Exp_event;
	[SerializeField]
	GameObject gamelibTicketEffect_medal;
	[SerializeField]
	GameObject gamelibTicketEffect_eventp;

	QuestQlearState questQlearState;

	/// <summary>
	/// First-clear-only rewards, filled only when this clear is the quest's first; a non-empty list
	/// routes the flow into the first-clear effect.
	/// </summary>
	List<MQuestReward> firstClearReward = new List<MQuestReward>();

	bool firstClearFlag;
	
	/// <summary>
	/// Icons of newly obtained drop equipment, queued one second after Init and popped one per tap
	/// by NormalRewardEquipWait.
	/// </summary>
	Queue<parts_equip_icon> normalRewardEquipQueue = new Queue<parts_equip_icon>();

	/// <summary>
	/// Handle of the looping tally sound effect, so that StartAnimation and OnDestroyRun can stop
	/// it.
	/// </summary>
	SoundManager.PlayHandle	loopSESource;

	MUserLv mUserLv;
	
	/// <summary>
	/// States read by UpdateRun; each handled state is reset to none before its handler runs, so a
	/// handler runs once until a callback sets a new state.
	/// </summary>
	enum QuestQlearState
	{
		none	= 0,
		init	= 1,
		normalQuestUpdate = 2,
		eventQuestUpdate = 3,
		firstQlearEffect = 4,
		normalRewardEquipWait = 5,
		/// <summary>
		/// UpdateRun only resets this state to none and calls nothing for it.
		/// </summary>
		firstRewardEquipWait = 6,
		tapScreen = 7,
	}

	/// <summary>
	/// Prepares the panel before the first frame: it starts the machine at init and hides the tap
	/// prompt, the first-clear frame and the equip description. If speed-clear data exists, it also
	/// builds the bonus effect and labels it with the first entry's buff divided by 100, so a buff
	/// of 150 shows 1.5.
	/// </summary>
	protected override void AwakeRun()
	{
		base.AwakeRun();

		questQlearState = QuestQlearState.init;

		resultPanelCollider.enabled = false;
		tapScreen.SetActive( false );

		firstClearEffect = GetParts<FirstClearEffect>( "Panel_First_ClearFlame_Root" );
		firstClearEffect.gameObject.SetActive( false );

		if (partsBattleResultEquipDescription == null) {
			partsBattleResultEquipDescription = GetParts<parts_battleresult_equip_description> ("parts_battleresult_equip_description");
		}
		
		partsBattleResultEquipDescription.SetActive (false);

		if (UserDataManager.instance._MQuestSpeedClear != null && UserDataManager.instance._MQuestSpeedClear.Length > 0) {
			speedClearFlag = true;
			speedClearEffectObj = Instantiate (speedClearBonusEffect) as GameObject;
			speedClearEffectObj.SetActive (false);
			speedClearEffectObj.transform.parent = gameObject.transform;
			speedClearEffectObj.transform.localScale = Vector3.one;
			speedClearEffectObj.transform.localPosition = speedClearToubatuPointPosition;
			speedClearBonus = speedClearEffectObj.GetComponent<SpeedClearBonusEffect> ();
			var seBonus = UserDataManager.instance._MQuestSpeedClear [0].buff / 100.0f;
			speedClearBonus.SetLabelBonusMagnification (seBonus);
		}
	}

	/// <summary>
	/// Leaves the result screen: it blocks further taps, hides the first-clear frame, clears the
	/// static equip record, exits the quest in UserDataManager and loads the login-bonus check.
	/// </summary>
	public void LoadTownScene(){

		resultPanelCollider.enabled = false;
		firstClearEffect.gameObject.SetActive( false );
		
		TUserEquipRecordAdd = null;

		UserDataManager.instance.ExitQuest ();
		SceneManager.LoadLoginBonusCheck(null);
	}

	/// <summary>
	/// Dispatches on questQlearState once per frame. Each case sets the state to none first, so the
	/// handler does not run again on the next frame; the next state comes from the handler itself
	/// or from a later tween, coroutine or tap callback.
	/// </summary>
	protected override void UpdateRun()
	{
		base.UpdateRun();

		switch( questQlearState )
		{
		case QuestQlearState.none :
			break;
		case QuestQlearState.init :
			questQlearState = QuestQlearState.none;
			try
			{
				Init();
			}
			catch( Exception e )
			{
				// Any exception thrown while Init builds the screen is logged, and the game
				// returns to the title scene instead of leaving the panel half set up.
				Debug.LogError( e.ToString() );
				SceneManager.LoadTitleScene();
			}
			break;

		case QuestQlearState.normalQuestUpdate :
			
			questQlearState = QuestQlearState.none;
			NormalQuestUpdate();
			break;
			
		case QuestQlearState.eventQuestUpdate :
			
			questQlearState = QuestQlearState.none;
			EventQuestUpdate();
			break;
			
		case QuestQlearState.firstQlearEffect :
			
			questQlearState = QuestQlearState.none;
			FirstClearEffect();
			break;

		case QuestQlearState.normalRewardEquipWait :
			questQlearState = QuestQlearState.none;
			NormalRewardEquipWait();
			break;

		case QuestQlearState.firstRewardEquipWait :
			questQlearState = QuestQlearState.none;
			break;

		case QuestQlearState.tapScreen :
			questQlearState = QuestQlearState.none;
			TapScreen();
			break;

		default :
			break;
		}
	}


	/// <summary>
	/// Entered only from FirstClearEffect when normalRewardEquipQueue is non-empty. It shows the
	/// first popup at once, then rebinds the panel tap so that each later tap shows the next queued
	/// icon. A tap on an empty queue goes back to firstQlearEffect, which now finds the queue empty
	/// and plays the first-clear effect.
	/// </summary>
	void NormalRewardEquipWait(){
		resultPanelButton.SetOnClick(delegate(){
			if (normalRewardEquipQueue.Count == 0) {
				resultPanelCollider.enabled = false;
				questQlearState = QuestQlearState.firstQlearEffect;
			} else {
				resultPanelCollider.enabled = false;
				StartCoroutine (WaitNormalRewardCoroutine ());
			}
		});
		
		StartCoroutine (WaitNormalRewardCoroutine ());
	}

	/// <summary>
	/// Pops one equip icon and toggles its description popup. It re-enables the panel collider 0.3
	/// seconds later, so taps are ignored while the popup appears.
	/// </summary>
	IEnumerator	WaitNormalRewardCoroutine(){
		
		var equipIcon = normalRewardEquipQueue.Dequeue();
		equipIcon.TogglePopUpBattleResultEquip (partsBattleResultEquipDescription);
		yield return new WaitForSeconds (0.3f);
		resultPanelCollider.enabled = true;
		
		yield return 0;
	}

	/// <summary>
	/// Works like NormalRewardEquipWait, but on the first-clear effect's own equip queue. A tap on
	/// an empty queue fires the frame animator's go_next trigger and moves to the tap prompt
	/// through SetStateEnd.
	/// </summary>
	public void FirstRewardEquipWait(){
		resultPanelButton.SetOnClick(delegate(){
			if (firstClearEffect.firstClearRewardEquipQueue.Count == 0) {
				resultPanelCollider.enabled = false;
				firstClearEffect.firstClearFlameRootAnim.SetTrigger ("go_next");
				SetStateEnd ();
			} else {
				resultPanelCollider.enabled = false;
				StartCoroutine (WaitFirstRewardCoroutine ());
			}
		});
		
		StartCoroutine (WaitFirstRewardCoroutine ());
	}

	IEnumerator	WaitFirstRewardCoroutine(){
		
		var equipIcon = firstClearEffect.firstClearRewardEquipQueue.Dequeue();
		equipIcon.TogglePopUpBattleResultEquip (partsBattleResultEquipDescription);
		yield return new WaitForSeconds (0.3f);
		resultPanelCollider.enabled = true;
		
		yield return 0;
	}

	/// <summary>
	/// Plays the first-clear jingle and frame only once no normal drop popups are waiting;
	/// otherwise it routes to normalRewardEquipWait first. Three seconds after the frame opens, it
	/// goes to the tap prompt only if the first-clear equip queue is empty; otherwise this callback
	/// leaves the state unchanged.
	/// </summary>
	void FirstClearEffect(){
		if (normalRewardEquipQueue.Count == 0) {
			SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(12);
			firstClearEffect.gameObject.SetActive (true);
			firstClearEffect.SetFirstQlearReward (firstClearReward, this);
			firstClearEffect.SetIcon ();

			this.WaitThenCallbackRoutine (3.0f, () => {
				if (firstClearEffect.firstClearRewardEquipQueue.Count == 0) {
					questQlearState = QuestQlearState.tapScreen;
				}
			});
		} else {
			questQlearState = QuestQlearState.normalRewardEquipWait;
		}
	}

	/// <summary>
	/// Plays the normal-quest tally. Any ticket effect is shown once and its data nulled; the EXP
	/// ticket effect appears only when some experience was gained. Gold then counts from 0 to
	/// getGold over 1.5 seconds, the EXP animation runs after it, and the next state depends on
	/// whether first-clear rewards exist.
	/// </summary>
	private void NormalQuestUpdate() {
		//チケット演出（ゴールド）
		if (UserDataManager.instance._QuestEndActivatedTicketEffect != null && UserDataManager.instance._QuestEndActivatedTicketEffect.gold != null) {
			gamelibTicketEffect_Gold.SetActive (true);
			//演出した後はnullにする
			UserDataManager.instance._QuestEndActivatedTicketEffect.gold = null;
		}
		//チケット演出(EXP)
		if (getExp > 0 && UserDataManager.instance._QuestEndActivatedTicketEffect != null && UserDataManager.instance._QuestEndActivatedTicketEffect.exp != null) {
			gamelibTicketEffect_Exp.SetActive (true);
			//演出した後はnullにする
			UserDataManager.instance._QuestEndActivatedTicketEffect.exp = null;
		}
		// The tween yields floats, so each value is truncated to an int for the label.
		LeanTween.value (normalGoldLabel.gameObject, (float n) => {
			normalGoldLabel.text = ((int)n).ToString();
		}, 0, getGold, 1.5f).setOnComplete (() => {
			StartCoroutine (StartAnimation (normalExpLabel, () => {
				if (firstClearReward.Count > 0) {
					questQlearState = QuestQlearState.firstQlearEffect;
				} else {
					questQlearState = QuestQlearState.tapScreen;
				}
			}));
		});
	}

	/// <summary>
	/// Plays the event-quest tally: gold, then experience, then event points and medals, with one
	/// of two orderings depending on speedClearFlag. Unlike the normal path, the EXP ticket effect
	/// here is shown whether or not experience was gained.
	/// </summary>
	private void EventQuestUpdate() {
		
		//チケット演出（ゴールド）
		if (UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.gold != null) {
			gamelibTicketEffect_Gold_event.SetActive (true);
			//演出した後はnullにする
			UserDataManager.instance._EventQuestEndActivatedTicketEffect.gold = null;
		}
		//チケット演出(EXP)
		if (UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.exp != null) {
			gamelibTicketEffect_Exp_event.SetActive (true);
			//演出した後はnullにする
			UserDataManager.instance._EventQuestEndActivatedTicketEffect.exp = null;
		}

		LeanTween.value (eventGoldLabel.gameObject, (float n) => {
			eventGoldLabel.text = ((int)n).ToString();
		}, 0, getGold, 1.5f).setOnComplete (() => {
			StartCoroutine (StartAnimation (eventExpLabel, () => {
				//スピードクリアしていたらスピードクリアのイベントポイントを演出する
				if(speedClearFlag){
					// Speed-clear path, first stage. The points count up by the unboosted reward
					// number on top of oldEventPoint. With oldEventPoint 1000, a reward of 100 and
					// a buff of 150, the label stops at 1100.
					LeanTween.value (eventPointLabel.gameObject, (float m) => {
						//レベルアップすると演出の都合でマイナスの値になってしまうので、Oldポイントに今回得たポイントを足すことで調整する。
						int shownPoints = oldEventPoint + (int)m;
						eventPointLabel.text = shownPoints.ToString();
						if (shownPoints > TUserEventPoints.maxDisplayPoint) {
							eventPointLabel.text = TUserEventPoints.maxDisplayPoint.ToString ();
						}
					}, 0, getSpeedClearMQuestReward.commodity_num, 1).setOnComplete (() => {
						//メダルを演出する
						LeanTween.value (eventMedalLabel.gameObject, (float p) => {
							int shownMedals = oldEventMedal + (int)p;
							eventMedalLabel.text = shownMedals.ToString();
							if (shownMedals > TUserItem.maxDisplayItemNum) {
								eventMedalLabel.text = TUserItem.maxDisplayItemNum.ToString ();
							}
						}, 0, getEventMedal, 1).setOnComplete (() => {

							speedClearEffectObj.SetActive (true);

							// The label's current number, read back after the display cap may have
							// applied, becomes the start of the final boost tween.
							float textEventPoint = eventPointLabel.text.ToInt ();
							Debug.LogError ("textEventPoint = " + textEventPoint);
							((MonoBehaviour)GameCoreRoot.instance).WaitThenCallbackRoutine (3.0f, () => {
								//最後にイベントポイントを加算演出する
								LeanTween.value (eventPointLabel.gameObject, (float m) => {
									// The final tween runs from the shown value to displaypoints,
									// the same field Init read into nowEventPoint. In the example
									// it goes from 1100 to 1150, because the boosted gain was
									// ceil(100 × 1.5) = 150.
									eventPointLabel.text = ((int)m).ToString();
									//最大表示値を超えている場合は最大表示値で止める
									if (m > TUserEventPoints.maxDisplayPoint) {
										eventPointLabel.text = TUserEventPoints.maxDisplayPoint.ToString ();
									}
								}, textEventPoint, UserDataManager.instance._UserDataCur.t_user_event_points.displaypoints, 1).setOnComplete (()=>{ 


									if (firstClearReward.Count > 0) {
										questQlearState = QuestQlearState.firstQlearEffect;
									} else {
										questQlearState = QuestQlearState.tapScreen;
									}
								});
							});
						});
					});
				}
				else{



					//イベントチケット受放出
					if( UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.eventp != null)
					{
						gamelibTicketEffect_eventp.SetActive(true);
						//演出した後はnullにする
						UserDataManager.instance._EventQuestEndActivatedTicketEffect.eventp = null;
					}
					
					// Non-speed-clear path: the points count up by the full getEventPoint from
					// oldEventPoint, so the label ends at nowEventPoint unless the display cap was
					// reached first.
					LeanTween.value (eventPointLabel.gameObject, (float m) => {
						int shownPoints = oldEventPoint + (int)m;
						eventPointLabel.text = shownPoints.ToString();
						if (shownPoints > TUserEventPoints.maxDisplayPoint) {
							eventPointLabel.text = TUserEventPoints.maxDisplayPoint.ToString ();
						}
					}, 0, getEventPoint, 1).setOnComplete (() => {


						//イベントチケット受放出
						if(   UserDataManager.instance._EventQuestEndActivatedTicketEffect != null
						   && UserDataManager.instance._EventQuestEndActivatedTicketEffect.drop != null)
						{
							gamelibTicketEffect_medal.SetActive(true);
							//演出した後はnullにする
							UserDataManager.instance._EventQuestEndActivatedTicketEffect.drop = null;
						}



						LeanTween.value (eventMedalLabel.gameObject, (float p) => {
							int shownMedals = oldEventMedal + (int)p;
							eventMedalLabel.text = shownMedals.ToString();
							if (shownMedals > TUserItem.maxDisplayItemNum) {
								eventMedalLabel.text = TUserItem.maxDisplayItemNum.ToString ();
							}
						}, 0, getEventMedal, 1).setOnComplete (() => {
							if (firstClearReward.Count > 0) {
								questQlearState = QuestQlearState.firstQlearEffect;
							} else {
								questQlearState = QuestQlearState.tapScreen;
							}
						});
					});
				}
			}));
		});
	}

	/// <summary>
	/// Runs the experience count-up, one step per frame, then waits 0.5 seconds and calls action.
	/// Each step adds ceil(getExp/40), so the count takes about 40 frames. With getExp 100 the step
	/// is 3: the label reads 3, 6, …, 99, and the next step overshoots and is clamped to 100. It
	/// ends at once when the user is at max level or getExp is 0; in that case the loop sound never
	/// starts.
	/// </summary>
	private IEnumerator StartAnimation(UILabel expLabel,Action action) {
		
		while(!expAnimationFlag) {
			//LVMAXになったらアニメーション終了
			if(UserDataManagerBase.t_user.isLvMax) {
				expAnimationFlag = true;
				break;
			}

			if(getExp == 0)
			{
				expAnimationFlag = true;
				break;
			}

			if(expNum <= getExp) {

				// The step is computed from getExp alone, so the number of frames stays about the
				// same whatever the reward size.
				expNum += (int)Math.Ceiling(getExp/40.0);
				if( loopSESource == null )
				{
					//インゲーム中・リザルト中用の音声を再生固定
					loopSESource = SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 6, 0.0f, true );
				}
				if(expNum < getExp) {
						
					expLabel.text = expNum.ToString();
					// While counting, the gauge follows expOld plus the shown amount; the last
					// step uses the user's real current exp instead.
					int oldExp = expOld + expNum;
						
					SetExpGuage(oldExp);
				}else{
					expNum = getExp;
					expLabel.text = expNum.ToString();
					SetExpGuage(UserDataManagerBase.t_user.exp);
				}
			
				yield return 0;
			}
			
			// Reached on the same frame as the clamping step, so the loop sound stops and the loop
			// ends right after the final value is drawn.
			if (expNum == getExp) {
				if( loopSESource != null )
				{
					loopSESource.Stop();
				}
				expAnimationFlag = true;
			}
		}
		//流れるアニメーション終了後
		yield return new WaitForSeconds (0.5f);
		action ();
		yield return 0;
	}

	/// <summary>
	/// Sets the level label and gauge for an absolute exp total. When the looked-up level differs
	/// from oldLv, it updates the label, plays the level-up sound and spawns a new level-up effect;
	/// a multi-level jump therefore gives one effect per level crossed, but only one jingle.
	/// </summary>
	void SetExpGuage(int exp) {

		mUserLv = DatabaseHelper.GetUserLvByPoint(exp);
		
		if(oldLv != mUserLv.lv) {
			oldLv = mUserLv.lv;
			lvLabel.text = mUserLv.lv.ToString();

			if (!isLevelUpRun) {
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(16, null, 0.0f);
				isLevelUpRun = true;
			}

			//SEを鳴らす
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 20, 0.0f, false);
			var levelUpPartHandle = GameObject.Instantiate (levelUpEffect) as GameObject;
			levelUpPartHandle.transform.parent = transform;
			levelUpPartHandle.transform.localPosition = new Vector3 (0, 0, 0);
			levelUpPartHandle.transform.localScale = Vector3.one;

		}

		// The gauge is the fraction of the level's range already reached, with max_exp treated as
		// inclusive. For min_exp 100, max_exp 199 and exp 150 it gives 50 / 100 = 0.5.
		float guagePer = (float)(exp - mUserLv.min_exp) / ((mUserLv.max_exp + 1) - mUserLv.min_exp);
		expSlider.value = guagePer;
	}

	/// <summary>
	/// Final state: it reports achievements, shows the tap prompt and rebinds the panel tap so that
	/// the next tap leaves through LoadTownScene.
	/// </summary>
	public void TapScreen() {

		// 実績チェック状況報告
		AchievementHelper.instance.Report(UserDataManager.instance._AchievementResult);

		// 画面説明表示
		tapScreen.SetActive(true);
		resultPanelCollider.enabled = true;
		
		resultPanelButton.SetOnClick(()=>{
			// ロード開始
			LoadTownScene();
		});
	}

	/// <summary>
	/// Builds the whole screen from user and database data before anything animates. It finds the
	/// labels, decides between normal and event quest and detects a first clear. It then splits the
	/// rewards into exp, gold, event points, medals, first-clear items and drop icons, and sets the
	/// starting level and gauge from expOld. Finally it fades the panel in and chooses the first
	/// tally state.
	/// </summary>
	private void Init(){

		gamelibTicketEffect_Gold.SetActive (false);
		gamelibTicketEffect_Exp.SetActive (false);
		gamelibTicketEffect_Gold_event.SetActive (false);
		gamelibTicketEffect_Exp_event.SetActive (false);
		gamelibTicketEffect_medal.SetActive (false);
		gamelibTicketEffect_eventp.SetActive (false);

		questNameLabel = _UILabelDic["Label_QuestName"];

		switcherStatusRoot = _SwitcherRootDic["swt_Status"];

		switcherStatusRoot.Activate ("Status_Normal");
		switcherStatusRoot.Activate ("Status_Event");

		normalGoldLabel					= _UILabelDic["Label_GoldValue"];
		normalExpLabel					= _UILabelDic["Label_ExpValue"];
		
		eventGoldLabel					= _UILabelDic["Label_GoldValue_event"];
		eventExpLabel					= _UILabelDic["Label_ExpValue_event"];

		eventPointLabel					= _UILabelDic["Label_PointValue_"];
		eventMedalLabel					= _UILabelDic["Label_MedalValue"];

		if (UserDataManager.gMEventInfo != null) {
			_UITextureDic ["icon_Medal"].mainTexture = GetIconAndName.GetEventMedalIcon (UserDataManager.gMEventInfo.event_medal_id);
		}
		
		lvLabel							= _UILabelDic["Label_lvVal"];
		expSlider						= _UISliderDic["meter_slider"];
		resultPanelButton = _UIButtonDic["Result_Quest01_root"];

		//グリッドを取得
		partsAllIconGrid = _UIGridDic["DropCardList"];
		
		//通常かイベントかを判定する
		QuestType questType = (QuestType)UserDataManager.instance._QuestActive.area_type; 
		
		partsAllIconList = partsAllIconGrid.gameObject.GetComponentsInChildren<parts_all_icon> ();
		// Sorts the slots by the last character of each GameObject name, read as a number, so the
		// slots fill in the order of their name suffixes rather than their hierarchy order.
		Array.Sort (partsAllIconList, (parts_all_icon a, parts_all_icon b)=>{
			return a.gameObject.name.Substring( a.gameObject.name.Length - 1, 1 ).ToInt() - b.gameObject.name.Substring( b.gameObject.name.Length - 1, 1 ).ToInt();
		});
		
		foreach(var cardIcon in partsAllIconList) {
			//コライダー一部見えているため、非表示パネル余白消すために実行時に非表示
			StartCoroutine (Util.Wait2Frame (()=>{
				BoxCollider iphoneXenanbleBoxColloder = cardIcon.gameObject.GetComponentInChildren<BoxCollider>();
				if( iphoneXenanbleBoxColloder != null ){
					iphoneXenanbleBoxColloder.enabled=false;
				}
				
			}));
		}

		// Sends the quest-end analytics event with the quest and area ids right away rather than
		// stacking it for later.
		TapJoyEvent.QuestEnd questEndTapJoyEvent = new TapJoyEvent.QuestEnd ();
		questEndTapJoyEvent.SetQuestId (UserDataManager._QuestId);
		questEndTapJoyEvent.SetStart (UserDataManager._AreaId);
		TapJoyManager.StackCustomEvent (questEndTapJoyEvent);
		TapJoyManager.SendAllCustomEvent ();

		firstClearFlag = false;
		
		foreach (TUserQuest userQuest in UserDataManager.instance._UserDataCur.t_user_quest) {
			// A clears count of exactly 1 for this quest marks this result as its first clear.
			// Only three quest ids also send an Adjust event.
			if (userQuest.quest_id == UserDataManager._QuestId && userQuest.clears == 1) {
				switch (UserDataManager._QuestId) {
				case 10003:
					AdjustEvent adjust10003 = new AdjustEvent ("ADJUST_EVENT_TOKEN_10003");
					Adjust.trackEvent (adjust10003);
					break;
				case 11005:
					AdjustEvent adjust11005 = new AdjustEvent ("ADJUST_EVENT_TOKEN_11005");
					Adjust.trackEvent (adjust11005);
					break;
				case 14005:
					AdjustEvent adjust14005 = new AdjustEvent ("ADJUST_EVENT_TOKEN_14005");
					Adjust.trackEvent (adjust14005);
					break;
				}
				//このクエストを初めてクリアした場合に真
				firstClearFlag = true;
				break;
			}
		}
		
		var questInfo = DatabaseHelper.GetQuest(UserDataManager._AreaId,UserDataManager._QuestId);

		questNameLabel.text = questInfo.name;
		
		if (questType == QuestType.eventQuest) {

			eventGoldLabel.text = 0.ToString();
			eventExpLabel.text = 0.ToString();
			
			nowEventPoint = UserDataManager.instance._UserDataCur.t_user_event_points.displaypoints;

			eventPointLabel.text = nowEventPoint.ToString();
			eventMedalLabel.text = 0.ToString();

			switcherStatusRoot.Activate ("Status_Event");
			
			//メダルアイテムを取得する
			var eventInfo = DatabaseHelper.GetMEventInfo( UserDataManager.instance._QuestActive.area_type_param );
			if(eventInfo != null)
			{
				var eventMedalNum = UserDataManager.instance.GetTUserItem( eventInfo.event_medal_id );
				nowEventMedal = eventMedalNum.num;
				eventMedalLabel.text = nowEventMedal.ToString();
			}
			
		} else {
			normalGoldLabel.text = 0.ToString();
			normalExpLabel.text = 0.ToString();

			switcherStatusRoot.Activate ("Status_Normal");
		}	
		
		var mQuestRewardList = DatabaseHelper.GetQuestRewardList (UserDataManager._QuestId.ToString());
		//アイコンに表示する報酬を保持
		List<MQuestReward> otchgetedCardDatas = new List<MQuestReward>();
		
		foreach(var reward in mQuestRewardList) {
			//初回かどうか
			if (reward.first_flag == 0) {
				
				//獲得報酬
				if(reward.commodity_type == (int)CommodityType.exp) {
					
					// Ticket multipliers are percentages applied with ceil. An exp reward of 100
					// with an effect of 150 becomes 150, and one of 101 becomes ceil(151.5) = 152.
					getExp = reward.commodity_num;
					
					if( questType == QuestType.eventQuest )
					{
						if( UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.exp != null )
						{
							//獲得したExpにチケットの補正をかける
							getExp = (int)Math.Ceiling(getExp * (UserDataManager.instance._EventQuestEndActivatedTicketEffect.exp.effect / 100.0f));
						}
					}
					else
					{
						if( UserDataManager.instance._QuestEndActivatedTicketEffect != null && UserDataManager.instance._QuestEndActivatedTicketEffect.exp != null )
						{
							//獲得したExpにチケットの補正をかける
							getExp = (int)Math.Ceiling(getExp * (UserDataManager.instance._QuestEndActivatedTicketEffect.exp.effect / 100.0f));
						}
					}
					
					//LVMAX時は演出しない
					if (UserDataManagerBase.t_user.isLvMax) {
						// At max level the rest of this reward's processing is skipped, so expOld
						// keeps its default of 0 and the gauge path later uses max level instead.
						continue;
					} else {
						expOld = UserDataManager.instance._UserDataCur.t_user.exp - getExp;
					}
					
				}else if(reward.commodity_type == (int)CommodityType.gold) {
					
					getGold = reward.commodity_num;
					if( questType == QuestType.eventQuest )
					{
						if( UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.gold != null )
						{
							//獲得したゴールドにチケットの補正をかける
							getGold = (int)Math.Ceiling(getGold * (UserDataManager.instance._EventQuestEndActivatedTicketEffect.gold.effect / 100.0f));
						}
					}
					else
					{
						if( UserDataManager.instance._QuestEndActivatedTicketEffect != null && UserDataManager.instance._QuestEndActivatedTicketEffect.gold != null )
						{
							//獲得したゴールドにチケットの補正をかける
							getGold = (int)Math.Ceiling(getGold * (UserDataManager.instance._QuestEndActivatedTicketEffect.gold.effect / 100.0f));
						}
					}
				}else{
					// Rewards that are neither exp nor gold, and not first-clear-only, become drop
					// icons in list order.
					otchgetedCardDatas.Add(reward);
				}
			}

			// This check and the medal check below run for first-clear rewards too, because they
			// sit outside the first_flag test.
			if( reward.commodity_type == (int)CommodityType.eventp ) {
				
				if (speedClearFlag) {
					//今回獲得したイベントポイント
					getEventPoint = (int)Math.Ceiling (reward.commodity_num * (UserDataManager.instance._MQuestSpeedClear [0].buff / 100.0f));
					
					//獲得したイベントポイントにチケットの補正をかける
					if(UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.eventp != null)
					{
						getEventPoint = (int)Math.Ceiling ( getEventPoint * (UserDataManager.instance._EventQuestEndActivatedTicketEffect.eventp.effect / 100.0f) );
					}

					getSpeedClearMQuestReward = reward;
					Debug.LogError ("スピードクリアしてゲットしたポイントは = " + getEventPoint + " UserDataManager.upEventPoinst = " + UserDataManager.instance._UserDataUp.t_user_event_points);
				} else {
					//今回獲得したイベントポイント
					getEventPoint = reward.commodity_num;

					//獲得したイベントポイントにチケットの補正をかける
					if(UserDataManager.instance._EventQuestEndActivatedTicketEffect != null && UserDataManager.instance._EventQuestEndActivatedTicketEffect.eventp != null)
					{
						getEventPoint = (int)Math.Ceiling ( getEventPoint * (UserDataManager.instance._EventQuestEndActivatedTicketEffect.eventp.effect / 100.0f) );
					}
				}
				
				//最大値か、まだ最大値ではないか
				if (TUserEventPoints.maxDisplayPoint <= nowEventPoint) {
					oldEventPoint = TUserEventPoints.maxDisplayPoint;
					eventPointLabel.text = TUserEventPoints.maxDisplayPoint.ToString ();
				} else {
					oldEventPoint = nowEventPoint - getEventPoint;
					eventPointLabel.text = oldEventPoint.ToString ();
					
				}
			}else if( reward.commodity_type == (int)CommodityType.m_medal ) {
				
				//今回獲得したメダルの枚数
				getEventMedal = reward.commodity_num;
				oldEventMedal = nowEventMedal - getEventMedal;
				Debug.LogError ("oldEventMedal = " + oldEventMedal + " maxDisplayItemNum = " + TUserItem.maxDisplayItemNum);

				// The starting medal count is also clamped to the item display cap, both for
				// display and for the tween's start.
				if (oldEventMedal < TUserItem.maxDisplayItemNum) {
					Debug.LogError("メダルはカンストしていない oldEventMedal = " + oldEventMedal);
					eventMedalLabel.text = oldEventMedal.ToString ();
				} else {
					Debug.LogError ("メダルはカンストしている oldEventMedal = " + oldEventMedal);
					oldEventMedal = TUserItem.maxDisplayItemNum;
					eventMedalLabel.text = TUserItem.maxDisplayItemNum.ToString ();
				}
			}

			if ( firstClearFlag && reward.first_flag == 1)//初回報酬でかつ初回クリアである場合
			{
				firstClearReward.Add (reward);
			}
		}
		
		int slotIndex = 0;
		//新規カード
		List<parts_all_icon> newTUserEquip = new List<parts_all_icon>();
		// Ids already marked New; the set is also handed to the first-clear effect at the end of
		// Init.
		HashSet<int> checkIdList = new HashSet<int>();
		for(slotIndex=0;slotIndex<otchgetedCardDatas.Count;slotIndex++)
		{
			// Fills slot i from the i-th drop reward; partsAllIconList must have at least as many
			// slots as there are drop rewards.
			partsAllIconList[slotIndex].SetCommodity(otchgetedCardDatas[slotIndex].commodity_type,otchgetedCardDatas[slotIndex].commodity_id);
			partsAllIconList[slotIndex].SetLabel( "x" + otchgetedCardDatas[slotIndex].commodity_num.ToString() );
			
			//コライダー一部見えているため、非表示パネル余白消すために実行時に非表示
			partsAllIconList[slotIndex].GetComponentInChildren<BoxCollider>().enabled = false;


			// A drop becomes a detailed equip icon only when its id appears in the static equip
			// record. The popup queue then gets only the first slot for each such id.
			if(TUserEquipRecordAdd != null){
				foreach( TUserEquipRecord tUserEquipRecord in TUserEquipRecordAdd ) {
					if( otchgetedCardDatas[slotIndex].commodity_id == tUserEquipRecord.equip_id){
						
						//ドロップ装備かつ初めて出た装備であるかを判定する
						//まずはidからMequip情報を取得する
						MEquip mEquip = DatabaseHelper.GetMEquipById( otchgetedCardDatas[slotIndex].commodity_id.ToString() );
						//MEquip情報から装備のダミーを作成して
						TUserEquip tUserEquip = mEquip.GetDummyTUserEquip( otchgetedCardDatas[slotIndex].param );
						
						// The New mark and popup queue entry are given only while this reward's id
						// is not already recorded in checkIdList.
						bool getedNewCardFlag = false;
						foreach( MQuestReward m in otchgetedCardDatas )
						{
							foreach( int id in checkIdList )
							{
								if( id == otchgetedCardDatas[slotIndex].commodity_id )
								{
									getedNewCardFlag = true;
									break;
								}
							}
							
							if( getedNewCardFlag ){
								break;
							}
						}
						
						if( !getedNewCardFlag )
						{
							//New表記を付けるかどうか
							tUserEquip._NewFlag = true;
							//New表記のリストにつめる
							newTUserEquip.Add( partsAllIconList[slotIndex] );
							checkIdList.Add( otchgetedCardDatas[slotIndex].commodity_id );
							
						}
						
						
						partsAllIconList[slotIndex].SetTUserEquip(tUserEquip,"");
						break;
					}
				}
			}
			
		}
		//演出
		firstClearEffect.checkIdList = checkIdList;

		// Equip icons are queued one second later, so FirstClearEffect sees them only if it runs
		// after that delay.
		this.WaitThenCallbackRoutine(1, delegate () {
			foreach (parts_all_icon pai in newTUserEquip) {
				normalRewardEquipQueue.Enqueue(pai._PartsEquipIcon);
			}
		});

		// Hides every unused slot among the first five.
		for(;slotIndex < 5;slotIndex++)
		{
			partsAllIconList[slotIndex].SetActive(false);
		}
		

		if (UserDataManagerBase.t_user.isLvMax) {
			lvLabel.text = UserDataManagerBase.t_user.max_lv.ToString ();
		} else {
			// The starting level comes from expOld, the experience before this quest, so the later
			// count-up can cross level boundaries.
			oldUserLv = DatabaseHelper.GetUserLvByPoint(expOld);

			if (oldUserLv == null) {
				Debug.LogError( "oldUserLv null error" );
			} else {
				oldLv = oldUserLv.lv;
			}

			lvLabel.text = oldLv.ToString();
		}

		float guagePer;
		if (UserDataManagerBase.t_user.isLvMax) {
			guagePer = 0;
		} else {
			// Same formula as SetExpGuage, applied to the pre-quest experience.
			guagePer = (float)(expOld - oldUserLv.min_exp) / ((oldUserLv.max_exp + 1) - oldUserLv.min_exp);
		}

		expSlider.value = guagePer;

		// Fades the panel from transparent to opaque over 0.5 seconds; the tally state is set only
		// once the fade is complete.
		LeanTween.value (resultPanel.gameObject, (float val) => {
			resultPanel.alpha = val;
		}, 0, 1, 0.5f).setOnComplete (() => {

			if (questType == QuestType.eventQuest) {
				questQlearState = QuestQlearState.eventQuestUpdate;
			} else {
				questQlearState = QuestQlearState.normalQuestUpdate;
			}
		});

		//リザルト後ノベル再生チェック
		TownNovelManager.NovelCheckQuestEnd();
	}


	/// <summary>
	/// Moves the flow to the tap prompt, which UpdateRun runs on the next frame.
	/// </summary>
	public void SetStateEnd(){
		questQlearState = QuestQlearState.tapScreen;
	}

	/// <summary>
	/// Stops the loop sound if it is still playing, and clears the speed-clear and ticket-effect
	/// data in UserDataManager so that none of it is read after this screen.
	/// </summary>
	protected override void OnDestroyRun(){
		base.OnDestroyRun();

		if( loopSESource != null )
		{
			loopSESource.Stop();
		}
		//クエストシーン終了
		UserDataManager.instance._MQuestSpeedClear = null;
		UserDataManager.instance._QuestEndActivatedTicketEffect = null;
		UserDataManager.instance._EventQuestEndActivatedTicketEffect = null;
	}
}
