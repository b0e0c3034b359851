#define _DEBUGLOGFATAL

using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UniRx;

// PHP側と通信を行うクラス
//	１対多の通信に適するようシングルトンにしています
//
// DNS キャッシュ
//	OS によりDNS のキャッシュがあるためドメインは固定する
public class HttpClient : SingletonMonoBehaviour<HttpClient> 
{
	private const string DEVELOP0_URL = "http://dev2-weaponmaster.studio.example:10081"; //検証用サーバー0
	private const string DEVELOP1_URL = "http://dev-weaponmaster.studio.example:10080"; //検証用サーバー1
	private const string DEVELOP2_URL = "http://dev2-weaponmaster.studio.example:10081"; //検証用サーバー2
	private const string DEVELOP3_URL = "http://dev2-weaponmaster.studio.example:10081"; //検証用サーバー3
	private const string STAGE0_URL = "https://pre2-weaponmaster.studio.example:10443";	//検証用サーバー（SSL）
	private const string STAGE1_URL = "https://pre2-weaponmaster.studio.example";		//検証用サーバー（SSL）
	private const string STAGE2_URL = "https://pre-weaponmaster.studio.example";			//検証用サーバー（SSL）
	private const string STAGE3_URL = "https://pre-weaponmaster.studio.example:10443";		//検証用サーバー（SSL）
	private const string RELEASE_URL = "https://soularms.studio.example";					//ウェポンマスター本番用

	private const string DEVELOP0_IMG_URL = "http://dev2-img-weaponmaster.studio.example:10081/"; //検証用サーバー0
	private const string DEVELOP1_IMG_URL = "http://dev-img-weaponmaster.studio.example:10080/"; //検証用サーバー1
	private const string DEVELOP2_IMG_URL = "http://dev2-img-weaponmaster.studio.example:10081/"; //検証用サーバー2
	private const string DEVELOP3_IMG_URL = "http://dev2-img-weaponmaster.studio.example:10081/"; //検証用サーバー3
	private const string STAGE0_IMG_URL = "http://pre2-img-weaponmaster.studio.example/";	//検証用サーバー（SSL無し）
	private const string STAGE1_IMG_URL = "http://pre2-img-weaponmaster.studio.example/";	//検証用サーバー（SSL無し）
	private const string STAGE2_IMG_URL = "http://pre-img-weaponmaster.studio.example/";	//検証用サーバー（SSL無し）
	private const string STAGE3_IMG_URL = "http://pre-img-weaponmaster.studio.example/";	//検証用サーバー（SSL無し）
	private const string RELEASE_IMG_URL = "http://img-soularms.studio.example/";			//ウェポンマスター本番用

	//通信のタイムアウトとリトライ
	private const int timeoutTime = 30;
	/// <summary>
	/// Download retries only while tryCnt is below this, so one Download call makes at most 5
	/// attempts in total.
	/// </summary>
	private const int tryMaxCnt = 5;

	// DialogManager
	private UILabel dialog;

	///リトライ時の処理
	private static Action cci;
	private static Action ccj;
	private static Action cck;

	private MiniMessagePack.MiniMessagePacker msgParser = new MiniMessagePack.MiniMessagePacker();

	/// <summary>
	/// Shared by every Download on this instance: it starts at 1, grows by one per timed-out
	/// attempt and goes back to 1 after success or final failure; it also multiplies the timeout.
	/// </summary>
	private int tryCnt = 1;

	public delegate void ProgressCallback(float progress);
	public delegate void ResponceCallback(object data);

	// json以外もやりとりするリクエストヘッダを指定できるように対応
	enum DataType {
		NONE = 0,
		QUERY_STRING = 1,
		JSON = 2,
		MSG_PACK = 3,
	}

	/// <summary>
	/// When non-null this overrides the build-type URL in baseUrl; it is only set through the
	/// forceDirectBaseUrl setter.
	/// </summary>
	private static string _forceDirectBaseUrl = null;

	/// <summary>
	/// サーバードメイン
	/// </summary>
	public static string[] InternalDomains {
		// A new array is built on every read, so a caller changing the returned array does not
		// affect later reads.
		get {
			return new string[]{
				"studio.example",
				"publisher.example"
			};
		}
	}

	// バイナリデータの取得先
	public static string forceDirectBaseUrl {
		get {
			return _forceDirectBaseUrl;
		}
		protected set {
			// hoge=fuga&... は不正アクセスを考慮して弾く
			if (value.StartsWith ("http:") || value.StartsWith ("https:")) {
				_forceDirectBaseUrl = value;
			} else {
				Debug.LogError (
					RichText.Red (
						"Invalid URL to forceDirectBaseUrl : " + value
					)
				);
			}
		}
	}

	public static string baseUrl {
		get {
			// A forced URL wins over every build type.
			if (_forceDirectBaseUrl != null) return _forceDirectBaseUrl;
			switch (BuildEnvironment.buildType)
			{
			case BuildType.develop1: return DEVELOP1_URL;
			case BuildType.develop2: return DEVELOP2_URL;
			case BuildType.develop3: return DEVELOP3_URL;
			case BuildType.develop0: return DEVELOP0_URL;
			case BuildType.stage1: return STAGE1_URL;
			case BuildType.stage2: return STAGE2_URL;
			case BuildType.stage3: return STAGE3_URL;
			case BuildType.stage0: return STAGE0_URL;
			case BuildType.release: return RELEASE_URL;
			}
			// An unmatched build type gives null, and since C# string concatenation treats null as
			// empty, CreateRequest would then request the bare path.
			return null;
		}
	}

	/// <summary>
	/// Unlike baseUrl this ignores the forced override, and every value ends with "/" so a relative
	/// path can be appended directly.
	/// </summary>
	public static string imageUrl {
		get {
			switch (BuildEnvironment.buildType)
			{
			case BuildType.develop0: return DEVELOP0_IMG_URL;
			case BuildType.develop1: return DEVELOP1_IMG_URL;
			case BuildType.develop2: return DEVELOP2_IMG_URL;
			case BuildType.develop3: return DEVELOP3_IMG_URL;
			case BuildType.stage0: return STAGE0_IMG_URL;
			case BuildType.stage1: return STAGE1_IMG_URL;
			case BuildType.stage2: return STAGE2_IMG_URL;
			case BuildType.stage3: return STAGE3_IMG_URL;
			case BuildType.release: return RELEASE_IMG_URL;
			}
			return null;
		}
	}

	// download()のレスポンス処理
	void ProcessReponse(UnityEngine.WWW www, ResponceCallback callback, ResponceCallback error = null) {

		// On success, a dictionary with error_code goes to error, one with result passes only that
		// value to callback, any other dictionary gives callback(null), and non-dictionary data is
		// passed whole.
		if (www.error == null) {
			object resData = ParseResponse(www);

			// レスポンス情報のデバッグ表示
			System.Text.StringBuilder responceMsg = new System.Text.StringBuilder();
			responceMsg.Append("responce:" + www.url);	// リクエスト先URL
			responceMsg.Append(" " + MiniJSON.Json.Serialize(www.responseHeaders) + "\n");	// レスポンスヘッダ
			if (resData is IDictionary) {
				responceMsg.Append("body:" + MiniJSON.Json.Serialize(resData));	// レスポンスのBody部(json)
				IDictionary resDic = (IDictionary)resData;
				if (resDic.Contains("error_code")) {
					// メンテモード判定
					if (resDic["error_code"].ToString() == "5100000") {
						// Code 5100000 shows the maintenance popup and destroys the scene object
						// named btn_yes; the error callback below still runs afterwards.
						PopUpEmergencyMaintenance();
						// メンテ中はリトライしない
						UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("btn_yes"));
					}
					// error is optional, so with no error callback an error_code response is
					// dropped after the maintenance check.
					if (error != null) error(resDic);
				} else if (resDic.Contains("result")) {
					callback(resDic["result"]);
				} else {
					callback(null);
				}
			} else {
				callback(resData);	// json以外の場合
			}
		} else {

			// Transport errors reach neither callback nor error: the dialog's OK loads the title
			// scene and destroys the GameObject of the UuIdManager instance.
			Debug.LogError("WWW ERROR ON: " + www.url);
			Debug.LogError("WWW Error: " + www.error);
			DialogManager.OpenDialogOneButton("通信エラー", "マスターデータのダウンロードに失敗しました。", "OK", () => {
				SceneManager.LoadTitleScene();
				Destroy(UuIdManager.instance.gameObject);
			});
		}
	}

	private void PopUpEmergencyMaintenance() {
		DialogManager.OpenDialogOneButton (
			"メンテナンス",
			"現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。",
			"OK",
			delegate() {
				// Both dialog delegates quit the application, so play cannot go on past the
				// maintenance notice.
				Application.Quit ();
			},
			delegate() {
				Application.Quit ();
			});
	}
	/// <summary>
	/// リクエストヘッダの生成
	/// </summary>
	/// <param name="type"></param>
	/// <param name="headers"></param>
	Dictionary<string, string> CreateRequestHeader(DataType type, Dictionary<string, string> headers = null) {

		// A supplied dictionary is filled in and returned, not copied, so the caller's map is
		// changed and the four standard keys overwrite any values it already held.
		if (headers == null) headers = new Dictionary<string, string> ();

		headers["X-OBDEREL-UUID"] = UserDataManager.uuid;
		headers["X-API-TOKEN"] = GameApiManager.API_TOKEN;
		headers["User-Agent"] = GetUserAgent ();
		headers["Cache-Control"] = "no-cache";

		// Only JSON and MSG_PACK set Content-Type; every other type leaves it unset.
		switch (type) {
		case DataType.JSON:
			headers["Content-Type"] = "application/json";
			break;
		case DataType.MSG_PACK:
			headers["Content-Type"] = "application/x-msgpack";
			break;
		}

		return headers;
	}


	/// <summary>
	/// WWWオブジェクトの生成
	/// </summary>
	/// <param name="path"></param>
	/// <param name="data"> クエリ文字列となる引数情報 </param>
	/// <param name="type"></param>
	UnityEngine.WWW CreateRequest(string path, object data, DataType type, bool createHeader)
	{
		string url = baseUrl + path;
		byte[] bytedata = null;

		// With null data, or a type other than JSON or MSG_PACK, bytedata stays null and no body
		// is sent.
		if (data != null) {
			// バイナリデータに変換
			switch (type) {
			case DataType.JSON:
				bytedata = Encoding.UTF8.GetBytes (MiniJSON.Json.Serialize (data));
				break;
			case DataType.MSG_PACK:
				bytedata = msgParser.Pack(data);
				// The suffix is added only when data is non-null, so Download, which passes null,
				// never gets it.
				url += ".msgpack"; // 拡張子は識別用で渡しています
				break;
			}
		}

		// Without createHeader the request carries none of the UUID, token or User-Agent headers.
		if (createHeader) {
			return new UnityEngine.WWW(url, bytedata, CreateRequestHeader(type));
		} else {
			return new UnityEngine.WWW(url, bytedata);
		}
	}

	//=========================================================================
	public UnityEngine.WWW CreateRequestApi(string url, object data)
	{
		if (data == null) { //nullチェック
			// null becomes the empty JSON object string, so a body is always sent.
			data = "{}";
		}
		byte[] bytedata = null;
		// The check is on the exact runtime type, so a subclass of Dictionary<string, object> or
		// any other IDictionary falls through to the exception.
		if (data.GetType()==typeof(Dictionary<string, object>)) {
			// 連想配列でくる場合はJSONに整形して送る
			bytedata = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(data));
		} else if (data.GetType()==typeof(string)) {
			// 文字列の場合はそのまま送る
			bytedata = Encoding.UTF8.GetBytes((string)data);
		} else {
			// 上記以外の場合は型規制のエラー
			throw new UnityEngine.UnityException("illegal request parameter data type.");
		}
		// Always sent with the JSON Content-Type, even when a raw string is passed.
		return new UnityEngine.WWW(url, bytedata, this.CreateRequestHeader(DataType.JSON));
	}

	//=========================================================================
	public UnityEngine.WWW CreateSignedRequestApi(string url, object data)
	{
		if (data == null) { //nullチェック
			data = "{}";
		}
		string json = string.Empty;
		if (data.GetType()==typeof(Dictionary<string, object>)) {
			// 連想配列でくる場合はJSONに整形して送る
			json = MiniJSON.Json.Serialize(data);
		} else if (data.GetType()==typeof(string)) {
			// 文字列の場合はそのまま送る
			json = (string)data;
		} else {
			// 上記以外の場合は型規制のエラー
			throw new UnityEngine.UnityException("illegal request parameter data type.");
		}

		// GREE GAMELIBが利用できない場合は通常通りのAPIアクセス処理
		if (!BuildEnvironment.GameLibEnable) {
			// Both fallbacks pass the original data to CreateRequestApi, which repeats the type
			// check and serialization and adds no X-API-SIGNATURE header.
			return CreateRequestApi(url, data);
		}

		if (!QuaviNex.Payment.isAuthorized()) {
			return CreateRequestApi(url, data);
		}

		Dictionary <string,string> requestHeader = this.CreateRequestHeader(DataType.JSON);
		// 実行するリクエストから署名情報を作ります
		string signature = QuaviNex.Payment.sign(json);
		requestHeader[ "X-API-SIGNATURE" ] = signature;

		// The body is encoded from the same json string that was signed, so the signature matches
		// the bytes sent.
		return new UnityEngine.WWW(url, Encoding.UTF8.GetBytes(json),requestHeader );
	}

	///レスポンスのパース
	object ParseResponse(UnityEngine.WWW www)
	{
		// The content type is read under the upper-case CONTENT-TYPE key, and its prefix picks the
		// decoding; StartsWith lets parameters such as a charset follow the type.
		byte[] bytedata = www.bytes;
		string type = www.responseHeaders [ "CONTENT-TYPE" ];

		if (type.StartsWith ("application/json")) {
			//レスポンスのjsonをdeserialize
			string jsonData = System.Text.Encoding.UTF8.GetString(bytedata);

			// A JSON body must carry X-API-SIGNATURE; if the header is missing or validation
			// fails, parsing throws instead of returning data.
			if (www.responseHeaders.ContainsKey ( "X-API-SIGNATURE" ) ) {
				string sigFullStr = www.responseHeaders [ "X-API-SIGNATURE" ];

				// IVはBase64になっている
				string sig = sigFullStr.Substring (1, sigFullStr.IndexOf ("$", 1) - 1);
				// The header layout is "$<iv>$<signature>": for "$abc$xyz", IndexOf("$", 1) is 4,
				// so sig is Substring(1, 3) = "abc".
				byte[] iv = Convert.FromBase64String ( sig );

				// The signature is the part after the second "$": in the same example the start is
				// 5 and the length is 8 - (3 + 2) = 3, giving "xyz".
				string responseStr = sigFullStr.Substring (sigFullStr.IndexOf ("$", 1) + 1, sigFullStr.Length - (sig.Length + 2));

				// The IV comes from this response's own header, and the CryptUtil is disposed as
				// soon as validation ends.
				using (CryptUtil crypt = new CryptUtil { iv = iv }) {
					// レスポンスに対する署名の検証
					if (!crypt.validateSignatures ( jsonData, responseStr )) {
						throw new UnityException ( "RESPONSE DATA VALIDATION FAILED" );
					}
				}
			} else {
				throw new UnityException ( "RESPONSE DATA VALIDATION FAILED" );
			}

			// デシリアライズ Library:MiniJson.cs
			return MiniJSON.Json.Deserialize(jsonData);

		} else if (type.StartsWith ("application/x-msgpack")) {
			// msgPack パース
			return msgParser.Unpack(bytedata);

		} else if (type.StartsWith ("application/octet-stream")) {
			// Raw bytes are returned as they are, with no signature check.
			return bytedata;

		} else if (type.StartsWith ("application/x-sqlite3")) {
			// バイナリヘッダを保存しておく
			if (www.responseHeaders.ContainsKey ( "X-API-SIGNATURE" ) ) {
				string sigFullStr = www.responseHeaders [ "X-API-SIGNATURE" ];

				// Same "$<first>$<second>" split as the JSON branch, but here the two parts are
				// stored rather than validated.
				string sigparam = sigFullStr.Substring (1, sigFullStr.IndexOf ("$", 1) - 1);
				string signature = sigFullStr.Substring (sigFullStr.IndexOf("$", 1) + 1, sigFullStr.Length - (sigparam.Length + 2));

				// Both parts are stored in DatabaseManager before the bytes are returned, and
				// PlayerPrefs is then flushed; without the header these fields are left as they
				// were.
				DatabaseManager.DB_KEY_RAW_IV = sigparam;
				DatabaseManager.DB_KEY_RAW_KEY = signature;

				PlayerPrefs.Save ();
			}

			return bytedata;

		} else if (type.StartsWith ("application/x-gzip")) {
			// Gzip圧縮かつ署名が無い場合（gzファイルダウンロードの場合）
			return bytedata;

		} else {
			// Any other content type is returned as text.
			return www.text;
		}

	}

	// 圧縮はローカルでやる
	public static byte[] Compress(byte[] data)
	{
		MemoryStream ms = new MemoryStream();
		ICSharpCode.SharpZipLib.GZip.GZipOutputStream cs = new ICSharpCode.SharpZipLib.GZip.GZipOutputStream(ms);
		cs.Write(data, 0, data.Length);
		// Close must run before ToArray so the gzip stream writes its remaining data and trailer
		// into ms; ToArray still works on a closed MemoryStream.
		cs.Close();
		return ms.ToArray();
	}

	public static byte[] Uncompress(byte[] data)
	{
		ICSharpCode.SharpZipLib.GZip.GZipInputStream cs = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(new MemoryStream(data));
		MemoryStream ms = new MemoryStream();
		int cnt = 0;
		byte[] buf = new byte[1024];
		// Reads in 1024-byte chunks until Read returns 0, at the end of the decompressed data.
		while ((cnt = cs.Read(buf, 0, buf.Length)) != 0)
			ms.Write(buf, 0, cnt);
		return ms.ToArray();
	}
		
	//通信開始。通信中の処理
	public void Download(string path, ResponceCallback callback, ResponceCallback error, ProgressCallback progress) {
	
		//リクエスト開始
		//コルーチンの再開に気をつけること
		UnityEngine.WWW req = this.CreateRequest(path, null, DataType.NONE,true);
	
		//通信中の進捗を監視		
		ScheduledNotifier<float> notifier = new ScheduledNotifier<float>();
	
		//進捗をコールバックする
		notifier.Subscribe((float val) => {
			// Passes each progress value reported by SendRequest on to the caller's progress
			// callback.
			progress(val);
		});
	
		//clientのリクエストを作る
		UniRx.Observable.Timeout(UniRx.ObservableWWW.SendRequest(req, notifier), System.TimeSpan.FromSeconds(timeoutTime * tryCnt))
		.Subscribe((res) => {
			ProcessReponse(res, callback, error);
			// tryCnt is reset after ProcessReponse, so the next Download starts again with the
			// 30-second timeout.
			tryCnt = 1;
		}, (ex) => {
			Debug.LogError(req.error);
			Debug.LogError("tryCnt : " + tryCnt);
			
			// タイムアウトかつリトライカウントの時だけ
			if (ex is TimeoutException && tryCnt < tryMaxCnt) {
				// Each retry builds a fresh request with a longer timeout, 30 s then 60, 90, 120
				// and 150 s on the fifth attempt, after which a timeout goes to error.
				tryCnt = tryCnt + 1;
				Download(path, callback, error, progress);
			} else {
				// Failures other than timeouts are not retried, and error receives only the
				// exception message string, not a parsed body.
				error(ex.Message);
				tryCnt = 1;
			}
		});
	}
	
	/// <summary>
	/// ダウンロードしたデータをローカルに保存
	/// </summary>
	/// <returns>
	/// 保存に成功したらtrue
	/// </returns>
	public static bool ToFile(string name, byte[] data)
	{
		try {
			
			// 既存ファイルは削除
			if (File.Exists(name)) {
				File.Delete(name);
			} else {
				// 新規作成の場合はフォルダを見に行く
				string dirName = name.Substring(0,name.LastIndexOf("/"));
				// The directory is the part of name before the last "/"; a name with no "/" makes
				// Substring throw, and the catch turns that into false.
				Directory.CreateDirectory(dirName);
			}
			
			FileStream stream = new FileStream(name, FileMode.Create, FileAccess.ReadWrite);
			stream.Write(data, 0, data.Length);
			stream.Close();
			return true;	
		} catch (System.Exception) {
			// Any IO or argument error is swallowed and reported only as false.
			return false;
		}
	}
	
	/// <summary>
	/// Deletes the file.
	/// Functional_SaveData.csv
	/// 共由ファイルダウンロードを上書きするとき
	/// 以前のファイルに読み込み専用がかかっていると書き込みエラーがでてしまうので、読み込み専用属性を解除し、Deleteをかけておく。
	/// </summary>
	/// <param name='stFilePath'>
	/// St file path.
	/// </param>
	public static void DeleteFile(string stFilePath)
	{
		FileInfo fi = new FileInfo(stFilePath);
		// A missing file is ignored.
		if(fi.Exists) {
			if(((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)) {
				fi.Attributes = FileAttributes.Normal;
			}
			fi.Delete();
		}

	}

	public static string GetUserAgent()
	{
		var appVer		= BuildEnvironment.BUNDLE_VERSION;
		var model		= SystemInfo.deviceModel;
		var os			= SystemInfo.operatingSystem;
		// Reads the UuIdManager singleton, so it must exist before any request header is built.
		var uuid		= UuIdManager.instance.uuid;
		var genDevId	= ""; // NOTE : 最新の generativeDevice id 取得関数はC#層に持っていませんでした
		// Fields are key=value pairs, each ending in ";", and ios_gen is always empty.
		var info		= "appVer="+appVer+";"
						+ "model="+model+";"
						+ "os="+os+";"
						+ "app_id="+uuid+";"
						+ "ios_gen="+genDevId+";";
		return info;
	}

	public void SetForceDomain(string url)
	{
		// Goes through the validating setter, so a URL without an http: or https: prefix is logged
		// and baseUrl stays unchanged.
		forceDirectBaseUrl = url;
	}

	public void ChangeDomainOnPlayerPrefs (string suf = "")
	{
	}

}
