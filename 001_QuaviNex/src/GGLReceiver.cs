/*
 * Turns JSON replies that arrive as strings into calls on callbacks that game code registered
 * earlier for each event. InitPaymentCallback stores a success, failure and cancel action under an
 * event key in a static table. Each public receiver method passes its reply, with its own fixed
 * key, to doCallback. doCallback has GetResultAndMessage read the RESULT and DATA fields, then
 * ExecCallback invokes the action whose slot matches the result, passing DATA re-encoded as JSON.
 * A registration has to exist before its reply arrives, under exactly the key the receiver method
 * uses, and Receiver creates one persistent GameObject that hosts the component.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GGLVendor;

public class GGLReceiver : MonoBehaviour {

	/// <summary>
	/// Read once when the class is initialized; in non-debug builds only the Debug.Log traces
	/// guarded by this flag are skipped, while the GGLLog calls still run.
	/// </summary>
	private static bool IS_DEBUG = Debug.isDebugBuild;

	/// <summary>
	/// Result
	/// </summary>
	private enum Result : int {
		/// <summary>
		/// The numeric values index the callback array built in InitPaymentCallback, so Success is
		/// 0, Failure 1 and Cancel 2; Max (3) is the "no recognised result" sentinel and is never
		/// used as an index.
		/// </summary>
		Success,
		Failure,
		Cancel,
		Max,
	}

	//-----------------------------------------------------------------------------
	// constants
	//-----------------------------------------------------------------------------
	private const string keyPayment							= "payment";
	/// <summary>
	/// Each key is both the event name a receiver method hands to doCallback and the lookup key in
	/// _cbTable, so InitPaymentCallback must be given the identical string for its callbacks to
	/// fire.
	/// </summary>
	private const string keyPaymentInitialized				= "payment_initialized";
	private const string keyRegisterXUserID					= "registerXUserID";
	private const string keyRegisterAge						= "registerAge";
	private const string keyVerifyAge						= "verifyAge";
	private const string keyQueryForLiftLimit				= "queryForLiftLimit";
	private const string keyQueryXUserId					= "queryXUserId";
	private const string keyRequestMigrationCode			= "requestMigrationCode";
	private const string keyRegisterMigrationPassword		= "registerMigrationPassword";
	private const string keyVerifyMigrationCode				= "verifyMigrationCode";
	private const string keyRegisterMigrationUserAccount	= "registerMigrationUserAccount";
	private const string keyVerifyMigrationUserAccount		= "verifyMigrationUserAccount";
	private const string keyRequestMigration				= "requestMigration";
	private const string keyUpdateUserToken					= "updateUserToken";
	private const string keyQueryForProductList				= "queryForProductList";
	private const string keyQueryForOrder					= "queryForOrder";
	private const string keyQueryForProduct					= "queryForProduct";
	private const string keyPurchase						= "purchase";
	private const string keyConfirmPurchaseTransaction		= "confirmPurchaseTransaction";
	private const string keyRestoreOrder					= "restoreOrder";
	private const string keyForceCommit						= "forceCommit";
	private const string keyQueryUnfinishedOrder			= "queryUnfinishedOrder";
	private const string keyQueryCountry					= "queryCountry";
	private const string keyQueryBalance					= "queryBalance";
	private const string keyQueryBalanceUntilExpireDate		= "queryBalanceUntilExpireDate";
	private const string keyQueryTransactionHistory			= "queryTransactionHistory";

	/// <summary>
	/// A reply is expected to be a JSON object such as {"RESULT":"SUCCESS","DATA":{...}}; the
	/// RESULT strings are compared exactly and are case-sensitive.
	/// </summary>
	private const string keyResult = "RESULT";
	private const string resultSuccess = "SUCCESS";
	private const string resultFail = "FAILED";

	private const string keyMessage = "DATA";
	private const string keyDescription = "description";

	/// <summary>
	/// Holds a copy of the reply only while doCallback runs and is reset to empty at its end.
	/// </summary>
	private string response = string.Empty;

	private static GGLReceiver _instance = null;

	/// <summary>
	/// Static, so registrations are shared by every GGLReceiver component; each entry maps an event
	/// key to a three-slot array in Result order.
	/// </summary>
	private static Dictionary<string, Action<string>[]> _cbTable = new Dictionary<string, Action<string>[]>();
	/// <summary>
	/// Any of the three actions may be null; a null slot makes ExecCallback log an error instead of
	/// invoking anything when that result arrives.
	/// </summary>
	public void InitPaymentCallback(string type, Action<string> onSuccess, Action<string> onFailure = null, Action<string> onCancel = null ) {
		if (IS_DEBUG) {
			Debug.Log(">>>> [C# layer] InitPaymentCallback type[" + type + "]");
		}
			
		// The array order must match the Result values, because ExecCallback indexes it with
		// (int)result.
		Action<string>[] table = new Action<string>[] { onSuccess, onFailure, onCancel };
		// Dictionary.Add throws on a duplicate key, so an older entry is removed first; the newest
		// registration for a type replaces the previous one.
		if (_cbTable.ContainsKey(type)) {
			_cbTable.Remove(type);
		}
		_cbTable.Add(type, table);
	}

	/// <summary>
	/// Returns true only when RESULT is exactly "SUCCESS" or "FAILED". For example,
	/// {"RESULT":"FAILED","DATA":{"code":3}} gives Failure with message {"code":3} and returns
	/// true, while {"RESULT":"ok"} leaves Max and returns false, so no callback runs.
	/// </summary>
	private bool GetResultAndMessage(string type, string json, out Result result, out string message)
	{
		if (IS_DEBUG) {
			Debug.Log(">>>> [C# layer] GetResultAndMessage json: " + json);
		}
		// Max marks "not decided yet"; it stays in place when the reply is unparsable, lacks
		// RESULT or carries an unknown value.
		result = Result.Max;
		message = null; 

		// Any reply that does not decode to a Hashtable takes the JsonDecode error branch, and
		// both outputs keep their defaults.
		Hashtable replyData = MiniJSON.JsonDecode(json) as Hashtable;
		if (replyData != null) {
			if (replyData.Contains(keyResult)) {
				// A RESULT that is not a string becomes null here and matches neither constant.
				string res =  replyData[keyResult] as string;
				if (IS_DEBUG) {
					Debug.Log(">>>> [C# layer] GetResultAndMessage res: " + res);
				}

				if (res == resultSuccess) {
					result = Result.Success;
				}
				else if (res == resultFail) {
					result = Result.Failure;
				}
				else {
					GGLLog.d(string.Format("Unexpected result.",res));
				}
			}
			else {
				GGLLog.e("no result found.");
			}
			
			// DATA is optional; without it message stays null, so callbacks must accept a null
			// argument.
			if (replyData.Contains(keyMessage)) {
				Hashtable messageData = replyData[keyMessage] as Hashtable;
				message = MiniJSON.JsonEncode(messageData);

				if (IS_DEBUG) {
					Debug.Log(">>>> [C# layer] GetResultAndMessage message: " + message);
				}

				GGLLog.d(string.Format("message={0}",message));
			}
			else {
				GGLLog.d("message is none.");
			}
		}
		else {
			GGLLog.e("JsonDecode error");
		}
		// The message is extracted independently of the result, but the caller dispatches only
		// when this returns true.
		return result != Result.Max;
	}
	
	/// <summary>
	/// Returns false when no entry exists for the type or the matching slot is null. Entries stay
	/// in the table after firing, so the same actions run for every later reply of that type until
	/// they are re-registered.
	/// </summary>
	private bool ExecCallback(string type, string message, Result result)
	{
		if (IS_DEBUG) {
			Debug.Log(">>>> [C# layer] ExecCallback type[" + type + "], message[" + message + "]");
		}
		Action<string>[] eventAction = null;
		if (_cbTable.TryGetValue (type, out eventAction)) {
			// The cast relies on the enum-to-slot mapping: Success reads slot 0, Failure slot 1.
			if (eventAction [(int)result] != null) {
				eventAction [(int)result] (message);
				return true;
			} else {
				GGLLog.e ("Callback is not saved for event type: " + type.ToString ());
			}
		} else {
			GGLLog.e ("Callback Not Found: " + type);
		}
		return false;
	}

	/// <summary>
	/// Errors are only logged, never thrown: an unrecognised result skips dispatch, and a missing
	/// callback is reported after GetResultAndMessage has succeeded.
	/// </summary>
	private void doCallback(string json, string type) {
		response = string.Copy(json);
		if (IS_DEBUG) {
			Debug.Log(">>[C# layer] GGLReceiver#" + type + " json : " + response);
		}

		Result result;
		string message;
		if (GetResultAndMessage(type, response, out result, out message)) {
			bool called = ExecCallback(type, message, result);
			if(!called) {
				GGLLog.e("failed to call callback.");
			}
		}
		else {
			GGLLog.e("failed to call callback due to no result. json["+ response +"]");
		}
		// clear buffer
		response = string.Empty;
	}

	/// <summary>
	/// initialize完了時
	/// </summary>
	/// <param name="json">status</param>
	public void payment_initialized (string json)
	{
		doCallback(json, keyPaymentInitialized);
	}
	
	/// <summary>
	/// Sets the userid.
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void registerXUserID (string json)
	{
		doCallback(json, keyRegisterXUserID);
	}
	
	/// <summary>
	/// 年齢登録
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void registerAge (string json)
	{
		doCallback(json, keyRegisterAge);
	}
	
	/// <summary>
	/// 年齢認証
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void verifyAge (string json)
	{
		doCallback(json, keyVerifyAge);
	}
	
	/// <summary>
	/// Query for XuID
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void queryXUserId (string json)
	{
		doCallback(json, keyQueryXUserId);
	}

	/// <summary>
	/// 移行用メールアドレス登録
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void requestMigrationCode (string json)
	{
		doCallback(json, keyRequestMigrationCode);
	}
	
	/// <summary>
	/// 移行用パスワード登録
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void registerMigrationPassword (string json)
	{
		doCallback(json, keyRegisterMigrationPassword);
	}
	
	/// <summary>
	/// 移行コード認証
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void verifyMigrationCode (string json)
	{
		doCallback(json, keyVerifyMigrationCode);
	}
	
	/// <summary>
	/// ユーザーアカウント登録
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void registerMigrationUserAccount (string json)
	{
		doCallback(json, keyRegisterMigrationUserAccount);
	}
	
	/// <summary>
	/// ユーザーアカウント認証
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void verifyMigrationUserAccount (string json)
	{
		doCallback(json, keyVerifyMigrationUserAccount);
	}
	
	/// <summary>
	/// 移行開始
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void requestMigration (string json)
	{
		doCallback(json, keyRequestMigration);
	}
	
	/// <summary>
	/// ユーザートークンのアップデート
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void updateUserToken (string json)
	{
		doCallback(json, keyUpdateUserToken);
	}
	
	/// <summary>
	/// 商品リストの取得
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void queryForProductList (string json)
	{
		doCallback(json, keyQueryForProductList);
	}
	
	/// <summary>
	/// 注文の開始
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void queryForOrder (string json)
	{
		doCallback(json, keyQueryForOrder);
	}
	
	/// <summary>
	/// 商品の取得
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void queryForProduct (string json)
	{
		doCallback(json, keyQueryForProduct);
	}
	
	/// <summary>
	/// 購入処理
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void purchase (string json)
	{
		doCallback(json, keyPurchase);
	}

	/// <summary>
	/// 確定
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void confirmPurchaseTransaction (string json)
	{
		doCallback(json, keyConfirmPurchaseTransaction);
	}
	
	/// <summary>
	/// 注文のリストア
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void restoreOrder (string json)
	{
		doCallback(json, keyRestoreOrder);
	}
	
	/// <summary>
	/// 強制コミット
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void forceCommit (string json)
	{
		doCallback(json, keyForceCommit);
	}
	
	/// <summary>
	/// queryCountry
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void queryCountry (string json)
	{
		doCallback(json, keyQueryCountry);
	}

	public void queryPurchaseAlert (string json)
	{
		// These four events use literal keys with no matching constant, so registrations for them
		// must pass the same literal text.
		doCallback (json, "queryPurchaseAlert");
	}

	public void queryPurchaseAlertSetting (string json)
	{
		doCallback (json, "queryPurchaseAlertSetting");
	}

	public void updatePurchaseAlertSetting (string json)
	{
		doCallback (json, "updatePurchaseAlertSetting");
	}

	public void queryTicketStatus (string json)
	{
		doCallback (json, "queryTicketStatus");
	}
	
	/// <summary>
	/// unfinished orderをチェックする
	/// </summary>
	/// <param name="json">レスポンス</param>
	public void queryUnfinishedOrder (string json)
	{
		doCallback(json, keyQueryUnfinishedOrder);
	}
	
	public void queryBalance (string json)
	{
		doCallback(json, keyQueryBalance);
	}
	
	public void queryBalanceUntilExpireDate (string json)
	{
		doCallback(json, keyQueryBalanceUntilExpireDate);
	}
	
	public void queryTransactionHistory (string json)
	{
		doCallback(json, keyQueryTransactionHistory);
	}

	/// <summary>
	/// Creates the host object lazily on first access and afterwards returns the cached component.
	/// </summary>
	public static GGLReceiver Receiver {
		get {
			if (_instance == null) {
				GGLLog.d ("Create GGLReceiver");
				// GameObject にスクリプトコンポーネントを追加して返す
				GameObject receiverObject = new GameObject ("GGLReceiver");
				DontDestroyOnLoad (receiverObject);		//Sceneを跨いでもオブジェクト保持を保証
				// AddComponent runs Awake immediately, before the instance is cached.
				_instance = receiverObject.AddComponent<GGLReceiver> ();
				return _instance;
			}
			return _instance;
		}
	}


	/// <summary>
	/// Also covers a component that was not created through Receiver, such as one placed in a
	/// scene, so that it survives scene loads as well.
	/// </summary>
	void Awake() {
		//保持を保証
		DontDestroyOnLoad(gameObject);
	}
}
