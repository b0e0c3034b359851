using System;
using System.Text.RegularExpressions;
using QuaviNex;
using UnityEngine;
using Xunit;

/// <summary>The payment and moderation SDK (part 001) as the game calls it through GameLibHelper, on the device stand-in.</summary>
public class PaymentSdkTests : Host
{
	/// <summary>What the boot scene holds beside the SDK: InitAll writes its steps to the debug label.</summary>
	static void BootSceneObjects()
	{
		new GameObject("DebFuncManager").AddComponent<DebFuncManager>();
		PlayerLoop.Frame();
	}

	static void Authorise()
	{
		GameLibHelper.Init();
		bool done = false;
		GameLibHelper.Authorize(() => done = true, (code, error) => throw new Exception("authorize failed: " + code + " " + error));
		RunUntil(() => done);
	}

	static string QueryXuid()
	{
		string xuid = null;
		Payment.queryXuid(x => xuid = x.getXuid(), (code, error) => xuid = "failed " + code);
		RunUntil(() => xuid != null);
		return xuid;
	}

	static (bool ok, int code) Wait(Action<Action, Action<int, string>> call)
	{
		bool? ok = null;
		int code = 0;
		call(() => ok = true, (c, e) => { ok = false; code = c; });
		RunUntil(() => ok.HasValue);
		return (ok.Value, code);
	}

	[Fact]
	public void StartUpAuthorisesANewUserAndTheSameXuidComesBackOnTheNextRun()
	{
		BootSceneObjects();
		var first = Wait((ok, ng) => GameLibHelper.InitAll(true, ok, ng));
		Assert.True(first.ok, "InitAll failed with " + first.code);
		Assert.True(Payment.isAuthorized());
		string uuid = GameLibHelper.getUUID();
		Assert.False(string.IsNullOrEmpty(uuid));
		string xuid = QueryXuid();
		Assert.Matches(new Regex("^[0-9]+$"), xuid);
		int.Parse(xuid); // UserDataManager.CheckUID parses it into t_user.id

		// The next run: a fresh process (player loop, SDK objects) over the same data folder, as a known user.
		PlayerLoop.Reset();
		PlayerLoop.DataPath = DataDir;
		GameLibHelper.XUserId = null;
		BootSceneObjects();
		var second = Wait((ok, ng) => GameLibHelper.InitAll(false, ok, ng));
		Assert.True(second.ok, "InitAll failed with " + second.code);
		Assert.Equal(uuid, GameLibHelper.getUUID());
		Assert.Equal(xuid, GameLibHelper.XUserId);
		Assert.Equal(xuid, QueryXuid());
	}

	[Fact]
	public void NothingIsBoughtOrdersAndSubmitsFailAndTheBalanceStaysZero()
	{
		Authorise();

		// The store lists no products, so an order by product id (parts_shop_buy's call) fails in the SDK at once.
		ProductList list = null;
		GameLibHelper.GetProductList(l => list = l, (c, e) => throw new Exception("product list failed: " + c));
		RunUntil(() => list != null);
		Assert.Equal(0, list.getProductCount());
		int orderCode = 0;
		GameLibHelper.GetOrder("gem_120", (o, t) => throw new Exception("an order was made"), (c, e) => orderCode = c);
		Assert.Equal(17213, orderCode);

		// An order for a product object reaches the store, which cancels it.
		orderCode = 0;
		Payment.queryOrder(new Product("{\"product_id\":\"gem_120\",\"price\":120}"),
			o => throw new Exception("an order was made"), (c, e) => orderCode = c, o => throw new Exception("an order was made"));
		RunUntil(() => orderCode != 0);
		Assert.Equal(17100, orderCode);

		// Submitting an order (SendOrder's call) fails with the cancel code parts_shop_buy shows as "purchase cancelled".
		var submit = Wait((ok, ng) => GameLibHelper.SubmitOrder(new Order("{\"purchase_id\":\"p1\",\"product_id\":\"gem_120\",\"need_caution\":false}"), ok, ng));
		Assert.False(submit.ok);
		Assert.Equal(17100, submit.code);

		Balance balance = null;
		GameLibHelper.GetBalanceData(b => balance = b, (c, e) => throw new Exception("balance failed: " + c));
		RunUntil(() => balance != null);
		Assert.Equal(0, balance.getCharge());
		Assert.Equal(0, balance.getFree());
		Assert.Equal(0, balance.getTotal());
	}

	[Fact]
	public void AgeRegistrationThenVerificationGivesTheRegisteredGroup()
	{
		Authorise();
		Assert.True(Wait((ok, ng) => GameLibHelper.VerifyAgeData(ok, ng)).ok);
		Assert.Equal(AgeVerification.AGE_GROUP_UNSUBMITTED, GameLibHelper.CurrentAgeData.getGroup());

		// dialog_body_shop_input_age: a minor gives a birthday; ten years old is the junior group.
		string birthday = DateTime.Today.AddYears(-10).ToString("yyyy-MM-dd");
		Assert.True(Wait((ok, ng) => GameLibHelper.RegisterAge(true, birthday, ok, ng)).ok);
		Assert.True(Wait((ok, ng) => GameLibHelper.VerifyAgeData(ok, ng)).ok);
		Assert.True(GameLibHelper.isLoadedVerifyAgeData);
		Assert.Equal(AgeVerification.AGE_GROUP_MINOR_JUNIOR, GameLibHelper.GetAgeData().getGroup());
		Assert.Equal(birthday, GameLibHelper.GetAgeData().getBirthday());
		Assert.Equal(5000, GameLibHelper.GetAgeData().getLimit());
	}

	[Fact]
	public void CheckWordPassesCleanTextAndRejectsListedWordsAndTrailingEmoji()
	{
		GameLibHelper.Init();
		Assert.True(Wait((ok, ng) => GameLibHelper.AuthorizeModeration(ok, ng)).ok);
		Assert.True(Wait((ok, ng) => GameLibHelper.UpdateKeywordList(ok, ng)).ok);

		string Check(string text, int frames)
		{
			string verdict = null;
			GameLibHelper.CheckWord(text, t => verdict = "ok:" + t, t => verdict = "ng:" + t);
			for (int i = 0; i < frames && verdict == null; i++) PlayerLoop.Frame();
			return verdict;
		}

		Assert.Equal("ok:よろしくお願いします", Check("よろしくお願いします", 600));
		Assert.Equal("ng:お前なんか死ね", Check("お前なんか死ね", 600));
		// The game's local pre-check answers before the filter is asked (no frame runs): a listed symbol at the end,
		// or any character outside one UTF-16 unit.
		Assert.Equal("ng:よろしく❤", Check("よろしく❤", 0));
		Assert.Equal("ng:よろしく😄", Check("よろしく😄", 0));
	}
}
