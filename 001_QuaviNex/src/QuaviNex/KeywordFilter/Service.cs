/*
 * Static C# front end for the Java keyword-filter plugin on Android. Each call creates a class
 * handle, fetches the plugin singleton through getInstance, invokes one Java method and disposes
 * both handles, so no plugin object outlives a call. Asynchronous operations first register
 * handlers with Receiver under a fixed callback name, then start the Java call; the reply arrives
 * later through Receiver and is decoded here into typed arguments. On any other platform the Java
 * call is skipped, so callbacks never fire and the synchronous queries return false or null.
 * InitializeService is documented as the one call made at startup.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using GGLVendor;

namespace QuaviNex.KeywordFilter
{
    public class Service : MonoBehaviour
    {
        // //////// メソッド名.ここから.///////
        public static readonly string GGL_LIBRARY_IF_CLASS = "net.jalsato.gamelib.moderation.unity.UnityPluginKeywordFilter";
        // //////// メソッド名.ここまで.///////

        // ======== Javaプロジェクトのバージョン(Assemblyのバージョン名)========
        private const string VERSION = "1.2.2";

        /// <summary>
        /// Default feature name that isRestricted passes to the plugin when the caller gives none.
        /// </summary>
        public const string RestrictionNameChat = "chat";

        // ==================================================
        // Keyword Filter Java Apiをコールするための変数.
        // ==================================================
        private static AndroidJavaClass gameLibIf;
        /// <summary>
        /// Both static handles are reassigned by each using statement and disposed at its end, so
        /// between calls they refer to disposed objects and must not be used outside such a block.
        /// </summary>
        private static AndroidJavaObject _gameLibObj;

        public static string Version()
        {
            return VERSION;
        }

        // ==================================================
        // ●初期化
        //
        // 説明
        //     アプリ起動時に一度だけ呼び出します。
        // 引数
        //     appid
        //         取得したアプリケーションIDを指定。
        //         アプリケーションIDが未取得の場合はnullを指定。
        //     appsecret
        //         取得したアプリケーションシークレットを指定。
        //         アプリケーションIDが未取得の場合はnull又は空文字列を指定。
        //     config
        //         認証サーバーから取得できるJSONを以下のフォーマットに変更し指定。
        //         固定値: jalsato, greeゲーム, mixiゲーム等(今後追加)
        // 戻り値
        //     true
        // ==================================================
        public static bool InitializeService(string appid, string appsecret, Dictionary<string, string> config)
        {
            // Off Android nothing is done and the method still returns true, so the result carries
            // no success information on any platform.
            Debug.Log (">>> InitializeService : " + appid);

            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    // The nested using blocks release every Java reference, including the activity
                    // and the HashMap, once initialize has been called.
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                            // The current activity from the Unity player is passed to initialize
                            // as its first argument.
                            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
                                // --------------------------------------------------
                                // JavaのHashmapにDictionary<string,string>の値を代入.
                                //     C# Dictionary<string, string> --> Java Hashmap<String, String>.
                                // --------------------------------------------------
                                using (AndroidJavaObject configObject = new AndroidJavaObject("java.util.HashMap")) {
                                    // The put method ID is looked up once with its JNI signature,
                                    // which takes two Objects and returns an Object, and is reused
                                    // for each entry.
                                    IntPtr putter = AndroidJNIHelper.GetMethodID(configObject.GetRawClass(),
                                                "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
                                    // The argument array is reused; each iteration overwrites both
                                    // slots before the call, so each put sees only the current
                                    // pair.
                                    object[] args = new object[2];
                                    // Each key and value is wrapped as a java.lang.String and
                                    // inserted with put. A null config throws here on Android, and
                                    // duplicate keys cannot occur because a Dictionary holds none.
                                    foreach (KeyValuePair<string, string> map in config)
                                    {
                                        using (AndroidJavaObject keyString = new AndroidJavaObject("java.lang.String", map.Key)) {
                                            using (AndroidJavaObject valueString = new AndroidJavaObject("java.lang.String", map.Value)) {
                                                args[0] = keyString;
                                                args[1] = valueString;
                                                // The Java strings are disposed right after put; the
                                                // HashMap keeps its own references to them on the
                                                // Java side.
                                                AndroidJNI.CallObjectMethod(configObject.GetRawObject(),
                                                            putter, AndroidJNIHelper.CreateJNIArgArray(args));
                                            }
                                        }
                                    }

                                    // --------------------------------------------------
                                    // Javaコールの実行.
                                    // --------------------------------------------------
                                    _gameLibObj.Call ("initialize", activity,
                                                                         appid, appsecret, configObject);
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        // ==================================================
        // ●認証
        //
        // 説明
        //     認証サーバーへ認証要求を送る。
        //     認証成功時には端末固有のUUIDが返却される。
        // 引数
        //     payload
        //         JSON形式でWebから配布されたアプリケーション情報を指定。
        //     onSuccess
        //         成功時のコールバック指定
        //     onFailed
        //         失敗時のコールバック指定
        // 戻り値
        //     なし
        // ==================================================
        public static void Authorize(string payload, Action onSuccess, Action<int, string> onFailure)
        {
            Debug.Log (">>> Authorize : " + payload);
            // Registration comes before the Java call so the handler pair is in place when the
            // request starts. The success path ignores the reply text, while the failure path
            // decodes it into a code and a description.
            Receiver.Instance.SetCallback ("keywordfilter_authorize", msg => {
                Debug.Log(">>>>  Authorize#onSuccess");
                if (onSuccess != null) {
                    onSuccess.Invoke ();
                }
            }, (string error) => {
                Debug.Log (">>>>  Authorize#onFailure");
                if (onFailure != null) {
                    // The code and the description are both parsed from the same error text; see
                    // getErrorCode for how unusual input behaves.
                    onFailure.Invoke(getErrorCode(error), getErrorDescription(error));
                }
            });

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log ("----- authorize is going to call-----");
                        // Returns at once; the outcome is delivered later to the handlers
                        // registered above.
                        _gameLibObj.Call("authorize", payload);
                    }
                }
            }
        }

        // ==================================================
        // ●X-UID登録
        //
        // 説明
        //    認証サーバーにX-UIDの登録要求を送る。
        // 引数
        //    x_uid
        //        認証サーバーで払いだされたX-UIDを指定。
        //    x_app_id
        //        固定値でx-jalsato-hoge-hoge-hoge-hoge-hogeの形式の文字列の指定。
        //    onSuccess
        //        成功時のコールバック指定。
        //    onFailed
        //        失敗時のコールバック指定。
        // 戻り値
        //     なし
        // ==================================================
        public static void RegisterXUID(string x_uid, string x_app_id, Action onSuccess, Action<int, string> onFailure)
        {
            Debug.Log (">>> RegisterXUID : " + x_uid + ", " + x_app_id);
            // Same pattern as Authorize, under keywordfilter_registerXUID: the success reply text
            // is ignored and a failure is decoded by getErrorCode and getErrorDescription.
            Receiver.Instance.SetCallback ("keywordfilter_registerXUID", dummy => {
                Debug.Log(">>>> RegisterXUID#onSuccess");
                    if (onSuccess != null) {
                    onSuccess();
                }
            }, (string error) => {
                Debug.Log(">>>> RegisterXUID#onFailure");
                if (onFailure != null) {
                    onFailure.Invoke(getErrorCode(error), getErrorDescription(error));
                }
            });

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log ("----- registerXuid is going to call-----");
                        // Both identifiers go to the Java method registerXuid unchanged.
                        _gameLibObj.Call("registerXuid", x_uid, x_app_id);
                    }
                }
            }
        }

        // ==================================================
        // ●X-UID取得
        //
        // 説明
        //    認証サーバーからX-UIDの取得要求を送る。
        //    認証サーバーからX-UIDが返却されない場合には、”NOT FOUND”が返却。
        //    "NOT FOUND"の文字列が返却された場合はlib側でretryCountの値+1が実行される。
        // 引数
        //    onSuccess
        //        成功時のコールバック指定。
        //    onFailed
        //        失敗時のコールバック指定。
        //    retryCount
        //        リトライ回数を指定。(デフォルトは 4)
        //        ※指定した値の回数は必ず実行されるようにする。
        //          戻り値:NOT FOUNDの場合に設定した回数+1の値で処理を実行する。
        // 戻り値
        //     なし
        // ==================================================
        public static void QueryXUID(Action<string,string> onSuccess, Action<int, string> onFailure, int retryCount = 4)
        {
            Debug.Log (">>> QueryXUID : " + retryCount);
            // On success the reply text must decode to a JSON object; x_uid and x_app_id are read
            // from it and passed on, each null when absent or not a string. Decoding happens only
            // when onSuccess is set.
            Receiver.Instance.SetCallback ("keywordfilter_queryXUID", json => {
                Debug.Log(">>>> QueryXUID#onSuccess : " + "[" + json + "]");
                if (onSuccess != null) {
                    Hashtable deviceInfo = MiniJSON.JsonDecode(json) as Hashtable;
                    // 取得したXUIDを呼び出し元に返す
                    string x_uid = deviceInfo["x_uid"] as string;
                    string x_app_id = deviceInfo["x_app_id"] as string;

                    onSuccess(x_uid, x_app_id);
                }
            }, (string error) => {
                Debug.Log(">>>> QueryXUID#onFailure");
                if (onFailure != null) {
                    onFailure.Invoke(getErrorCode(error), getErrorDescription(error));
                }
            });

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log ("----- queryXuid is going to call-----");
                        // retryCount goes to the Java queryXuid unchanged; the default of 4
                        // applies when the caller omits it.
                        _gameLibObj.Call("queryXuid", retryCount);
                    }
                }
            }
        }

        // ==================================================
        // ●認証結果のリセット
        //
        // 説明
        //     認証結果をリセットする
        // 引数
        //     なし
        // 戻り値
        //     なし
        // ==================================================
        public static void ResetAuthorization()
        {
            // Has no callback; it only calls resetAuthorization on Android.
            Debug.Log (">>> ResetAuthorization");

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        _gameLibObj.Call("resetAuthorization");
                    }
                }
            }
        }

        // ==================================================
        // ●認証状態確認
        //
        // 説明
        //     現在の認証状態を取得する
        // 引数
        //     なし
        // 戻り値
        //     true : Authorized
        //     false: No Authorized yet
        // ==================================================
        public static bool isAuthorized()
        {
            Debug.Log (">>> isAuthorized");
            // Stays false off Android, so callers there always see the not-authorized state.
            bool result = false;

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        // Unlike the asynchronous methods, this reads the Java result
                        // synchronously through Call<bool>, with no Receiver involvement.
                        result = _gameLibObj.Call<bool>("isAuthorized");
                    }
                }
            }

            return result;
        }

        // ==================================================
        // ●UUID取得
        //
        // 説明
        //     認証に使われている(及びキーワードフィルタの暗号化に使われる)UUIDを取得
        // 引数
        //     なし
        // 戻り値
        //     UUID
        // ==================================================
        public static string GetUUID()
        {
            Debug.Log (">>> GetUUID");

            // Stays null off Android; on Android it holds whatever getUuid returns.
            string result = null;

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        result = _gameLibObj.Call<string>("getUuid");
                    }
                }
            }

            return result;
        }

        // ==================================================
        // ●署名文字列生成
        //
        // 説明
        //     認証で使われているUUIDを使って、引数の文字列の署名を生成して返す。
        // 引数
        //     生成して欲しい署名の元となる文字列
        // 戻り値
        //     生成された署名
        // ==================================================
        public static String Sign(string input)
        {
            Debug.Log (">>> Sign");

            // Stays null off Android; on Android the input goes unchanged to the Java sign method.
            string result = null;

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        result = _gameLibObj.Call<string>("sign", input);
                    }
                }
            }

            return result;
        }

        // ==================================================
        // ●フィルター変換実行
        //
        // 説明
        //     変換テーブルに基づいて指定の文字列をフィルターする。
        // 引数
        //     targetString
        //     onCompleted
        //         検索結果(0:BLACK / 1:GRAY /2:OK / 999:ERROR)
        // 戻り値
        //     なし
        // ==================================================
        public static void Filter(string targetString, Action<Result> onCompleted)
        {
            Debug.Log (">>> Filter : " + targetString);

            // Only a completion handler is registered, so the failure slot is null and a reply
            // whose RESULT is not OK reaches no caller code for this name.
            Receiver.Instance.SetCallback ("keywordfilter_filter", json => {
                Debug.Log(">>>> Filter#onComplete : " + "[" + json + "]");
                if (onCompleted != null) {
                    // フィルター変換の結果
                    // 0 : BLACK(禁止ワード)
                    // 1 : GRAY(要確認ワード)
                    // 2 : OK(問題なしワード)
                    Hashtable result = MiniJSON.JsonDecode(json) as Hashtable;
                    // The cast needs filter_status decoded as a boxed double; a missing key or any
                    // other type throws. The double is truncated to int, so 2.0 gives 2.
                    double statusValue = (double)result["filter_status"];
                    int status = (int) statusValue;
                    Debug.Log (">>> status : " + status);

                    // Starts as ERROR and is replaced only for 0, 1 or 2, so any other status,
                    // such as 999, is reported as ERROR.
                    Result ret = Result.ERROR;
                    if (status == 0) {
                        ret = Result.BLACK;
                    } else if (status == 1) {
                        ret = Result.GRAY;
                    } else if (status == 2) {
                        ret = Result.OK;
                    }

                    onCompleted (ret);
                }
            });

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {

                // The text is sent as UTF-8 bytes in Base64: "ab" becomes bytes 0x61 0x62 and then
                // "YWI=", so any characters reach Java unchanged. Encoding happens only on
                // Android, and a null targetString throws in GetBytes.
                byte[] bytes = Encoding.UTF8.GetBytes(targetString);
                string base64Str = Convert.ToBase64String(bytes);

                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log ("----- filter is going to call-----");
                        // The Java method is filterWithBase64EncodedString; the result arrives
                        // later through the keywordfilter_filter handler.
                        _gameLibObj.Call("filterWithBase64EncodedString", base64Str);
                    }
                }
            }
        }

        // ==================================================
        // ●キーワードリスト取得
        //
        // 説明
        //     フィルター変換に必要なデータを取得する.
        // 引数
        //     onSuccess
        //         成功時のコールバック
        //     onFailed
        //         失敗時のコールバック
        // 戻り値
        //     なし
        // ==================================================
        public static void UpdateKeywordList(Action onSuccess, Action<int, string> onFailed)
        {
            Debug.Log (">>> UpdateKeywordList");
            // Registered under keywordfilter_updateKeywordList even though the Java method called
            // below is queryKeywordList; Receiver matches the reply by callback name, not by
            // method name.
            Receiver.Instance.SetCallback ("keywordfilter_updateKeywordList", json => {
                Debug.Log(">>>> UpdateKeywordList#onSuccess");
                if (onSuccess != null) {
                    onSuccess();
                }
            }, json => {
                Debug.Log(">>>> UpdateKeywordList#onFailed " + "[" + json + "]");
                if (onFailed != null) {
                    onFailed(getErrorCode(json), getErrorDescription(json));
                }
            });

            if (Application.platform == RuntimePlatform.Android) {

                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        Debug.Log ("----- queryKeywordList is going to call-----");
                        _gameLibObj.Call("queryKeywordList");
                    }
                }
            }
        }

        // ==================================================
        // ●キャッシュ使用設定変更
        //
        // 説明
        //     キャッシュ使用設定変更
        //     キャッシュを使うと、filter/isRestricted毎に発生する通信を間引きます
        //     キャッシュの有効期限は5分となっています
        // 引数
        //     enabled
        //          キャッシュを使うかどうか
        // 戻り値
        //     なし
        // ==================================================
        public static void SetCacheEnabled(bool enabled)
        {
            // Only forwards the flag to setCacheEnabled on Android; nothing is stored on the C#
            // side.
            Debug.Log (">>> SetCacheEnabled");

            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        _gameLibObj.Call ("setCacheEnabled", enabled);
                    }
                }
            }
        }

        // ==================================================
        // ●機能制限の取得
        //
        // 説明
        //     サーバーから制限情報をダウンロードしている場合は
        //     true換え表にかかわらずtrueを返却をする
        // 引数
        //     制限を確認する機能名
        //     "chat"など対象のものをString指定で入れる
        // 戻り値
        // ==================================================
        public static bool isRestricted(string restrictionName = RestrictionNameChat)
        {
            Debug.Log (">>> isRestricted");

            // Stays false off Android; on Android the plugin's answer for the given name, "chat"
            // by default, is returned as is.
            bool result = false;

            // --------------------------------------------------
            // Javaコールの実行.
            // --------------------------------------------------
            if (Application.platform == RuntimePlatform.Android) {
                // Android.
                using (gameLibIf = new AndroidJavaClass(GGL_LIBRARY_IF_CLASS)) {
                    using (_gameLibObj = gameLibIf.CallStatic<AndroidJavaObject>("getInstance")) {
                        result = _gameLibObj.Call<bool>("isRestricted", restrictionName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Expects the failure reply as a JSON object whose code is a string, so "12" gives 12. A
        /// missing code is null, which Convert.ToInt32 turns into 0; a non-numeric string throws
        /// FormatException, and a reply that is not an object throws on the lookup.
        /// </summary>
        private static int getErrorCode(string error) {
            Hashtable errorInfo = MiniJSON.JsonDecode(error) as Hashtable;
            string strCode = errorInfo["code"] as string;
            return Convert.ToInt32(strCode);
        }

        /// <summary>
        /// Parses the reply again rather than sharing getErrorCode's table; the description is null
        /// when absent or not a string.
        /// </summary>
        private static string getErrorDescription(string error) {
            Hashtable errorInfo = MiniJSON.JsonDecode(error) as Hashtable;
            return errorInfo["description"] as string;
        }
    }
}
