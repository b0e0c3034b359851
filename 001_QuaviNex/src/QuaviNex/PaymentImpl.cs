/*
 * Defines the default behaviour of every payment operation and the shared plumbing that subclasses
 * use to connect native replies to caller callbacks. Each virtual method here only reports that it
 * is unimplemented. Callback-style methods call onFailure synchronously, and value-returning ones
 * return a fixed default such as an empty string, false, an empty array or null. Subclasses
 * override what they support and call registerCallback, which hands a success and a failure
 * handler to GGLReceiver.Receiver.InitPaymentCallback under a name. The failure handler decodes
 * the error JSON into a numeric code and description before calling onFailure; the success handler
 * either drops the reply or passes it through a transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GGLVendor;
using QuaviNex;
using UnityEngine;

#pragma warning disable 109
namespace QuaviNex
{
    internal class PaymentImpl
    {
        /// <summary>
        /// Code 0 is also what getErrorCode returns when an error reply has no string "code", so a
        /// code of 0 alone does not tell the two cases apart.
        /// </summary>
        private const int ERROR_CODE_UNIMPLEMENTED_METHOD = 0;
        private const string ERROR_MSG_UNIMPLEMENTED_METHOD = "Unimplemented method";

        public virtual void initialize(string applicationId, string applicationSecret, Dictionary<string, string> config) { unimplemented(); }
        public virtual string getAppId() { return unimplementedReturn(string.Empty); }
        public virtual string getUUID() { return unimplementedReturn(string.Empty); }
        public virtual bool isAuthorized() { return unimplementedReturn(false); }
        public virtual void resetAuthorization() { unimplemented(); }
        public virtual string sign(string data) { return unimplementedReturn(string.Empty); }
        public virtual void authorize(string payload, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryXuid(Action<Xuid> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryXUserIdWithRetry(Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount = 4) { unimplemented(onFailure); }
        public virtual void registerXuId(string xUserId, string xAppId, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void registerAge(bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void verifyAge(Action<AgeVerification> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void requestMigrationCode(int renew, Action<string> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void registerMigrationPassword(string password, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void verifyMigrationCode(string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual string[] getGoogleAccountNames() { return unimplementedReturn(new string[0]); }
        public virtual void registerMigrationUserAccount(string account, string password, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void verifyMigrationUserAccount(string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void requestMigration(MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryProductList(Action<ProductList> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryOrder(string productId, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) { unimplemented(onFailure); }
        public virtual void queryOrder(Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution) { unimplemented(onFailure); }
        public virtual void queryUnfinishedOrder(Action<Order> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void submit(Order order, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void confirmPurchaseTransaction(Action<bool> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void restoreOrder(Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryBalance(Action<Balance> onSuccess, Action<int, string> onFailure, int days = -1) { unimplemented(onFailure); }
        public virtual void queryBalanceList(Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days = -1) { unimplemented(onFailure); }
        public virtual void queryTransactionHistory(Action<TransactionHistory> onSuccess, Action<int, string> onFailure, int offset, int limit) { unimplemented(onFailure); }
        public virtual void queryCountry(Action<string> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual bool isDeviceChanged() { return unimplementedReturn(false); }
        public virtual void updateUserToken(Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryPurchaseAlert(Product product, Action<PurchaseAlert> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryPurchaseAlertSetting(Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void updatePurchaseAlertSetting(PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual void queryTicketStatus(Action<List<Ticket>> onSuccess, Action<int, string> onFailure) { unimplemented(onFailure); }
        public virtual PaymentError getError(int errorCode) { return unimplementedReturn<PaymentError>(null); }

        /// <summary>
        /// The success handler ignores the reply JSON and calls onSuccess with no arguments. Null
        /// callbacks are skipped, but the debug log lines are still written.
        /// </summary>
        protected static void registerCallback(string name, Action onSuccess, Action<int, string> onFailure)
        {
            GGLReceiver.Receiver.InitPaymentCallback(name, (string json) => {
                if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onSuccess", name)); }
                if (onSuccess != null) { onSuccess(); }
            }, (string error) => {
                if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onFailure", name)); }
                if (onFailure != null) { onFailure(getErrorCode(error), getErrorDescription(error)); }
            });
        }

        /// <summary>
        /// Generic form for calls that produce a value: transform turns the reply JSON into T. No
        /// try block surrounds it, so an exception thrown by transform propagates out of the
        /// success handler.
        /// </summary>
        protected static void registerCallback<T>(string name, Action<T> onSuccess, Action<int, string> onFailure, Func<string, T> transform)
        {
            GGLReceiver.Receiver.InitPaymentCallback(name, (string json) => {
                if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onSuccess", name)); }
                // The transform runs only when onSuccess is set, so side effects inside it, such
                // as a cache refill, do not happen for a null onSuccess.
                if (onSuccess != null)
                {
                    // A null transform ends the handler after a debug log: onSuccess is not
                    // called, and onFailure is not told either.
                    if (transform == null) {
                        if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onSuccess transform is not specified", name)); }
                        return;
                    }
                    onSuccess(transform(json));
                }
            }, (string error) => {
                if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onFailure", name)); }
                if (onFailure != null) { onFailure(getErrorCode(error), getErrorDescription(error)); }
            });
        }

        /// <summary>
        /// Expects the error JSON to carry "code" as a string, e.g. {"code":"17213"} gives 17213. A
        /// numeric code or a missing key makes strCode null, and Convert.ToInt32 returns 0 for
        /// null; non-numeric text makes it throw FormatException.
        /// </summary>
        protected static int getErrorCode(string error)
        {
            var ht = MiniJSON.JsonDecode(error) as Hashtable;
            var strCode = ht["code"] as string;
            return Convert.ToInt32(strCode);
        }

        /// <summary>
        /// Returns null when "description" is missing or is not a string. The error JSON is decoded
        /// again here, separately from getErrorCode.
        /// </summary>
        protected static string getErrorDescription(string error)
        {
            var ht = MiniJSON.JsonDecode(error) as Hashtable;
            return ht["description"] as string;
        }

        /// <summary>
        /// Logs only in debug builds. When onFailure is given, it is called synchronously before
        /// this method returns.
        /// </summary>
        protected static void unimplemented(Action<int, string> onFailure=null)
        {
            if (Debug.isDebugBuild) { Debug.Log(ERROR_MSG_UNIMPLEMENTED_METHOD); }
            if (onFailure != null) { onFailure(ERROR_CODE_UNIMPLEMENTED_METHOD, ERROR_MSG_UNIMPLEMENTED_METHOD); }
        }

        /// <summary>
        /// Each caller in this class passes only the default value, so these value-returning
        /// methods log and return without any failure callback.
        /// </summary>
        protected static T unimplementedReturn<T>(T defaultReturnValue, Action<int, string> onFailure=null)
        {
            unimplemented(onFailure);
            return defaultReturnValue;
        }
    }
}
