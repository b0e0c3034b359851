/*
 * Drives the town part of the tutorial. It reads the current TutorialStep and gates the town menu
 * buttons and badges so that only the current lesson's target can be pressed. It then either loads
 * an additive tutorial scene, handing it the buttons it must point at, or, for steps without such
 * a scene, shows the welcome message or the after-tutorial dialog. TutorialScenarioSelector and
 * UITutorialEndScenario pick a story scenario for the step, and their completion callbacks call
 * TutorialSelector again so the town UI matches whatever step the scenario leaves. All button
 * state goes through the Panel_TownMenu cached in OnEnable, so OnEnable must have run before any
 * other method here.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialTownUIManager : SingletonMonoBehaviour<TutorialTownUIManager> {

	/// <summary>
	/// Parent whose child UIButtons are the badges that ChangeEnableBadgeButton switches on or off
	/// together, based only on whether the user is still a tutorial user.
	/// </summary>
	public GameObject badgeRoot;
	/// <summary>
	/// Collider of the skill menu close button; it is turned off during afterQuest4 and skillAttach
	/// and turned back on only by UIButtonAllEnable.
	/// </summary>
	public BoxCollider skillCloseBtnCol;
	/// <summary>
	/// Collider of the equip menu close button; it is off on steps that wait for one specific
	/// action and back on for the step that follows.
	/// </summary>
	public BoxCollider equipCloseBtnCol;
	public GameObject chatObj;
	public GameObject equipSubMenu; // チュートリアルのドロップテーブルのUIが上層になるように事前に親になるタウンのサブメニューをセットしておく用
	public GameObject skillSubMenu; // チュートリアルのドロップテーブルのUIが上層になるように事前に親になるタウンのサブメニューをセットしておく用

	/// <summary>
	/// Cached in OnEnable; every button lookup by name goes through its _UIButtonDic.
	/// </summary>
	private Panel_TownMenu panelTownMenu;

	/// <summary>
	/// Panel holding the welcome message; TutorialEndDialogCallback forces its alpha to 1 and opens
	/// its dialog_body_tutorial, and logs an error instead when it is unassigned.
	/// </summary>
	public UIPanel tutorialTownMessageUIPanel;

	/////////////////////////////

	private void OnEnable() {
		// Requires a TownUIManager instance whose _PanelTownMenu carries a Panel_TownMenu;
		// otherwise every later button call fails.
		panelTownMenu = SingletonMonoBehaviour<TownUIManager>.instance._PanelTownMenu.GetComponent<Panel_TownMenu>();
	}

    /// <summary>
    /// True only for equipPowerUp, switchEquip, equipEvolve and afterThreeYears; every other step,
    /// including done, gives false.
    /// </summary>
    public bool NPCEnableCheck() {
        var now_step = TutorialManager.GetTutorialStep();
        switch (now_step) {
        case TutorialStep.equipPowerUp:
        case TutorialStep.switchEquip:
        case TutorialStep.equipEvolve:
        case TutorialStep.afterThreeYears:
            return true;
        default:
            return false;
        }
    }

	// チュートリアル実行位置
	public void TutorialSelector(bool autoSelector = true) {
		TutorialStep step = TutorialManager.GetTutorialStep();
		// Non-tutorial users leave here, before any button, badge or chat state is touched.
		if(!UserDataManagerBase.t_user.isTutorialUser) {
			return;
		}

		// Buttons and badges are gated before the tutorial scene loads, so the scene starts with
		// only its target buttons pressable.
		ChangeEnableButton(step);
		ChangeEnableBadgeButton();

		chatObj.SetActive(false);

		// An empty name means this step has no additive tutorial scene, and control goes to the
		// else branch instead.
		string tutorialName = GetTonwUITutorialName(step);
		if (tutorialName.Length != 0) {
			var scene =	SceneManager.LoadAddTutorialScene(tutorialName);
			// If the scene does not load, no buttons are registered and the step-specific actions
			// below are skipped.
			if (scene)
			{
				// Each case hands the loaded scene the menu buttons it needs, under the same keys
				// used in _UIButtonDic; for example, afterQuest1 passes btn_equip and
				// btn_Decomposition.
				switch (step)
				{
				case TutorialStep.afterQuest1:
					scene.AddInstanceDistionary("btn_equip", panelTownMenu._UIButtonDic["btn_equip"]);
					scene.AddInstanceDistionary("btn_Decomposition", panelTownMenu._UIButtonDic["btn_Decomposition"]);
					break;
				case TutorialStep.equipResolve:
					scene.AddInstanceDistionary("btn_equip", panelTownMenu._UIButtonDic["btn_equip"]);
					scene.AddInstanceDistionary("btn_Composition", panelTownMenu._UIButtonDic["btn_Composition"]);
					break;
				case TutorialStep.afterQuest2:
					scene.AddInstanceDistionary("btn_equip", panelTownMenu._UIButtonDic["btn_equip"]);
					scene.AddInstanceDistionary("btn_EquipChenge", panelTownMenu._UIButtonDic["btn_EquipChenge"]);
					break;
				case TutorialStep.afterQuest3:
					scene.AddInstanceDistionary("btn_equip", panelTownMenu._UIButtonDic["btn_equip"]);
					scene.AddInstanceDistionary("btn_Evolution", panelTownMenu._UIButtonDic["btn_Evolution"]);
					break;
				case TutorialStep.afterQuest4:
					scene.AddInstanceDistionary("btn_skill", panelTownMenu._UIButtonDic["btn_skill"]);
					scene.AddInstanceDistionary("btn_SkillChenge", panelTownMenu._UIButtonDic["btn_SkillChenge"]);

					// 装備が切り替わっていなかったらAPIを叩く
					if(UserDataManager.equipMain.equip_id != 14200040)
					{
						// 装備を強制的に変更する
						ApiEquipChange api_equip_change = new ApiEquipChange();
						// When the main equip's equip_id is not 14200040, the first owned
						// TUserEquip with that equip_id is chosen and sent as the new main equip,
						// keeping the sub, head, body and dress slots; if no owned equip matches,
						// the id sent stays 0.
						long target_select_user_equip_id = 0;
						// IDを探す
						foreach(TUserEquip equip in UserDataManager.instance._UserDataCur.t_user_equip)
						{
							if(equip.equip_id == 14200040)
							{
								target_select_user_equip_id = equip.id;
								break;
							}
						}

						// The success callback is empty; on failure, a one-button dialog opens,
						// and both its OK and close callbacks return to the title scene.
						api_equip_change.SendRequest(target_select_user_equip_id, UserDataManager.equipSub.id, UserDataManager.equipHead.id, UserDataManager.equipBody.id, UserDataManager.equipDressHead.id, UserDataManager.equipDressBody.id,
						                             () => {
                         },
						                             () => {
							DialogManager.OpenDialogOneButton("チュートリアル", "通信に失敗しました。", "OK",
							                                  () => {
																SceneManager.LoadTitleScene();
															  },
							                                  () => {
                                                                SceneManager.LoadTitleScene();
                                                              }
							);
						}, true);
					}
					break;
				case TutorialStep.skillAttach:
					scene.AddInstanceDistionary("btn_skill", panelTownMenu._UIButtonDic["btn_skill"]);
					scene.AddInstanceDistionary("btn_SkillComposition", panelTownMenu._UIButtonDic["btn_SkillComposition"]);
					break;
				case TutorialStep.skillCompose:
					// Overwrites the user's dia with the dia of the MUserInit row with id 2 plus
					// 5, before the gacha button is handed to the scene.
					MUserInit user_data = DatabaseHelper.GetStatusMUserInit(2);
					UserDataManagerBase.t_user.dia = user_data.dia + 5;
					scene.AddInstanceDistionary("btn_gatya", panelTownMenu._UIButtonDic["btn_gatya"]);
					break;
				default:
					break;
				}
			}
		} else {
			// While any dialog is already open, nothing further is shown on this call.
			if (SingletonExecInEdit<DialogManager>.instance._DialogList.Count > 0) {
				return;
			}
			switch (step) {
			case TutorialStep.afterThreeYears:
				// NPCウエポンが持つ”ようこそウォーヘッドへ”のメッセージ
				Object welcomeAssets = SingletonMonoBehaviour<ResourceManager>.instance.getResource("Tutorial", "TutorialParts_Town_Message");
				// The as cast yields null when the resource is not a GameObject, and then no
				// message opens.
				GameObject dialogObj = Instantiate(welcomeAssets) as GameObject;
				if (dialogObj != null) {
					// The callback dereferences PlayerCharacter.LocalPlayer, so it is deferred
					// through WaitThenCallbackRoutine on that value.
					CoroutineExtensions.WaitThenCallbackRoutine(this, () => PlayerCharacter.LocalPlayer, () => {
						PlayerCharacter.LocalPlayer.dontMove = true;
						BoxCollider[] col = SingletonMonoBehaviour<TownUIManager>.instance.transform.parent.GetComponentsInChildren<BoxCollider>();
						// Only colliders that were enabled are recorded and switched off, so
						// closing the message re-enables exactly those and leaves colliders that
						// were already off untouched.
						disabled_collider.Clear();
						for(int i = 0; i<col.Length; i++) {
							if(col[i].enabled) {
								disabled_collider.Add(col[i]);
								col[i].enabled = false;
							}
						}

						var dg = dialogObj.GetComponent<dialog_body_tutorial>();
						dg.Open(
							() => {
								// On close, the movement lock is lifted and the colliders are
								// restored before the after-tutorial dialog opens with a 3.5 delay
								// argument.
								PlayerCharacter.willShowVirtualPadOnDontMove = true;
								PlayerCharacter.LocalPlayer.dontMove = false;
								for(int i = 0; i<disabled_collider.Count; i++) {
									disabled_collider[i].enabled = true;
								}
								DialogManager.OpenAfterTutorial(3.5f, true);
							}
						);
					});
				}
				break;
			case TutorialStep.equipPowerUp:
			case TutorialStep.switchEquip:
			case TutorialStep.equipEvolve:
				// These steps have no tutorial scene of their own; a fade is run and the
				// after-tutorial dialog is opened from its callback.
				FadeManager.FadeBlack(false, 0.5f, () => DialogManager.OpenAfterTutorial(5.0f, false));
				break;
			}
		}
	}

	// noviceTutorialの引き継ぎシナリオ進行
	// tutorialを継続する場合true、しない場合はfalse
	public bool TutorialScenarioSelector(System.Action OnFinish) {
		TutorialStep step = TutorialManager.GetTutorialStep();
		string scenarioScriptName = string.Empty;
		switch (step) {
		case TutorialStep.afterThreeYears:
			scenarioScriptName = "main_scenario_004";
			break;
		case TutorialStep.afterQuest1:
			scenarioScriptName = "scenario_tutorial_strdec_1";
			break;
		case TutorialStep.afterQuest2:
			scenarioScriptName = "scenario_tutorial_equip_1";
			break;
		case TutorialStep.afterQuest3:
			scenarioScriptName = "scenario_tutorial_equipevo_1";
			break;
		case TutorialStep.afterQuest4:
			scenarioScriptName = "scenario_tutorial_soulset_1";
			break;
		default:
			return UITutorialEndScenario(OnFinish);
		}

		if (!string.IsNullOrEmpty(scenarioScriptName)) {
			SceneManager.LoadAddScenarioScene(scenarioScriptName, string.Empty, () => {
				TutorialSelector(true);
				if (OnFinish != null) {
					OnFinish();
				}
			});
			return true;
		}
		return false;
	}

	/// <summary>
	/// Closes the fade menu first, then picks the scenario that closes the current lesson. Returns
	/// true only when a scenario is loaded; steps without one, such as done, close the town UI if
	/// needed and return false.
	/// </summary>
	public bool UITutorialEndScenario(System.Action OnFinish = null) {
		TutorialStep step = TutorialManager.GetTutorialStep();
		panelTownMenu.CloseFadeMenu();

		string loadScenarioName = string.Empty;
		switch (step) {
		case TutorialStep.equipResolve:
			loadScenarioName = "scenario_tutorial_strdec_2";
			break;
		case TutorialStep.equipPowerUp:
			loadScenarioName = "scenario_tutorial_strdec_success";
			break;
		case TutorialStep.switchEquip:
			loadScenarioName = "scenario_tutorial_equip_success";
			break;
		case TutorialStep.equipEvolve:
			loadScenarioName = "scenario_tutorial_equipevo_success";
			break;
		case TutorialStep.skillAttach:
			loadScenarioName = "scenario_tutorial_soulset_2";
			break;
		case TutorialStep.skillCompose:
			// 最終ステップはノーマルガシャの後
			loadScenarioName = "main_scenario_004_end";
			break;
		default:
			break;
		}
		// The completion flag key is "TUTORIAL_DONE" followed by the hash of the uuid string, so a
		// hash of 12345 gives "TUTORIAL_DONE12345"; the default of 0 means the end dialog has not
		// been shown yet.
		int completed = PlayerPrefs.GetInt("TUTORIAL_DONE" + SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid.GetHashCode().ToString(), 0);
		int migrated_user = PlayerPrefs.GetInt("migrated_user", 0);
		// The end dialog appears only at step done, when neither the completion flag nor
		// migrated_user is set; the flag is written and saved right after, so later calls skip
		// this block.
		if(step == TutorialStep.done && completed == 0 && migrated_user == 0) {
			chatObj.SetActive(true);
			ChangeEnableButton(step);
			ChangeEnableBadgeButton();
			DialogManager.OpenDialogOneButton(
				"ウォーヘッド入団試験が始まります",
				"世界中から強者達が“タウン”に集まっています。\n入団試験に合格して、\nウォーヘッドへの仲間入りを果たしましょう！",
				"OK",
				() => TutorialEndDialogCallback(),
				() => TutorialEndDialogCallback()
			);

			if (SingletonPhotonMonoBehaviour<TownScene>.hasInstance)
            {
                SingletonPhotonMonoBehaviour<TownScene>.instance.OnTutorialEnd();
            }

            UnityEngine.PlayerPrefs.SetInt("TUTORIAL_DONE" + SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid.GetHashCode().ToString(), 1);
            UnityEngine.PlayerPrefs.Save();
		}

        Debug.LogError("UITutorialEndScenario loadScenarioName = " + loadScenarioName);
		if (!string.IsNullOrEmpty(loadScenarioName)) {
			// The town UI is closed inside the fade callback; equipEvolve closes it even when
			// isUIOpen is false.
			FadeManager.FadeBlack(true, 0.5f, () => {
				if (SingletonMonoBehaviour<TownUIManager>.instance.isUIOpen || step == TutorialStep.equipEvolve) {
					SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
				}
				// On completion, TutorialSelector runs before OnFinish, so the caller sees the UI
				// already set for the new step.
				ScenarioSceneManager scenarioScene = SceneManager.LoadAddScenarioScene(loadScenarioName, string.Empty, () => {
					if(step == TutorialStep.skillCompose && loadScenarioName.Equals("scenario_tutorial_soulset_success")) {
						SceneManager.LoadAddScenarioScene("main_scenario_004_end", string.Empty, () => {
							TutorialSelector(true);
							if (OnFinish != null) {
								OnFinish();
							}
						});
						
					} else {
						TutorialSelector(true);
						if (OnFinish != null) {
							OnFinish();
						}
					}
				});
				if(step == TutorialStep.skillCompose && loadScenarioName.Equals("scenario_tutorial_soulset_success")) {
					scenarioScene.isAfterFadeOut = true;
				}
			});
			return true;
		} else {
			// Same closing rule as in the fade path, but applied immediately because no scenario
			// is loaded.
			if (SingletonMonoBehaviour<TownUIManager>.instance.isUIOpen || step == TutorialStep.equipEvolve) {
				SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
			}
		}
		return false;
	}

	///////////////////////////////////////
	///////////////////////////////////////

	private string GetTonwUITutorialName(TutorialStep step) {
		switch(step) {
		case TutorialStep.afterQuest1:
			return "tutorial_town_resolve";
		case TutorialStep.equipResolve:
			return "tutorial_town_powerup";
		case TutorialStep.afterQuest2:
			return "tutorial_town_switch_equip";
		case TutorialStep.afterQuest3:
			return "tutorial_town_evolve";
		case TutorialStep.afterQuest4:
			return "tutorial_town_skill_attach";
		case TutorialStep.skillAttach:
			return "tutorial_town_skill_compose";
		case TutorialStep.skillCompose:
			return "tutorial_town_switch_gatya";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Shared by both welcome-message paths; each clears it before refilling, so only the most
	/// recently disabled set is restored.
	/// </summary>
	private List<BoxCollider> disabled_collider = new List<BoxCollider>();
	/// <summary>
	/// Set when the welcome message closes, so the delayed lock in TutorialEndDialogCallback does
	/// not freeze the player again after the message is dismissed.
	/// </summary>
	private bool welcomeMessageClosed = false;

	/// <summary>
	/// Runs from both buttons of the end dialog. It plays SE 1, reactivates every child under
	/// fukidashiRoot, closes the dialog, shows the welcome message and then initializes the news
	/// label; it requires a TownScene instance.
	/// </summary>
	private void TutorialEndDialogCallback() {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1);
		for (int i = 0; i < SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.gameObject.transform.childCount; i++) {
			SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.gameObject.transform.GetChild(i).gameObject.SetActive(true); 
		}
		DialogManager.Close();
		// Reset before the delayed lock below; if the message closes before that lock fires, the
		// flag is true and the player is not locked again.
		welcomeMessageClosed = false;

		CoroutineExtensions.WaitThenCallbackRoutine(this, 1, () => {
			CoroutineExtensions.WaitThenCallbackRoutine(this, () => PlayerCharacter.LocalPlayer, () => {
				if (!welcomeMessageClosed) PlayerCharacter.LocalPlayer.dontMove = true;
			});
		});

		// 3年後、ウエポンNPCが持つ”ようこそウォーヘッドへ”のメッセージ
		if (tutorialTownMessageUIPanel) {
			CoroutineExtensions.WaitThenCallbackRoutine(this, () => PlayerCharacter.LocalPlayer, () => {
				PlayerCharacter.LocalPlayer.dontMove = true;
				BoxCollider[] col = SingletonMonoBehaviour<TownUIManager>.instance.transform.parent.GetComponentsInChildren<BoxCollider>();
				disabled_collider.Clear();
				for(int i = 0; i<col.Length; i++) {
					if(col[i].enabled) {
						disabled_collider.Add(col[i]);
						col[i].enabled = false;
					}
				}
				dialog_body_tutorial dg = tutorialTownMessageUIPanel.gameObject.GetComponent<dialog_body_tutorial>();
				// Alpha is forced to 1 so the panel is visible when its dialog opens.
				tutorialTownMessageUIPanel.alpha = 1.0f;
				dg.Open(
					() => {
						PlayerCharacter.willShowVirtualPadOnDontMove = true;
						welcomeMessageClosed = true;
						CoroutineExtensions.WaitThenCallbackRoutine(this, () => PlayerCharacter.LocalPlayer, () => {
							PlayerCharacter.LocalPlayer.dontMove = false;
						});
						for(int i = 0; i<disabled_collider.Count; i++) {
							disabled_collider[i].enabled = true;
						}
					}
				);
			});
		} else {
			Debug.LogError("!!!!!!TutorialParts_Town_Message_UIPanelが取れなかった");
		}
		//チュートリアルダイアログが出現してから、お知らせを表示するように変更
		SingletonMonoBehaviour<NewsTownLabel>.instance.Init();
	}

	/*
	 * tutorial中は他の物の処理を送らないようにする関数
	 * */
	private void ChangeEnableBadgeButton() {
		// A single flag drives each badge's collider, alpha, Sprite child and Badge_fx child, so
		// badges switch on only once the user is no longer a tutorial user.
		bool isBadgeEnable = !UserDataManagerBase.t_user.isTutorialUser;
		UIButton[] badges = badgeRoot.GetComponentsInChildren<UIButton>();
		foreach (UIButton badge in badges) {
			badge.GetComponent<BoxCollider>().enabled = isBadgeEnable;
			var bg = badge.GetComponent<UISprite>();
			bg.color = GetButtonAlpha(badge.defaultColor, isBadgeEnable);
			badge.defaultColor = GetButtonAlpha(badge.defaultColor, isBadgeEnable);
			// disabledColor is derived from the defaultColor already updated on the line above, so
			// both end with the same alpha.
			badge.disabledColor = GetButtonAlpha(badge.defaultColor, isBadgeEnable);
			Transform spriteGameObj = badge.transform.FindChild("Sprite");
			if (spriteGameObj != null) {
				spriteGameObj.gameObject.SetActive(isBadgeEnable);
			}
			Transform fxGameObj = badge.transform.FindChild("Badge_fx");
			if (fxGameObj != null) {
				fxGameObj.gameObject.SetActive(isBadgeEnable);
			}
		}

		if(isBadgeEnable) {
			//お知らせリスト取得されていない場合、APIを投げておしえてもらう。
			if ( UserDataManager.instance._InformationList == null || UserDataManager.instance._InformationList.Length == 0) {
				ApiInformationSynoptic apiInformationTode = new ApiInformationSynoptic();
				apiInformationTode.SendRequest(
					() => {
		            	SingletonMonoBehaviour<NewsTownLabel>.instance.Init();
        			},
					() => {
						//何らかが失敗しても戻ることができないのは溜まらないので
					}
				);
			}
		}
	}

	/// <summary>
	/// Step none returns with no change. Each tutorial step enables the top-level and sub-menu
	/// buttons for its lesson, done enables the full set, and any unlisted step disables the
	/// top-level buttons and the equip close collider.
	/// </summary>
	private void ChangeEnableButton(TutorialStep step) {
		if (step == TutorialStep.none) {
			return;
		}

		switch (step) {
		case TutorialStep.afterQuest1:
			AfterQuest1FromAfterQuest3();
			ChangeButtonState("btn_Decomposition", true);
			ChangeButtonState("btn_Sell", false);
			ChangeButtonState("btn_EquipChenge", false);
			ChangeButtonState("btn_Composition", false);
			ChangeButtonState("btn_Evolution", false);
			equipCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		case TutorialStep.equipResolve:
			AfterQuest1FromAfterQuest3();
			ChangeButtonState("btn_Decomposition", false);
			ChangeButtonState("btn_Sell", false);
			ChangeButtonState("btn_EquipChenge", false);
			ChangeButtonState("btn_Composition", true);
			ChangeButtonState("btn_Evolution", false);
			equipCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		case TutorialStep.equipPowerUp:
			AfterQuest1FromAfterQuest3();
			ChangeButtonState("btn_Decomposition", true);
			ChangeButtonState("btn_Sell", false);
			ChangeButtonState("btn_EquipChenge", false);
			ChangeButtonState("btn_Composition", true);
			ChangeButtonState("btn_Evolution", false);
			equipCloseBtnCol.enabled = true; // 全てのCloseボタンの動作開始
			break;
		case TutorialStep.afterQuest2:
			AfterQuest1FromAfterQuest3();
			ChangeButtonState("btn_Decomposition", false);
			ChangeButtonState("btn_Sell", false);
			ChangeButtonState("btn_EquipChenge", true);
			ChangeButtonState("btn_Composition", false);
			ChangeButtonState("btn_Evolution", false);
			equipCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		case TutorialStep.switchEquip:
			AfterQuest1FromAfterQuest3();
			ChangeButtonState("btn_Decomposition", true);
			ChangeButtonState("btn_Sell", false);
			ChangeButtonState("btn_EquipChenge", true);
			ChangeButtonState("btn_Composition", true);
			ChangeButtonState("btn_Evolution", false);
			equipCloseBtnCol.enabled = true; // 全てのCloseボタンの動作開始
			break;
		case TutorialStep.afterQuest3:
			AfterQuest1FromAfterQuest3();
			ChangeButtonState("btn_Decomposition", false);
			ChangeButtonState("btn_Sell", false);
			ChangeButtonState("btn_EquipChenge", false);
			ChangeButtonState("btn_Composition", false);
			ChangeButtonState("btn_Evolution", true);
			equipCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		case TutorialStep.equipEvolve:
			// equipEvolve keeps the equip-only top row and opens every equip sub-button except
			// Sell.
			AfterQuest1FromAfterQuest3();
			AfterQuest3FromEquipButtonsState();
			equipCloseBtnCol.enabled = true; // 全てのCloseボタンの動作開始
			break;
		case TutorialStep.afterQuest4:
			ChangeButtonState("btn_equip", false);
			ChangeButtonState("btn_skill", true);
			ChangeButtonState("btn_shop", false);
			ChangeButtonState("btn_other", false);
			ChangeButtonState("btn_gatya", false);
			AfterQuest3FromEquipButtonsState();
			ChangeButtonState("btn_SkillChenge", true);
			ChangeButtonState("btn_SkillComposition", false);
			skillCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		case TutorialStep.skillAttach:
			ChangeButtonState("btn_equip", false);
			ChangeButtonState("btn_skill", true);
			ChangeButtonState("btn_shop", false);
			ChangeButtonState("btn_other", false);
			ChangeButtonState("btn_gatya", false);
			AfterQuest3FromEquipButtonsState();
			ChangeButtonState("btn_SkillChenge", false);
			ChangeButtonState("btn_SkillComposition", true);
			skillCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		// skillCompose leaves both close colliders as the previous step set them.
		case TutorialStep.skillCompose:
			ChangeButtonState("btn_equip", false);
			ChangeButtonState("btn_skill", false);
			ChangeButtonState("btn_shop", false);
			ChangeButtonState("btn_other", false);
			ChangeButtonState("btn_gatya", true);
			AfterQuest3FromEquipButtonsState();
			ChangeButtonState("btn_SkillChenge", true);
			ChangeButtonState("btn_SkillComposition", true);
			break;
		case TutorialStep.done: // チュートリアル終わり
			UIButtonAllEnable();
			break;
		default:
			ChangeButtonState("btn_equip", false);
			ChangeButtonState("btn_skill", false);
			ChangeButtonState("btn_shop", false);
			ChangeButtonState("btn_other", false);
			ChangeButtonState("btn_gatya", false);
			equipCloseBtnCol.enabled = false; // 全てのCloseボタンの動作停止
			break;
		}
	}

	/// <summary>
	/// Top-level row used from afterQuest1 through equipEvolve: btn_equip is the only one enabled.
	/// </summary>
	private void AfterQuest1FromAfterQuest3()
	{
		ChangeButtonState("btn_equip", true);
		ChangeButtonState("btn_skill", false);
		ChangeButtonState("btn_shop", false);
		ChangeButtonState("btn_other", false);
		ChangeButtonState("btn_gatya", false);
	}

	private void AfterQuest4FromSkillAttach()
	{
		ChangeButtonState("btn_equip", true);
		ChangeButtonState("btn_skill", true);
		ChangeButtonState("btn_shop", false);
		ChangeButtonState("btn_other", false);
		ChangeButtonState("btn_gatya", false);
	}
	
	/// <summary>
	/// Equip sub-menu state: every button except btn_Sell is enabled.
	/// </summary>
	private void AfterQuest3FromEquipButtonsState()
	{
		ChangeButtonState("btn_Decomposition", true);
		ChangeButtonState("btn_Sell", false);
		ChangeButtonState("btn_EquipChenge", true);
		ChangeButtonState("btn_Composition", true);
		ChangeButtonState("btn_Evolution", true);
	}

	/// <summary>
	/// Enables everything except btn_shop; only the skill close collider is reset here, so
	/// equipCloseBtnCol keeps the previous step's state.
	/// </summary>
	private void UIButtonAllEnable() {
		ChangeButtonState("btn_equip",				 	true);
		ChangeButtonState("btn_skill",					true);
		ChangeButtonState("btn_shop", 				 	false);
		ChangeButtonState("btn_other",					true);
		ChangeButtonState("btn_gatya",					true);
		ChangeButtonState("btn_Decomposition",			true);
		ChangeButtonState("btn_Sell",					true);
		ChangeButtonState("btn_EquipChenge",			true);
		ChangeButtonState("btn_Composition",			true);
		ChangeButtonState("btn_Evolution",				true);
		ChangeButtonState("btn_SkillChenge",			true);
		ChangeButtonState("btn_SkillComposition",		true);
		skillCloseBtnCol.enabled = true; // 全てのCloseボタンの動作開始
	}

	/// <summary>
	/// dicName must be a key of _UIButtonDic, since the indexer is used directly. Enabling sets
	/// defaultColor's alpha to 1; disabling leaves defaultColor as it is and sets disabledColor to
	/// it with alpha 0.5.
	/// </summary>
	private void ChangeButtonState(string dicName, bool isEnable = false) {
		if(isEnable) {
			panelTownMenu._UIButtonDic[dicName].defaultColor = GetButtonAlpha(panelTownMenu._UIButtonDic[dicName].defaultColor, isEnable); // 押せる状態にする
		} else {
			panelTownMenu._UIButtonDic[dicName].disabledColor = GetButtonAlpha(panelTownMenu._UIButtonDic[dicName].defaultColor, isEnable);
		}

		// Drawers are matched by their button GameObject name equal to the key, and the list is
		// read from Panel_TownMenu.instance rather than the cached field.
		foreach (ButtonDrawer now_ButtonDrawer in Panel_TownMenu.instance._ButtonDrawerList) {
			if (now_ButtonDrawer._UIButton.gameObject.name == dicName) {
				now_ButtonDrawer._EnableFlag = isEnable;
			}
		}

		panelTownMenu._UIButtonDic[dicName].isEnabled = isEnable;
	}

	/// <summary>
	/// Keeps the RGB channels and sets alpha to 1 or 0.5; for example, (1, 0.8, 0.2, 1) disabled
	/// becomes (1, 0.8, 0.2, 0.5).
	/// </summary>
	private Color GetButtonAlpha(Color color, bool isEnable) {
		if(isEnable) {
			color.a = 1.0f;
		} else {
			color.a = 0.5f;
		}
		return color;
	}

	#region MonoBehaviour

	protected override void OnDestroy() {
		base.OnDestroy();
		Debug.LogError("!!!!!!!!!!!!!!TutorialTownUIManager.OnDestroy");
	}

	private void OnDisable() {
		Debug.LogError("!!!!!!!!!!!!!!TutorialTownUIManager.OnDisable");
	}

	#endregion
}
