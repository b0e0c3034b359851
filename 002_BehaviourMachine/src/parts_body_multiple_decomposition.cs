/*
 * Runs the bulk decomposition screen, where up to ten items are toggled into selectTUserEquipList
 * before a single server request. Clicking an icon adds or removes it, shows or hides a pooled
 * selection marker, and refreshes the material preview in _PartsDecompositionLeft. The exec button
 * is armed on add and dimmed when the list empties. Exec refuses equipped items, then asks for
 * confirmation, and asks again if any item is rarity 3 or higher, before SendApiDecomposition
 * posts all the ids. On success the markers clear, a completion dialog shows the preview's totals
 * and the list refreshes; on failure the town UI closes with an error dialog.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 一括分解画面に使われるparts.
/// </summary>
public class parts_body_multiple_decomposition : UIParts2
{
	#region Params
	//ボタンの文言定義 / hideExecButtonName => "分解";
	private const string hideExecButtonName = "実行";

	//装備アイコンリスト
	public parts_equip_icon_list _PartsEquipIconList;
	//黒い矢印と分解した際の武具、入手物を表示
	public parts_multiple_decomposition_left _PartsDecompositionLeft;
	//説明Dialog
	public parts_equip_small_description _PartsEquipSmallDescription;
	//選択アイコンプレファブ
	public GameObject multipleSelectIcon;
	#endregion

	#region Field
	//装備分解対象になっているTUserEquipのリスト
	public List<TUserEquip> selectTUserEquipList = new List<TUserEquip>();
	//選択アイコンのリスト
	public List<parts_multiple_select_icon> multipleSelectIconList = new List<parts_multiple_select_icon>();
	//単体装備解除関数に適用
	public TUserEquip selectTUserEquip;
	//アイコンのプール用変数
	private Pool selectIconPool;
	#endregion

	#region Unity_Events
	/// <summary>
	/// Handlers and the list-refresh callback are set before UpdateList, so the first list already
	/// routes clicks here.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		
		//内部パーツの初期化設定
		if (!_PartsEquipIconList) _PartsEquipIconList = GetParts<parts_equip_icon_list>("parts_equip_icon_list");
		if (!_PartsDecompositionLeft) _PartsDecompositionLeft = GetParts<parts_multiple_decomposition_left>("parts_multiple_decomposition_left");
		if (!_PartsEquipSmallDescription) _PartsEquipSmallDescription = GetParts<parts_equip_small_description>("parts_equip_small_description");

		//アイコンプレファブインスタンスを取得
		selectIconPool = Pool.GetObjectPool(multipleSelectIcon);

		//アイコンがクリックされた際に挙動を定義
		parts_equip_icon.SetOnClick(OnClickEquip);
		// Static setters: these handlers apply to every equip icon on screen.
		parts_equip_icon.SetOnLongClick(OnLongClickEquip);

		//装備強化クエストの武具フィルターに対応しているためタグを変更
		_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipPowerUp_Weapon;

		//スクロールリストが切り替わった直後に新規作成したアイコンが表示されてしまうのを防ぐ
		_PartsEquipIconList.SetOnUpdateList(() =>
			{
				// Any list refresh drops the whole selection, including the preview, so markers
				// never outlive the icons they sit on.
				SelectIconDispose();
			}
		);

		//無装備装備を表示しない(DEF_Mの装備)
		_PartsEquipIconList.ResetFilterSort();

		//分解先を表示するパーツ
		_PartsDecompositionLeft.SetActiveTransition(true);
		_PartsEquipIconList.SetActiveTransition(true);
		// The list is built after the filter type and reset are applied.
		_PartsEquipIconList.UpdateList();

		//分解決定ボタンは初めは押下不可
		SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton(hideExecButtonName);
	}
	#endregion

	#region Funtions
	/// <summary>
	/// 装備アイコンをクリックしたときのコールバック
	/// </summary>
	/// <param name="aPartsEquipIcon">選択したアイコン</param>
	public void OnClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		// Clicking an already selected item deselects it instead of adding a duplicate.
		foreach (TUserEquip equip in selectTUserEquipList)
			if (equip == aPartsEquipIcon._TUserEquip)//対象の装備が選択リストに入っている場合
			{
				//選択された装備をリストから削除
				selectTUserEquipList.Remove(aPartsEquipIcon._TUserEquip);
				Debug.LogError("selectTUserEquipList から id = " + aPartsEquipIcon._TUserEquip.id + " を削除");
				//選択アイコンを削除
				SelectIconUpdate(aPartsEquipIcon, false);
				//装備が選択されていなければ分解ボタンを押下不可にする
				if (selectTUserEquipList.Count == 0) SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton(hideExecButtonName);
				// Returning right after Remove matters: continuing the foreach over the changed
				// List would throw InvalidOperationException.
				return;
			}

		// Selection is capped at ten. An eleventh click is ignored with no feedback.
		if (selectTUserEquipList.Count >= 10) return;

		//選択された装備を分解リストに入れる
		selectTUserEquip = aPartsEquipIcon._TUserEquip;
		// Tracks the last item added. Removal does not update it.
		selectTUserEquipList.Add(aPartsEquipIcon._TUserEquip);
		//説明Dialogを更新
		aPartsEquipIcon.TogglePopUp(_PartsEquipSmallDescription, false);
		//選択アイコンプレファブ生成
		SelectIconUpdate(aPartsEquipIcon, true);
		//分解ボタンを表示する
		SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton(hideExecButtonName, () => SetExecButton());
	}

	/// <summary>
	/// リストから長押しした装備情報のダイアログを表示する
	/// </summary>
	/// <param name="aPartsEquipIcon">長押ししたアイコン</param>
	public void OnLongClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		//装備情報を表示するダイアログを開く
		DialogManager.OpenEquipDetail(aPartsEquipIcon._TUserEquip);
	}

	/// <summary>
	/// 決定ボタンのメソッド
	/// </summary>
	private void SetExecButton()
	{
		//武装備中の場合
		foreach (TUserEquip equip in selectTUserEquipList)
		{
			// A single equipped item blocks the whole batch.
			if (equip.position_id != 0)
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
				DialogManager.OpenDialogOneButton("装備分解できません", "装備中の武具は分解できません。\n装備を外してから再度お試し下さい。", "確認", () => SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1));
				return;
			}
		}

		// The rarity check runs only after the first confirm is accepted.
		DialogManager.OpenMultipleDecompositionConfirm(selectTUserEquipList,
			() =>
			{
				//SEを再生
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				//rare3以上が含まれているか判定する
				foreach (TUserEquip equip in selectTUserEquipList)
					if (equip.Equip.rare >= 3)
					{
						//選択されたEquipを分解表示ダイアログに表示
						DialogManager.OpenDialogTwoButton("確認", "選択中の武具に☆３以上の武具が含まれています\n本当に分解しますか？", "はい", "いいえ",
							//取得した(Ok)を表示して、APIを送信
							() =>
							{
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
								SendApiDecomposition();
							},
							//Closeして終了
							() =>
							{
								DialogManager.Close();
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
							},
							() =>
							{
								DialogManager.Close();
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
							});
						// The first rarity 3 item found opens the extra dialog and ends the loop,
						// so one such item is enough to ask again.
						return;
					}
				// Reached only when no selected item is rarity 3 or higher.
				SendApiDecomposition();
			},
			() =>
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
				//分解実行したくない場合→何もなくCloseだけ
				DialogManager.Close();
			}
		);
	}

	/// <summary>
	/// 装備を選択した後、Closeボタンが押された際にAPIを送信
	/// </summary>
	private void SendApiDecomposition()
	{
		// Disabled while the request runs. Every result branch re-enables them.
		TownUIManager.instance._UIButtonClose.GetComponent<BoxCollider>().enabled = false;
		TownUIManager.instance._UIButtonBack.GetComponent<BoxCollider>().enabled = false;

		//選択中の装備IDががnullではない場合
		if (selectTUserEquipList.Count >= 1)
		{
			// Runs on GameCoreRoot, so the request does not depend on this part staying active.
			GameCoreRoot.instance.StartCoroutine(
				Util.WaitSec(0f, () =>
				{
					//近場でApiEquipResolution実行のリクエストを作成
					ApiEquipResolution mApiEquipResolution = new ApiEquipResolution();
					//選択中の装備IDを配列にする
					List<long> tmpIdList = new List<long>();
					// Ids are sent in the order they were selected.
					foreach (TUserEquip equip in selectTUserEquipList) tmpIdList.Add(equip.id);
					long[] mSelectEquipId = tmpIdList.ToArray();
					//装備分解を送信する旨を伝える
					mApiEquipResolution.SendRequest(
						mSelectEquipId,
						() =>
						{
							TownUIManager.instance._UIButtonClose.GetComponent<BoxCollider>().enabled = true;
							TownUIManager.instance._UIButtonBack.GetComponent<BoxCollider>().enabled = true;

							//一度選択分も含めて選択アイコンを消す
							selectTUserEquipList.Clear();
							// With true, the preview's mMaterialDic and mSkillDic survive, so the
							// completion dialog can still show them.
							SelectIconDispose(true);

							//分解完了ダイアログ表示
							DialogManager.OpenMultipleDecompositionComplete(_PartsDecompositionLeft.mMaterialDic, _PartsDecompositionLeft.mSkillDic);

							//ダイアログ処理を挟んだ後に、リストを削除
							CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, () =>
								{
									//リストを更新
									_PartsEquipIconList.UpdateList();
								}
							);
						},
						() =>
						{
							TownUIManager.instance._UIButtonClose.GetComponent<BoxCollider>().enabled = true;
							TownUIManager.instance._UIButtonBack.GetComponent<BoxCollider>().enabled = true;

							//一度選択分も含めて選択アイコンを消す
							selectTUserEquipList.Clear();

							// On failure the selection is dropped and the whole town UI closes
							// before the error dialog appears.
							SingletonMonoBehaviour<TownUIManager>.instance.Close();

							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
							DialogManager.OpenDialogOneButton("装備分解", "分解データの送信に失敗しました。", "確認", () =>
								{
									SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
									DialogManager.Close();
								}, null);
						}
					);
				})
			);
		}
		//選択中のIDがnullだった場合
		else
		{
			// An empty selection only re-enables the buttons and reports that nothing was chosen.
			TownUIManager.instance._UIButtonClose.GetComponent<BoxCollider>().enabled = true;
			TownUIManager.instance._UIButtonBack.GetComponent<BoxCollider>().enabled = true;

			DialogManager.OpenDialogOneButton("装備分解", "装備を何も選択されていません。", "確認", () =>
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.Close();
				}
			);
		}
		// Runs on every path, so the exec button stays dim even while a request is pending.
		SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton(hideExecButtonName);
	}

	/// <summary>
	/// 分解対象と選択アイコンを初期化する
	/// </summary>
	private void SelectIconDispose(bool sendApi = false)
	{
		//分解する装備情報を初期化
		selectTUserEquipList.Clear();
		//アイコンをワイプ
		foreach (parts_multiple_select_icon mItem in multipleSelectIconList)
		{
			mItem.SetActive(false);
			// Hidden markers are moved back under this part, out of the list's hierarchy. They
			// stay in multipleSelectIconList.
			mItem.gameObject.transform.parent = this.gameObject.transform;
		}

		//分解素材表示の初期化
		if (!sendApi) _PartsDecompositionLeft.ClearList();

		//分解ボタンを押下不可にする
		SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton(hideExecButtonName);
	}

	/// <summary>
	/// 選択アイコンの内容を生成
	/// </summary>
	/// <param name="selectEquipIcon">選択した装備アイコン</param>
	/// <param name="addFlag">フラグ</param>
	private void SelectIconUpdate(parts_equip_icon selectEquipIcon, bool addFlag)
	{
		//分解先矢印演出
		_PartsDecompositionLeft.PlayTransition();
		// New markers come from the pool. SetNumber binds each one to the equipment id, which is
		// what the removal branch matches on.
		if (addFlag)
		{
			//選択プレファブ生成
			parts_multiple_select_icon mSelectIconInstance = selectIconPool.GetInstance().GetComponent<parts_multiple_select_icon>();
			mSelectIconInstance.SetSelect(selectEquipIcon);
			//生成したアイコンと選択された装備を引き渡す
			mSelectIconInstance.SetSelectTUserEquipList(selectTUserEquipList);
			//生成したアイコンをリストにいれる
			multipleSelectIconList.Add(mSelectIconInstance);
			//装備IDを紐づけさせる
			mSelectIconInstance.SetNumber(selectEquipIcon._TUserEquip.id);
		}
		else
		{
			//リストに入ったアイコンで装備IDが一致するものを取得
			foreach (parts_multiple_select_icon mSelectIconInstance in multipleSelectIconList)
				if (mSelectIconInstance.setSelectId == selectEquipIcon._TUserEquip.id)
				{
					//消去対象のアイコンを非アクティブにする
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
					// Each marker whose setSelectId equals the deselected id is hidden and moved
					// back under this part.
					mSelectIconInstance.SetActive(false);
					mSelectIconInstance.gameObject.transform.parent = this.gameObject.transform;
				}

			// Renumbering is deferred through a GameCoreRoot callback and touches only markers
			// that are still active.
			CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () =>
				{
					//アクティヴになっているアイコンは装備枠の表示を更新する
					foreach (parts_multiple_select_icon mSelectIconInstance in multipleSelectIconList)
						if (mSelectIconInstance.gameObject.activeSelf)
						{
							mSelectIconInstance.UpdateSelectNumber();
						}
				}
			);
		}
		//分解素材を更新
		_PartsDecompositionLeft.UpdateList(selectTUserEquipList);
	}

	/// <summary>
	/// アイコンのプール用変数を破棄
	/// </summary>
	protected override void OnDestroyRun()
	{
		base.OnDestroyRun();

		// The marker pool is destroyed together with this part.
		selectIconPool.DestroyPoolObj();
	}
	#endregion
}
