// The SDK as a library: on the device stand-in (a store where nothing is paid), each public call of QuaviNex.Payment and
// QuaviNex.KeywordFilter.Service once, in the order a game makes them, printing the reply the SDK hands back.
// Replies come through UnitySendMessage on a later frame, so each call runs the player loop until its callback fires.
// Usage: dotnet run --project 001_QuaviNex/Example [-- DATA_DIR]   (the device's saved state goes to DATA_DIR)
using System;
using System.Collections.Generic;
using System.IO;
using QuaviNex;
using QuaviNex.KeywordFilter;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Counts Await calls that got no reply in time, and Main returns 1 when any did. Replies
	/// passed through Fail still count as replies.
	/// </summary>
	static int failures;

	public static int Main(string[] args)
	{
		// Without an argument, each run gets a new empty temp folder. The GUID's N format gives 32
		// hex digits with no hyphens, so no state from an earlier run is read.
		PlayerLoop.DataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "quavinex-example-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(PlayerLoop.DataPath);
		// Installed after the data folder exists and before the first SDK call.
		DeviceStandIn.Device.Install();

		Print("Payment.SDKVersion", Payment.SDKVersion());
		Payment.initialize("example-app", "example-secret", new Dictionary<string, string> { { "storeType", "google" } });
		Print("Payment.initialize", "done");
		Print("Payment.getAppId", Payment.getAppId());
		// Each Await lambda receives done, and the success or failure callback calls it with the
		// text to print.
		Await("Payment.authorize", done => Payment.authorize(null, () => done("authorized"), Fail(done)));
		Print("Payment.isAuthorized", Payment.isAuthorized().ToString());
		Print("Payment.getUUID", Payment.getUUID());
		Print("Payment.isDeviceChanged", Payment.isDeviceChanged().ToString());
		Print("Payment.sign", Payment.sign("{\"user_id\":1}"));
		Await("Payment.updateUserToken", done => Payment.updateUserToken(() => done("token renewed"), Fail(done)));
		string xuid = null, xAppId = null;
		// x_uid and x_app_id are kept for registerXuId here and for Service.Authorize and
		// Service.RegisterXUID later. If this call fails, both stay null and are passed on as
		// null.
		Await("Payment.queryXuid", done => Payment.queryXuid(x => { xuid = x.getXuid(); xAppId = x.getXAppId(); done("x_uid " + xuid + ", x_app_id " + xAppId); }, Fail(done)));
		Await("Payment.registerXuId", done => Payment.registerXuId(xuid, xAppId, () => done("registered " + xuid), Fail(done)));
		Await("Payment.queryXUserIdWithRetry", done => Payment.queryXUserIdWithRetry(x => done("x_uid " + x.getXuid()), Fail(done)));

		// Age: a birthday 25 years back registers an adult; verifyAge gives the group and the monthly limit.
		string birthday = DateTime.Today.AddYears(-25).ToString("yyyy-MM-dd");
		Await("Payment.registerAge", done => Payment.registerAge(false, birthday, () => done("registered " + birthday), Fail(done)));
		Await("Payment.verifyAge", done => Payment.verifyAge(a => done("group " + a.getGroup() + ", birthday " + a.getBirthday() + ", limit " + a.getLimit()), Fail(done)));

		// The store: its product list, orders (refused: nothing is paid), the unfinished order, balances and history.
		Await("Payment.queryProductList", done => Payment.queryProductList(l => done(l.getProductCount() + " products, welcome " + l.getWelcome()), Fail(done)));
		// queryOrder takes a success callback, a failure callback and a third one for an order
		// that needs caution. Whichever fires ends the wait.
		Await("Payment.queryOrder(productId)", done => Payment.queryOrder("gem_120", o => done("order " + o.getPurchaseId()), Fail(done), o => done("order needing caution " + o.getPurchaseId())));
		// The Product is built from JSON text and reused by queryPurchaseAlert and by the second
		// queryOrder.
		Product product = new Product("{\"product_id\":\"gem_120\",\"name\":\"120 gems\",\"price\":120,\"charge_gem\":\"120\",\"free_gem\":\"0\",\"total_gem\":\"120\"}");
		Await("Payment.queryPurchaseAlert", done => Payment.queryPurchaseAlert(product, a => done("alert " + a.AlertPurchase + ", display " + a.DisplayAlert + ", total " + a.TotalAmount + ", threshold " + a.ThresholdAmount + ", price " + a.Price), Fail(done)));
		Await("Payment.queryOrder(product)", done => Payment.queryOrder(product, o => done("order " + o.getPurchaseId()), Fail(done), o => done("order needing caution " + o.getPurchaseId())));
		Await("Payment.submit", done => Payment.submit(new Order("{\"product_id\":\"gem_120\",\"need_caution\":false}"), () => done("purchased"), Fail(done)));
		Await("Payment.queryUnfinishedOrder", done => Payment.queryUnfinishedOrder(o => done("unfinished order " + o.getPurchaseId()), Fail(done)));
		Await("Payment.confirmPurchaseTransaction", done => Payment.confirmPurchaseTransaction(left => done("transactions left " + left), Fail(done)));
		Await("Payment.restoreOrder", done => Payment.restoreOrder(() => done("restored"), Fail(done)));
		Await("Payment.queryBalance", done => Payment.queryBalance(b => done("charge " + b.getCharge() + ", free " + b.getFree() + ", total " + b.getTotal()), Fail(done)));
		// The trailing 0 and 10 are the paging arguments. The history reply below prints its
		// offset and limit back.
		Await("Payment.queryBalanceList", done => Payment.queryBalanceList(l => done(l.getBalances().Length + " balances, total " + l.getTotalBalance() + ", more " + l.hasMore()), Fail(done), 0, 10));
		Await("Payment.queryTransactionHistory", done => Payment.queryTransactionHistory(h => done(h.getTransactions().Length + " transactions, offset " + h.getOffset() + ", limit " + h.getLimit() + ", more " + h.hasMore()), Fail(done), 0, 10));
		Await("Payment.queryPurchaseAlertSetting", done => Payment.queryPurchaseAlertSetting(s => done("alert " + s.AlertPurchase + ", threshold " + s.ThresholdAmount), Fail(done)));
		Await("Payment.updatePurchaseAlertSetting", done => Payment.updatePurchaseAlertSetting(new PurchaseAlertSetting(true, 5000), () => done("alert on at 5000"), Fail(done)));
		Await("Payment.queryTicketStatus", done => Payment.queryTicketStatus(t => done(t.Count + " tickets"), Fail(done)));
		Await("Payment.queryCountry", done => Payment.queryCountry(c => done(c), Fail(done)));

		// Account migration: a code and its password, verified and used; then an account and its password.
		string code = null;
		// The code kept here feeds both verify calls. It stays null if the request fails.
		Await("Payment.requestMigrationCode", done => Payment.requestMigrationCode(0, c => { code = c; done("code " + c); }, Fail(done)));
		Await("Payment.registerMigrationPassword", done => Payment.registerMigrationPassword("pass1234", () => done("password set"), Fail(done)));
		MigrationCodeVerifyResult verified = null;
		// Only this verify's result is kept in verified, for requestMigration. The next call uses
		// the same code with another password and keeps nothing.
		Await("Payment.verifyMigrationCode", done => Payment.verifyMigrationCode(code, "pass1234", r => { verified = r; done("source x_uid " + r.sourceXUID + ", token " + r.migrationToken); }, Fail(done)));
		Await("Payment.verifyMigrationCode (wrong password)", done => Payment.verifyMigrationCode(code, "wrong", r => done("source x_uid " + r.sourceXUID), Fail(done)));
		Await("Payment.requestMigration", done => Payment.requestMigration(verified, () => done("migrated"), Fail(done)));
		Print("Payment.getGoogleAccountNames", Payment.getGoogleAccountNames().Length + " accounts");
		Await("Payment.registerMigrationUserAccount", done => Payment.registerMigrationUserAccount("player@example", "pass1234", () => done("account registered"), Fail(done)));
		Await("Payment.verifyMigrationUserAccount", done => Payment.verifyMigrationUserAccount("player@example", "pass1234", r => done("source x_uid " + r.sourceXUID), Fail(done)));
		// getError answers at once, so its result is printed without running the player loop.
		PaymentError error = Payment.getError(17100);
		Print("Payment.getError(17100)", error.ErrorCode + " " + error.ErrorLevel + ": " + error.ErrorMessage);

		// The keyword filter (moderation) service.
		Print("Service.Version", Service.Version());
		Print("Service.InitializeService", Service.InitializeService("example-moderation", "example-secret", new Dictionary<string, string> { { "ksrle", "example" } }).ToString());
		Await("Service.Authorize", done => Service.Authorize(xuid, () => done("authorized"), Fail(done)));
		Print("Service.isAuthorized", Service.isAuthorized().ToString());
		Print("Service.GetUUID", Service.GetUUID());
		Print("Service.Sign", Service.Sign("hello"));
		Await("Service.RegisterXUID", done => Service.RegisterXUID(xuid, xAppId, () => done("registered " + xuid), Fail(done)));
		Await("Service.QueryXUID", done => Service.QueryXUID((x, app) => done("x_uid " + x + ", x_app_id " + app), Fail(done)));
		Service.SetCacheEnabled(true);
		Print("Service.SetCacheEnabled", "true");
		Await("Service.UpdateKeywordList", done => Service.UpdateKeywordList(() => done("keyword list loaded"), Fail(done)));
		// Filter has only a result callback, so a reply that never comes shows as no reply and
		// counts as a failure.
		Await("Service.Filter(\"よろしくお願いします\")", done => Service.Filter("よろしくお願いします", r => done(r.ToString())));
		Await("Service.Filter(\"死ね\")", done => Service.Filter("死ね", r => done(r.ToString())));
		Print("Service.isRestricted", Service.isRestricted().ToString());

		// Signing out of both services.
		Service.ResetAuthorization();
		Print("Service.ResetAuthorization", "authorized " + Service.isAuthorized());
		Payment.resetAuthorization();
		Print("Payment.resetAuthorization", "authorized " + Payment.isAuthorized());
		// The exit code is 0 only when every awaited call got some reply.
		return failures == 0 ? 0 : 1;
	}

	/// <summary>
	/// Turns a (code, description) failure into a reply string, so a failed call ends its wait and
	/// is printed instead of counting toward failures.
	/// </summary>
	static Action<int, string> Fail(Action<string> done) => (code, description) => done("failed " + code + ": " + description);

	/// <summary>Makes the call, then runs the player loop until its callback hands back a reply (at most 10 s of frames).</summary>
	static void Await(string call, Action<Action<string>> start)
	{
		string reply = null;
		// The callback may fire while start itself is running. In that case reply is already set
		// and the loop runs no frame.
		start(r => reply = r);
		// Runs at most 600 frames, stopping as soon as reply is set, so a reply during the third
		// frame ends the loop after that frame. A callback that passes null is treated as no
		// reply.
		for (int i = 0; reply == null && i < 600; i++) PlayerLoop.Frame();
		if (reply == null) failures++;
		Print(call, reply ?? "no reply");
	}

	static void Print(string call, string reply) => Console.WriteLine("[example] " + call + " -> " + reply);
}
