/*
 * Tutorial list button that shows a title, a clear badge and quest rewards, and starts the
 * tutorial battle when clicked. SetData sets the badge from local clear counts and fills the
 * reward icons. OnButtonClick starts the quest through the API, loads the battle scene, ends the
 * quest in the scene callback, and announces a reward only on the first clear. The badge's active
 * state links the two methods: OnButtonClick reads it back as the clear flag. Entries with questId
 * 0 make no API calls.
 */
using UnityEngine;

public class parts_support_npc_button : UINewScrollElementParts {
	public SupportNPCBattleTutorial_Data data;

	public override void Substantiate (object aObj)
	{
		// This local variable hides the field, so Substantiate only sets the label and does not
		// store the entry.
		var data = (SupportNPCBattleTutorial_Data)aObj;
		_UILabelDic["title_label"].text = data.title;
	}

	public void SetData(){
		UISprite badgeSprite = null;
		// The badge is optional. It starts hidden and is shown only when a clear is found.
		if(_UISpriteDic.ContainsKey("spr_badge")){
			badgeSprite = _UISpriteDic["spr_badge"];
			badgeSprite.gameObject.SetActive(false);
		}

		var itemList = _UIGridDic["drop_list"];
		if (itemList != null) {
			if( data.questId != 0 ){
				var mQuest = DatabaseHelper.GetQuest ( data.areaId, data.questId );
				var tUserQuest = UserDataManagerBase.t_user_quest;
				if (mQuest != null) {
					bool isClear = false;
					foreach(var quest in tUserQuest){
						// Any clear count of 1 or more counts as cleared.
						if(quest.quest_id == data.questId && quest.clears >= 1){
							if(badgeSprite != null){
								badgeSprite.gameObject.SetActive(true);
							}
							isClear = true;
							break;
						}
					}
					var rewardList = DatabaseHelper.GetQuestRewardList(data.questId.ToString());

					// Icons are reused from the grid's existing children, and rewards beyond the
					// icon count are dropped.
					var allIcons = itemList.GetComponentsInChildren<parts_all_icon> ();
					if (rewardList != null && rewardList.Count > 0 && allIcons != null) {
						foreach (var allIcon in allIcons) {
							allIcon.gameObject.SetActive(false);
						}

						int cnt = 0;
						for( int idx=0; idx<rewardList.Count; idx++ ){
							var reward = rewardList[idx];
							// 一回クリア後は報酬出さない
							if(isClear == true && reward.first_flag != 0){
								continue;
							}
							else if (cnt < allIcons.Length) {
								var icon = allIcons [cnt];
								icon.SetCommodity (reward.commodity_type, reward.commodity_id);
								icon.gameObject.SetActive(true);
								cnt++;
							}
						}
					}
				}
			}
			else{
				// Without a quest, only the first icon shows commodity (3, 0), and the others are
				// hidden.
				var allIcons = itemList.GetComponentsInChildren<parts_all_icon> ();
				int cnt = 0;
				foreach (var allIcon in allIcons) {
					if (cnt == 0) {
						allIcon.SetCommodity (3, 0);
						allIcon.gameObject.SetActive (true);
					} else {
						allIcon.gameObject.SetActive (false);
					}
					cnt++;
				}
			}
		}
	}

	public void OnButtonClick(){
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

		if(data.questId != 0){
			var request = new ApiQuestStart();
			request.SendRequest(data.areaId, data.questId,
				()=>{
					GameApiManager.QUEST_API_FLAG = true;
					bool isClear = false;
					if(_UISpriteDic.ContainsKey("spr_badge")){
						var badgeSprite = _UISpriteDic["spr_badge"];
						// The clear state is read from the badge set by SetData before the battle,
						// so it reflects the state before this run.
						isClear = badgeSprite.gameObject.activeSelf;
					}

					SceneManager.LoadTutorialBattleScene(data.prefabName,  ()=>
					{
						// The scene callback blacks out the screen if the overlay exists, marks
						// the tutorial exit, and ends the quest.
						if (TutorialBlack.hasInstance)
						{
							SingletonMonoBehaviour<TutorialBlack>.instance.BlackOut();
						}
						TutorialManager.SetTutorialExit(true);

						var apiQuestEnd = new ApiQuestEnd();
						apiQuestEnd.SendRequest(data.areaId, data.questId,
							()=>{
								bool isReward = false;
								// The reward is announced only if the quest was not cleared before
								// and the end response reports exactly one clear, which means this
								// run was the first clear.
								if(isClear == false){
									var res = apiQuestEnd.GetReceiver().result;
									foreach(var quest in res.t_user_quest){
										if(quest.quest_id == data.questId && quest.clears == 1){
											isReward = true;
											break;
										}
									}
								}
								if(isReward == true){
									// Waits 1 second and shows the dialog without close buttons,
									// then closes it 4 seconds later and returns to town.
									SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1.0f, ()=>{
										var dialog = DialogManager.OpenDialogOneButton(string.Empty, "チュートリアル報酬を受け取りました！", null, null, null);
										//クリアしたのでボタンは一つで拝貴
										dialog.SetShowCloseButton(false);
										dialog.SetShowCloseOneButton(false);
										SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(4.0f, ()=>{
											DialogManager.Close();
											SceneManager.LoadTownScene();
										});
									});
								}
								else{
									SceneManager.LoadTownScene();
								}
							},
							()=>{ 
								// エラーっぽいので警告だけ出して終わる
								DialogManager.OpenDialogOneButton("チュートリアル", "終了処理に失敗しました。", "OK", ()=>{
									// Both dialog callbacks return to town, whichever way the
									// dialog is dismissed.
									SceneManager.LoadTownScene();
								},()=>{
									SceneManager.LoadTownScene();
								});
							}
						);
					});
				},()=>
				{
					// When the start request fails, a different sound plays and the API error text
					// is shown; the scene does not change.
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
					DialogManager.OpenDialogOneButton("チュートリアル", SystemStrings.GetApiError(GameApiManager.ERROR_CODE.ToInt()), "OK", null, null);
				}
			); 
		}
		else{
			// Without a quest, no API calls are made, and the battle scene's callback goes
			// straight back to town.
			SceneManager.LoadTutorialBattleScene(data.prefabName,  ()=>
			{
				SceneManager.LoadTownScene();
			});
		}
	}
}
