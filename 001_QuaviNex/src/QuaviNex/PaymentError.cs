/*
 * Wraps a JSON error payload from the native payment plugin and exposes its code, level, location
 * and a display message. The constructor hands the JSON to PluginObjectBase, and each property
 * reads its key through the base's optInt or optString on every access, passing 0 or an empty
 * string as the fallback. ErrorMessage combines level and code. A warning with a recognised code
 * gets a fixed Japanese text, and an error-level entry gets a generic internal-error text with the
 * code appended. Anything else returns the message string the payload carries. The private
 * ErrorCodeType enum exists only to name codes inside that lookup.
 */
using UnityEngine;

namespace QuaviNex
{
    /// <summary>
    /// Instances are built from JSON such as the string PaymentImplAndroid.getError obtains from
    /// the Java plugin. This class holds no fields of its own beyond the key constants.
    /// </summary>
    public class PaymentError : PluginObjectBase
    {
        /// <summary>
        /// JSON key names read by the accessors below. A payload that uses other names gives the
        /// accessors only their fallback values.
        /// </summary>
        const string KEY_ERROR_CODE = "error_code";
        const string KEY_ERROR_MESSAGE = "error_message";
        const string KEY_ERROR_LEVEL = "error_level";
        const string KEY_ERROR_LOCATION = "error_location";

        /// <summary>
        /// Codes are grouped in numeric ranges per API, such as 7001–7013 for migration
        /// verification and 16001–16009 for orders. The enum is private and used only to name cases
        /// in ErrorMessage. Callers see the raw int through ErrorCode.
        /// </summary>
        enum ErrorCodeType : int {
            // COMMON API errors
            COMMON_INVALID_PARAMETER = 1,					// パラメータが不正
            COMMON_MISSING_PARAMETER = 2,					// パラメータが不足している
            COMMON_APP_VERSION_IS_OLD = 3,					// アプリバージョンが古い
            COMMON_INVALID_SIGNATURE = 4,					// 署名検証に失敗
            COMMON_INVALID_SERVER_INFO = 5,					// サーバー情報が不正
            COMMON_INVALID_AUTHORIZATION_HEADER = 6,		// AUTHORIZATIONヘッダ不正
            COMMON_INVALID_JSON = 7,						// JSONフォーマットが不正
            COMMON_INVALID_HTTP_METHOD = 8,					// 不正なHTTPメソッド
            COMMON_INVALID_GAMELIB_HEADER = 9,				// 不正なGAMELIBヘッダを指定
            COMMON_AUTHORIZE_APP_ERROR = 10,				// アプリ認証エラー
            COMMON_AUTHORIZE_USER_ERROR = 11,				// ユーザ認証エラー
            COMMON_AUTHORIZE_SERVER_ERROR = 12,				// サーバ認証エラー
            COMMON_ALREADY_RECIEVED_SAME_REQUEST = 13,		// 処理中のリクエストと同一のリクエストを受信（連打など）
            COMMON_INVALID_USER_STATUS = 14,				// 対象ユーザが無効状態
            COMMON_NOT_EXIST_USER = 15,						// 対象ユーザが存在しない
            COMMON_INVALID_BODY_HASH = 16,					// リクエストボディがハッシュ値と不一致
            COMMON_INVALID_APPLICATION_STATUS = 17,			// 対象アプリが無効状態
            COMMON_NOT_EXIST_APPLICATION = 18,				// 対象アプリが存在しない
            COMMON_INTERNAL_SERVER_ERROR = 19,				// 内部サーバエラー
	        COMMON_MIGRATED_DEVICE = 20,					// 引き継ぎ済み端末のため使用できない

            // COMMON 通信エラー
            COMMON_NETWORK_ERROR = 1000,					// ネットワークエラー
            COMMON_OAUTH_SIGNATURE_ERROR = 1001,			// OAuth署名作成エラー
            COMMON_MISSING_OAUTH_PRIVATE_KEY = 1002,		// OAuth署名作成用秘密鍵がセットされていない為、OAuth認証が必要なAPIを呼び出せない

            // COMMON JSON parsing error
            COMMON_JSON_PARSING_ERROR = 2000,

            // COMMON API PAYMENT common errors
            COMMON_PAYMENT_INVALID_PARAMETER = 10001,		// [ACHtung-Payment/PurchaseAlert] リクエストパラメータにエラー有
            COMMON_PAYMENT_MISSION_PARAMETER = 10002,		// [ACHtung-Payment/PurchaseAlert] リクエストパラメータ不足
            COMMON_PAYMENT_API_TOKEN_CHECK_ERROR = 10003,	// [ACHtung-Payment/PurchaseAlert] リクエストヘッダ：X-GGL-Payment-API-TOKENが正当では無い
            COMMON_PAYMENT_INVALID_REGION = 10004,			// [ACHtung-Payment/PurchaseAlert] リクエストヘッダ：X-GGL-Payment-API-REGIONが正当では無い
            COMMON_PAYMENT_INVALID_SCHEME = 10005,			// [ACHtung-Payment/PurchaseAlert] リクエストURI：SCHEMEが正当でない
            COMMON_PAYMENT_UNDER_MAINTENANCE = 10006,		// [ACHtung-Payment/PurchaseAlert] ACHtungシステムがメンテ中
            COMMON_PAYMENT_INACTIVATED_USER = 10007,		// [ACHtung-Payment/PurchaseAlert] ユーザIDが無効化されている

            // COMMON CLIENT errors
            COMMON_PROCESSING_IS_PROGRESS = 17219,			// client内で処理中
            COMMON_INTERNAL_CLIENT_ERROR = 17220,			// 内部エラー

            // AUTHORIZE errors
            AUTHORIZE_INIT_ERROR = 1001,					// 初回起動エラー
            /// <summary>
            /// Shares the value 1001 with COMMON_OAUTH_SIGNATURE_ERROR. C# allows duplicate enum
            /// values, so a cast 1001 compares equal to both names. Neither name has a fixed
            /// message in ErrorMessage.
            /// </summary>
            AUTHORIZE_ERROR = 2001,							// アプリ認証エラー

            // QUERY XUID errors
            QUERY_XUID_OVER_MAX_RETRY_COUNT = 3000,			// XUIDの最大再試行翻数を超過した
            QUERY_XUID_ERROR = 3001,						// XUID取得失敗

            // REGISTER XUID errors
            REGISTER_XUID_ERROR = 4001,						// XUID登録失敗
            REGISTER_XUID_REGISTERED_UUID_XUID = 4002,		// XUIDにUUIDが紐ついている
            REGISTER_XUID_REGISTERED_UUID = 4003,			// UUIDにXUIDが紐ついている
            REGISTER_XUID_REGISTERED_AS_OTHER_UUID = 4004,	// 他のUUIDがこのXUIDで既に登録済


            // REGISTER/VERIFY/REQUEST migration

            // request migration code errors
            REQUEST_MIGRATION_CODE_ERROR = 5001,			// 引き継ぎコードの発行に失敗
            REQUEST_MIGRATION_CODE_CAN_NOT_RENEW = 5002,	// 引き継ぎコードの再発行を禁止しています

            // request migration password error
            REQUEST_MIGRATION_PASSWORD_ERROR = 6001,		// 暗証番号の登録に失敗し
            REQUEST_MIGRATION_PASSWORD_CODE_NOT_EXIST = 6002,// 発行済みの引き継ぎコードが存在しない

            // verify migration errors
            VERIFY_MIGRATION_ERROR = 7001,					///<	引継ぎコードの検証に失敗
            VERIFY_MIGRATION_CODE_NOT_EXIST = 7002,		    ///<	引継ぎコードが存在しない
            VERIFY_MIGRATION_PASSWORD_NOT_EXIST = 7003,		///<	暗証番号が登録されていない
            VERIFY_MIGRATION_INCORRECT_PASSWORD = 7004,		///<	パスワードが不正
            VERIFY_MIGRATION_LOCKED = 7005,					///<	暗証番号の検証試行回数が規定回数に達した
            VERIFY_MIGRATION_USER_ACCOUNT_ERROR = 7011,		///<	ユーザの引き継ぎ検証に失敗
            VERIFY_MIGRATION_USER_ACCOUNT_PASSWORD = 7012,	///<	パスワードが不正
            VERIFY_MIGRATION_USER_ACCOUNT_LOCKED = 7013,	///<	パスワードの検証試行回数が規定回数に達し、有効期限が切れた

            MIGRATION_ERROR = 8001,							// 引き継ぎ処理に失敗
            MIGRATION_INCORRECT_TOKEN = 8002,				// 引き継ぎ用tokenが一致しない
            MIGRATION_EXPIRED_TOKEN = 8003,					// 引き継ぎ用tokenが期限切れ
            MIGRATION_USER_LOCKED = 8004,					// 引き継ぎ回数の検証試行回数が規定回数に達した
            UPDATE_USER_TOKEN_ERROR = 8011,					// トークンの更新に失敗
            UPDATE_USER_TOKEN_INVALID_USER = 8012,			// ユーザの状態が無効
            UPDATE_USER_TOKEN_KEY_GEN_FAILED = 8013,		// 暗号化に失敗
            UPDATE_USER_TOKEN_SAVE_KEYPAIR_FAILED = 8014,	// 鍵生成に失敗
            UPDATE_USER_TOKEN_MISSING_UUID = 8015,			// UUIDがない
            UPDATE_USER_TOKEN_MISSING_FINGERPRINT = 8016,	// 端末フィンガープリントがない
            REGISTER_MIGRATION_ACCOUNT_ERROR = 8021,			// Googleアカウント登録に失敗
            REGISTER_MIGRATION_ACCOUNT_INVALID_ACCOUNT = 8022,	// アカウントのフォーマットが不正


            // QUERY BALANCE errors
            QUERY_BALANCE_ERROR = 11001,					// 残高取得エラー

            // QUERY BALANCE list errors
            QUERY_BALANCE_LIST_ERROR = 12001,				// 残高一覧取得エラー

            // QUERY TRANSACTION HISTORY
            QUERY_TRANSACTION_HISTORY_ERROR = 13001,		// 入出金履歴取得エラー

            // QUERY PRODUCT LIST errors
            QUERY_PRODUCT_LIST_ERROR = 15001,				// 商品一覧取得エラー

            // QUERY ORDER errors
            QUERY_ORDER_PRODUCT_ID_NOT_EXIST = 16001,			// 指定したproduct_idが現在販売していない商品
            QUERY_ORDER_EXCEEDED_MAX_AMOUNT = 16002,			// 課金上限金額を超える
            QUERY_ORDER_ERROR = 16004,							// 注文取得エラー
            QUERY_ORDER_EXCEEDED_MAX_GEM_BALAMCE = 16005,		// ジェム残高上限を超える注文のためオーダー出来ない
            QUERY_ORDER_REFUSED_IN_CLOSED_APP = 16006,			// サーバで、アプリケーションメンテ中且つクローズアプリケーションIDで無い為、注文不可
            QUERY_ORDER_NOT_SUPPORTED_COUNTRY = 16007,			// サーバで、未対応の国
            QUERY_ORDER_EXPIRED_TICKET = 16008,					///< 課金失敗（同一の特典権のチケットが有効期間内なため）
            QUERY_ORDER_TICKET_OVER_MAX_VALID_DAYS = 16009,	    ///< 課金失敗（購入予定の特典権を含めるとMAX180日を超えるため）

            // RESTORE ORDER errors
            RESTORE_ORDER_NO_REMAIN_ORDER = 17000,				// 残り注文数が0

            // SUBMIT errors
            SUBMIT_PRODUCT_ID_IS_NOT_EXIST = 17001,				// 存在しないproduct_id
            SUBMIT_DUPLICATE_PURCHASE_ID = 17002,				// 二重課金防止
            SUBMIT_INVALID_RECEIPT = 17003,						// レシート認証に失敗したPurchase
            SUBMIT_RECEIPT_VERIFICATION = 17004,				// レシート認証エラー
            SUBMIT_ERROR = 17005,								// 決済エラー
            SUBMIT_DUMP_INVALID_PURCHASE = 17006,				// 不正OrderのPurchaseが渡された
            SUBMIT_FAMILY_DEFFERED = 17007,						// 認証待ちで処理出来ない
            SUBMIT_CANCELED = 17100,							// 決済見送り

            SUBMIT_STORE_TRANSACTION_FAILED = 17200,			// 購入に失敗したトランザクション
            SUBMIT_STORE_GET_RECEIPT_FAILED = 17201,			// レシートの取得に失敗したトランザクション
            QUERY_PRODUCT_LIST_STORE_LIST_IS_EMPTY = 17202,		// 商品一覧が取得できない
            QUERY_ORDER_RESTORE_FAILED = 17210,					// 購入商品情報復元に失敗した
            SUBMIT_INVALID_ORDER = 17211,						// 対象のTransaction情報が無いOrderが渡された
            SUBMIT_FAILED_IN_DEBUG = 17212,						// デバッグ用
            SUBMIT_INVALID_PRODUCT_ID = 17213,					// 購入対象のProductIDが無い
            PAYMENT_NOT_PERMITTED = 17214,						// 課金不能デバイス
            PAYMENT_INVALID_ARGUMENT = 17215,					// 決済APIの呼び出しが不正
            PAYMENT_LOCAL_HISTORY_DB_NOT_FOUND = 17217,			// 入出金履歴API呼び出しデータベースなし

	        // VERIFY AGE errors
            VERIFY_AGE_CONTRADICT_AGE_GROUP_BIRTHDAY = 20001,	// 年齢帯と誕生日が矛盾している
            VERIFY_AGE_ERROR = 20002,							// 年齢確認失敗

            // REGISTER AGE errors
            REGISTER_AGE_CONTRADICT_AGE_GROUP_BIRTHDAY = 21001,	// 年齢帯と誕生日が矛盾している
            REGISTER_AGE_ERROR = 21002,							// 年齢確認失敗

            // QUERY COUNTRY errors
            QUERY_COUNTRY_ERROR = 26001,						// 国コード取得失敗
            QUERY_COUNTRY_UNKNOWN_COUNTRY = 26002,				// 国コード取得失敗

            // QUERY DEFAULT PRODUCT LIST errors
            QUERY_DEFAULT_PRODUCT_LIST_ERROR = 27001,			// デフォルト商品一覧取得失敗

            // QUERY TICKET STATUS
            QUERY_TICKET_STATUS_ERROR = 28001,					///< シュレーディンガー特典権一覧取得失敗
            QUERY_TICKET_STATUS_GET_AMENITY_FAILED = 28002,	    ///< シュレーディンガー特典権詳細取得失敗

            // QUERY PURCHASE ALERT errors
            QUERY_PURCHASE_ALERT_PRODUCT_ID_NOT_EXIST = 30001,	// 指定したproduct_idが現在販売していない商品
            QUERY_PURCHASE_ALERT_ERROR = 30002,					// 課金警告情報取得エラー
            QUERY_PURCHASE_ALERT_REFUSED_IN_CLOSED_APP = 30003,	// サーバで、アプリケーションメンテ中且つクローズアプリケーションIDで無い為、注文不可
            QUERY_PURCHASE_ALERT_NOT_SUPPORTED_COUNTRY = 30004,	// サーバで、未対応の国

            // UPDATE PURCHASE ALERT setting errors
            UPDATE_PURCHASE_ALERT_SETTING_ERROR = 31001,		// 課金警告設定更新エラー

            // GET PURCHASE ALERT setting errors
            GET_PURCHASE_ALERT_SETTING_ERROR = 32001,			// 課金警告設定取得エラー
        };

        /// <summary>
        /// The JSON goes straight to the base constructor. Nothing is read here; values are fetched
        /// only when an accessor runs.
        /// </summary>
        public PaymentError( string json )
            : base( json )
        {}


        //------------------------------
        //
        //  accessor
        //
        //------------------------------
        public int ErrorCode
        {
            get
            {
                // The fallback 0 is not a member of ErrorCodeType. A missing code therefore
                // matches no message case, and at error level it is shown as code 0.
                return optInt( KEY_ERROR_CODE, 0 );
            }
        }


        /// <summary>
        /// The result depends on both ErrorLevel and ErrorCode, so the key is read again on each
        /// access rather than cached.
        /// </summary>
        public string ErrorMessage
        {
            // Examples: a Warning with 7004 returns the fixed incorrect-password text. A Warning
            // with 16004 matches no case, cannot pass the Error test, and returns the payload's
            // error_message. An Error with 17005 returns the internal-error sentence ending in
            // 17005. An unmatched warning therefore always ends at the payload message, and so
            // does any level that is neither Warning nor Error.
            get {
                // レベルがWARNINGの場合はキーを使わずに独自のエラーメッセージを作る
                if( ErrorLevel == ErrorLevelType.Warning ) {
                    // Casting an int to the enum never fails, even for a value with no named
                    // member. Such a value just matches no case below.
                    ErrorCodeType code = (ErrorCodeType)ErrorCode;
                    // The three switches act as one lookup. A matching case leaves the getter at
                    // once, and a code found in none of them continues past all three.
                    switch( code ) {
                        case ErrorCodeType.VERIFY_MIGRATION_CODE_NOT_EXIST:
                            return "引き継ぎコードが登録されていません。";

                        case ErrorCodeType.VERIFY_MIGRATION_PASSWORD_NOT_EXIST:
                            return "引き継ぎパスワードが登録されていません。";

                        case ErrorCodeType.VERIFY_MIGRATION_INCORRECT_PASSWORD:
                            return "引継ぎコードとパスワードの検証に失敗しました。";

                        case ErrorCodeType.VERIFY_MIGRATION_LOCKED:
                            return "引継ぎコードとパスワードの検証失敗が規定回数に達しました。";

                        case ErrorCodeType.VERIFY_MIGRATION_USER_ACCOUNT_PASSWORD:
                            return "アカウントまたはパスワードが一致しません。";

                        case ErrorCodeType.VERIFY_MIGRATION_USER_ACCOUNT_LOCKED:
                            return "アカウントとパスワードの検証失敗が規定回数に達しました。";

                        case ErrorCodeType.QUERY_ORDER_EXCEEDED_MAX_AMOUNT:
                            return "課金上限を超過するため、購入できません。";

                        case ErrorCodeType.QUERY_ORDER_EXCEEDED_MAX_GEM_BALAMCE:
                            return "ジェム残高を超過するため、購入できません。";

                        case ErrorCodeType.QUERY_ORDER_NOT_SUPPORTED_COUNTRY:
                            return "サポートされていない国または通貨です。";

                        case ErrorCodeType.QUERY_ORDER_EXPIRED_TICKET:
                            return "チケットは同一の特典権のチケットがまだ有効な為、購入できません。";

                        case ErrorCodeType.QUERY_ORDER_TICKET_OVER_MAX_VALID_DAYS:
                            return "通算のチケット有効期間が180日を超えてしまう為、購入できません。";
                    }

                    // Only 10006 and 10007 of the 10001–10007 group get a fixed text here. 10001
                    // is handled in the next switch.
                    switch( code ) {
                        case ErrorCodeType.COMMON_PAYMENT_UNDER_MAINTENANCE:
                            return "システムがメンテナンス中です。";
                        case ErrorCodeType.COMMON_PAYMENT_INACTIVATED_USER:
                            return "ユーザが無効になっています。";
                    }

                    // Some texts repeat across groups: 1 and 10001 return the same sentence, and
                    // so do 14 here and 10007 above. The two age-contradiction codes 20001 and
                    // 21001 carry the same wording.
                    switch( code ) {
                        case ErrorCodeType.COMMON_INVALID_PARAMETER:
                            return "入力した引数が正しくありません。";
                        case ErrorCodeType.COMMON_INVALID_USER_STATUS:
                            return "ユーザが無効になっています。";
                        case ErrorCodeType.COMMON_MIGRATED_DEVICE:
                            return "引き継ぎ済みの端末のため使用できません。";
                        case ErrorCodeType.COMMON_NETWORK_ERROR:
                            return "通信エラーが発生しました。";
                        case ErrorCodeType.COMMON_PROCESSING_IS_PROGRESS:
                            return "すでに処理中です。";
                        case ErrorCodeType.COMMON_PAYMENT_INVALID_PARAMETER:
                            return "入力した引数が正しくありません。";
                        case ErrorCodeType.MIGRATION_USER_LOCKED:
                            return "引き継ぎがロックされています。";
                        case ErrorCodeType.REGISTER_MIGRATION_ACCOUNT_INVALID_ACCOUNT:
                            return "アカウントのフォーマットが不正です。";
                        case ErrorCodeType.SUBMIT_DUPLICATE_PURCHASE_ID:
                            return "そのジェムはすでに付与済みです。";
                        case ErrorCodeType.SUBMIT_FAMILY_DEFFERED:
                            return "その課金は保護者ユーザの許可待ちの状態です。";
                        case ErrorCodeType.SUBMIT_CANCELED:
                            return "課金がキャンセルされました。";
                        case ErrorCodeType.VERIFY_AGE_CONTRADICT_AGE_GROUP_BIRTHDAY:
                            return "指定した年齢帯と誕生日が合っていません。 ";
                        case ErrorCodeType.REGISTER_AGE_CONTRADICT_AGE_GROUP_BIRTHDAY:
                            return "指定した年齢帯と誕生日が合っていません。";
                    }
                }

                // レベルがERRORの場合はエラーコードを含むエラーメッセージを返す
                if( ErrorLevel == ErrorLevelType.Error ) {
                    // システム内部エラーが発生しました
                    return "システムに内部エラーが発生しました。" + "エラーコード:" + ErrorCode;
                }

                // それ以外はサーバから送信されたメッセージをそのまま返す
                return optString( KEY_ERROR_MESSAGE, string.Empty );
            }
        }


        /// <summary>
        /// The level decides which of the three ErrorMessage paths runs.
        /// </summary>
        public ErrorLevelType ErrorLevel
        {
            get {
                // The int is cast without a range check. A value other than Warning or Error fails
                // both comparisons in ErrorMessage, which then returns the payload message.
                return (ErrorLevelType)optInt( KEY_ERROR_LEVEL, 0 );
            }
        }


        public ErrorLocationType ErrorLocation
        {
            get {
                // Same unchecked cast as ErrorLevel. ErrorMessage does not consult the location.
                return (ErrorLocationType)optInt( KEY_ERROR_LOCATION, 0 );
            }
        }
    }
}
