/*
 * Android bridge for the payment API that forwards each call to a Java plugin singleton through
 * Unity's JNI wrappers. initialize builds a java.util.HashMap from the config dictionary and
 * passes it, with the current Unity activity and the app credentials, to the plugin. Synchronous
 * getters call a Java method and return its value directly. Each asynchronous operation first
 * stores its success and failure callbacks and only then starts the Java method, which returns
 * nothing, so results reach the caller only through those callbacks. Two private helpers resolve
 * the singleton afresh on every call and dispose their JNI wrappers afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace QuaviNex
{
    /// <summary>
    /// Overrides of NativePaymentImpl that map each API to a Java method by name. The names passed
    /// to the helpers must match the Java side exactly, and several differ from the C# names:
    /// getUuid, registerXuid, queryHistory and restorePurchaseTransaction.
    /// </summary>
    internal class PaymentImplAndroid : NativePaymentImpl
    {

        /// <summary>
        /// Fully qualified Java class of the plugin. Every call in this class reaches the plugin
        /// through this class's static instance method.
        /// </summary>
        public static readonly string GGL_PLUGIN_CLASS = "net.jalsato.gamelib.ggllibraryunity.UnityPluginPayment";

        /// <summary>
        /// Plugin機能を初期化します。
        /// 
        /// Plugin API初回実行時に，自動で呼び出されますので，ユーザ自身で呼び出す必要はありません。
        /// </summary>
        /// <param name="applicationId">アプリケーションID</param>
        /// <param name="applicationSecret">アプリケーションシークレット</param>
        /// <param name="config">設定</param>
        public override void initialize( string              applicationId,
                                        string              applicationSecret,
                                        Dictionary<string, string> config )
        {
            // The singleton and Unity's current activity are fetched here directly because
            // initializePayment takes the activity as an argument, which the helpers cannot
            // supply. All five wrappers are disposed when the block exits, after the Java call has
            // returned.
            using( AndroidJavaClass activityClass = new AndroidJavaClass( GGL_PLUGIN_CLASS ) )
            using( AndroidJavaObject activityObject = activityClass.CallStatic< AndroidJavaObject >( "instance" ) )
            using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            using ( AndroidJavaObject configHashMap = new AndroidJavaObject( "java.util.HashMap" )) {
                // The HashMap.put method ID is resolved once from the map's class and reused for
                // every entry. The signature string is put's erased Object,Object form returning
                // Object.
                var collectionObj = configHashMap.GetRawClass();
                var objId = AndroidJNIHelper.GetMethodID( collectionObj, "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;" );

                // One argument array is reused, and each iteration overwrites both slots before
                // they are converted. An empty config still calls initializePayment with an empty
                // map. A null config throws NullReferenceException in the foreach before the
                // plugin is initialised.
                object[] parameters = new object[2];
                foreach( KeyValuePair<string, string> ite in config ) {
                    // Each key and value becomes a Java String. Keys come from a Dictionary, so no
                    // key is put twice. Disposing these wrappers after put releases only the C#
                    // side's references, while the map keeps its own.
                    using( var key = new AndroidJavaObject( "java.lang.String", ite.Key ) )
                    using( var value = new AndroidJavaObject( "java.lang.String", ite.Value ) ) {
                        parameters[0] = key;
                        parameters[1] = value;
                        // put's return value, the previous mapping, is not used.
                        AndroidJNI.CallObjectMethod( configHashMap.GetRawObject(),
                            objId,
                            AndroidJNIHelper.CreateJNIArgArray( parameters ) );
                    }
                }

                // Arguments are passed positionally. Unity selects the Java overload from the
                // runtime types of activity, both strings and the map.
                activityObject.Call("initializePayment",
                                    activity,
                                    applicationId,
                                    applicationSecret,
                                    configHashMap);
            }
        }

        /// <summary>
        /// アプリケーションIDを取得する。
        /// </summary>
        /// <returns>アプリケーションIDの文字列</returns>
        public override string getAppId()
        {
            // The empty string only seeds the helper's result. The returned value is whatever the
            // Java call yields.
            return callInstanceMethod<string>(
                string.Empty,
                "getAppId" );
        }

        /// <summary>
        /// UUIDを取得します。
        /// </summary>
        /// <returns>UUIDの文字列</returns>
        public override string getUUID()
        {
            // The Java method is named getUuid, which differs in case from this method.
            return callInstanceMethod<string>(
                string.Empty,
                "getUuid" );
        }

        /// <summary>
        /// アプリ認証されているか否か。
        /// </summary>
        /// <returns>true: 認証済み，false: 認証されていない状態</returns>
        public override bool isAuthorized()
        {
            return callInstanceMethod<bool>(
                false,
                "isAuthorized" );
        }

        /// <summary>
        /// アプリ認証情報をリセットします。
        /// </summary>
        public override void resetAuthorization()
        {
            callInstanceVoidMethod( "resetAuthorization" );
        }

        /// <summary>
        /// シグネチャを作成します。
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>署名文字列</returns>
        public override string sign( string data )
        {
            // data is forwarded unchanged; the signature is produced entirely by the Java plugin
            // and returned as a string.
            return callInstanceMethod<string>(
                string.Empty,
                "sign",
                data );
        }


        /// <summary>
        /// 初回起動時のAPIで、アプリ認証情報を取得します。
        /// </summary>
        /// <param name="payload">アプリ認証情報</param>
        public override void authorize( string payload, Action onSuccess, Action<int, string> onFailure )
        {
            // Callbacks go to the base before the Java call starts, so they are already stored
            // when the native work begins. Each asynchronous override below keeps this order of
            // storing callbacks first, then calling Java.
            base.authorize( payload, onSuccess, onFailure );
            callInstanceVoidMethod(
                "authorize",
                payload );
        }


        /// <summary>
        /// XUIDを取得します。
        /// </summary>
        public override void queryXuid( Action<Xuid> onSuccess, Action<int, string> onFailure )
        {
            base.queryXuid( onSuccess, onFailure );
            callInstanceVoidMethod( "queryXuid" );
        }


        /// <summary>
        /// XUIDを取得しつつリトライ回数を指定できます。
        /// </summary>
        /// <param name='retryCount'>リトライ回数</param>
        public override void queryXUserIdWithRetry( Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4 )
        {
            base.queryXUserIdWithRetry( onSuccess, onFailure, retryCount );
            // Reuses the Java name queryXuid with an extra int, so the overload that takes a retry
            // count is chosen. The default of 4 applies only when the caller omits the argument.
            callInstanceVoidMethod( "queryXuid", retryCount );
        }


        /// <summary>
        /// XUIDを登録します。
        /// </summary>
        /// <param name="xUserId">xAppId 外部SAP用xuid.</param>
        /// <param name="xAppId">xAppId のアプリID.</param>
        public override void registerXuId( string xUserId, string xAppId, Action onSuccess, Action<int, string> onFailure )
        {
            base.registerXuId( xUserId, xAppId, onSuccess, onFailure );
            // The Java name is registerXuid, and both ids are passed as strings in this order.
            callInstanceVoidMethod(
                "registerXuid", xUserId, xAppId );
        }


        /// <summary>
        /// 対象ユーザの年齢情報（生年月日/年齢帯）を登録します。
        /// 18歳未満の場合は、親権者の許可が必要なので、レスポンスで「許可＝YES」以外の場合は、課金ができないので注意してください。
        /// </summary>
        /// <param name="isMinor">true:（18歳以上）成人</param>
        /// <param name="birthDay">yyyyMMdd形式"</param>
        public override void registerAge( bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure )
        {
            base.registerAge( isMinor, birthDay, onSuccess, onFailure );
            // isMinor goes to Java as a boolean and birthDay as the string given. The base
            // receives the same values first.
            callInstanceVoidMethod(
                "registerAge", isMinor, birthDay );
        }


        /// <summary>
        /// 対象ユーザの年齢情報（生年月日/年齢帯）を取得します。
        /// </summary>
        public override void verifyAge( Action<AgeVerification> onSuccess, Action<int, string> onFailure )
        {
            base.verifyAge( onSuccess, onFailure );
            callInstanceVoidMethod( "verifyAge" );
        }


        /// <summary>
        /// 引継ぎコードの発行を行います。
        /// </summary>
        /// <param name="renew">再発行するかどうか</param>
        public override void requestMigrationCode( int renew, Action<string> onSuccess, Action<int, string> onFailure )
        {
            base.requestMigrationCode( renew, onSuccess, onFailure );
            // renew is an int and is passed to Java unchanged.
            callInstanceVoidMethod(
                "requestMigrationCode", renew );
        }


        /// <summary>
        /// 引継ぎパスワードの登録を行います。
        /// passwordとsalt値からserver_passwordを生成し、サーバに送信する
        /// </summary>
        /// <param name="password">暗証番号</param>
        public override void registerMigrationPassword( string password, Action onSuccess, Action<int, string> onFailure )
        {
            base.registerMigrationPassword( password, onSuccess, onFailure );
            callInstanceVoidMethod(
                "registerMigrationPassword", password );
        }

        /// <summary>
        /// 引き継ぎ処理(1/2) 引き継ぎコードの検証
        /// </summary>
        /// <param name="code">引継ぎコード</param>
        /// <param name="password">暗唱番号</param>
        public override void verifyMigrationCode( string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure )
        {
            base.verifyMigrationCode( code, password, onSuccess, onFailure );
            callInstanceVoidMethod(
                "verifyMigrationCode", code, password );
        }


        /// <summary>
        /// 端末に紐づいたGoogleアカウントのリストを取得します
        /// </summary>
        /// <returns>ストリングのリスト</returns>
        public override string[] getGoogleAccountNames()
        {
            // An empty array seeds the helper. The Java String[] is converted by Unity into a C#
            // string[].
            return callInstanceMethod< string[] >(
                new string[]{},
                "getGoogleAccountNames" );
        }


        /// <summary>
        /// 引き継ぎ用のアカウントとパスワードを登録します。
        /// </summary>
        /// <param name="account">Account.</param>
        /// <param name="password">Password.</param>
        public override void registerMigrationUserAccount( string account, string password, Action onSuccess, Action<int, string> onFailure )
        {
            // Stores the callbacks under the key registerMigrationUserAccount through
            // PaymentImpl.registerCallback instead of a base override. The key string is the same
            // as the Java method name on the next line.
            PaymentImpl.registerCallback("registerMigrationUserAccount", onSuccess, onFailure);
            callInstanceVoidMethod(
                "registerMigrationUserAccount", account, password );
        }


        /// <summary>
        /// アカウントとパスワードの検証
        /// </summary>
        /// <param name="account">account</param>
        /// <param name="password">password</param>
        public override void verifyMigrationUserAccount( string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure )
        {
            base.verifyMigrationUserAccount( account, password, onSuccess, onFailure );
            callInstanceVoidMethod(
                "verifyMigrationUserAccount", account, password );
        }


        /// <summary>
        /// 引き継ぎ処理(2/2) 引き継ぎ実行
        /// 検証済みのuidを持つMigrationVerifyResultインスタンスを引数にとる
        /// </summary>
        /// <param name="result">Result.</param>
        public override void requestMigration( MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure )
        {
            base.requestMigration( result, onSuccess, onFailure );
            // Objects travel to Java as JSON strings, as in queryOrder, submit and
            // queryPurchaseAlert. result must be non-null, since toJsonString is called on it
            // after the base call has already run.
            callInstanceVoidMethod( "requestMigration", result.toJsonString() );
        }


        /// <summary>
        /// 端末が変更されたかどうかを取得します。
        /// </summary>
        public override bool isDeviceChanged()
        {
            return callInstanceMethod<bool>(
                false,
                "isDeviceChanged" );
        }


        /// <summary>
        /// 引き継ぎ処理の完了後にkeypairのみ更新するため、初回起動フローと同じく
        /// attestationを実行しkeypairを更新する。
        /// 実行条件は初回起動と同様で、課金、引き継ぎが失敗する場合に実行することを想定する。
        /// </summary>
        public override void updateUserToken( Action onSuccess, Action<int, string> onFailure )
        {
            // Like registerMigrationUserAccount, this stores callbacks directly by the key
            // updateUserToken, which equals the Java method name.
            PaymentImpl.registerCallback("updateUserToken", onSuccess, onFailure);
            callInstanceVoidMethod( "updateUserToken" );
        }


        /// <summary>
        /// 商品一覧リストの取得を行います。
        /// </summary>
        public override void queryProductList( Action<ProductList> onSuccess, Action<int, string> onFailure )
        {
            base.queryProductList( onSuccess, onFailure );
            callInstanceVoidMethod( "queryProductList" );
        }


        /// <summary>
        /// 重複課金防止IDを作成します。
        /// </summary>
        /// <param name="product">商品</param>
        public override void queryOrder( Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution )
        {
            base.queryOrder( product, onSuccess, onFailure, onSuccessNeedCaution );
            // The base also receives onSuccessNeedCaution, while Java receives only the product's
            // JSON.
            callInstanceVoidMethod( "queryOrder", product.toJsonString() );
        }


        /// <summary>
        /// 未完了の注文トランザクションがあるかどうかをチェック.
        /// </summary>
        public override void queryUnfinishedOrder( Action<Order> onSuccess, Action<int, string> onFailure )
        {
            base.queryUnfinishedOrder( onSuccess, onFailure );
            callInstanceVoidMethod( "queryUnfinishedOrder" );
        }


        /// <summary>
        /// 決済トランザクションの記録を行います。
        /// </summary>
        /// <param name="order">The order.</param>
        public override void submit( Order order, Action onSuccess, Action<int, string> onFailure )
        {
            base.submit( order, onSuccess, onFailure );
            callInstanceVoidMethod( "submit", order.toJsonString() );
        }


        /// <summary>
        /// 購入トランザクション終了処理
        /// </summary>
        public override void confirmPurchaseTransaction( Action<bool> onSuccess, Action<int, string> onFailure )
        {
            base.confirmPurchaseTransaction( onSuccess, onFailure );
            callInstanceVoidMethod( "confirmPurchaseTransaction" );
        }


        /// <summary>
        /// ストアで未完了の購入トランザクションを復元する
        /// </summary>
        public override void restoreOrder( Action onSuccess, Action<int, string> onFailure )
        {
            base.restoreOrder( onSuccess, onFailure );
            // The C# restoreOrder maps to the Java method restorePurchaseTransaction.
            callInstanceVoidMethod( "restorePurchaseTransaction" );
        }

        /// <summary>
        /// Balanceを取得
        /// </summary>
        public override void queryBalance( Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1 )
        {
            base.queryBalance( onSuccess, onFailure, days );
            // days defaults to -1 and is forwarded as is.
            callInstanceVoidMethod( "queryBalance", days );
        }


        /// <summary>
        /// BalanceListを取得
        /// </summary>
        /// <param name="days">Days.</param>
        public override void queryBalanceList( Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1 )
        {
            base.queryBalanceList( onSuccess, onFailure, offset, limit, days );
            // offset, limit and days are passed positionally in that order, so the Java method
            // must accept three ints in the same sequence.
            callInstanceVoidMethod(
                "queryBalanceList", offset, limit, days );

        }


        /// <summary>
        /// 入出金履歴を取得
        /// </summary>
        public override void queryTransactionHistory( Action<TransactionHistory> onSuccess, Action<int, string> onFailure, int offset, int limit )
        {
            base.queryTransactionHistory( onSuccess, onFailure, offset, limit );
            // The Java method is named queryHistory, not queryTransactionHistory.
            callInstanceVoidMethod( "queryHistory", offset, limit );
        }


        /// <summary>
        /// ユーザのCarrier国コードを取得
        /// </summary>
        public override void queryCountry( Action<string> onSuccess, Action<int, string> onFailure )
        {
            base.queryCountry( onSuccess, onFailure );
            callInstanceVoidMethod( "queryCountry" );
        }


        /// <summary>
        /// 課金警告情報を取得する
        /// </summary>
        /// <param name="product">上限金額・課金回数を超えるか確認の指定</param>
        public override void queryPurchaseAlert( Product product, Action<PurchaseAlert> onSuccess, Action<int, string> onFailure )
        {
            base.queryPurchaseAlert( product, onSuccess, onFailure );
            callInstanceVoidMethod( "queryPurchaseAlert", product.toJsonString() );
        }


        /// <summary>
        /// 課金警告から再度課金警告設定参照を設定する
        /// </summary>
        public override void queryPurchaseAlertSetting( Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure )
        {
            base.queryPurchaseAlertSetting( onSuccess, onFailure );
            callInstanceVoidMethod( "queryPurchaseAlertSetting" );
        }


        /// <summary>
        /// 警告を表示する課金交金額を再設定する
        /// JALSATO Platform アクセストークンは必要無しですが、
        /// アプリが課金済みもしくは、新規登録後２４時間以上のユーザのみ
        /// </summary>
        public override void updatePurchaseAlertSetting( PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure )
        {
            base.updatePurchaseAlertSetting( setting, onSuccess, onFailure );
            // Unlike the other object arguments, the setting is not sent as JSON. Only
            // AlertPurchase and ThresholdAmount go to Java, as two separate arguments.
            callInstanceVoidMethod(
                "updatePurchaseAlertSetting",
                setting.AlertPurchase,
                setting.ThresholdAmount );
        }


        /// <summary>
        /// シュレーディンガー特典権を直近１ヶ月に消費した履歴を取得し返却する（未使用の特典権の情報も返却に含まれる）
        /// </summary>
        public override void queryTicketStatus( Action<List<Ticket>> onSuccess, Action<int, string> onFailure )
        {
            base.queryTicketStatus( onSuccess, onFailure );
            callInstanceVoidMethod( "queryTicketStatus" );
        }

        /// <summary>
        /// エラーオブジェクトを生成します
        /// </summary>
        public override PaymentError getError(int errorCode)
        {
            // Asks Java for the JSON describing errorCode. The string goes straight into
            // PaymentError, whose accessors later read error_code, error_message, error_level and
            // error_location from it.
            string result = callInstanceMethod<string>(
                string.Empty,
                "getError", errorCode );
            return new PaymentError( result );
        }


        /// <summary>
        /// Resolves the singleton on every call and disposes both wrappers at the end. args become
        /// the Java parameters, and Unity picks the overload from their runtime types. The log line
        /// is written only in development builds.
        /// </summary>
        private static void callInstanceVoidMethod( string method, params object[] args )
        {
            using( AndroidJavaClass payClass = new AndroidJavaClass( GGL_PLUGIN_CLASS ) )
            using( AndroidJavaObject payObject = payClass.CallStatic< AndroidJavaObject >( "instance" ) )
            {
                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("-----[C# layer] {0} is going to be call-----", method));
                payObject.Call( method, args );
            }
        }


        private static T callInstanceMethod< T >( T defaultReturnValue, string method, params object[] args )
        {
            // The default only seeds result, and the Java call's value replaces it. A Java
            // exception propagates to the caller after both wrappers are disposed.
            T result = defaultReturnValue;
            using( AndroidJavaClass payClass = new AndroidJavaClass( GGL_PLUGIN_CLASS ) )
            using( AndroidJavaObject payObject = payClass.CallStatic< AndroidJavaObject >( "instance" ) )
            {
                if (Debug.isDebugBuild)
                    Debug.Log(string.Format("-----[C# layer] {0} is going to be call-----", method));

                // T must be a type Unity can convert from the Java return value; the callers in
                // this class use string, bool and string[].
                result = payObject.Call< T >( method, args );
            }
            return result;
        }

    }
}
