/*
 * Shows a paged purchase history. A pool of limit cells under History_Root is filled from
 * GameLibHelper.GetTransactionHistory, and the next and back buttons follow the returned offset
 * and hasMore flag. IsGetTransactionHistory stops paging while a page is loading. The refresh flow
 * first checks the server is reachable, then checks and restores unfinished transactions. It then
 * updates the balance labels, reloads the current page unless called from the shop top, and
 * reloads shop products through panelShop.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using QuaviNex;

using UniRx;


public class Panel_Shop_History : UIParts2 {

	// 購入履歴の表示開始位置
	public int current_offset = 0;
	/// <summary>
	/// Page size and the number of history cells created; OnNext and OnBack move current_offset by
	/// this amount.
	/// </summary>
	public int limit = 7;

	public UIButton nextButton;
	public UIButton backButton;

	// 購入履歴の取得中
	private bool IsGetTransactionHistory = false;

	/// <summary>
	/// Taken from _UIGridDic on first run when not already set.
	/// </summary>
	UIGrid History_Root = null;

	public GameObject History_Cell;

	/// <summary>
	/// Must be set, since OnRefreshButton calls GetProductListFromGameLib on it after restoring
	/// transactions.
	/// </summary>
	public Panel_Shop panelShop = null;

	protected override void OnUpdateFirstRun () {
		base.OnUpdateFirstRun();

		// 更新ボタン
		_UIButtonDic["spr_btn"].SetOnClick(() => {
			OnRefreshButton();
		}, true, true);

		// 年齢確認ボタン
		_UIButtonDic["ShopBtn_04"].SetOnClick(Panel_Shop.OpenAgeConfirmation, true, true);

		// infoアイコンからサポートへ
		_UIButtonDic["ShopHistoryInfo_Btn_01"].SetOnClick(OnMailButton, true, true);

		if(History_Root == null) {
			History_Root = _UIGridDic["History_Root"];
		}
	
		if(History_Root != null) {
			List<Transform> lt = History_Root.GetChildList();
			// The pool is rebuilt only when it has fewer than limit cells; new cells start
			// inactive until a page fills them.
			if(lt.Count < limit) {
				foreach(Transform t in lt) {
					GameObject.Destroy(t.gameObject);
				}

				for(int i = 0; i < limit; i ++) {
					GameObject g = NGUITools.AddChild(History_Root.gameObject, History_Cell);
					g.gameObject.SetActive(false);
				}
			}
			if(nextButton != null) {
				nextButton.gameObject.SetActive(false);
			}
			if(backButton != null) {
				backButton.gameObject.SetActive(false);
			}

			current_offset = 0;
			// Opens on the first page, with both arrows hidden until the response sets them.
			LoadingList(0, limit, null);
		}
	}

	protected override void OnEnableRun () {
		// Balance labels refresh each time the panel is enabled; the failure dialog has an empty
		// title.
		GameLibHelper.GetBalanceData((QuaviNex.Balance balance) => {
			_UILabelDic["Buy_Count"].text = balance.getCharge().ToString ();
			_UILabelDic["Present_Count"].text = balance.getFree().ToString ();
		}, (int code, string error) => {
			DialogManager.OpenDialogOneButton(
				string.Empty,
        		"コアストーン履歴の取得に失敗しました。\n通信環境等をご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]",code.ToString()),
				"OK"
			);
      	});
	}

	public void LoadingList(int offset, int limit, Action OnFinish) {
		IsGetTransactionHistory = true;

		// Negative offsets are clamped, so OnBack from offset 3 with limit 7 asks for -4 and gets
		// 0.
		if(offset < 0) {
			offset = 0;
		}

		GameLibHelper.GetTransactionHistory(offset, limit, (TransactionHistory transactionHistory) => {
			// Cleared on both outcomes, so paging is unblocked once the request ends.
			IsGetTransactionHistory = false;

			Transaction[] transactions = transactionHistory.getTransactions();
			bool more = transactionHistory.hasMore();

			//--- 購入履歴Cellアクティブ化、データ貼り付け
			List<Transform> history_list = History_Root.GetChildList();
			// Cells beyond the returned transactions are hidden: with 3 transactions and 7 cells,
			// cells 0–2 show and cells 3–6 hide. Children without parts_shop_history are left
			// untouched.
			for(int i = 0; i < history_list.Count; i ++) {
				parts_shop_history sh = history_list[i].GetComponent<parts_shop_history>();
				if(sh != null) {
					//--- 購入履歴6番目がなければ、非アクティブ
					if(i < transactions.Length) {
						history_list[i].gameObject.SetActive(true);	
						sh.setHistoryData(transactions[i]);
					}
					else {
						history_list[i].gameObject.SetActive(false);
					}
				}
			}
			// Taken from the response rather than the request, so paging continues from the offset
			// the server reports.
			current_offset = transactionHistory.getOffset();

			//--- すべての購入履歴を表示し切っていたら、右矢印非表示
			if(backButton != null) {
				// Back shows whenever the page does not start at 0, and next follows hasMore.
				if(current_offset > 0) {
					backButton.gameObject.SetActive(true);
				} else {
					backButton.gameObject.SetActive(false);
				}
			}

			if(nextButton != null) {
				if(more) {
					nextButton.gameObject.SetActive(true);
				} else {
					nextButton.gameObject.SetActive(false);
				}
			}

			if(OnFinish != null) {
				OnFinish();
			}
		}, (int code, string error) => {
			IsGetTransactionHistory = false;

			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 4, 0, false, -1, 0.05f);
			DialogManager.OpenDialogOneButton(
				"コアストーン履歴取得エラー",
				"コアストーン履歴の取得に失敗しました。\n通信環境等をご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]",code.ToString()),
				"OK",
				()=>{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
					DialogManager.Close();
				},
				()=>{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
					DialogManager.Close();
				}
			);
			
			if(OnFinish != null) {
				OnFinish();
			}
		});
	}

	public void RefreshDialogCloseAction() {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
		SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
		DialogManager.Close();
	}

	public void RefreshDoneDialog() {
		SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false);
		DialogManager.OpenDialogOneButton(
			"所持コアストーン数が正しく更新されました",
			"解決しない場合、\n「その他」メニューの「お問い合わせ」より\nサポートまでお問い合わせ下さい。",
			"OK",
			RefreshDialogCloseAction,
			RefreshDialogCloseAction
		);	
	}

	//--- 購入履歴更新ボタン
	public void OnRefreshButton(bool fromShopTop=false) {
		System.Action<int, string> _onError = (int code, string error) => {
			// Error code 17000 is routed to the same completion dialog as success instead of the
			// failure dialog.
			if(code == 17000) {
				RefreshDoneDialog();
				return;
			}

			SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false);

			DialogManager.OpenDialogOneButton(
				"購入履歴の更新に失敗しました",
				"購入履歴の更新に失敗しました。\n再度更新していただくか、\n「その他」メニューの「お問い合わせ」より\nサポートまでお問い合わせください。",
				"OK",
				RefreshDialogCloseAction,
				RefreshDialogCloseAction
			);			
		};

		// Every path below ends in a dialog that lowers this blocker through SetWaitBlocker or
		// RefreshDialogCloseAction.
		SingletonExecInEdit<UiManager>.instance.SetBlocker(true, true);

    	// Plain GET to baseUrl plus /check. CatchIgnore shows the network error dialog and ends
    	// the stream, so Subscribe runs only when the request succeeds.
    	ObservableWWW.Get(HttpClient.baseUrl + "/check")
            .CatchIgnore((WWWErrorException ex) => {

				SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false);
	       		DialogManager.OpenDialogOneButton(
	       			"通信エラー", 
	            	"通信に失敗しました。\n電波の良い所でもう一度お試し下さい。", 
	       			"OK",
	       			RefreshDialogCloseAction,
	       			RefreshDialogCloseAction
	       		);
        	}).Subscribe(body => {

        		//--- まず微妙なところでエラーがないか確認
        		//--- 正常にデータ、GET出来ている場合
				GameLibHelper.CheckTransactions((bool completed) => {
					
					// When CheckTransactions reports not completed, the done dialog is shown and
					// nothing is restored.
					if(!completed) {
						RefreshDoneDialog();
						return;
					}

					GameLibHelper.RestoreUncompletedTransactions(() => {
						GameLibHelper.GetBalanceData((QuaviNex.Balance balance) => {			
							_UILabelDic["Buy_Count"].text = balance.getCharge().ToString ();
							_UILabelDic["Present_Count"].text = balance.getFree().ToString ();

							// 所持しているコアストーン等の情報を再取得
							ApiUserData reqData = new ApiUserData();
							reqData.SendRequest(null, null);

						}, _onError);

						// Shown right after the balance fetch starts, without waiting for it.
						RefreshDoneDialog();

						// Skipped when fromShopTop is true; otherwise the page at the current
						// offset is reloaded.
						if(!fromShopTop){
							LoadingList(current_offset, limit, null);
						}

						// Reloads the shop products, which raises the shop's blockers again until
						// that load ends.
						panelShop.GetProductListFromGameLib();
						
					}, _onError);
				}, _onError);
        	});
	}

	//--- サポート呼び出しボタン
	public void OnMailButton() {
		// 未完了の購入取引を取得
		Payment.queryUnfinishedOrder((Order order) => {
			// An unfinished order passes its purchase id, receipt and signature to support; on
			// error the plain support view opens after logging.
			dialog_body_top_support.ShowSupportWithTransaction (order.getPurchaseId(),order.getReceipt(),order.getSignature());
		},(int code, string error) => {
			Debug.LogError("Code: " + code + "; " + error);
			dialog_body_top_support.ShowSupport();
		});
	}

	public void CloseHistory() {
		SingletonMonoBehaviour<ItemShop>.instance.CloseHistory();
	}

	// 次ボタンが押下されたときにからコールされる
	public void OnNext() {
		// Ignored while a page is loading. From offset 7 with limit 7, next asks for 14 and back
		// asks for 0.
		if(!IsGetTransactionHistory) {
			LoadingList(current_offset + limit, limit, null);
		}
	}

	// 前ボタンが押下されたときにからコールされる
	public void OnBack() {
		if(!IsGetTransactionHistory) {
			LoadingList(current_offset - limit, limit, null);
		}
	}
}
