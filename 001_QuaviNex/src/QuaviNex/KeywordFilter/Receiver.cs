/*
 * Receives string replies from the Java plugin on a single persistent GameObject and dispatches
 * them to handlers that Service registers by callback name. Each entry method passes its own name
 * to ProcessCallback, which decodes the reply, takes RESULT and DATA, and calls the success
 * handler for OK or the failure handler otherwise. Only one handler pair is kept per name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GGLVendor;

namespace QuaviNex.KeywordFilter
{
    // Javaプラグインからのコールバックを受け取るオブジェクト.
    public class Receiver : MonoBehaviour
    {
        private static Receiver _instance;

        public static Receiver Instance {
            get {
                // The first access creates the GameObject and component, which persist across
                // scene loads; later accesses return the same component.
                if (_instance == null) {
                    GameObject gameObject = new GameObject("GGLKReceiver");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<Receiver>();
                } else {
                    return _instance;
                }

                return _instance;
            }
        }

        // ========== コールバックアクション用変数.ここから.===========
        // コールバック用のテーブル.コールバック名 -> コールバックペア を格納.
        private Dictionary<string, System.Action<string>[]> _cbTable = new Dictionary<string, System.Action<string>[]>();

        public void SetCallback(string callbackname,
                                   System.Action<string> onSuccess,
                                   System.Action<string> onFailed = null)
       {
            // Slot 0 holds the success handler and slot 1 the failure handler, which may be null.
            // Registering a name again replaces the earlier pair, so a second request of the same
            // kind made before the first reply routes both replies to the newer handlers.
            System.Action<string>[] cbarray = new System.Action<string>[2];
            cbarray[0] = onSuccess;
            cbarray[1] = onFailed;

            if (_cbTable.ContainsKey(callbackname)) {
                _cbTable.Remove(callbackname);
            }
            _cbTable.Add(callbackname, cbarray);
        }

        // Javaプラグインからのレスポンス.
        private void ProcessCallback(string name, string json)
        {
            Debug.Log(">>> " + name + " json : " + json);

            System.Action<string>[] cbarray = null;

            // A reply that does not decode to a JSON object leaves result null, and the next line
            // throws.
            Hashtable result = MiniJSON.JsonDecode(json) as Hashtable;
            string status = result["RESULT"] as string;
            Hashtable data = result["DATA"] as Hashtable;

            // Handlers receive DATA re-encoded as JSON text, or an empty string when DATA is
            // missing or not an object; a name with no registered pair is ignored.
            string data_str = string.Empty;
            if (data != null) {
                data_str = MiniJSON.JsonEncode(data);
            }

            if (_cbTable.TryGetValue(name, out cbarray)) {
                if (status == "OK") {
                    if (cbarray[0] != null) {
                        cbarray[0](data_str);
                    }
                } else {
                    if (cbarray[1] != null) {
                        cbarray[1](data_str);
                    }
                }
            }
        }

        // 認証のコールバック。
        public void keywordfilter_authorize(string msg)
        {
            ProcessCallback("keywordfilter_authorize", msg);
        }

        // Xuidの登録.
        public void keywordfilter_registerXUID(string msg)
        {
            ProcessCallback("keywordfilter_registerXUID", msg);
        }

        // Xuidの取得.
        public void keywordfilter_queryXUID(string msg)
        {
            ProcessCallback("keywordfilter_queryXUID", msg);
        }

        // JSONデータの取得.
        public void keywordfilter_updateKeywordList(string msg)
        {
            ProcessCallback("keywordfilter_updateKeywordList", msg);
        }

        // フィルター変換.
        public void keywordfilter_filter(string msg)
        {
            ProcessCallback("keywordfilter_filter", msg);
        }

        // ========== コールバックアクション用変数.ここまで.===========

        void Awake()
        {
            DontDestroyOnLoad(gameObject);            
        }
        
    }
}
