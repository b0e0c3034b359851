using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The equipment, skill, material and blacksmith jobs through the client's Api* classes against the game-server
/// stand-in, for a user past the tutorial who holds two swords, a hammer, a cap, an armour, crystals and
/// materials (written into the server's users.json between two runs, as a test's setup), with the master
/// database downloaded so the client computes levels, params and costs from the served rows.
/// </summary>
public class EquipmentJobTests : ServerHost
{
	GameServer.Server _server;

	/// <summary>Gives the users.json users the holdings the equipment jobs need (a test's setup between two runs).</summary>
	public static void GiveHoldings(string usersJson)
	{
		var users = JsonNode.Parse(File.ReadAllText(usersJson)).AsObject();
		foreach (var pair in users) GiveHoldings(pair.Value.AsObject());
		File.WriteAllText(usersJson, users.ToJsonString());
	}

	/// <summary>Gives one server user (its users.json record) those holdings.</summary>
	public static void GiveHoldings(JsonObject u)
	{
		int id = (int)u["Id"];
		u["Tutorial"] = 999;
		u["Gold"] = 5000;
		u["Dia"] = 11;
		u["NextRowId"] = 20;
		var tables = u["Tables"].AsObject();
		const string equip = "{{\"id\":{0},\"user_id\":{3},\"position_id\":{1},\"equip_type\":{4},\"equip_id\":{2},\"exp\":0,\"durability\":{5},\"powerup_count\":0,\"powerup_hp\":0,\"powerup_atk\":0,\"powerup_def\":0,\"powerup_spell_atk\":0,\"powerup_spell_def\":0,\"powerup_avoid\":0,\"powerup_critical\":0,\"powerup_durability\":0,\"repaired_at\":\"\"}}";
		string E(int rowId, int position, int equipId, int type, int durability) =>
			string.Format(equip, rowId, position, equipId, id, type, durability);
		tables["t_user_equip"] = new JsonArray(
			JsonNode.Parse(E(1, 1, 11000001, 11, 30)), JsonNode.Parse(E(2, 0, 14000001, 14, 30)), JsonNode.Parse(E(3, 3, 21000001, 21, 30)),
			JsonNode.Parse(E(4, 0, 31000001, 31, 12)), JsonNode.Parse(E(5, 0, 11000001, 11, 30)));
		const string slot = "{{\"user_equip_id\":{0},\"no\":{1},\"active_flag\":{2},\"skill_id\":{3},\"lv\":{4}}}";
		tables["t_user_equip_slot"] = new JsonArray(new[] { (1, 1, 1, 1001, 1), (1, 2, 2, 0, 0), (2, 1, 1, 1002, 1), (2, 2, 2, 0, 0), (3, 1, 2, 0, 0), (4, 1, 2, 0, 0), (5, 1, 1, 1001, 1), (5, 2, 2, 0, 0) }
			.Select(s => JsonNode.Parse(string.Format(slot, s.Item1, s.Item2, s.Item3, s.Item4, s.Item5))).ToArray());
		tables["t_user_skill"] = new JsonArray(new[] { (2001, 1, 3), (2002, 1, 2) }
			.Select(s => JsonNode.Parse("{\"user_id\":" + id + ",\"skill_id\":" + s.Item1 + ",\"lv\":" + s.Item2 + ",\"num\":" + s.Item3 + "}")).ToArray());
		tables["t_user_material"] = new JsonArray(new[] { (6, 1, 10), (7, 2, 3), (8, 3, 3), (9, 4, 2) }
			.Select(m => JsonNode.Parse("{\"id\":" + m.Item1 + ",\"user_id\":" + id + ",\"material_id\":" + m.Item2 + ",\"num\":" + m.Item3 + ",\"created_at\":\"\",\"updated_at\":\"\"}")).ToArray());
		tables["t_user_item"] = new JsonArray(JsonNode.Parse("{\"user_id\":" + id + ",\"item_id\":2,\"num\":1}"));
	}

	public EquipmentJobTests()
	{
		// The second run: the server reads the record with the holdings, the client downloads the master database.
		string serverDir = Path.Combine(DataDir, "server");
		Server.Stop();
		GiveHoldings(Path.Combine(serverDir, "users.json"));
		_server = new GameServer.Server(serverDir) { UserIdOf = uuid => int.Parse(DeviceStandIn.DeviceState.XuidOf(uuid)) };
		_server.Start();
		var root = GameObject.Find("GameCoreRoot").transform;
		root.Find("HttpClient").GetComponent<HttpClient>().SetForceDomain(_server.BaseUrl);
		Child<AchievementHelper>(root);
		Child<TapJoyManager>(root);

		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		var dialogs = new GameObject("DialogManager");
		dialogs.transform.SetParent(root, false);
		var blocker = new GameObject("Blocker");
		blocker.transform.SetParent(dialogs.transform, false);
		var indicator = new GameObject("parts_network_access");
		indicator.SetActive(false);
		indicator.transform.SetParent(blocker.transform, false);
		indicator.AddComponent<parts_network_access>();
		typeof(DialogManager).GetField("_blockerObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialogs.AddComponent<DialogManager>(), blocker);
		var masterObject = new GameObject("MasterDB");
		masterObject.transform.SetParent(root, false);
		new GameObject("Ready").transform.SetParent(masterObject.transform, false);
		var master = masterObject.AddComponent<MasterDB>();
		PlayerLoop.Frame();
		bool? ready = null;
		master.RefreshDownloadDB((ok, downloaded) => ready = ok);
		RunUntilReal(() => ready.HasValue);
		Assert.True(ready.Value);
		Assert.True(Request((ok, ng) => new ApiUserData().SendRequest(ok, ng)));
	}

	static T Child<T>(Transform root) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(root, false);
		return go.AddComponent<T>();
	}

	public override void Dispose()
	{
		Settle();
		_server.Stop();
		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		base.Dispose();
	}

	/// <summary>Sends a request and waits for its reply; true when it succeeded, false when it went down the error path.</summary>
	static bool Request(Action<Action, Action> send)
	{
		bool done = false, failed = false;
		send(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		return done;
	}

	static TUserEquip Equip(long id) => UserDataManager.GetTUserEquipByTransactionId(id);
	static int Gold => UserDataManagerBase.t_user.gold;
	static int Material(int id) => UserDataManagerBase.t_user_material.Where(m => m.material_id == id).Sum(m => m.num);
	static int Skill(int id, int lv) => UserDataManagerBase.t_user_skill.Where(s => s.skill_id == id && s.lv == lv).Sum(s => s.num);
	static int ErrorCode => int.Parse(GameApiManager.ERROR_CODE);

	[Fact]
	public void EquipChangeWearsTheChosenGearAndRefusesACostOver()
	{
		Assert.Equal(11000001, UserDataManager.equipMain.equip_id);
		float atkBefore = UserDataManager.instance._BattleParamBase.atk;

		// Main: the hammer (cost 4), head the cap (2), body the armour (3): 9 of the level's 10.
		Assert.True(Request((ok, ng) => new ApiEquipChange().SendRequest(2, 0, 3, 4, 0, 0, ok, ng)));
		UserDataManager.instance.UpdateStat();
		Assert.Equal(14000001, UserDataManager.equipMain.equip_id);
		Assert.Equal(31000001, UserDataManager.equipBody.equip_id);
		Assert.Equal(0, Equip(1).position_id);
		// The hammer at lv 1 gives floor(260 × 5000 / 10000) atk, against the sword's floor(200 × 5000 / 10000).
		Assert.Equal(130f, UserDataManager.equipMain.GetEquipParams().atk);
		Assert.Equal(atkBefore + 30f, UserDataManager.instance._BattleParamBase.atk);

		// A sword as sub on top is 12: refused with the client's cost-over code, nothing changed.
		Assert.False(Request((ok, ng) => new ApiEquipChange().SendRequest(2, 5, 3, 4, 0, 0, ok, ng)));
		Assert.Equal(4120107, ErrorCode);
		Assert.Equal(0, Equip(5).position_id);
		// A head in the body position does not fit.
		Assert.False(Request((ok, ng) => new ApiEquipChange().SendRequest(2, 0, 0, 3, 0, 0, ok, ng)));
		Assert.Equal(3, Equip(3).position_id);
	}

	[Fact]
	public void PowerUpAddsTheMaterialsExpForItsGoldAndRefusesNothingChosenAndShortGold()
	{
		// Two small stones: 2 × 50 exp, gold cost 3 (sword cost) × 5 × 2.
		Assert.True(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(1, new System.Collections.Generic.Dictionary<int, int> { [1] = 2 }, ok, ng)));
		Assert.Equal(100, Equip(1).exp);
		Assert.Equal(2, Equip(1).EquipLv.lv);
		Assert.Equal(4970, Gold);
		Assert.Equal(8, Material(1));
		Assert.Equal(0, UserDataManager.instance._EquipPowerUpType);

		// A large stone matching the sword's type (param_1 11) gets the term's stone_coefficient: 200 × 150 %; the
		// exp stops at the max level's.
		Assert.True(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(5, new System.Collections.Generic.Dictionary<int, int> { [2] = 1 }, ok, ng)));
		Assert.Equal(200, Equip(5).exp);
		Assert.True(Equip(5).IsMaxLv());

		// A ruby raises atk by its param_2 for the jewel cost of count 1.
		Assert.True(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(2, new System.Collections.Generic.Dictionary<int, int> { [4] = 1 }, ok, ng)));
		Assert.Equal(10, Equip(2).powerup_atk);
		Assert.Equal(1, Equip(2).powerup_count);
		Assert.Equal(2, UserDataManager.instance._EquipPowerUpType);

		Assert.Equal(5000 - 30 - 3 * 500 - 100, Gold);

		// Nothing chosen: the client's builder sends no material list.
		Assert.False(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(1, new System.Collections.Generic.Dictionary<int, int>(), ok, ng)));
		// The two large stones left on the hammer cost 4 × 500 × 2 = 4000 of the 3370 left.
		Assert.False(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(2, new System.Collections.Generic.Dictionary<int, int> { [2] = 2 }, ok, ng)));
		Assert.Equal(4120304, ErrorCode);
		Assert.Equal(2, Material(2));
	}

	[Fact]
	public void SkillSetFillsAndEmptiesAPassiveSlotAndRefusesASlotTheEquipHasNot()
	{
		Assert.True(Request((ok, ng) => new ApiEquipSlot().SendRequest(1, new SetSkillSlotData(2, 2001, 1), "false", ok, ng)));
		var slot = Equip(1).GetEquipSlotListAll().Single(s => s.no == 2);
		Assert.Equal(2001, slot.skill_id);
		Assert.Equal("Guard Up", slot.Skill.name);
		Assert.Equal(2, Skill(2001, 1));

		// Emptied for a core stone: the crystal comes back.
		Assert.True(Request((ok, ng) => new ApiEquipSlot().SendRequest(1, new SetSkillSlotData(2, 0, 0), "true", ok, ng)));
		Assert.Equal(0, Equip(1).GetEquipSlotListAll().Single(s => s.no == 2).skill_id);
		Assert.Equal(3, Skill(2001, 1));
		Assert.Equal(10, UserDataManagerBase.t_user.dia);

		// The sword has two slots; a passive crystal does not go into the active slot.
		Assert.False(Request((ok, ng) => new ApiEquipSlot().SendRequest(1, new SetSkillSlotData(3, 2001, 1), "false", ok, ng)));
		Assert.Equal(4120601, ErrorCode);
		Assert.False(Request((ok, ng) => new ApiEquipSlot().SendRequest(1, new SetSkillSlotData(1, 2001, 1), "false", ok, ng)));
		Assert.Equal(1001, Equip(1).GetEquipSlotListAll().Single(s => s.no == 1).skill_id);
	}

	[Fact]
	public void SkillCompositionRaisesTheLevelForItsGoldAndASaleBringsTheSkillsGold()
	{
		// A Guard Up lv 1 with one more: lv 2, for 1 × the term's 100 gold.
		Assert.True(Request((ok, ng) => new ApiSkillComposite().SendRequest(2001, 1, new[] { new Skills(2001, 1, 1) }, 0, 0, ok, ng)));
		Assert.Equal(1, Skill(2001, 2));
		Assert.Equal(1, Skill(2001, 1));
		Assert.Equal(4900, Gold);

		// Two Power Up crystals sold at m_skill.gold 50 each.
		var sale = new ApiSkillSell.SkillSellReq { skill_id = 2002 };
		sale.skill_lv_num[1] = 2;
		Assert.True(Request((ok, ng) => new ApiSkillSell().SendRequest(new System.Collections.Generic.List<ApiSkillSell.SkillSellReq> { sale }, 2, ok, ng)));
		Assert.Equal(5000, Gold);
		Assert.Equal(0, Skill(2002, 1));

		// A skill at its max level is refused with the client's max-level code.
		Assert.True(Request((ok, ng) => new ApiEquipSlot().SendRequest(1, new SetSkillSlotData(2, 2001, 2), "false", ok, ng)));
		Assert.True(Request((ok, ng) => new ApiSkillComposite().SendRequest(2001, 2, new[] { new Skills(2001, 1, 1) }, 1, 2, ok, ng)));
		Assert.Equal(3, Equip(1).GetEquipSlotListAll().Single(s => s.no == 2).lv);
		Assert.False(Request((ok, ng) => new ApiSkillComposite().SendRequest(2001, 3, new[] { new Skills(2001, 1, 1) }, 1, 2, ok, ng)));
		Assert.Equal(4210204, ErrorCode);
	}

	[Fact]
	public void MaterialsSellForTheirGoldAndComposeAndNothingChosenIsRefused()
	{
		// Three small stones at 10 gold, as the sell confirm shows gold × count.
		Assert.True(Request((ok, ng) => new ApiMaterialSell().SendRequest(new System.Collections.Generic.Dictionary<int, int> { [1] = 3 }, ok, ng)));
		Assert.Equal(5030, Gold);
		Assert.Equal(7, Material(1));
		Assert.False(Request((ok, ng) => new ApiMaterialSell().SendRequest(new System.Collections.Generic.Dictionary<int, int>(), ok, ng)));
		Assert.False(Request((ok, ng) => new ApiMaterialSell().SendRequest(new System.Collections.Generic.Dictionary<int, int> { [2] = 4 }, ok, ng)));

		// Four small stones and 100 gold make a large stone.
		Assert.True(Request((ok, ng) => new ApiMaterialComposite().SendRequest(2, ok, ng)));
		Assert.Equal(3, Material(1));
		Assert.Equal(4, Material(2));
		Assert.Equal(4930, Gold);
		Assert.False(Request((ok, ng) => new ApiMaterialComposite().SendRequest(0, ok, ng)));
	}

	[Fact]
	public void EvolutionAtTheMaxLevelMakesTheNextEquipAndBelowItIsRefused()
	{
		Assert.False(Request((ok, ng) => new ApiEquipEvolution().SendRequest(1, ok, ng)));
		Assert.Equal(11000001, Equip(1).equip_id);

		Assert.True(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(1, new System.Collections.Generic.Dictionary<int, int> { [2] = 1 }, ok, ng)));
		Assert.True(Equip(1).IsMaxLv());
		int gold = Gold;
		Assert.Equal(300, Equip(1).GetEvolutionGold());
		Assert.True(Equip(1).HasAllEvolutionMaterials());
		Assert.True(Request((ok, ng) => new ApiEquipEvolution().SendRequest(1, ok, ng)));
		Assert.Equal(11000002, Equip(1).equip_id);
		Assert.Equal("Silver Sword", Equip(1).Equip.name);
		Assert.Equal(1, Equip(1).EquipLv.lv);
		Assert.Equal(gold - 300, Gold);
		Assert.Equal(1, Material(3));
		// The silver sword's third default slot is added.
		Assert.Equal(3, Equip(1).GetEquipSlotListAll().Count);
	}

	[Fact]
	public void ResolutionBreaksUnwornEquipsIntoMaterialsAndRefusesAWornOne()
	{
		// The hammer below its max level: the type 0 rows (3 small stones).
		Assert.True(Request((ok, ng) => new ApiEquipResolution().SendRequest(new long[] { 2 }, ok, ng)));
		Assert.Null(Equip(2));
		Assert.Equal(13, Material(1));
		Assert.DoesNotContain(UserDataManagerBase.t_user_equip_slot, s => s.user_equip_id == 2);

		// Several at once; the spare sword at its max level gives its type 1 row, the armour type 0.
		Assert.True(Request((ok, ng) => new ApiEquipPowerUp().SendRequest(5, new System.Collections.Generic.Dictionary<int, int> { [2] = 1 }, ok, ng)));
		Assert.True(Request((ok, ng) => new ApiEquipResolution().SendRequest(new long[] { 4, 5 }, ok, ng)));
		Assert.Equal(4, Material(3));
		Assert.Equal(14, Material(1));

		// The worn sword (and the worn cap with it) is refused, and nothing is resolved.
		Assert.False(Request((ok, ng) => new ApiEquipResolution().SendRequest(new long[] { 1 }, ok, ng)));
		Assert.Equal(4120501, ErrorCode);
		Assert.NotNull(Equip(1));
	}

	[Fact]
	public void SmithInvestRaisesItsLevelAndRepairsRestoreDurability()
	{
		Assert.True(Request((ok, ng) => new ApiSmithIndex().SendRequest(ok, ng)));
		Assert.Equal(1000, DatabaseHelper.GetSmithInvest(UserDataManagerBase.t_user.smith_lv).gold);
		Assert.True(Request((ok, ng) => new ApiSmithInvest().SendRequest(ok, ng)));
		Assert.Equal(2, UserDataManagerBase.t_user.smith_lv);
		Assert.Equal(4000, Gold);
		Assert.True(Request((ok, ng) => new ApiSmithInvest().SendRequest(ok, ng)));
		Assert.Equal(3, UserDataManagerBase.t_user.smith_lv);
		// Lv 3 is the top (gold 0).
		Assert.False(Request((ok, ng) => new ApiSmithInvest().SendRequest(ok, ng)));
		Assert.Equal(3, UserDataManagerBase.t_user.smith_lv);

		// The armour at 12 of 30 durability: 40 %, the performance row of 0 % (correction 50).
		Assert.Equal(50, DatabaseHelper.GetMEquipPerformance(Equip(4).GetDurabilityPercentage()).correction);
		Assert.True(Request((ok, ng) => new ApiSmithRepair().SendRequest(4, 4, ok, ng)));
		Assert.True(Equip(4).IsRepairing());
		Assert.Equal("18:00", Equip(4).RepairRemainTime());
		Assert.False(Request((ok, ng) => new ApiSmithReceive().SendRequest(4, ok, ng)));
		// The quick-repair item finishes it at once.
		Assert.True(Request((ok, ng) => new ApiSmithQuick().SendRequest(4, ok, ng)));
		Assert.Equal(30, Equip(4).durability);
		Assert.False(Equip(4).IsRepairing());
		Assert.Equal(100, DatabaseHelper.GetMEquipPerformance(Equip(4).GetDurabilityPercentage()).correction);
		Assert.False(Request((ok, ng) => new ApiSmithRepair().SendRequest(4, 4, ok, ng)));

		// Products: the lv 1 repair kit for 500 gold; one smith employed for m_smith_employ's 10 core stones.
		Assert.True(Request((ok, ng) => new ApiSmithBuy().SendRequest(1, 1, ok, ng)));
		Assert.Equal(500, Gold);
		Assert.Equal(1, UserDataManagerBase.t_user_item.Single(i => i.item_id == 1).num);
		Assert.True(Request((ok, ng) => new ApiSmithEmploy().SendRequest(ok, ng)));
		Assert.Equal(1, UserDataManagerBase.t_user.dia);
	}
}

/// <summary>
/// The equipment jobs run from the start with their input files, as a user past the tutorial taps them: a new user
/// who skipped the tutorial (StartProcess.Skipped), the holdings written into the server's users.json.
/// </summary>
public class EquipmentStartTests : Host
{
	/// <summary>The skipped user's folder with the holdings, each equip row changed as given, and a Guard Up crystal set
	/// in the spare sword's passive slot when asked; returns users.json.</summary>
	string Holdings(Action<JsonObject> equip = null, int gold = 5000, bool guardUpSet = false) => StartProcess.Skipped(DataDir, user =>
	{
		EquipmentJobTests.GiveHoldings(user);
		user["Gold"] = gold;
		if (equip != null) foreach (var e in user["Tables"]["t_user_equip"].AsArray()) equip(e.AsObject());
		if (!guardUpSet) return;
		var slot = user["Tables"]["t_user_equip_slot"].AsArray().Single(s => (int)s["user_equip_id"] == 5 && (int)s["no"] == 2);
		slot["skill_id"] = 2001;
		slot["lv"] = 1;
	});

	static JsonNode User(string users) => JsonNode.Parse(File.ReadAllText(users)).AsObject().First().Value;
	static JsonArray Rows(string users, string table) => User(users)["Tables"][table].AsArray();
	static int Material(string users, int id) => Rows(users, "t_user_material").Where(m => (int)m["material_id"] == id).Sum(m => (int)m["num"]);

	[Fact]
	public void TheMainWeaponIsChangedFromTheTownMenuAndASubOverTheCostIsNotPicked()
	{
		// The armour worn too: sword 3 + cap 2 + armour 3 of the level's 10.
		string users = Holdings(e => { if ((int)e["id"] == 4) e["position_id"] = 4; });
		string[] screens = StartProcess.Run(DataDir, "equip-change.txt").Split("[screen]");
		// The worn gear and its cost; then the hammer picked: its name and the params before and after.
		Assert.Contains("lbl_name_main \"Bronze Sword\"", screens[1]);
		Assert.Contains("lbl_cost_val \"8/10\"", screens[1]);
		// The list filtered to axes: the hammer alone.
		string axes = screens[2].Substring(screens[2].IndexOf("parts_equip_icon_list"));
		Assert.Contains("14000001_256", axes);
		Assert.DoesNotContain("11000001_256", axes);
		Assert.Contains("lbl_name \"Iron Hammer\"", screens[3]);
		Assert.Contains("lbl_patk_main_val \"130\"", screens[3]);
		Assert.Contains("lbl_patk_main_diff \"+30\"", screens[3]);
		Assert.Contains("lbl_cost_val \"9/10\"", screens[4]);
		// A sword as sub would make 12: marked over the cost, and the tap picks nothing.
		Assert.Contains("spr_ov_cost_over", screens[5]);
		Assert.Contains("lbl_name \"装備を選択して下さい\"", screens[5]);
		// The server wears the hammer as the main weapon, the sword comes off, no sub.
		var equips = Rows(users, "t_user_equip");
		Assert.Equal(1, (int)equips.Single(e => (int)e["id"] == 2)["position_id"]);
		Assert.Equal(0, (int)equips.Single(e => (int)e["id"] == 1)["position_id"]);
		Assert.DoesNotContain(equips, e => (int)e["position_id"] == 2);
	}

	[Fact]
	public void TheLookIsChangedFromTheStylistThroughCharacterCreationAndKept()
	{
		string users = Holdings();
		int hair = (int)User(users)["Hair"];
		string log = StartProcess.Run(DataDir, "title-look-change.txt");
		Assert.Contains("[screen] CharaMakeScene", log);
		// The next hair chosen and confirmed (/character/imagechange): the server keeps it, and the town comes back.
		Assert.NotEqual(hair, (int)User(users)["Hair"]);
		Assert.StartsWith(" TownScene", log.Split("[screen]").Last());
	}

	[Fact]
	public void TheUnwornArmourIsPutOnAsTheLookAndTheTownCharacterIsDrawnInIt()
	{
		string users = Holdings();
		string log = StartProcess.Run(DataDir, "equip-avatar.txt");
		string[] screens = log.Split("[screen]");
		// The outfit screen from the stylist: no look over the body yet; the armour picked shows on the left.
		Assert.Contains("parts_avatar_change_right", screens[1]);
		Assert.DoesNotContain("spr_icon_dressed", screens[1]);
		Assert.Contains("lbl_name \"Leather Armour\"", screens[2]);
		// Sent (/equip/change with the dress body): the body's icon marked as the look, the release offered, and the
		// character drawn again in the armour's atlas.
		string body = screens[3].Substring(screens[3].IndexOf("parts_equip_icon_body"));
		Assert.Contains("spr_icon_dressed", body);
		Assert.Contains("31000001_256", body);
		Assert.Contains("btn_release [tap]", screens[3]);
		Assert.Contains("/31000001_Atlas", log.Substring(log.LastIndexOf("[input] tap spr_Abled_btn")));
		// The server keeps the armour as the look over the body (14), not worn; the cap stays worn.
		var equips = Rows(users, "t_user_equip");
		Assert.Equal(14, (int)equips.Single(e => (int)e["id"] == 4)["position_id"]);
		Assert.Equal(3, (int)equips.Single(e => (int)e["id"] == 3)["position_id"]);
	}

	[Fact]
	public void AGuardUpComposedOntoTheSpareSwordsSlotRaisesItsLevelAndOneBeyondTheGoldIsRefused()
	{
		// A Guard Up crystal set in the spare sword's passive slot; 150 gold held.
		string users = Holdings(gold: 150, guardUpSet: true);
		string log = StartProcess.Run(DataDir, "equip-skill-composition.txt");
		string[] screens = log.Split("[screen]");
		Assert.Contains("scr_SkillPlate_Horizon", screens[1]);
		// The slot's Guard Up as the base, then the held crystals as materials; one Guard Up costs lv 1 × the term's 100.
		Assert.Contains("lbl_basename \"Guard Up\"", screens[2]);
		Assert.Contains("lbl_bottom \"x 3\"", screens[3]);
		string confirm = screens[4].Substring(screens[4].IndexOf("dialog_body_skill_composition_confirm"));
		Assert.Contains("lbl_gold_val \"100\"", confirm);
		Assert.Contains("lbl_bottom \"x 1\"", confirm);
		// The effect, then the result: lv 1 to 2.
		Assert.Contains("Panel_SkillComposition_fx(Clone)", screens[5]);
		Assert.Contains("parts_skill_icon_material", screens[5]);
		Assert.Contains("Label_lvVal_Before \"1\"", screens[6]);
		Assert.Contains("Label_lvVal_After \"2\"", screens[6]);
		// Back at the materials: one crystal fewer. The next one's 100 over the 50 left is refused on the client.
		Assert.Contains("lbl_bottom \"x 2\"", screens[7]);
		Assert.Contains("lbl_body \"ゴールドが不足しています。\"", screens[8]);
		Assert.Equal(50, (int)User(users)["Gold"]);
		Assert.Equal(2, (int)Rows(users, "t_user_equip_slot").Single(s => (int)s["user_equip_id"] == 5 && (int)s["no"] == 2)["lv"]);
		Assert.Equal(2, (int)Rows(users, "t_user_skill").Single(s => (int)s["skill_id"] == 2001)["num"]);
		Assert.DoesNotContain("KeyNotFoundException", log);
	}

	[Fact]
	public void APowerUpShowsItsExpAndGoldAndOneBeyondTheGoldHeldIsRefused()
	{
		// The worn sword at 50 exp, half way to lv 2.
		string users = Holdings(e => { if ((int)e["id"] == 1) e["exp"] = 50; }, 1000);
		string log = StartProcess.Run(DataDir, "equip-powerup.txt");
		string[] screens = log.Split("[screen]");
		// The sword picked, no material yet: the decide button is disabled.
		Assert.Contains("lbl_Disabled_btn \"素材決定\"", screens[1]);
		// One small stone: 50 exp for sword cost 3 × 5 gold, in the panel and the confirm dialog.
		Assert.Contains("lbl_exp_val \"50\"", screens[2]);
		Assert.Contains("lbl_gold_val \"15\"", screens[2]);
		Assert.Contains("dialog_body_equip_power_up_confirm", screens[2]);
		Assert.Contains("Panel_Composition_fx_02", screens[3]);
		// The sword's detail after the effect: lv 2, its params and what they gained, its active and passive slots.
		string detail = screens[4].Substring(screens[4].IndexOf("dialog_body_equip_detail"));
		Assert.Contains("lbl_lv_val \"2\"", detail);
		Assert.Contains("lbl_patk_main_val \"150\"", detail);
		Assert.Contains("lbl_patk_main_diff \"+50\"", detail);
		Assert.Matches("parts_skill_hole_0\\s+swt_icon\\s+spr_active_skill[\\s\\S]*parts_skill_hole_1\\s+swt_icon\\s+spr_passive_skill", detail);
		Assert.DoesNotContain("KeyNotFoundException", log);
		// The large stone's 1500 gold over the 985 left: the shortage dialog, and nothing more is sent.
		Assert.Contains("lbl_gold_val \"1,500\"", screens[5]);
		Assert.Contains("lbl_body \"ゴールドが不足しています。\"", screens[5]);
		Assert.Equal(985, (int)User(users)["Gold"]);
		Assert.Equal(100, (int)Rows(users, "t_user_equip").Single(e => (int)e["id"] == 1)["exp"]);
		Assert.Equal(9, Material(users, 1));
		Assert.Equal(3, Material(users, 2));
	}

	[Fact]
	public void AnEquipAtItsMaxLevelEvolvesWithItsEffectAndOneBelowItGetsNoDecide()
	{
		// The spare sword at its max level's exp.
		string users = Holdings(e => { if ((int)e["id"] == 5) e["exp"] = 200; });
		string log = StartProcess.Run(DataDir, "equip-evolution.txt");
		string[] screens = log.Split("[screen]");
		// The plates: the spare sword at lv 3 can evolve; the worn one at lv 1 lacks the level.
		Assert.Contains("_BeforeEquipLvLbl \"Lv.3\"", screens[1]);
		Assert.Contains("_AvailableObj", screens[1]);
		Assert.Contains("_LvLackObj", screens[1]);
		// The worn sword's detail: the gold and materials it takes, but no decide button.
		Assert.Contains("NecessaryGoldLbl \"300\"", screens[2]);
		Assert.DoesNotContain("spr_Abled_btn sprite=", screens[2]);
		// The spare sword's confirm: what it becomes and the gold; the effect's card; the evolved sword's detail.
		Assert.Contains("EvoEquipNameLabel \"Silver Sword\"", screens[3]);
		Assert.Contains("GoldLabel \"300\"", screens[3]);
		Assert.Contains("card_main_root", screens[4]);
		Assert.Contains("lbl_name \"Silver Sword\"", screens[5]);
		Assert.Contains("11000002_256", screens[5]);
		// Its params and its three slots' holes.
		Assert.Contains("lbl_patk_main_val \"150\"", screens[5]);
		Assert.Contains("parts_skill_hole_2", screens[5]);
		Assert.DoesNotContain("KeyNotFoundException", log);
		var equips = Rows(users, "t_user_equip");
		Assert.Equal(11000002, (int)equips.Single(e => (int)e["id"] == 5)["equip_id"]);
		Assert.Equal(11000001, (int)equips.Single(e => (int)e["id"] == 1)["equip_id"]);
		Assert.Equal(4700, (int)User(users)["Gold"]);
		Assert.Equal(1, Material(users, 3));
	}

	[Fact]
	public void TheWornSwordIsNotResolvedAndTheSpareOneBreaksIntoItsMaterials()
	{
		string users = Holdings();
		string[] screens = StartProcess.Run(DataDir, "equip-resolution.txt").Split("[screen]");
		Assert.Contains("lbl_body \"装備中の武具は分解できません。\\n装備を外してから再度お試し下さい。\"", screens[1]);
		// The spare sword below its max level breaks into its type 0 row: 2 small stones (10 + 2).
		Assert.Contains("parts_decomposition_left", screens[2]);
		Assert.Contains("lbl_bottom \"x 2\"", screens[2].Substring(screens[2].IndexOf("parts_decomposition_left")));
		var equips = Rows(users, "t_user_equip");
		Assert.DoesNotContain(equips, e => (int)e["id"] == 5);
		Assert.Contains(equips, e => (int)e["id"] == 1);
		Assert.Equal(12, Material(users, 1));
	}

	[Fact]
	public void NothingChosenCannotBeSoldAndARubySellsForItsGold()
	{
		string users = Holdings();
		string[] screens = StartProcess.Run(DataDir, "equip-material-sell.txt").Split("[screen]");
		Assert.Contains("lbl_Disabled_btn \"売却\"", screens[1]);
		Assert.DoesNotContain("spr_Abled_btn", screens[1]);
		Assert.Contains("lbl_material_name \"Ruby\"", screens[2]);
		Assert.Contains("lbl_gold_val \"300\"", screens[2]);
		Assert.Equal(5300, (int)User(users)["Gold"]);
		Assert.Equal(1, Material(users, 4));
	}

	[Fact]
	public void APassiveCrystalIsSetOverTheSpareSwordsSlotAndNoneFitsTheActiveSlot()
	{
		// A Guard Up crystal set in the spare sword's passive slot.
		string users = Holdings(guardUpSet: true);
		string[] screens = StartProcess.Run(DataDir, "equip-skill-set.txt").Split("[screen]");
		Assert.Contains("scr_SkillPlate_Horizon", screens[1]);
		// The worn sword's active slot (Slash): the list offers none of the passive crystals.
		Assert.Contains("lbl_basename \"Slash\"", screens[2]);
		Assert.DoesNotContain("parts_skill_icon(Clone)", screens[2]);
		// The spare sword's passive slot: both crystals offered with their counts; Power Up picked, the override dialog.
		Assert.Contains("lbl_basename \"Guard Up\"", screens[3]);
		Assert.Contains("lbl_bottom \"x 2\"", screens[3]);
		Assert.Contains("lbl_materialname \"Power Up\"", screens[4]);
		Assert.Contains("dialog_body_skillset_override", screens[4]);
		Assert.Contains("dialog_body_skillset_confirm", screens[5]);
		// Set over it: the slot holds Power Up, one Power Up crystal used, the Guard Up in the slot lost.
		Assert.Equal(2002, (int)Rows(users, "t_user_equip_slot").Single(s => (int)s["user_equip_id"] == 5 && (int)s["no"] == 2)["skill_id"]);
		var skills = Rows(users, "t_user_skill");
		Assert.Equal(1, (int)skills.Single(s => (int)s["skill_id"] == 2002)["num"]);
		Assert.Equal(3, (int)skills.Single(s => (int)s["skill_id"] == 2001)["num"]);
	}
}
