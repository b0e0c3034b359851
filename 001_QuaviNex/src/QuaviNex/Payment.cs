/*
 * Static entry point to the payment library: every method forwards to one shared PaymentImpl and
 * adds no logic of its own. Most calls are wrapped in Debug.Log traces that appear only in debug
 * builds, so arguments, default values and callbacks reach the implementation unchanged.
 * Asynchronous operations report through an onSuccess callback typed to their result object
 * (Order, Balance, MigrationVerifyResult and others) and an onFailure callback taking an int and a
 * string; getError maps an int error code to a PaymentError. Synchronous members such as getUUID,
 * isAuthorized, sign, getAppId, isDeviceChanged and getGoogleAccountNames return the
 * implementation's value directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using QuaviNex;

namespace QuaviNex
{	
	public class Payment : MonoBehaviour
	{
		//バージョン
		private const string GGL_LIBRARY_VERSION = "1.5.3";
		/// <summary>
		/// Assigned once by the static initializer and never reassigned in this class, so every
		/// static method here talks to the same PaymentImplAndroid object; because all members are
		/// static, no Payment component instance is needed to call them.
		/// </summary>
		private static PaymentImpl mPaymentImpl = new PaymentImplAndroid ();
		
		/// <summary>
		/// SDKVersion
		/// </summary>
		/// <returns>sdk version</returns>
		
		public static string SDKVersion ()
		{
			// Returns the constant defined in this class; it is not read from the implementation.
			return GGL_LIBRARY_VERSION;
		}

		public static void initialize(string applicationId ,
                                      string applicationSecret,
                                      Dictionary<string, string> config)
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] initialize");
			}

			// The config dictionary is handed over as is; the closing trace below is written only
			// if this call returns without throwing.
			mPaymentImpl.initialize(applicationId, applicationSecret, config);

			if (Debug.isDebugBuild) {
				Debug.Log ("<<<< [C# layer] initialize");
			}
		}
		
		/// <summary>
		/// 認証処理を開始する。
		/// @param onSuccess 成功時に呼ばれるコールバック
		/// @param onFailure 失敗時に呼ばれるコールバック
		/// </summary>
		public static void authorize(string payload, Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] authorize");
			}
			
			mPaymentImpl.authorize (payload, onSuccess, onFailure);
		}
		
		/// <summary>
		/// Sets the userid.
		/// @param xUserId
		/// @param xAppId
		/// @param onSuccess
		/// @param onFailure
		/// </summary>
		public static void registerXuId(string xUserId,string xAppId,Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] registerXUserId");
			}

			// Both ids are forwarded without checks; the log text uses a different method name
			// from this one.
			mPaymentImpl.registerXuId(xUserId,xAppId,onSuccess,onFailure);
		}

		/// <summary>
		/// 2013-11-08 年齢登録
		/// このメソッドを実行すると年齢の登録を行う
		/// @param isMinor (true:未成年, false:成年)
		/// @param birthDay 生年月日
		/// </summary>
		public static void registerAge(bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] registerAge start-----");
			}
			// isMinor and birthDay are forwarded independently, and no consistency between them is
			// checked here.
			mPaymentImpl.registerAge (isMinor, birthDay, onSuccess, onFailure);
		}

		/// <summary>
		/// 2013-11-08 年齢認証
		/// このメソッドを実行すると年齢の認証を行う。
		/// </summary>
		public static void verifyAge(Action<AgeVerification> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] verifyAge start-----");
			}

			mPaymentImpl.verifyAge (onSuccess, onFailure);
		}
		
		/// <summary>
		/// UUIDを取得する。
		/// </summary>
		public static string getUUID(){
			// Synchronous and untraced; the value comes straight from the implementation.
			return mPaymentImpl.getUUID();
		}
		
		/// <summary>
		/// 認証完了確認を行う。
		/// @retval 認証処理済の場合は、true
		/// @retval 認証処理前の場合は、false
		/// </summary>
		public static bool isAuthorized(){
			return mPaymentImpl.isAuthorized();
		}
		
		/// <summary>
		/// 2013-11-08 XuserIDを取得する
		/// @param onSuccess 成功時のレスポンス
		/// @param onFailure 失敗時のレスポンス
		/// </summary>
		public static void queryXuid(Action<Xuid> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryXuid start-----");
			}
			mPaymentImpl.queryXuid (onSuccess, onFailure);
		}
		
		/// <summary>
		/// 端末に保存している認証情報をリセットする。
		/// </summary>
		public static void resetAuthorization ()
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] resetAuthorization");
			}
		
			mPaymentImpl.resetAuthorization ();

			if (Debug.isDebugBuild) {
				Debug.Log ("<<<< [C# layer] resetAuthorization");
			}
		}
		
		/// <summary>
		/// 署名処理を実行する
		/// @param data 署名対象文
		/// </summary>
		public static string sign (string data)
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] sign");
			}
			
			// The signature is captured so that the closing trace can run before it is returned
			// unchanged, null included.
			string result = mPaymentImpl.sign (data);
			
			if (Debug.isDebugBuild) {
				Debug.Log ("<<<< [C# layer] signingRequest");
			}
			
			return result;
		}

		/// <summary>
		/// The default of 4 attempts is passed through; any retrying happens inside the
		/// implementation, not in this method.
		/// </summary>
		public static void queryXUserIdWithRetry(Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4){
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryXUserIdWithRetry start-----");
			}
			mPaymentImpl.queryXUserIdWithRetry (onSuccess, onFailure, retryCount);
		}
		
		/// <summary>
		/// 2013-11-08 移行処理用メールアドレス登録
		/// このメソッドを実行すると、移行処理用メールアドレスへの
		/// 認証コード送信依頼を行う。
		/// @param renew (0:再送しない, 1:再送する)
		/// </summary>
		public static void requestMigrationCode (int renew, Action<string> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("---[C# layer] reqeustMigrationCode start-----");
			}
			
			// renew is forwarded as a plain int, and values other than 0 and 1 are not rejected
			// here.
			mPaymentImpl.requestMigrationCode (renew, onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-11-08 移行用パスワードを登録する
		/// このメソッドを実行すると、パスワードの登録を行う。
		///
		/// @param password パスワード
		/// </summary>
		public static void registerMigrationPassword (string password, Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("---[C# layer] registerMigrationPassword start-----");
			}
			
			mPaymentImpl.registerMigrationPassword (password, onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-11-08 移行用コード認証
		/// このメソッドを実行すると、コードの認証を行う。
		/// @param code 認証コード
		/// @param password 認証パスワード
		/// </summary>
		public static void verifyMigrationCode (string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("---[C# layer] verifyMigrationCode start-----");
			}
			
			// MigrationCodeVerifyResult derives from MigrationVerifyResult, so the object
			// delivered to onSuccess can be passed straight to requestMigration.
			mPaymentImpl.verifyMigrationCode (code, password, onSuccess, onFailure);
		}

        /// <summary>
        /// 2015-08-12 Google アカウント一覧
        /// このメソッドを実行するとGoogleアカウント一覧の取得を行う。
        /// </summary>
        public static String[] getGoogleAccountNames ()
        {
            // Returns the implementation's array as is, with no debug trace.
            return mPaymentImpl.getGoogleAccountNames();
        }
		
		/// <summary>
		/// 2013-11-08 ユーザーアカウント登録
		/// このメソッドを実行すると、<p>
		/// ユーザーアカウントの情報登録を行う。
		///
		/// @param account 移行用メールアドレス
		/// @param password パスワード
		/// </summary>
		public static void registerMigrationUserAccount (string account, string password, Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("---[C# layer] registerMigrationUserAccount start-----");
			}
			
			mPaymentImpl.registerMigrationUserAccount (account, password, onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-11-08 ユーザーアカウント認証
		/// このメソッドを実行すると、<p>
		/// 認証処理を行ったユーザーアカウント情報を取得する。
		///
		/// @param account 移行用メールアドレス
		/// @param password パスワード
		/// </summary>
		public static void verifyMigrationUserAccount (string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("---[C# layer] verifyMigrationUserAccount start-----");
			}
			
			// Yields the base MigrationVerifyResult type, which is the type requestMigration
			// expects.
			mPaymentImpl.verifyMigrationUserAccount (account, password, onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-11-08 移行開始
		/// このメソッドを実行すると、移行を行う。
		/// @param result verifyMigrationUserAccount又は、
		/// verifyMigrationCodeの結果
		/// </summary>
		public static void requestMigration (MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("---[C# layer] requestMigration start-----");
			}
			
			// Accepts either verification result, because the code-based one is a subclass of this
			// parameter type.
			mPaymentImpl.requestMigration (result, onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-11-08 queryProductList 商品リスト取得
		/// 商品リストを取得する。
		///
		/// @param onSuccess 成功時のコールバック
		/// @param onFailure 失敗時のコールバック
		/// </summary>
		public static void queryProductList (Action<ProductList> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryProductList start-----");
			}

			mPaymentImpl.queryProductList (onSuccess, onFailure);
		}
		
		/// <summary>
		/// 商品に紐付けられたオーダーデータを作成する
		/// @param productId 商品ID
		/// @param onSuccess 成功時に呼ばれるコールバック
		/// @param onFailure 失敗時に呼ばれるコールバック
		/// @param onSuccessNeedCaution 警告が必要な場合に呼ばれるコールバック
		/// </summary>
		public static void queryOrder(string productId, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryOrder start-----");
			}

			// Identifies the product by id; the overload below takes a Product object and
			// otherwise behaves the same, forwarding to the matching overload of the
			// implementation.
			mPaymentImpl.queryOrder (productId, onSuccess, onFailure, onSuccessNeedCaution);
		}

		public static void queryOrder(Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryOrder start-----");
			}
			
			// The separate onSuccessNeedCaution callback corresponds to the need_caution flag that
			// Order exposes through getNeedCaution.
			mPaymentImpl.queryOrder (product, onSuccess, onFailure, onSuccessNeedCaution);
		}
		
		/// <summary>
		/// ユーザが行った、未決済の購入を取得する。
		///
		/// @param onSuccess 成功時のコールバック
		/// 成功時は、未決済のオーダーデータを返す。
		/// @param onFailure 失敗時のコールバック
		/// </summary>
		public static void queryUnfinishedOrder(Action<Order> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryUnfinishedOrder start-----");
			}

			mPaymentImpl.queryUnfinishedOrder (onSuccess, onFailure);
		}

		/// <summary>
		/// 2013-11-08 購入処理
		///
		/// @param order queryOrder API で作成した注文データ
		/// @param onSuccess 成功時に呼ばれるコールバック
		/// @param onFailure 失敗時に呼ばれるコールバック
		/// </summary>
		public static void submit(Order order, Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] submit start-----");
			}

			// The Order is passed by reference exactly as the caller holds it.
			mPaymentImpl.submit (order, onSuccess, onFailure);
		}

		/// <summary>
		/// 購入処理を確定する
		/// @param onSuccess 成功時に呼ばれるコールバック
		/// @param onFailure 失敗時に呼ばれるコールバック
		/// </summary>
		public static void confirmPurchaseTransaction (Action<bool> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] confirmPurchaseTransaction");
			}
			
			// onSuccess receives a bool supplied by the implementation, unlike most callbacks
			// here, which take no value or an object.
			mPaymentImpl.confirmPurchaseTransaction (onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-11-08 注文のリストア
		/// @param onSuccess 成功時のコールバック
		/// @param onFailure 失敗時のコールバック
		/// </summary>
		public static void restoreOrder (Action onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] restoreOrder start-----");
			}
			
			mPaymentImpl.restoreOrder (onSuccess, onFailure);
		}
		
		/// <summary>
		/// 2013-12-16 残高確認
		/// @param onSuccess 成功時の処理
		/// @param onFailure 失敗時の処理
		/// @param days 残高参照日数
		/// </summary>
		public static void queryBalance (Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryBalance start-----");
			}
			// The default of -1 days is forwarded unchanged; how the implementation reads it is
			// not decided in this class.
			mPaymentImpl.queryBalance (onSuccess, onFailure, days);
		}
		
		public static void queryBalanceList (Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryBalance start-----");
			}
			// offset, limit and days are passed through without range checks; the opening trace
			// carries the queryBalance label.
			mPaymentImpl.queryBalanceList (onSuccess, onFailure, offset, limit, days);
		}
		
		public static void queryTransactionHistory (Action<TransactionHistory> onSuccess, Action<int, string> onFailure, int offset, int limit)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryTransactionHistory start-----");
			}
			// Paging values are forwarded as given, so zero or negative values reach the
			// implementation as they are.
			mPaymentImpl.queryTransactionHistory (onSuccess, onFailure, offset, limit);
		}
		
		public static void queryCountry (Action<string> onSuccess, Action<int, string> onFailure)
		{
			if (Debug.isDebugBuild) {
				Debug.Log ("-----[C# layer] queryCountry start-----");
			}
			// The country arrives in onSuccess as a plain string.
			mPaymentImpl.queryCountry (onSuccess, onFailure);
		}
		
		/// <summary>
		/// 端末の情報が前回の端末認証時と異なるかチェックします。
		/// </summary>
		public static bool isDeviceChanged ()
		{
			// Synchronous; the comparison with earlier device data is made by the implementation.
			return mPaymentImpl.isDeviceChanged ();
		}
		
		public static void updateUserToken (Action onSuccess, Action<int, string> onFailure)
		{
			// Forwards without any debug trace.
			mPaymentImpl.updateUserToken (onSuccess, onFailure);
		}

		public static string getAppId()
		{
			if (Debug.isDebugBuild) {
				Debug.Log (">>>> [C# layer] getAppId");
			}
			
			// The result is held in a local so that the closing trace runs before it is returned.
			string result =  mPaymentImpl.getAppId ();
			
			if (Debug.isDebugBuild) {
				Debug.Log ("<<<< [C# layer] getAppId");
			}
			
			return result;
		}

		/// <summary>
		/// 購入アラートを取得
		/// </summary>
		public static void queryPurchaseAlert (Product product, Action<PurchaseAlert> onSuccess, Action<int, string> onFailure)
		{
			// This purchase-alert method and the ticket-status method below forward directly, with
			// no debug traces.
			mPaymentImpl.queryPurchaseAlert (product, onSuccess, onFailure);
		}

		/// <summary>
		/// 購入アラートの設定を取得
		/// </summary>
		public static void queryPurchaseAlertSetting (Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure)
		{
			mPaymentImpl.queryPurchaseAlertSetting (onSuccess, onFailure);
		}

		/// <summary>
		/// 購入アラートの設定を更新
		/// </summary>
		public static void updatePurchaseAlertSetting (PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure)
		{
			mPaymentImpl.updatePurchaseAlertSetting (setting, onSuccess, onFailure);
		}

		/// <summary>
		/// チケットのステータスを取得
		/// </summary>
		public static void queryTicketStatus (Action<List<Ticket>> onSuccess, Action<int, string> onFailure)
		{
			mPaymentImpl.queryTicketStatus (onSuccess, onFailure);
		}
		
		/// <summary>
		/// GGLエラーコードからエラー情報を取得する
		/// @param errorCode
		/// </summary>
		public static PaymentError getError (int errorCode)
		{
			// Synchronous lookup from an int error code, such as the code an onFailure callback
			// receives, to a PaymentError built by the implementation.
			return mPaymentImpl.getError (errorCode);
		}
	}
}
