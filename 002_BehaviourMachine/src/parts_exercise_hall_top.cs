/*
 * Runs the exercise hall's top view. Its three buttons open the weapon skill list, the
 * title-change list, or the achievements UI. The back button either closes the town UI or returns
 * from the title list. On its first update it requires the town exercise hall quest to have been
 * cleared at least once; otherwise a dialog closes the UI. After that, and after a one-time help
 * dialog, it requests the exercise rewards and queues each title added by the response. For each
 * queued title in turn it plays a level-up effect and then opens a reward dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class parts_exercise_hall_top : UIParts2 {
	public parts_exercise_hall_change_title _PartsExerciseHallChangeTitle;
	public parts_exercise_hall_weapon_list _PartsExerciseHallWeaponList;
	public UIWidget npcWidget;
	/// <summary>
	/// This is a static. WaitButtonDialog waits until it becomes true after opening each reward
	/// dialog, and this class only ever sets it to false.
	/// </summary>
	public static bool pushButtonFlag = false;

	/// <summary>
	/// Holds the title ids from the reward response, one reward dialog per id.
	/// </summary>
	Queue<int> titleQueue = new Queue<int>();
	public GameObject lvUpEffect;
	/// <summary>
	/// Keeps the dialog for that server error code from opening more than once per instance.
	/// </summary>
	bool dojoErrorFlag;
	bool apiFlag;
	bool effectFlag;

	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		UIButtonExtension.SetOnClick (_UIButtonDic ["btn_check_weapon_level"], OnClickGoToWeaponSkillList);
		UIButtonExtension.SetOnClick (_UIButtonDic ["btn_check_challenge"], OnClickChallenge);
		UIButtonExtension.SetOnClick (_UIButtonDic ["btn_change_title"], OnClickGoToTitleChange);
	}

	public void OnClickGoToWeaponSkillList()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
		_PartsExerciseHallWeaponList.SetActiveTransition (true, false);
		SetActiveTransition (false, false);
		SingletonMonoBehaviour<TownUIManager>.instance.FeedTownNPCTexture (npcWidget, false);
	}

	public void OnClickGoToTitleChange()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
		_PartsExerciseHallChangeTitle.SetActiveTransition (true, false);
		SetActiveTransition (false, false);
		SingletonMonoBehaviour<TownUIManager>.instance.FeedTownNPCTexture (npcWidget, false);
		// While the title list is open, the back button returns to this view instead of closing
		// the town UI. OnUpdateFirstRun sets the closing handler.
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(()=>{
			_PartsExerciseHallChangeTitle.SetActiveTransition(false, false);
			SetActiveTransition(true, false);
			return;
		});
	}

	public void OnClickChallenge()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
		SingletonMonoBehaviour<AchievementHelper>.instance.ShowAchievementsUI();
	}

	protected override void OnUpdateFirstRun ()
	{
		SingletonMonoBehaviour<TownUIManager>.instance.FeedTownNPCTexture (npcWidget, true);
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(()=>{
			SingletonMonoBehaviour<TownUIManager>.instance.FeedTownNPCTexture (npcWidget, false);
			SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
			return;
		});

		//1エリアクリア条件
		var isCleared = false;
		// isCleared becomes true if any quest row has the town area, the exercise hall quest and
		// at least one clear.
		foreach (var data in UserDataManager.instance._UserDataCur.t_user_quest) {
			if (data.area_id == (int)QuestData.AreaNumbers.TOWN && data.quest_id == (int)QuestData.QuestNumbers.EXERCISEHALL && data.clears >= 1) {
				isCleared = true;
			}
		}
		if (!isCleared) {
			DialogManager.OpenDialog (
				"道場",
				"１エリアクリア後から利用可能になります",
				"確認",
				string.Empty,
				() => {
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
					SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
					return;
				},
				null,
					() => {
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
					SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
					return;
				}
			);
			return;
		}

		// 重複防止
		if(apiFlag) return;
		// apiFlag is only ever set to true, so the help and reward request run at most once per
		// component instance.
		apiFlag = true;

		// While the PlayerPrefs counter is 0, the help dialog is shown first and SendAPI waits
		// until it is closed. The counter is written at once, so later visits skip the help.
		var counter = PlayerPrefs.GetInt ("EXERCISEHALL_HELP", 0);
		if (counter == 0) {
			DialogManager.OpenExerciseHallHelp1 (() => {
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
				DialogManager.Close ();
				SendAPI();
				return;
			});
			PlayerPrefs.SetInt ("EXERCISEHALL_HELP", 1);
			PlayerPrefs.Save ();
		} else {
			SendAPI();
		}
	}

	void SendAPI(){
		var request = new ApiExerciseReward ();
		request.SendRequest (() => {
			// Every title in the added user data is queued, including repeats.
			foreach (var data in UserDataManager.instance._UserDataAdd.t_user_title) {
				titleQueue.Enqueue (data.title_id);
			}
			pushButtonFlag = false;
			// The coroutine starts only when the queue has something in it, because
			// WaitButtonDialog dequeues without checking.
			if (titleQueue.Count != 0) {
				StartCoroutine (WaitButtonDialog ());
			}

			SingletonMonoBehaviour<PresentTownLabel>.instance.SetPresentTownLabel();
			return;
		}, () => {
			if (GameApiManager.ERROR_CODE == "4130001" && !dojoErrorFlag) {
				dojoErrorFlag = true;
				DialogManager.OpenDialog (
					"道場", //タイトル
					"１エリアクリア後から利用可能になります", //説明（改行に注意）
					"確認", //左のボタンテキスト名
					string.Empty, //右のボタンテキスト名
					() => {
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
						SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
						return;
					},
					null,
					() => {
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SEID.SE_button);
						SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
						return;
					}
				);
			}
			return;
		});
	}

	/// <summary>
	/// Handles one title: it waits for StartEffect to set effectFlag, dequeues a title and opens
	/// its dialog, then waits for pushButtonFlag. If titles remain, it starts a fresh copy of
	/// itself. For example, two titles give effect, dialog, effect, dialog.
	/// </summary>
	IEnumerator WaitButtonDialog(){
		StartCoroutine (StartEffect ());
		effectFlag = false;
		while (!effectFlag) {
			yield return 0;
		}
		pushButtonFlag = false;
		var titleId = titleQueue.Dequeue ();
		DialogManager.OpenExerciseHallReward (titleId);		
		while (!pushButtonFlag) {
			yield return 0;
		}
		if (titleQueue.Count != 0) {
			StartCoroutine (WaitButtonDialog ());
			yield return 0;
		}
		pushButtonFlag = false;
		yield return 0;
	}

	IEnumerator StartEffect (){
		// Input is blocked for the whole effect: one second, then the jingle, then three more
		// seconds.
		SingletonExecInEdit<UiManager>.instance.SetBlocker (true);
		effectFlag = false;
		lvUpEffect.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(16);
		yield return new WaitForSeconds (3f);
		lvUpEffect.SetActive (false);
		SingletonExecInEdit<UiManager>.instance.SetBlocker (false);
		effectFlag = true;
		yield return 0;
	}
}
