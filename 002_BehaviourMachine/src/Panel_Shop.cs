/*
 * Builds the shop top screen. On first update it wires the footer buttons, then runs a chained
 * load: it logs in, fetches products and ticket statuses through GameLibHelper, sends the
 * deduplicated amenity labels to ApiShopTicket, and only then fills a fixed grid of 24 product
 * cells. The GameApiManager and UiManager blockers stay raised through the chain, and its success
 * and failure paths lower both. Each failure shows a one-button dialog whose OK closes the shop.
 * ShowProductList reads the static ticketList, so tickets are fetched before products are shown.
 * Static helpers handle age registration, the age limit dialog, web pages and ticket date
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuaviNex;

public class Panel_Shop : UIParts2 {

	/// <summary>
	/// Must be set before ShopBtn_04 is clicked, because that handler calls OnRefreshButton on it
	/// without a null check.
	/// </summary>
	public Panel_Shop_History history;
	/// <summary>
	/// Set to the live panel on its first update and cleared by CloseShop; it is null until a panel
	/// has run.
	/// </summary>
	public static Panel_Shop instance = null;

	/// <summary>
	/// Kept as a field so the failure callback can read this request's receiver error_code after
	/// SendRequest has returned.
	/// </summary>
	ApiShopTicket apiShopTicket = null;

	/// <summary>
	/// Holds the last list passed to ShowProductList and is overwritten on each call.
	/// </summary>
	private static ProductList productList;
	/// <summary>
	/// Replaced on each successful GetTicketStatus; ShowProductList matches its entries to products
	/// by amenity label.
	/// </summary>
	public static List<Ticket> ticketList;	// チケットの取得のみ。商品には必要なTicketが含まれないため

	protected override void OnUpdateFirstRun () {
		base.OnUpdateFirstRun();

		// Published before the buttons are wired and loading starts, so static callers reach this
		// panel at once.
		instance = this;

		// GameLibHelper未初期化ならVerifyAgeDataを呼んで認証情報取得しとく
		if(!GameLibHelper.isLoadedVerifyAgeData) {
			// Both outcomes only log, and product loading below does not wait for this call.
			GameLibHelper.VerifyAgeData(()=>{
				Debug.LogError("GameLibHelper.VerifyAgeData成功");
			},(int code, string error) => {
				Debug.LogError("GameLibHelper.VerifyAgeData失敗");
			});
		}


		// Each listener first plays the UI sound. The += lines below append the page action, so
		// the sound always plays before navigation when the combined delegate fires.
		System.Action listenerAge = ()=>{
			// 購入履歴
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
		};

		System.Action listenerTokusyoho = ()=>{
			// 特商法ページ
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
		};

		System.Action listenerFundSettlement = ()=>{
			// 資金決済法ページ
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
		};

		System.Action listenerOther = ()=>{
			// その他ページ
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 1, 0, false, -1, 0.05f);
		};

		// 購入履歴
		listenerAge += OpenShopHistory;

		// 特商法ページ
		listenerTokusyoho += OpenSpecificTrade;

		// コアストーン利用規約
		listenerOther += OpenCorestoneAgreement;


		// 購入履歴
		_UIButtonDic["ShopBtn_01"].SetOnClick(listenerAge);

		// 特商法ページ
		_UIButtonDic["ShopBtn_02"].SetOnClick(listenerTokusyoho);

		// コアストーン利用規約
		_UIButtonDic["ShopBtn_03"].SetOnClick(listenerOther);


		// 更新ボタン
		_UIButtonDic["ShopBtn_04"].SetOnClick(()=>{
			// Passing true makes the history panel skip reloading its page, so it only restores
			// transactions, refreshes the balance and reloads products.
			history.OnRefreshButton(true);
		});


		// Starts the chained load; the blockers it raises stay up until the chain reaches display
		// or an error dialog.
		GetProductListFromGameLib();

	}

	//--- gamelibからの商品リスト取得処理 ---
	public void GetProductListFromGameLib() {
		// Both blockers go up together and the chain's success and failure paths lower both, so
		// input stays blocked across the whole asynchronous sequence.
		SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(true);
		SingletonExecInEdit<UiManager>.instance.SetBlocker(true);

		SocialHelper.instance.CheckAndLogin((bool success) => {
			if(!success) {
				// OK and close run this same action: it closes the dialog, closes the shop and
				// lowers the blockers again.
				System.Action action = ()=>{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 2, 0, false, -1, 0.05f);
					DialogManager.Close();
					SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);

					// ブロッカーを解除
					SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
					SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
				};

				Debug.LogError("SocialHelper.instance.CheckAndLogin failed...");
				// Blockers are lowered here as well as in the action, so they are already down
				// before the dialog is answered.
				SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
				SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
				
				DialogManager.OpenDialogOneButton(
					"Google Playにログインしていません",
					"アカウント情報をご確認の上、再度ログインして下さい。",
					"OK",
					action,
					action
				);


				return ;
			}


			// 商品リストを取得
			GameLibHelper.GetProductList((QuaviNex.ProductList product_list) => {

				// チケット商品のリストを取得
				ticketList = new List<Ticket>();

				// チケット商品のステータスを取得
				GameLibHelper.GetTicketStatus((List<Ticket> list) => {

					// ため込んでおく
					ticketList = list;

					// チケットのリストを作る(商品IDとチケットのアイテム名の対応を作る)
					HashSet<string> amenityLabelList = new HashSet<string>();
					// A HashSet collects the labels, so products sharing a label give one entry
					// and null or empty labels are skipped. Example: labels A, A, empty, B give
					// the set {A, B}.
					for ( int i=0; i < product_list.getProductCount(); i++ ) {
						var product = product_list.getProduct(i);
						if(string.IsNullOrEmpty(product.getAmenityLabel())) { continue; }		// サーバーの設定ミスかなんかしらんが、空のattmenityLabelが飛んで来て壊れたのでスルー
						amenityLabelList.Add(product.getAmenityLabel());
					}

					// HashSet enumeration order is not defined, so the request list order carries
					// no meaning.
					List<string> amenities = amenityLabelList.ToList<string>();

					// チケット商品のステータスを取得
					apiShopTicket = new ApiShopTicket();
					// Products are shown only after this request succeeds; its failure path
					// reports the receiver's error_code and closes the shop.
					apiShopTicket.SendRequest(amenities, () => {

						// アイテム購入ボタンコントロール処理
						ShowProductList(product_list);

						// ブロッカーを解除
						SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
						SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
					}, () => {

						// ブロッカーを解除
						SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
						SingletonExecInEdit<UiManager>.instance.SetBlocker(false);

						// ダイアログ表示
						DialogManager.OpenDialogOneButton(
							"購入機能停止中",
							"現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]",apiShopTicket.GetReceiver().error_code.ToString()),
							"OK",
							()=>{
								// Plays UI sound 2, then closes the dialog and the shop; the
								// blockers were already lowered before the dialog opened.
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 2, 0, false, -1, 0.05f);
								DialogManager.Close();
								SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
							}
						);				
					});
				}, (int code, string error) => {

					// エラー
					Debug.LogError("GAMELIB ERROR: code = " + code + " error = " + error);

					// ブロッカーを解除
					SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
					SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
							
					// ダイアログ表示
					DialogManager.OpenDialogOneButton(
						"購入機能停止中",
						"現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]",code.ToString()),
						"OK",
						()=>{
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 2, 0, false, -1, 0.05f);
							DialogManager.Close();
							SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
						}
					);
				});


			}, (int code, string error) => {

				// エラー
				Debug.LogError("GAMELIB ERROR: code = " + code + " error = " + error);

				// ブロッカーを解除
				SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
				SingletonExecInEdit<UiManager>.instance.SetBlocker(false);

				// ダイアログ表示
				DialogManager.OpenDialogOneButton(
					"購入機能停止中",
					"現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]",code.ToString()),
					"OK",
					()=>{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SSTYPE.UI, 2, 0, false, -1, 0.05f);
						DialogManager.Close();
						SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
					}
				);
			});
		});
	}

	/// <summary>
	/// Throws on a null list before touching any state. It sorts a copy of the products, then fills
	/// exactly 24 grid cells in order. Products past the 24th are not shown, and cells without a
	/// product are hidden.
	/// </summary>
	public void ShowProductList(ProductList _productList) {
		if(_productList == null) {
			throw new UnityException("productList is null.");
		}
		productList = _productList;
		List<Product> sortedProdcutList = new List<Product>(); 
		sortedProdcutList.Clear();
		for ( int i=0; i < productList.getProductCount(); i++ ) {
			sortedProdcutList.Add(productList.getProduct(i));
		}
		// Ascending priority: a product with priority 1 lands before one with priority 3, so lower
		// values show first.
		sortedProdcutList.Sort((Product a, Product b) => a.getPriority() - b.getPriority());
		//--- 商品１つにつき24つのCellを用意しておく仕様（商品最大数が固定に付き）
		const int MAX_OF_PRODUCTS = 24;
		// Cell i shows sorted product i. For example, with 10 products cells 0–9 are filled, and
		// cells 10–23 get data with no product and are deactivated.
		for ( int i=0; i < MAX_OF_PRODUCTS; i++ ) {

			ShopProductData data = new ShopProductData();

			// 表示する商品が無いなら、Cellは非アクティブに
			if(i < productList.getProductCount()) { 
				data.product = sortedProdcutList[i];
			}

			// Gridから対応したCellを取得
			parts_shop_buy item = _UIGridDic["Grid"].GetChild(i).GetComponent<parts_shop_buy>();
			if(data.product != null) {
				data.name = data.product.getDescription();
				data.count = data.product.getTotal();
				data.defaultPrice = (float)data.product.getDefaultPrice();
				data.price = (float)data.product.getPrice();
				data.limitedCount = data.product.getLimitedCount();
				data.freeGem = data.product.getFree();
	            // The end datetime wins when present, and the limited datetime is used only when
	            // end is null and limited is not. When both are null the result is an empty
	            // string.
	            if (data.product.getEndDatetime() != null || data.product.getLimitedDatetime() == null)
	            {
	            	data.endDateTime = data.product.getEndDatetime() ?? string.Empty;
	            }
	            else
	            {
	            	data.endDateTime = data.product.getLimitedDatetime();
	            }
				data.commodityType = CommodityType.dia;
	            // The thumbnail is converted to an int code, and the value 6 selects the ticket
	            // handling below.
	            data.description = data.product.getThumbnail().ToInt();
	            
				item.gameObject.SetActive(true);
				
				//--- アイテム名に使われている全角スペース（謎）を除去
				data.name = data.name.Replace("　", string.Empty);
				data.productType = data.product.getProductType();

				// For ticket boxes, the first ticket with the same amenity label supplies
				// data.ticket and its formatted end time. Every matching user ticket status is
				// appended to shopTicket.
				if(data.description == 6) {		// チケットBOX
	              	// チケット購入状態を取得
					if(ticketList != null) {
						foreach(Ticket t in ticketList) {
							if(t.AmenityLabel.Equals(data.product.getAmenityLabel())) {
								data.ticket = t;
								data.ticketEndDatetime = GetTicketEndDatetimeJp(t.TicketEndDatetime);
								break;
							}
						}
					}

					if(UserDataManager.userShopTicketStatus != null) {
						for( int j=0; j<UserDataManager.userShopTicketStatus.Length; j++ ) {
							if(UserDataManager.userShopTicketStatus[j].amenity_label.Equals(data.product.getAmenityLabel())) {
								data.shopTicket.Add(UserDataManager.userShopTicketStatus[j]);
							}
						}
					}
				}
			}
			else {
				item.gameObject.SetActive(false);
			}

			// Cellに商品情報入力
			item.SetItemData(data);

			//--- 最後のCellに入力が終わったら、フェードイン開始
			if(i == MAX_OF_PRODUCTS - 1) {
				FadeManager.FadeBlack(false, 0.5f);
			}
		}

        //  リスト読み込み完了
        SingletonMonoBehaviour<ItemShop>.instance.isLoadedShopItem = true;
	}

	private void ShowProductListTest() {
		int num_of_product = 25;
		int product_index = 0;
		for( int i=1 ; i< num_of_product ; i++ ) {
			ShopProductData data = new ShopProductData();
			data.name = "コアストーン　　　　　①";
			data.count = ((i)*(1));
			data.price = (i)*100 * (1.0f-0.05f*(i-1));
			data.defaultPrice = (UnityEngine.Random.Range(100, 1000));
			data.limitedCount = (UnityEngine.Random.Range(0, 99));
			data.freeGem = (UnityEngine.Random.Range(0, 100));
			data.endDateTime = "2016-05-01T18:00:00+0900";
			data.commodityType = CommodityType.dia;
            data.description = 6;

            parts_shop_buy item = _UIGridDic["Grid"].GetChild(i-1).GetComponent<parts_shop_buy>();
			item.gameObject.SetActive(true);

			//--- アイテム名に使われている全角スペース（謎）を除去
			data.name = data.name.Replace("　", string.Empty);
			item.SetItemData(data);
			product_index++;
		}
        //  リスト読み込み完了
        SingletonMonoBehaviour<ItemShop>.instance.isLoadedShopItem = true;
	}

	// 生年月日を登録する
	public static void RegisterAge(bool isMinor,string birthday,System.Action OnSuccess = null,System.Action<int,string> OnFailed = null) {
		// Verification follows registration so the cached age data reflects the new birthday. A
		// failure in either step reaches OnFailed, and both callbacks may be null.
		GameLibHelper.RegisterAge(isMinor,birthday, () => {
			GameLibHelper.VerifyAgeData(() => {
				// 認証成功
				if(OnSuccess != null) {
					OnSuccess();
				}
			}, (int code, string error) => {
				// 失敗
				if(OnFailed != null) {
					OnFailed(code,error);
				}
			});
		}, (int code, string error) => {
			// 失敗
			if(OnFailed != null) {
				OnFailed(code,error);
			}
		});
	}

	// コアストーンの履歴を見る
	public void OpenShopHistory() {
		// Opens the history through ItemShop rather than through this panel.
		SingletonMonoBehaviour<ItemShop>.instance.OpenHistory();
	}

	/// <summary>
	/// Reads the cached age group and shows its monthly purchase limit in a one-button dialog; both
	/// buttons play a sound and close.
	/// </summary>
	public static void OpenAgeConfirmation() {

		// Stays 0, the unregistered group, when GetAgeData returns null.
		int ageGroup = 0;

		QuaviNex.AgeVerification ageData = GameLibHelper.GetAgeData();
		if(ageData != null) {
			ageGroup = ageData.getGroup();
		}


		string ageDialogMessage = string.Empty;

		// Groups 0–3 each map to a fixed message. Any other value logs an error and leaves the
		// message empty, and the dialog still opens.
		switch(ageGroup) {
			case 0: ageDialogMessage = "未登録・・・5,000円/月"; break;
			case 1: ageDialogMessage = "15歳以下・・・5,000円/月"; break;
			case 2: ageDialogMessage = "16〜19歳・・・10,000円/月"; break;
			case 3: ageDialogMessage = "20歳以上・・・100,000円/月"; break;
			default: Debug.LogError("取得したAgeGroupが不正です"); break;
		}

		DialogManager.OpenDialogOneButton(
			"あなたの年齢と購入上限額", 
			ageDialogMessage,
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
	}

	string PerthProductEndDate(string dateStr) {
		int n1 = dateStr.IndexOf("T");
		int n2 = dateStr.IndexOf("-");
		int offs = (n1 - n2);

		dateStr = dateStr.Substring(n2 + 1, offs - 1);
		return dateStr.Replace("-", "/");
	}

	public void CloseShop() {
		// Destroys this component through the static reference, clears that reference, then closes
		// the shop with false.
		GameObject.Destroy(instance);
		instance = null;
		SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
	}

	// コアストーン購入に関するfigを見る
	public static void OpenSpecificTrade() {
		// Opens a fixed page in the in-app WebView, passing null as the second argument.
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.gamepublisher.example/aos/soularms.html", null);
	}

	// 資金決済に関するfigを見る
	public static void OpenFundSettlementMethod() {
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.gamepublisher.example/aos/soularms.html", null);
	}

	// コアストーン利用規約を見る
	public static void OpenCorestoneAgreement() {
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.gamepublisher.example/gem/soularms.html", null);
	}

	/// <summary>
	/// Converts a "date T time" string into year, month, day, hour and minute units with Japanese
	/// suffixes, dropping seconds and anything after them; null or empty input returns empty.
	/// </summary>
	public static string GetTicketEndDatetimeJp(string original_ticket_end_datetime) {
		if(string.IsNullOrEmpty(original_ticket_end_datetime)) {
			return string.Empty;
		}

		// Example: Y-M-DTh:m:s splits on T, then on - and :, giving Y年M月D日h時m分. A string with no T
		// makes ymdhms[1] throw IndexOutOfRangeException.
		string[] ymdhms = original_ticket_end_datetime.Split(new char[]{'T'});

		string[] ymd = ymdhms[0].Split(new char[]{'-'});
		string[] hms = ymdhms[1].Split(new char[]{':'});

		string y = ymd[0]+"年";
		string m = ymd[1]+"月";
		string d = ymd[2]+"日";
		string h = hms[0]+"時";
		string min = hms[1]+"分";

		return y+m+d+h+min;
	}
}
