/*
 * Binds each payment operation to a named callback on GGLReceiver.Receiver, so that the native
 * reply for that name becomes a typed result or an error pair. Most methods go through
 * PaymentImpl.registerCallback. Each gives a callback name and, where a result is expected, a
 * lambda that builds the result object from the reply JSON. queryProductList and queryOrder share
 * a static product cache: a handled product-list reply refills it, and ordering by product id
 * looks the id up there, so the list must be fetched first. queryOrder with a Product registers
 * its own handlers, because an order flagged as needing caution goes to a separate callback.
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
    /// <summary>
    /// Methods not overridden here, such as initialize, sign or getError, keep PaymentImpl's
    /// unimplemented behaviour: a debug log and, where the method takes one, onFailure(0,
    /// "Unimplemented method").
    /// </summary>
    internal abstract class NativePaymentImpl : PaymentImpl
    {
        /// <summary>
        /// Reported through onFailure, synchronously, when queryOrder is given an id that is not in
        /// the product cache.
        /// </summary>
        private const int ERROR_CODE_INVALID_PRODUCT_ID = 17213;
        private const string ERROR_MSG_INVALID_PRODUCT_ID = "ProductIdentifier is invalid";
        /// <summary>
        /// Static, so every instance shares one cache keyed by product id. It stays empty until a
        /// queryProductList reply has been handled, and each such reply replaces its whole
        /// contents.
        /// </summary>
        private static Dictionary<string, Product> mProducts = new Dictionary<string, Product>();

        public override void authorize(string payload, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("payment_initialized", onSuccess, onFailure);
        }

        public override void queryXuid(Action<Xuid> onSuccess, Action<int, string> onFailure)
        {
            // Uses the same callback name, "queryXUserId", as queryXUserIdWithRetry, so both hand
            // their handlers to the receiver under one key.
            registerCallback("queryXUserId", onSuccess, onFailure, (json) => new Xuid(json));
        }

        public override void queryXUserIdWithRetry(Action<Xuid> onSuccess, Action<int, string> onFailure, int retryCount=4)
        {
            registerCallback("queryXUserId", onSuccess, onFailure, (json) => new Xuid(json));
        }

        public override void registerXuId(string xUserId, string xAppId, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("registerXUserID", onSuccess, onFailure);
        }

        public override void registerAge(bool isMinor, string birthDay, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("registerAge", onSuccess, onFailure);
        }

        public override void verifyAge(Action<AgeVerification> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("verifyAge", onSuccess, onFailure, (json) => new AgeVerification(json));
        }

        public override void requestMigrationCode(int renew, Action<string> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("requestMigrationCode", onSuccess, onFailure, (json) => {
                // If the reply lacks "migration_code" or holds a non-string there, the as cast
                // yields null and onSuccess receives null.
                var ht = MiniJSON.JsonDecode(json) as Hashtable;
                return ht["migration_code"] as string;
            });
        }

        public override void registerMigrationPassword(string password, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("registerMigrationPassword", onSuccess, onFailure);
        }

        public override void verifyMigrationCode(string code, string password, Action<MigrationCodeVerifyResult> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("verifyMigrationCode", onSuccess, onFailure, (json) => new MigrationCodeVerifyResult(json));
        }

        public override void verifyMigrationUserAccount(string account, string password, Action<MigrationVerifyResult> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("verifyMigrationUserAccount", onSuccess, onFailure, (json) => new MigrationVerifyResult(json));
        }

        public override void requestMigration(MigrationVerifyResult result, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("requestMigration", onSuccess, onFailure);
        }

        public override void queryProductList(Action<ProductList> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("queryForProductList", onSuccess, onFailure, (json) => {
                var productList = new ProductList(json);
                // Clearing comes first, so products absent from the newest list can no longer be
                // ordered by id. Dictionary.Add throws ArgumentException if one list repeats a
                // product id, which stops the loop with the cache partly filled and onSuccess not
                // called. This refill runs only when onSuccess is non-null, since registerCallback
                // skips the transform otherwise.
                mProducts.Clear();
                for (int i = 0; i < productList.getProductCount(); i++) {
                    mProducts.Add(productList.getProduct(i).getProductId(), productList.getProduct(i));
                }
                return productList;
            });
        }

        public override void queryOrder(string productId, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution)
        {
            Product product = new Product();
            // Example: with the cache holding "gem_100", an id of "gem_200" fails at once with
            // 17213 and no handler is registered, while "gem_100" continues with the cached
            // Product.
            if (!mProducts.TryGetValue(productId, out product)) {
                if (onFailure != null) { onFailure(ERROR_CODE_INVALID_PRODUCT_ID, ERROR_MSG_INVALID_PRODUCT_ID); }
                return;
            }
            queryOrder(product, onSuccess, onFailure, onSuccessNeedCaution);
        }

        public override void queryOrder(Product product, Action<Order> onSuccess, Action<int, string> onFailure, Action<Order> onSuccessNeedCaution)
        {
            var name = "queryForOrder";
            // Registered directly instead of through registerCallback, so the reply can be routed
            // by its caution flag.
            GGLReceiver.Receiver.InitPaymentCallback(name, (string json) => {
                if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onSuccess", name)); }
                var order = new Order(json);
                bool needCaution = order.getNeedCaution();
                // A flagged order goes only to onSuccessNeedCaution. If that is null, neither
                // success callback is called, because onSuccess is not used as a fallback.
                if (needCaution)
                {
                    if (onSuccessNeedCaution != null) {
                        if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onSuccessNeedCaution", name)); }
                        onSuccessNeedCaution(order);
                    }
                }
                else if (onSuccess != null)
                {
                    onSuccess(order);
                }
            }, (string error) => {
                if (Debug.isDebugBuild) { Debug.Log(string.Format("[Callback] {0}#onFailure", name)); }
                // Code and description are decoded from the error JSON by PaymentImpl's helpers,
                // the same as for every other call.
                if (onFailure != null) { onFailure(getErrorCode(error), getErrorDescription(error)); }
            });
        }

        public override void queryUnfinishedOrder(Action<Order> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("queryUnfinishedOrder", onSuccess, onFailure, (json) => new Order(json));
        }

        public override void submit(Order order, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("purchase", onSuccess, onFailure);
        }

        public override void confirmPurchaseTransaction(Action<bool> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("confirmPurchaseTransaction", onSuccess, onFailure, (json) => {
                var ht = MiniJSON.JsonDecode(json) as Hashtable;
                // Only the exact string "true" counts. {"status":"true"} gives true, while a JSON
                // boolean true, any other text or a missing key gives false, because as string
                // yields null for non-strings.
                var status = ht["status"] as string;
                return (status == "true");
            });
        }

        public override void restoreOrder(Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("restoreOrder", onSuccess, onFailure);
        }

        public override void queryBalance(Action<Balance> onSuccess, Action<int, string> onFailure, int days=-1)
        {
            registerCallback("queryBalance", onSuccess, onFailure, (json) => new Balance(json));
        }

        public override void queryBalanceList(Action<BalanceList> onSuccess, Action<int, string> onFailure, int offset, int limit, int days=-1)
        {
            // Uses the callback name "queryBalanceUntilExpireDate", which differs from the method
            // name.
            registerCallback("queryBalanceUntilExpireDate", onSuccess, onFailure, (json) => new BalanceList(json));
        }

        public override void queryTransactionHistory(Action<TransactionHistory> onSuccess, Action<int, string> onFailure, int offset, int limit)
        {
            registerCallback("queryTransactionHistory", onSuccess, onFailure, (json) => new TransactionHistory(json));
        }

        public override void queryCountry(Action<string> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("queryCountry", onSuccess, onFailure, (json) => {
                var ht = MiniJSON.JsonDecode(json) as Hashtable;
                // A missing or non-string "country_code" yields null for onSuccess.
                return ht["country_code"] as string;
            });
        }

        public override void queryPurchaseAlert(Product product, Action<PurchaseAlert> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("queryPurchaseAlert", onSuccess, onFailure, (json) => new PurchaseAlert(json));
        }

        public override void queryPurchaseAlertSetting(Action<PurchaseAlertSetting> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("queryPurchaseAlertSetting", onSuccess, onFailure, (json) => new PurchaseAlertSetting(json));
        }

        public override void updatePurchaseAlertSetting(PurchaseAlertSetting setting, Action onSuccess, Action<int, string> onFailure)
        {
            registerCallback("updatePurchaseAlertSetting", onSuccess, onFailure);
        }

        public override void queryTicketStatus(Action<List<Ticket>> onSuccess, Action<int, string> onFailure)
        {
            registerCallback("queryTicketStatus", onSuccess, onFailure, (json) => Ticket.parseList(json));
        }
    }
}
