/*
 * Runs the single-item equipment decomposition screen. On its first update it finds its child
 * parts, sends every equip icon's click and long press here, and hides the selection frame, the
 * description popup and the decomposition preview. Clicking an icon stores it in selectTUserEquip,
 * shows its preview and arms the exec button. Pressing exec refuses equipped items and asks for
 * confirmation at rarity 3 or higher, then queues the id in selectEquipIdList, shows a result
 * dialog and removes the icon after waitTime. The queued ids go to the server in one request only
 * when back or close calls SendApiDecomposition. In the town tutorial, most controls are locked
 * and the tutorial scene starts that request; OnDisableRun unlocks them.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///  装備分解メニューの装備リスト、アイコンを生成して制御するクラス.
///  即時性、および各ボタンの挙動の流れを一括に行うため、同一のクラスを生成するものとする.
///  tag : 旧parts_dialog_decomposition
/// </summary>
public class parts_body_decomposition : UIParts2
{
	#region Params
	//ボタンの文言定義 / hideExecButtonName => "分解";
	private const string hideExecButtonName = "実行";

	//装備アイコンリスト
	public parts_decomposition_equip_icon_list _PartsEquipIconList;
	//黒い矢印と分解した際の武具、入手物を表示
	public parts_decomposition_left _PartsDecompositionLeft;

	/// <summary>
	/// Popup that the clicked icon toggles. It is hidden at first run so that nothing is described
	/// before a selection.
	/// </summary>
	public parts_equip_small_description _PartsEquipSmallDescription;

	//選択アイコン
	public parts_select_icon _PartsSelectIconEquip;

	/// <summary>
	/// Reset to null at first run and on every filter or sort change, so it only refers to an icon
	/// in the current list.
	/// </summary>
	public object _ObjEquipIconSelected;

	public Vector2 _PivotCnter;
	//拡大縮小の演出
	public float _ScaleTransitionTime;

	/// <summary>
	/// The most recently clicked equipment. SetExecButton, SetEquipSelectExecButton and RemoveEquip
	/// all act on it, so the exec callback always uses the latest click.
	/// </summary>
	public TUserEquip selectTUserEquip;
	#endregion

	#region Field
	/// <summary>
	/// Ids queued by RemoveEquip over one visit to the screen. Nothing is sent until back or close,
	/// so several decompositions commit in a single request.
	/// </summary>
	private List<long> selectEquipIdList = new List<long>();
	// チュートリアル中に無効にしたコライダー
	private List<BoxCollider> tutorialColliderBuff = new List<BoxCollider>();
	// チュートリアル中に無効にしたボタン
	private List<UIButton> tutorialUIButtonBuff = new List<UIButton>();
	// ダイアログ処理を待つ時間
	private float waitTime = 0.5f;
	#endregion

	#region Uinty_Events
	/// <summary>
	/// Click handlers and list callbacks are registered before UpdateList, so the first populated
	/// list already routes clicks here and clears the frame.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		//内部パーツの初期化設定
		if (!_PartsEquipSmallDescription) _PartsEquipSmallDescription = this.GetParts<parts_equip_small_description>("parts_equip_small_description");
		// Each GetParts lookup runs only when the inspector field was left empty.
		if (!_PartsEquipIconList) _PartsEquipIconList = this.GetParts<parts_decomposition_equip_icon_list>("parts_decomposition_equip_icon_list");
		if (!_PartsSelectIconEquip) _PartsSelectIconEquip = this.GetParts<parts_select_icon>("parts_select_icon_equip");
		if (!_PartsDecompositionLeft) _PartsDecompositionLeft = this.GetParts<parts_decomposition_left>("parts_decomposition_left");

		//アイコンnullで初期化
		_ObjEquipIconSelected = null;

		//リスト表示を初期化
		_PartsSelectIconEquip.SetActiveTransition(false);

		//アイコンがクリックされた際に挙動を定義
		parts_equip_icon.SetOnClick(OnClickEquip);
		// These setters are static on parts_equip_icon, so they replace the handlers for all
		// icons. This is why OnDisableRun puts OnLongClickEquip back after the tutorial swaps it.
		parts_equip_icon.SetOnLongClick(OnLongClickEquip);

		//説明Dialogが表示を初期化
		_PartsEquipSmallDescription.SetActiveTransition(false);
		_PartsDecompositionLeft.SetActiveTransition(false);

		//スクロールリストが更新されたら装備選択枠を消去
		_PartsEquipIconList.SetOnUpdateList(() =>
			{
				// Clearing the frame on each list refresh keeps it from resting on an icon that a
				// decomposition removed or moved.
				_PartsSelectIconEquip.Dispose();
			}
		);

		//フィルターソートが変更されたら装備選択枠を消去
		_PartsEquipIconList.SetOnChangeFilterSort(() =>
			{
				_PartsSelectIconEquip.Dispose();

				_ObjEquipIconSelected = null;
				
				// Dimming the exec button after a filter change stops it from acting on an item
				// that is no longer highlighted.
				TownUIManager.instance.HalfAlphaExecButton(hideExecButtonName);
			}
		);

		//無装備装備を表示しない(DEF_Mの装備)
		_PartsEquipIconList.ResetFilterSort();

		_PartsEquipIconList.SetActiveTransition(true);
		// The list is built only after ResetFilterSort, so the first view uses the default filter.
		_PartsEquipIconList.UpdateList();

		//初期化
		selectEquipIdList = new List<long>();

		//戻るボタンの挙動を定義(1段階前のcloseボタンと見なす)
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(
			() =>
			{
				// Back counts as close: it sends any queued ids, or just closes when none are
				// queued.
				SendApiDecomposition();
			}
		);

		//Closeボタンの挙動を定義
		TownUIManager.instance.SetOnCloseTownButton(() => SendApiDecomposition());

		//分解実行ボタンの初期化
		TownUIManager.instance.HalfAlphaExecButton(hideExecButtonName);

		//タップされた際に分解ボタンを消去
		TownUIManager.instance.SetOnCloseAll(() => TownUIManager.instance.HideExecButton());

		//チュートリアル中の場合
		if (TutorialManager.CheckTownTutorial(TutorialStep.afterQuest1))
		{
			// The callback ends the tutorial scenario when the added scene finishes. Every
			// tutorial hookup below depends on a manager being returned.
			TutorialSceneManager tutorialSceneManager = SceneManager.LoadAddTutorialScene("tutorial_decompotion",
				() => SingletonMonoBehaviour<TutorialTownUIManager>.instance.UITutorialEndScenario(null));

			if (tutorialSceneManager)
			{
				tutorialSceneManager.AddInstanceDistionary("ExecButton", TownUIManager.instance._UIButtonExec);

				//フィルターソートのボタンを無効にする
				BoxCollider[] filterColliders = _PartsEquipIconList._PartsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>();
				foreach (BoxCollider filterCollider in filterColliders)
				{
					filterCollider.enabled = false;
					// Recorded so that OnDisableRun re-enables exactly these colliders and no
					// others.
					tutorialColliderBuff.Add(filterCollider);
				}

				//リストが表示されるのを待ってから分解対象の装備を登録
				CoroutineExtensions.WaitThenCallbackRoutine(this, () => _PartsEquipIconList._NewScrollController._ActiveList.Count > 0, () =>
					{
						// Runs once the scroll list holds at least one active icon. Only the first
						// unequipped icon (position_id 0) with the equip_id tested below is
						// registered with the tutorial; every other icon's button is disabled.
						bool isSelected = false;
						// During the tutorial a long press does nothing, so the detail dialog
						// cannot open over the scenario.
						parts_equip_icon.SetOnLongClick(OnLongClickEquipClear);
						foreach (parts_equip_icon equipIcon in _PartsEquipIconList._NewScrollController._ActiveList)
						{
							if (!isSelected && equipIcon._TUserEquip.position_id == 0 && equipIcon._TUserEquip.equip_id == 11100010)
							{
								SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("WaitEquipDecomposition", () => { });
								tutorialSceneManager.AddInstanceDistionary("SelectEquip", equipIcon);
								tutorialSceneManager.AddInstanceDistionary("SelectEquipButton", equipIcon._UIButtonDic["btn_coll"]);
								isSelected = true;
							}
							else
							{
								equipIcon._UIButtonDic["btn_coll"].isEnabled = false;
							}
						}

						//全ての装備ボタンを無効にする
						tutorialSceneManager.AddActionDistionary("AllEquipButtonOff", () =>
							{
								// Disables every visible icon button on the tutorial's request and
								// records each one for OnDisableRun to restore.
								foreach (parts_equip_icon equipIcon in _PartsEquipIconList._NewScrollController._ActiveList)
								{
									equipIcon._UIButtonDic["btn_coll"].isEnabled = false;
									tutorialUIButtonBuff.Add(equipIcon._UIButtonDic["btn_coll"]);
								}
							}
						);
					}
				);

				//分解APIを送信
				tutorialSceneManager.AddActionDistionary("executeAPI", () =>
					{
						// The tutorial passes its own callbacks. Success signals "executeAPI_OK"
						// instead of closing the town UI, and failure sends the player back to the
						// title scene.
						SendApiDecomposition(
							() =>
							{
								tutorialSceneManager.AddActionDistionary("executeAPI_OK", () => { });
							},
							() =>
							{
								DialogManager.OpenDialogOneButton("チュートリアル", "通信に失敗しました。タイトルに戻ります。", "OK",
									() =>
									{
										SceneManager.LoadTitleScene();
										DialogManager.Close();
									},
									() =>
									{
										SceneManager.LoadTitleScene();
										DialogManager.Close();
									}
								);
							}
						);
					}
				);
			}
		}
	}

	/// <summary>
	/// Re-enables the close and back colliders that SendApiDecomposition disabled and resets the
	/// close-button handler this part installed.
	/// </summary>
	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		//ボタンを有効にする挙動を定義
		TownUIManager.instance.SetOnCloseTownButtonReset();

		TownUIManager.instance._UIButtonClose.GetComponent<BoxCollider>().enabled = true;
		TownUIManager.instance._UIButtonBack.GetComponent<BoxCollider>().enabled = true;

		//チュートリアルで無効にしたボタンを戻す
		if (UserDataManagerBase.t_user.isTutorialUser)
		{
			// Restores only the controls recorded during the tutorial.
			foreach (BoxCollider filterCollider in tutorialColliderBuff) filterCollider.enabled = true;
			foreach (UIButton equipButton in tutorialUIButtonBuff) equipButton.isEnabled = true;
			parts_equip_icon.SetOnLongClick(OnLongClickEquip);
		}
	}
	#endregion

	#region Funtions
	/// <summary>
	/// 装備を選択した後、Closeボタンが押された際にAPIを送信
	/// </summary>
	private void SendApiDecomposition(Action onFinish = null, Action onError = null)
	{
		// Disabled first, so a second back or close tap cannot start another request while one is
		// pending.
		TownUIManager.instance._UIButtonClose.GetComponent<BoxCollider>().enabled = false;
		TownUIManager.instance._UIButtonBack.GetComponent<BoxCollider>().enabled = false;
		
		//選択中の装備IDががnullではない場合
		if (selectEquipIdList != null && selectEquipIdList.Count >= 1)
		{
			// Started on GameCoreRoot rather than on this component, so the request does not
			// depend on this part staying active.
			GameCoreRoot.instance.StartCoroutine(
				Util.WaitSec(0f, () =>
				{
					//近場でApiEquipResolution実行のリクエストを作成
					ApiEquipResolution mApiEquipResolution = new ApiEquipResolution();
					//選択中の装備IDを配列にする
					long[] mSelectEquipId = selectEquipIdList.ToArray();
					//装備分解を送信する旨を伝える
					mApiEquipResolution.SendRequest(
						mSelectEquipId,
						() =>
						{
							// The back and close paths pass no callbacks, so success closes the
							// town UI.
							if (onFinish != null)
							{
								onFinish.Invoke();
							}
							else
							{
								TownUIManager.instance.Close();
							}
						},
						() =>
						{
							// Without onError, the default failure path closes the town UI and
							// shows a failure dialog.
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
							if (onError != null)
							{
								onError.Invoke();
							}
							else
							{
								TownUIManager.instance.Close();

								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
								DialogManager.OpenDialogOneButton("装備分解", "分解データの送信に失敗しました。", "確認", () => SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1), null);
							}
						}
					);
				})
			);
		}
		//選択中のIDがnullだった場合
		else
		{
			TownUIManager.instance.Close();
		}
	}

	/// <summary>
	/// 選択した装備の分解先を表示する
	/// </summary>
	private void SetEquipSelectExecButton()
	{
		// SetInit fills the preview for selectTUserEquip. RemoveEquip later reads
		// mEquipResolutionList and tUserEquipSkilList from this part.
		_PartsDecompositionLeft.SetActiveTransition(true);
		_PartsDecompositionLeft.SetInit(selectTUserEquip);
	}
	
	/// <summary>
	/// リストから選択した装備情報を含んだダイアログが表示される
	/// </summary>
	/// <param name="aPartsEquipIcon">長押しした装備アイコンパーツ</param>
	public void OnLongClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		//装備情報を表示するダイアログを開く
		DialogManager.OpenEquipDetail(aPartsEquipIcon._TUserEquip);
	}

	/// <summary>
	/// 長押ししても何もしない
	/// </summary>
	/// <param name="aPartsEquipIcon">長押しした装備アイコンパーツ</param>
	public void OnLongClickEquipClear(parts_equip_icon aPartsEquipIcon)
	{
	}

	/// <summary>
	/// 装備を選択すると、選択した装備情報を下部に表示される
	/// </summary>
	/// <param name="aPartsEquipIcon">選択した装備アイコンパーツ</param>
	public void OnClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		//選択装備をメンバ変数に入れる
		selectTUserEquip = aPartsEquipIcon._TUserEquip;
		//説明Dialogを表示
		aPartsEquipIcon.TogglePopUp(_PartsEquipSmallDescription, false);
		//アイコン更新
		_ObjEquipIconSelected = aPartsEquipIcon._Obj;
		//選択アイコンを装備アイコンに合わせる
		_PartsSelectIconEquip.SetSelect(aPartsEquipIcon);
		//分解先の表示を更新
		SetEquipSelectExecButton();
		//装備分解を確認するボタン
		//分解ボタンを表示する
		TownUIManager.instance.SetExecButton(hideExecButtonName, () => SetExecButton());
	}

	/// <summary>
	/// 一定時間後に閉じる
	/// </summary>
	private void DialogAutoClose()
	{
		// Waits waitTime (0.5 s) on GameCoreRoot, then closes the result dialog by name and tells
		// a running tutorial that it finished.
		CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, waitTime,
			() =>
			{
            	DialogManager.Close("dialog_body_decomposition_result");
				if (SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
				{
					SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("FinishDialog", () => { });
				}
			}
		);
	}

	/// <summary>
	/// 決定ボタンのメソッド
	/// </summary>
	private void SetExecButton()
	{
		//装備中だった場合
		if (selectTUserEquip.position_id != 0)
		{
			// A non-zero position_id means the item is equipped. It is refused before any dialog
			// or queueing happens.
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
			DialogManager.OpenDialogOneButton("装備分解できません", "装備中の武具は分解できません。\n装備を外してから再度お試し下さい。", "確認", () => SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1));
			return;
		}

		//レアリティ3以上の場合
		if (selectTUserEquip.Equip.rare >= 3)
		{
			//選択中のEquipをConfirmに表示させる
			DialogManager.OpenDecompositionConfirm(selectTUserEquip.Equip.name, selectTUserEquip,
				() =>
				{
					//装備削除
					RemoveEquip();
					// Rarity 3 and above reach RemoveEquip only through the confirm dialog's OK;
					// cancel only plays a sound. Rarity 2, for example, is removed at once.
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				},
				() => SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2)
			);
		}
		else
		{
			//装備削除
			RemoveEquip();
		}
	}
	
	/// <summary>
	/// Queues the id locally and dims the exec button until another icon is clicked. It shows the
	/// gains and, after waitTime, drops the item from the list and clears the preview. The server
	/// is contacted only later, in SendApiDecomposition.
	/// </summary>
	private void RemoveEquip()
	{
		//選択された装備のIDを配列に入れる
		selectEquipIdList.Add(selectTUserEquip.id);
		//分解ボタンを押下不可にする
		TownUIManager.instance.HalfAlphaExecButton(hideExecButtonName);
		//マテリアルの破片のMasterDataをListで返す
		List<MMaterial> mMaterialList = new List<MMaterial>();
		//入手物(魂・欠片)のMasterDataをListで返す
		List<MSkill> mSkillList = new List<MSkill>();

		//入手物を連想配列から挿入
		if (_PartsDecompositionLeft.mEquipResolutionList != null)  foreach (MEquipResolution _MEquipResolution in _PartsDecompositionLeft.mEquipResolutionList) mMaterialList.Add(_MEquipResolution.MMaterial);
		// Materials and skills are read from the preview part, so the dialog shows what SetInit
		// computed for selectTUserEquip.
		if (_PartsDecompositionLeft.tUserEquipSkilList   != null)  foreach (TUserEquipSlot   userSkill          in _PartsDecompositionLeft.tUserEquipSkilList)    mSkillList.Add(userSkill.Skill);

		//分解完了ダイアログ表示
		parts_dialog_base mDialog = DialogManager.OpenDecompositionComplete(mMaterialList.ToArray(), mSkillList.ToArray());

		// Attaching the auto-close to onOpen starts the waitTime countdown when the dialog
		// actually opens.
		mDialog.onOpen = DialogAutoClose;

		//ダイアログ処理を待ってから情報を更新する
		CoroutineExtensions.WaitThenCallbackRoutine(this, waitTime, () =>
			{
				//選択された装備のTUserEquipをListから消去
				_PartsEquipIconList.RemoveTUserEquip(selectTUserEquip);
				//リストを更新
				_PartsEquipIconList.UpdateList();
				//分解プレビューアイコンのリストを初期化する
				_PartsDecompositionLeft.InitDeleteList();
			}
		);
	}

	/// <summary>
	/// Waits the given seconds, runs the action if there is one, then yields one more time before
	/// the coroutine ends.
	/// </summary>
	IEnumerator WaitSec(float seconds, Action action = null)
	{
		yield return new WaitForSeconds(seconds);
		if(action != null) action();
		yield return 0;
	}
	#endregion
}
