/*
 * Keeps the player's data records as a set of UserData snapshots and replaces them one table at a
 * time. The snapshots live on the manager reached through instance. Static properties read and
 * write the current snapshot directly. Each Update method first checks that the received record or
 * array is not null. It then saves the outgoing value into the last snapshot and has the matching
 * Diff helper compare old against new into the up, add and current-reference snapshots. Only after
 * that does it install the new value as current. Tables held as a single object use a GetUp
 * variant that fills only the up snapshot.
 */
using UnityEngine;

/// <summary>
/// SingletonExecInEdit supplies the static instance member. Every static property and Update method
/// here goes through it, so they all work on the same five snapshot objects for as long as instance
/// returns the same manager.
/// </summary>
public class UserDataManagerBase : SingletonExecInEdit<UserDataManagerBase>{
	/// <summary>
	/// Current values. Every static property getter and setter uses this snapshot, and each Update
	/// method assigns its argument here as its final data step.
	/// </summary>
	public	UserData	_UserDataCur = new UserData();
	/// <summary>
	/// Holds, per table, the value that was current just before the most recent Update call for
	/// that table. Only one step of history is kept: updating with A, then B, then C leaves B here
	/// and C in the current snapshot.
	/// </summary>
	public	UserData	_UserDataLast = new UserData();
	/// <summary>
	/// Filled by the Diff helpers. GetUpAdd writes its third argument with out, and GetUp receives
	/// this field by ref, so every Update call for a table rewrites or hands over its entry here.
	/// </summary>
	public	UserData	_UserDataUp = new UserData();
    /// <summary>
    /// Receives the fifth, out result of each GetUpAdd call. Single-object Update methods never
    /// touch it, so for those tables it keeps whatever was last assigned.
    /// </summary>
    public	UserData	_UserDataUpCurRef = new UserData();
	/// <summary>
	/// Receives the fourth, out result of each GetUpAdd call, so it is reassigned on every array
	/// update. Like the current-reference snapshot, the single-object updates leave it alone.
	/// </summary>
	public	UserData	_UserDataAdd = new UserData();

	/// <summary>
	/// Each static property passes straight through to the same-named field of the current snapshot
	/// and looks up instance on every access. Setting one replaces the field without touching the
	/// last, up, add or current-reference snapshots, unlike the Update methods below.
	/// </summary>
	public static TCampaignSerialList[] t_campaign_serial_list {
		get { return instance._UserDataCur.t_campaign_serial_list; }
		set { instance._UserDataCur.t_campaign_serial_list = value; }
	}
	public static TGachaResult[] t_gacha_result {
		get { return instance._UserDataCur.t_gacha_result; }
		set { instance._UserDataCur.t_gacha_result = value; }
	}
	public static TPhotonStatus[] t_photon_status {
		get { return instance._UserDataCur.t_photon_status; }
		set { instance._UserDataCur.t_photon_status = value; }
	}
	/// <summary>
	/// t_user and the other single-record properties hold one object rather than an array. Their
	/// Update methods use GetUp instead of GetUpAdd.
	/// </summary>
	public static TUser t_user {
		get { return instance._UserDataCur.t_user; }
		set { instance._UserDataCur.t_user = value; }
	}
	public static TUserAchievement[] t_user_achievement {
		get { return instance._UserDataCur.t_user_achievement; }
		set { instance._UserDataCur.t_user_achievement = value; }
	}
	public static TUserCharacter t_user_character {
		get { return instance._UserDataCur.t_user_character; }
		set { instance._UserDataCur.t_user_character = value; }
	}
	public static TUserDevice t_user_device {
		get { return instance._UserDataCur.t_user_device; }
		set { instance._UserDataCur.t_user_device = value; }
	}
	public static TUserDeviceData[] t_user_device_data {
		get { return instance._UserDataCur.t_user_device_data; }
		set { instance._UserDataCur.t_user_device_data = value; }
	}
	public static TUserEquip[] t_user_equip {
		get { return instance._UserDataCur.t_user_equip; }
		set { instance._UserDataCur.t_user_equip = value; }
	}
	public static TUserEquipEvaluation[] t_user_equip_evaluation {
		get { return instance._UserDataCur.t_user_equip_evaluation; }
		set { instance._UserDataCur.t_user_equip_evaluation = value; }
	}
	public static TUserEquipRecord[] t_user_equip_record {
		get { return instance._UserDataCur.t_user_equip_record; }
		set { instance._UserDataCur.t_user_equip_record = value; }
	}
	public static TUserEquipSlot[] t_user_equip_slot {
		// The getter reads visible_t_user_equip_slot while the setter writes t_user_equip_slot, so
		// a value assigned here is not necessarily what a later read returns. What the visible_
		// member yields is decided inside UserData.
		get { return instance._UserDataCur.visible_t_user_equip_slot; }
		set { instance._UserDataCur.t_user_equip_slot = value; }
	}
	public static TUserEventPoints t_user_event_points {
		get { return instance._UserDataCur.t_user_event_points; }
		set { instance._UserDataCur.t_user_event_points = value; }
	}
	public static TUserEventStamina t_user_event_stamina {
		get { return instance._UserDataCur.t_user_event_stamina; }
		set { instance._UserDataCur.t_user_event_stamina = value; }
	}
	public static TUserFriend[] t_user_friend {
		get { return instance._UserDataCur.t_user_friend; }
		set { instance._UserDataCur.t_user_friend = value; }
	}
	public static TUserGacha[] t_user_gacha {
		get { return instance._UserDataCur.t_user_gacha; }
		set { instance._UserDataCur.t_user_gacha = value; }
	}
	public static TUserGachaLogic[] t_user_gacha_logic {
		get { return instance._UserDataCur.t_user_gacha_logic; }
		set { instance._UserDataCur.t_user_gacha_logic = value; }
	}
	public static TUserGachaTicket[] t_user_gacha_ticket {
		get { return instance._UserDataCur.t_user_gacha_ticket; }
		set { instance._UserDataCur.t_user_gacha_ticket = value; }
	}
	public static TUserInvited[] t_user_invited {
		get { return instance._UserDataCur.t_user_invited; }
		set { instance._UserDataCur.t_user_invited = value; }
	}
	public static TUserItem[] t_user_item {
		get { return instance._UserDataCur.t_user_item; }
		set { instance._UserDataCur.t_user_item = value; }
	}
	public static TUserLogin t_user_login {
		get { return instance._UserDataCur.t_user_login; }
		set { instance._UserDataCur.t_user_login = value; }
	}
	public static TUserMaterial[] t_user_material {
		get { return instance._UserDataCur.t_user_material; }
		set { instance._UserDataCur.t_user_material = value; }
	}
	public static TUserMultiBattlePoints[] t_user_multi_battle_points {
		get { return instance._UserDataCur.t_user_multi_battle_points; }
		set { instance._UserDataCur.t_user_multi_battle_points = value; }
	}
	public static TUserNormalAchievements[] t_user_normal_achievements {
		get { return instance._UserDataCur.t_user_normal_achievements; }
		set { instance._UserDataCur.t_user_normal_achievements = value; }
	}
	public static TUserPresent[] t_user_present {
		get { return instance._UserDataCur.t_user_present; }
		set { instance._UserDataCur.t_user_present = value; }
	}
	public static TUserQuest[] t_user_quest {
		get { return instance._UserDataCur.t_user_quest; }
		set { instance._UserDataCur.t_user_quest = value; }
	}
	public static TUserQuestBattle t_user_quest_battle {
		get { return instance._UserDataCur.t_user_quest_battle; }
		set { instance._UserDataCur.t_user_quest_battle = value; }
	}
	public static TUserQuestBattleHistory[] t_user_quest_battle_history {
		get { return instance._UserDataCur.t_user_quest_battle_history; }
		set { instance._UserDataCur.t_user_quest_battle_history = value; }
	}
	public static TUserQuestBattleMember[] t_user_quest_battle_member {
		get { return instance._UserDataCur.t_user_quest_battle_member; }
		set { instance._UserDataCur.t_user_quest_battle_member = value; }
	}
	public static TUserRankingStatus[] t_user_ranking_status {
		get { return instance._UserDataCur.t_user_ranking_status; }
		set { instance._UserDataCur.t_user_ranking_status = value; }
	}
	public static TUserRewardExchanged[] t_user_reward_exchanged {
		get { return instance._UserDataCur.t_user_reward_exchanged; }
		set { instance._UserDataCur.t_user_reward_exchanged = value; }
	}
	public static TUserSkill[] t_user_skill {
		// Same split as the equipment-slot property: reads come from visible_t_user_skill and
		// writes go to t_user_skill.
		get { return instance._UserDataCur.visible_t_user_skill; }
		set { instance._UserDataCur.t_user_skill = value; }
	}
	public static TUserStatus[] t_user_status {
		get { return instance._UserDataCur.t_user_status; }
		set { instance._UserDataCur.t_user_status = value; }
	}
	public static TUserTitle[] t_user_title {
		get { return instance._UserDataCur.t_user_title; }
		set { instance._UserDataCur.t_user_title = value; }
	}
	public static TUserTownScenario[] t_user_town_scenario {
		get { return instance._UserDataCur.t_user_town_scenario; }
		set { instance._UserDataCur.t_user_town_scenario = value; }
	}
	public static TUserWeaponSkill[] t_user_weapon_skill {
		get { return instance._UserDataCur.t_user_weapon_skill; }
		set { instance._UserDataCur.t_user_weapon_skill = value; }
	}

	/// <summary>
	/// Shared pattern for every array table: guard, remember the outgoing array in the last
	/// snapshot, diff the outgoing current array against the incoming one, then install the
	/// incoming one. Example: with current array A and argument B, afterwards last holds A, current
	/// holds B, and the three diff fields hold what GetUpAdd derived from A and B.
	/// </summary>
	public static void UpdateTCampaignSerialList(TCampaignSerialList[] aResult){
		// A null argument means no change to any snapshot. An empty array is not null, so it
		// passes this check and replaces the current array with an empty one.
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		// Must run before the final assignment, otherwise the last snapshot would receive the new
		// array instead of the old one.
		mgr._UserDataLast.t_campaign_serial_list = t_campaign_serial_list;
		// The diff is taken against the current field before it is overwritten. Moving the final
		// assignment above this call would compare the new array with itself.
		TCampaignSerialListDiff.GetUpAdd(mgr._UserDataCur.t_campaign_serial_list, aResult, out mgr._UserDataUp.t_campaign_serial_list, out mgr._UserDataAdd.t_campaign_serial_list, out mgr._UserDataUpCurRef.t_campaign_serial_list);
		// The snapshot stores the argument array itself, so later changes the caller makes to the
		// elements of aResult show up in the current data.
		mgr._UserDataCur.t_campaign_serial_list = aResult;
	}
	/// <summary>
	/// Each call overwrites all three diff fields for gacha results, so a caller that needs the
	/// previous diff has to read it before calling again.
	/// </summary>
	public static void UpdateTGachaResult(TGachaResult[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_gacha_result = t_gacha_result;
		TGachaResultDiff.GetUpAdd(mgr._UserDataCur.t_gacha_result, aResult, out mgr._UserDataUp.t_gacha_result, out mgr._UserDataAdd.t_gacha_result, out mgr._UserDataUpCurRef.t_gacha_result);
		mgr._UserDataCur.t_gacha_result = aResult;
	}
	public static void UpdateTPhotonStatus(TPhotonStatus[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		// The manager is fetched once into mgr for the snapshot accesses, while this right-hand
		// side goes through the static property, which fetches instance again.
		mgr._UserDataLast.t_photon_status = t_photon_status;
		TPhotonStatusDiff.GetUpAdd(mgr._UserDataCur.t_photon_status, aResult, out mgr._UserDataUp.t_photon_status, out mgr._UserDataAdd.t_photon_status, out mgr._UserDataUpCurRef.t_photon_status);
		mgr._UserDataCur.t_photon_status = aResult;
	}
	/// <summary>
	/// Single-object update. The diff comes from TUserDiff.GetUp, which produces no add or
	/// current-reference result, and the tutorial step is synced afterwards.
	/// </summary>
	public static void UpdateTUser(TUser aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user = t_user;
		// The old value is read through the t_user property, which returns the current snapshot's
		// field, so this compares the outgoing record with aResult. The up field is passed by ref,
		// so GetUp receives its previous contents and may keep or replace them.
		TUserDiff.GetUp(t_user, aResult, ref mgr._UserDataUp.t_user);
		mgr._UserDataCur.t_user = aResult;
		// Runs after the current snapshot is replaced, so any code reached from SetTutorialStep
		// that reads t_user already sees the new record. Outside the tutorial, the tutorial value
		// in aResult is not forwarded anywhere.
		if (TutorialManager.IsTutorial()) {
			TutorialManager.SetTutorialStep(aResult.tutorial);
		}
	}
	public static void UpdateTUserAchievement(TUserAchievement[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_achievement = t_user_achievement;
		TUserAchievementDiff.GetUpAdd(mgr._UserDataCur.t_user_achievement, aResult, out mgr._UserDataUp.t_user_achievement, out mgr._UserDataAdd.t_user_achievement, out mgr._UserDataUpCurRef.t_user_achievement);
		mgr._UserDataCur.t_user_achievement = aResult;
	}
	/// <summary>
	/// Same single-object sequence as UpdateTUser, without the tutorial step. The add and
	/// current-reference snapshots keep their earlier t_user_character values.
	/// </summary>
	public static void UpdateTUserCharacter(TUserCharacter aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_character = t_user_character;
		TUserCharacterDiff.GetUp(t_user_character, aResult, ref mgr._UserDataUp.t_user_character);
		mgr._UserDataCur.t_user_character = aResult;
	}
	public static void UpdateTUserDevice(TUserDevice aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_device = t_user_device;
		TUserDeviceDiff.GetUp(t_user_device, aResult, ref mgr._UserDataUp.t_user_device);
		mgr._UserDataCur.t_user_device = aResult;
	}
	public static void UpdateTUserDeviceData(TUserDeviceData[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_device_data = t_user_device_data;
		TUserDeviceDataDiff.GetUpAdd(mgr._UserDataCur.t_user_device_data, aResult, out mgr._UserDataUp.t_user_device_data, out mgr._UserDataAdd.t_user_device_data, out mgr._UserDataUpCurRef.t_user_device_data);
		mgr._UserDataCur.t_user_device_data = aResult;
	}
	public static void UpdateTUserEquip(TUserEquip[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_equip = t_user_equip;
		TUserEquipDiff.GetUpAdd(mgr._UserDataCur.t_user_equip, aResult, out mgr._UserDataUp.t_user_equip, out mgr._UserDataAdd.t_user_equip, out mgr._UserDataUpCurRef.t_user_equip);
		mgr._UserDataCur.t_user_equip = aResult;
	}
	public static void UpdateTUserEquipEvaluation(TUserEquipEvaluation[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_equip_evaluation = t_user_equip_evaluation;
		TUserEquipEvaluationDiff.GetUpAdd(mgr._UserDataCur.t_user_equip_evaluation, aResult, out mgr._UserDataUp.t_user_equip_evaluation, out mgr._UserDataAdd.t_user_equip_evaluation, out mgr._UserDataUpCurRef.t_user_equip_evaluation);
		mgr._UserDataCur.t_user_equip_evaluation = aResult;
	}
	public static void UpdateTUserEquipRecord(TUserEquipRecord[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_equip_record = t_user_equip_record;
		TUserEquipRecordDiff.GetUpAdd(mgr._UserDataCur.t_user_equip_record, aResult, out mgr._UserDataUp.t_user_equip_record, out mgr._UserDataAdd.t_user_equip_record, out mgr._UserDataUpCurRef.t_user_equip_record);
		mgr._UserDataCur.t_user_equip_record = aResult;
	}
	/// <summary>
	/// Equipment slots differ from the other array tables in what reaches the last snapshot.
	/// </summary>
	public static void UpdateTUserEquipSlot(TUserEquipSlot[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		// Reads through the static property, whose getter returns visible_t_user_equip_slot, so
		// the last snapshot gets that value. The diff below is instead handed the raw
		// t_user_equip_slot field of the current snapshot.
		mgr._UserDataLast.t_user_equip_slot = t_user_equip_slot;
		TUserEquipSlotDiff.GetUpAdd(mgr._UserDataCur.t_user_equip_slot, aResult, out mgr._UserDataUp.t_user_equip_slot, out mgr._UserDataAdd.t_user_equip_slot, out mgr._UserDataUpCurRef.t_user_equip_slot);
		mgr._UserDataCur.t_user_equip_slot = aResult;
	}
	public static void UpdateTUserEventPoints(TUserEventPoints aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_event_points = t_user_event_points;
		// If the current event points are still null, that null is what GetUp receives as the old
		// value; how it is handled is up to TUserEventPointsDiff.
		TUserEventPointsDiff.GetUp(t_user_event_points, aResult, ref mgr._UserDataUp.t_user_event_points);
		mgr._UserDataCur.t_user_event_points = aResult;
	}
	public static void UpdateTUserEventStamina(TUserEventStamina aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_event_stamina = t_user_event_stamina;
		TUserEventStaminaDiff.GetUp(t_user_event_stamina, aResult, ref mgr._UserDataUp.t_user_event_stamina);
		mgr._UserDataCur.t_user_event_stamina = aResult;
	}
	public static void UpdateTUserFriend(TUserFriend[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_friend = t_user_friend;
		TUserFriendDiff.GetUpAdd(mgr._UserDataCur.t_user_friend, aResult, out mgr._UserDataUp.t_user_friend, out mgr._UserDataAdd.t_user_friend, out mgr._UserDataUpCurRef.t_user_friend);
		mgr._UserDataCur.t_user_friend = aResult;
	}
	/// <summary>
	/// The three gacha tables below are diffed independently, each with its own Diff type, so
	/// updating one leaves the diff fields of the others untouched.
	/// </summary>
	public static void UpdateTUserGacha(TUserGacha[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_gacha = t_user_gacha;
		TUserGachaDiff.GetUpAdd(mgr._UserDataCur.t_user_gacha, aResult, out mgr._UserDataUp.t_user_gacha, out mgr._UserDataAdd.t_user_gacha, out mgr._UserDataUpCurRef.t_user_gacha);
		mgr._UserDataCur.t_user_gacha = aResult;
	}
	public static void UpdateTUserGachaLogic(TUserGachaLogic[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_gacha_logic = t_user_gacha_logic;
		TUserGachaLogicDiff.GetUpAdd(mgr._UserDataCur.t_user_gacha_logic, aResult, out mgr._UserDataUp.t_user_gacha_logic, out mgr._UserDataAdd.t_user_gacha_logic, out mgr._UserDataUpCurRef.t_user_gacha_logic);
		mgr._UserDataCur.t_user_gacha_logic = aResult;
	}
	public static void UpdateTUserGachaTicket(TUserGachaTicket[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_gacha_ticket = t_user_gacha_ticket;
		TUserGachaTicketDiff.GetUpAdd(mgr._UserDataCur.t_user_gacha_ticket, aResult, out mgr._UserDataUp.t_user_gacha_ticket, out mgr._UserDataAdd.t_user_gacha_ticket, out mgr._UserDataUpCurRef.t_user_gacha_ticket);
		mgr._UserDataCur.t_user_gacha_ticket = aResult;
	}
	public static void UpdateTUserInvited(TUserInvited[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_invited = t_user_invited;
		TUserInvitedDiff.GetUpAdd(mgr._UserDataCur.t_user_invited, aResult, out mgr._UserDataUp.t_user_invited, out mgr._UserDataAdd.t_user_invited, out mgr._UserDataUpCurRef.t_user_invited);
		mgr._UserDataCur.t_user_invited = aResult;
	}
	public static void UpdateTUserItem(TUserItem[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_item = t_user_item;
		TUserItemDiff.GetUpAdd(mgr._UserDataCur.t_user_item, aResult, out mgr._UserDataUp.t_user_item, out mgr._UserDataAdd.t_user_item, out mgr._UserDataUpCurRef.t_user_item);
		mgr._UserDataCur.t_user_item = aResult;
	}
	/// <summary>
	/// Login data is a single record, so only the up snapshot is refreshed, by ref, from the
	/// comparison of the old and new login objects.
	/// </summary>
	public static void UpdateTUserLogin(TUserLogin aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_login = t_user_login;
		TUserLoginDiff.GetUp(t_user_login, aResult, ref mgr._UserDataUp.t_user_login);
		mgr._UserDataCur.t_user_login = aResult;
	}
	/// <summary>
	/// If the array that is already current is passed in again, the last snapshot, the old value
	/// and the new value all refer to that one array, so the diff compares the array with itself.
	/// </summary>
	public static void UpdateTUserMaterial(TUserMaterial[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_material = t_user_material;
		TUserMaterialDiff.GetUpAdd(mgr._UserDataCur.t_user_material, aResult, out mgr._UserDataUp.t_user_material, out mgr._UserDataAdd.t_user_material, out mgr._UserDataUpCurRef.t_user_material);
		mgr._UserDataCur.t_user_material = aResult;
	}
	public static void UpdateTUserMultiBattlePoints(TUserMultiBattlePoints[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_multi_battle_points = t_user_multi_battle_points;
		TUserMultiBattlePointsDiff.GetUpAdd(mgr._UserDataCur.t_user_multi_battle_points, aResult, out mgr._UserDataUp.t_user_multi_battle_points, out mgr._UserDataAdd.t_user_multi_battle_points, out mgr._UserDataUpCurRef.t_user_multi_battle_points);
		mgr._UserDataCur.t_user_multi_battle_points = aResult;
	}
	public static void UpdateTUserNormalAchievements(TUserNormalAchievements[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_normal_achievements = t_user_normal_achievements;
		TUserNormalAchievementsDiff.GetUpAdd(mgr._UserDataCur.t_user_normal_achievements, aResult, out mgr._UserDataUp.t_user_normal_achievements, out mgr._UserDataAdd.t_user_normal_achievements, out mgr._UserDataUpCurRef.t_user_normal_achievements);
		mgr._UserDataCur.t_user_normal_achievements = aResult;
	}
	public static void UpdateTUserPresent(TUserPresent[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_present = t_user_present;
		TUserPresentDiff.GetUpAdd(mgr._UserDataCur.t_user_present, aResult, out mgr._UserDataUp.t_user_present, out mgr._UserDataAdd.t_user_present, out mgr._UserDataUpCurRef.t_user_present);
		mgr._UserDataCur.t_user_present = aResult;
	}
	public static void UpdateTUserQuest(TUserQuest[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_quest = t_user_quest;
		TUserQuestDiff.GetUpAdd(mgr._UserDataCur.t_user_quest, aResult, out mgr._UserDataUp.t_user_quest, out mgr._UserDataAdd.t_user_quest, out mgr._UserDataUpCurRef.t_user_quest);
		mgr._UserDataCur.t_user_quest = aResult;
	}
	/// <summary>
	/// Quest battle is a single record, while its history and members below are separate arrays
	/// with their own Update methods. Refreshing all three takes three calls, since none of these
	/// methods calls another.
	/// </summary>
	public static void UpdateTUserQuestBattle(TUserQuestBattle aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_quest_battle = t_user_quest_battle;
		TUserQuestBattleDiff.GetUp(t_user_quest_battle, aResult, ref mgr._UserDataUp.t_user_quest_battle);
		mgr._UserDataCur.t_user_quest_battle = aResult;
	}
	public static void UpdateTUserQuestBattleHistory(TUserQuestBattleHistory[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_quest_battle_history = t_user_quest_battle_history;
		TUserQuestBattleHistoryDiff.GetUpAdd(mgr._UserDataCur.t_user_quest_battle_history, aResult, out mgr._UserDataUp.t_user_quest_battle_history, out mgr._UserDataAdd.t_user_quest_battle_history, out mgr._UserDataUpCurRef.t_user_quest_battle_history);
		mgr._UserDataCur.t_user_quest_battle_history = aResult;
	}
	public static void UpdateTUserQuestBattleMember(TUserQuestBattleMember[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_quest_battle_member = t_user_quest_battle_member;
		TUserQuestBattleMemberDiff.GetUpAdd(mgr._UserDataCur.t_user_quest_battle_member, aResult, out mgr._UserDataUp.t_user_quest_battle_member, out mgr._UserDataAdd.t_user_quest_battle_member, out mgr._UserDataUpCurRef.t_user_quest_battle_member);
		mgr._UserDataCur.t_user_quest_battle_member = aResult;
	}
	public static void UpdateTUserRankingStatus(TUserRankingStatus[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_ranking_status = t_user_ranking_status;
		TUserRankingStatusDiff.GetUpAdd(mgr._UserDataCur.t_user_ranking_status, aResult, out mgr._UserDataUp.t_user_ranking_status, out mgr._UserDataAdd.t_user_ranking_status, out mgr._UserDataUpCurRef.t_user_ranking_status);
		mgr._UserDataCur.t_user_ranking_status = aResult;
	}
	public static void UpdateTUserRewardExchanged(TUserRewardExchanged[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_reward_exchanged = t_user_reward_exchanged;
		TUserRewardExchangedDiff.GetUpAdd(mgr._UserDataCur.t_user_reward_exchanged, aResult, out mgr._UserDataUp.t_user_reward_exchanged, out mgr._UserDataAdd.t_user_reward_exchanged, out mgr._UserDataUpCurRef.t_user_reward_exchanged);
		mgr._UserDataCur.t_user_reward_exchanged = aResult;
	}
	/// <summary>
	/// Skills show the same getter split as equipment slots.
	/// </summary>
	public static void UpdateTUserSkill(TUserSkill[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		// As in the equipment-slot update, this stores the visible_t_user_skill value in the last
		// snapshot, while the diff compares the raw t_user_skill field with aResult.
		mgr._UserDataLast.t_user_skill = t_user_skill;
		TUserSkillDiff.GetUpAdd(mgr._UserDataCur.t_user_skill, aResult, out mgr._UserDataUp.t_user_skill, out mgr._UserDataAdd.t_user_skill, out mgr._UserDataUpCurRef.t_user_skill);
		mgr._UserDataCur.t_user_skill = aResult;
	}
	public static void UpdateTUserStatus(TUserStatus[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_status = t_user_status;
		TUserStatusDiff.GetUpAdd(mgr._UserDataCur.t_user_status, aResult, out mgr._UserDataUp.t_user_status, out mgr._UserDataAdd.t_user_status, out mgr._UserDataUpCurRef.t_user_status);
		mgr._UserDataCur.t_user_status = aResult;
	}
	public static void UpdateTUserTitle(TUserTitle[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_title = t_user_title;
		TUserTitleDiff.GetUpAdd(mgr._UserDataCur.t_user_title, aResult, out mgr._UserDataUp.t_user_title, out mgr._UserDataAdd.t_user_title, out mgr._UserDataUpCurRef.t_user_title);
		mgr._UserDataCur.t_user_title = aResult;
	}
	public static void UpdateTUserTownScenario(TUserTownScenario[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_town_scenario = t_user_town_scenario;
		TUserTownScenarioDiff.GetUpAdd(mgr._UserDataCur.t_user_town_scenario, aResult, out mgr._UserDataUp.t_user_town_scenario, out mgr._UserDataAdd.t_user_town_scenario, out mgr._UserDataUpCurRef.t_user_town_scenario);
		mgr._UserDataCur.t_user_town_scenario = aResult;
	}
	/// <summary>
	/// Last of the array tables. No method here updates every table at once, so a caller holding a
	/// full data set must call each Update method it needs, and the order of those calls decides
	/// which diff fields are filled first.
	/// </summary>
	public static void UpdateTUserWeaponSkill(TUserWeaponSkill[] aResult){
		if (aResult == null) return;
		UserDataManagerBase mgr = instance;
		mgr._UserDataLast.t_user_weapon_skill = t_user_weapon_skill;
		TUserWeaponSkillDiff.GetUpAdd(mgr._UserDataCur.t_user_weapon_skill, aResult, out mgr._UserDataUp.t_user_weapon_skill, out mgr._UserDataAdd.t_user_weapon_skill, out mgr._UserDataUpCurRef.t_user_weapon_skill);
		mgr._UserDataCur.t_user_weapon_skill = aResult;
	}
}
