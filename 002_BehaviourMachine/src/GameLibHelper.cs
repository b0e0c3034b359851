using System;
using System.Collections.Generic;
using UnityEngine;
using QuaviNex;
using QuaviNex.KeywordFilter;

public class GameLibHelper : SingletonAutoInstance<GameLibHelper> {
	public static string XUserId;
	public static string XUserAppId;
	public static AgeVerification CurrentAgeData;
	public static string applicationId 			= BuildEnvironment.GGLPApplicationId;
	public static string applicationSecret 		= BuildEnvironment.GGLPapplicationSecret;
	public static string applicationId_moderation 	= BuildEnvironment.GGLMApplicationId;
	public static string applicationSecret_moderation 	= BuildEnvironment.GGLMapplicationSecret;
	public static string xAppId					= BuildEnvironment.GGLXAppId;
	public static string scramble_key			= "SCRAMBLE_KEY_PLACEHOLDER";
#if UNITY_ANDROID
	public static string storeType = "google";
#else
	public static string storeType = "appstore";
#endif

	public static bool isLoadedVerifyAgeData = false;


	void Start () {
	}

	public static void Init() {
		Dictionary<string, string> options = new Dictionary<string, string> ();
		options ["storeType"] = storeType;
		Payment.initialize (applicationId, applicationSecret, options);

		Dictionary<string, string> options_moderation = new Dictionary<string, string> ();
		options_moderation ["ksrle"] = scramble_key;
		Service.InitializeService (applicationId_moderation, applicationSecret_moderation, options_moderation);
	}

	public static bool CheckUpdateDevice() {
		return Payment.isDeviceChanged();
	}

	public static void UpdateKeywordList(System.Action onSucceeded,System.Action<int, string> onFailed){
		if (Service.isAuthorized()) {
			Service.SetCacheEnabled (true);
			Service.UpdateKeywordList (() => {onSucceeded();}, (code, error) => {onFailed(code,error);});
		} else {
			AuthorizeModeration (() => {
				Service.SetCacheEnabled (true);
				Service.UpdateKeywordList (() => {onSucceeded();}, (code, error) => {onFailed(code,error);});
			}, (code, error) => {onFailed(code,error);});
		}
	}

	public static void UpdateDevice(System.Action success = null, System.Action<int,string> failed = null, System.Action<int,string> accountBang = null) {
		Payment.updateUserToken (() => {
			Service.ResetAuthorization ();
			UpdateKeywordList (() => {
				if (success != null) {
					success ();
				}
			}, (code, error) => {
				if ((code == (int)ErrorCodeEnum.ANOTHER_USER_HAS_BANNED_THIS_DEVICE) && (accountBang != null)) {
					accountBang(code, error);
				} else if (failed != null) {
					failed (code, error);
				}
			});
		}, (code, error) => {
			if ((code == (int)ErrorCodeEnum.ANOTHER_USER_HAS_BANNED_THIS_DEVICE) && (accountBang != null)) {
				accountBang(code, error);
			} else if (failed != null) {
				failed (code, error);
			}
		});
	}

	public static void CheckWord(string keyword,System.Action<string> onSuccess,System.Action<string> onFailure)
	{
		System.Globalization.StringInfo st = new System.Globalization.StringInfo (keyword);
		string endText = keyword.Substring (keyword.Length-1,1);
		if (st.LengthInTextElements != keyword.Length ||  "❥❤ღ💛💙💜💚💔💗💓💕💖💞💘💌😄😃😊😉😍😘😚😜😝😳😁😔😌😒😞😣😢😂😭😪😥😰😅😓😩😫😨😱😠😡😤😖😆😋😷😎😵😲😈👿😐😶😇😏👲👳👮👷💂👶👦👧👨👩👴👵👱👸☭♚♔♛♕☠❧❦⁂☏☎✆➷☺☻☹✉❀✿☸✞✟✄✃✂✖☀☂💧☁☃❅❆❄♜♝♞♟♖♗♘♙♭♮♯♨☑☒∮☝☞☜☛☚✐✏✎✒✑✍☪☽☤☣✰✯✡✩✪✫✱✲✢☄❢❣⇒⇐⇑⇓⇨⇦⇧⇩⇢⇠⇡⇣↗↘↖↙⇛⇚↕↔⇕⇔↷↺↶↻↱↰↳↲↴↵↪↩⇇⇉⇈⇊⇄⇆⇅⤵⤴✨✊✌️✋☝️❤️⭐️☀️⛅️☁️⚡️☔️❄️⛄️✂️✒️✏️⚽️⚾️⛳️☕️⛪️⛺️⛵️⚓️✈️⛲️⚠️⛽️♨️⬆️⬇️⬅️➡️↗️↖️↪️↘️ℹ️↙️⏪↔️⏩↕️⏫⏬◀️⤵️▶️⤴️↩️♿️㊙️㊗️Ⓜ️✅✴️⛔️✳️❇️❎➿♑️♻️♒️♈️♓️♉️⛎♊️♋️♌️♍️♎️♏️♐️❌‼️⁉️❗️❓❕❔⭕️✖️➕➖➗️〽️◼️◻️◾️◽️▪️▫️✔️☑️➰〰⚫️⚪️⬜️⬛️".IndexOf(endText) != -1 ){
			onFailure (keyword);
			return;
		}

		if (BuildEnvironment.GameLibEnable) {
			Service.Filter (keyword, (Result result) => {
				if (result == Result.OK) {
					onSuccess (keyword);
				} else if (result == Result.NG) {
					onFailure (keyword);
				} else if (result == Result.ERROR) {
					onFailure (keyword);
				} else {
					onFailure (keyword);
				}
			});
		} else {
			onSuccess (keyword);
		}
	}

	public static void Authorize(System.Action success = null, System.Action<int,string> failed = null) {
		if (!(Payment.isAuthorized())) {
			Payment.authorize (null, () => {
				if (success != null) {
					success ();
				}
			}, (code, error) => {
				if (failed != null) {
					failed (code, error);
				}
			});
		} else {
			if (success != null) {
				success ();
			}
		}
	}

	public static void AuthorizeModeration(System.Action success = null, System.Action<int,string> failed = null) {
		if (!Service.isAuthorized()) {
			Service.Authorize (XUserId, () => {
				if (success != null) {
					success ();
				}
			}, (code, error) => {
				if (failed != null) {
					failed (code, error);
				}
			});
		} else {
			if (success != null) {
				success ();
			}
		}
	}
	
	public static void SetUserId(string uid, string appid, System.Action success = null, System.Action<int,string> failed = null) {
		Payment.registerXuId (uid, appid, () => {
			XUserId = uid;
			XUserAppId = appid;
			if (success != null) {
				success ();
			}
		}, (code, error) => {
			if (failed != null) {
				failed (code, error);
			}
		});
	}

	public static void GetUserId(System.Action success = null, System.Action<int,string> failed = null) {
		Payment.queryXUserIdWithRetry ((response) => {
			XUserId = response.getXuid();
			XUserAppId = response.getXAppId();
			if (success != null) {
				success ();
			}
		}, (code, error) => {
			if (failed != null) {
				failed (code, error);
			}
		}, 4);
	}

	public static void InitAll (bool isNewUser,
		Action OnInitSuccess,
		Action<int, string> OnInitError,
		Action OnAccountBung= null,
		Action OnAccountChanged=null ) {
#if UNITY_ANDROID
		SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib::init");
		Init ();		
		SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib::Authorize");
		Authorize (() => {
			SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib::CheckUpdateDevice");
			bool checkUpdate=false;
			if(!CheckUpdateDevice()){
				checkUpdate=true;
			}else{
				if (OnAccountChanged != null) {
					OnAccountChanged();
				}
				return;
			}
			if(checkUpdate){
					if(isNewUser){
						OnInitSuccess();
						SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib::SetUserId");
					} else {
						SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib::GetUserId");
						GetUserId(() => {
							SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib UID = "+XUserId);
							SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib AppID = "+XUserAppId);
							SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLib::OnInitSuccess");
							AuthorizeModeration(() => {
								UpdateKeywordList(() => {
									OnInitSuccess();
								}, (code, error) => {
									OnInitError(code, error);
								});
							}, (code, error) => {
								OnInitError(code, error);
							});
						}, (code, error) => {
							if ((code == (int)ErrorCodeEnum.ANOTHER_USER_HAS_BANNED_THIS_DEVICE) && (OnAccountBung!=null)) {
								OnAccountBung();
							}else{
								OnInitError(code, error);
							}
						});
					}
			}
		}, (code, error) => {
			OnInitError(code, error);
		});
#else
		OnInitSuccess ();
#endif
	}

	public static string getUUID() {
		return Payment.getUUID ();
	}

	public static void GetProductList(System.Action<ProductList> OnSuccess,System.Action<int, string> OnError) {
		Payment.queryProductList ((ProductList list) => {
			if (OnSuccess != null) {
				OnSuccess (list);
			}
		}, (int code, string error) => {
			if (OnError != null) {
				OnError (code, error);
			}
		});
	}

	public static void GetOrder(string productId,System.Action<Order, GGLOrderCallBackType> OnSuccess,System.Action<int, string> OnError) {
		Payment.queryOrder (productId, (Order order) => {
			if(OnSuccess != null){
				OnSuccess(order,GGLOrderCallBackType.success);
			}
		}, (int code, string error) => {
			if(OnError != null){
				OnError(code,error);
			}
		},(Order order) => {
			if(OnSuccess != null){
				OnSuccess(order,GGLOrderCallBackType.cation);
			}
		});
	}

	public static void SubmitOrder(Order order,System.Action OnSuccess,System.Action<int, string> OnError) {
		Payment.submit (order, () => {
			if (OnSuccess != null) {
				OnSuccess();
			}
		}, (int code, string error) => {
			if(OnError != null){
				OnError(code,error);
			}
		});
	}

	public static AgeVerification GetAgeData() {
		return CurrentAgeData;
	}

	public static void RegisterAge(bool boolFlg, string birthday, System.Action OnSuccess, System.Action<int, string> OnError){
		Payment.registerAge(boolFlg, birthday,
			() => {
				if (OnSuccess != null) {
					OnSuccess();
				}
			}, (code, error) => {
				if (OnError != null) {
					OnError(code, error);
				}
			});
	}

	public static void VerifyAgeData(System.Action OnSuccess, System.Action<int, string> OnError){
		Payment.verifyAge (
			(AgeVerification response) => {
				CurrentAgeData = response;
				isLoadedVerifyAgeData = true;
				if (OnSuccess != null) {
					OnSuccess();
				}
			}, (code, error) => {
				CurrentAgeData = null;
				if (OnError != null) {
					OnError(code, error);
				}
			});
	}

	public static void GetBalanceData(System.Action<Balance> OnSuccess, System.Action<int, string> OnError) {
		Payment.queryBalance (
			(Balance balance) => {
				if (OnSuccess != null) {
					OnSuccess (balance);
				}
			}, 
			(code, error) => {
				if (OnError != null) {
					OnError (code, error);
				}
			}, -1);
	}

	public static void GetTransactionHistory(int offset, int limit, System.Action<TransactionHistory> OnSuccess, System.Action<int, string> OnError) {
		Payment.queryTransactionHistory (
			(TransactionHistory history) => {
				if (OnSuccess != null) {
					OnSuccess(history);
				}
			}, (code, error) => {
				if (OnError != null) {
					OnError(code, error);
				}
			}, offset, limit);
	}

	public static bool CheckTransactions(System.Action<bool> OnSuccess, System.Action<int, string> OnFailure) {
		bool _completed = false;
		Payment.confirmPurchaseTransaction (
			(bool completed) => {
				_completed = completed;
				if (OnSuccess != null) {
					OnSuccess(completed);
				}
			},
			(int code, string error) => {
				Debug.LogError("FAILURE ON CHECKING GEM TRANSACTIONS");
				Debug.LogError("Code: " + code.ToString() + "; " + error);
				if (OnFailure != null) {
					OnFailure(code, error);
				}
			});
		return _completed;
	}

	public static void RestoreUncompletedTransactions(System.Action OnSuccess, System.Action<int, string> OnFailure) {
		Payment.restoreOrder (
			() => {
				if (OnSuccess != null) {
					OnSuccess();
				}
			},
			(int code, string error) => {
				Debug.LogError("FAILURE ON RESTORING UNCOMPLETED GEM TRANSACTIONS");
				Debug.LogError("Code: " + code.ToString() + "; " + error);
				if (OnFailure != null) {
					OnFailure(code, error);
				}
			});
	}

	public static void GetPurchaseAlert(QuaviNex.Product product,System.Action<bool,QuaviNex.PurchaseAlert> OnSuccess, System.Action<int, string> OnError){
		QuaviNex.Payment.queryPurchaseAlert (product,
			(PurchaseAlert alert) => {
				bool display = alert.DisplayAlert;
				bool purchased = alert.AlertPurchase;
				if (OnSuccess != null) {
					OnSuccess(display && purchased, alert);
				}
			},
			(int code, string error) => {
				if (OnError != null) {
					OnError(code, error);
				}
			});
	}

	public static void GetPurchaseAlertSetting(System.Action<PurchaseAlertSetting> onSuccess, System.Action<int, string> onError){
		Payment.queryPurchaseAlertSetting (
			(PurchaseAlertSetting setting) => {
				if (onSuccess != null) {
					onSuccess(setting);
				}
			}, (int code, string error) => {
				if (onError != null){
					onError(code, error);
				}
			});
	}

	public static void SetPurchaseAlertSetting(QuaviNex.PurchaseAlertSetting alert, System.Action onSuccess, System.Action<int, string> onError){
		Payment.updatePurchaseAlertSetting (alert, onSuccess, onError);
	}

	public static void GetTicketStatus(System.Action<List<Ticket>> success,System.Action<int, string> failure){
		Payment.queryTicketStatus (success, failure);
	}
}
