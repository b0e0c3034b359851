/*
 * Reads game master data from a SQLite database through DatabaseManager and hands it back as typed
 * rows, raw IDictionary rows or DataRow lists. Most methods build one SELECT, either by joining
 * strings or with {0}-style placeholders, and return the first row or every row. Some combine
 * queries with the server clock from ApiServerTime to keep only rows whose period is active.
 * Others read player state from UserDataManager and UserDataManagerBase to pick the town or quest
 * scenario to play. The class keeps no state of its own, and the code here treats a null result
 * from ExecuteQueryFirst as "no matching row".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// SQLiteヘルパー
/// </summary>
public static class DatabaseHelper {

    /// <summary>
    /// Returns the terms whose period covers the current server time, with from_at inclusive and
    /// to_at exclusive. GetMNormalRankingInfo, GetMNormalAchievementInfo and GetMBannerList use
    /// this list as the set of active terms.
    /// </summary>
    public static IList<MTerms> GetMTerms()
    {
        // The bounds are compared as text. The order is chronological only while TimeString and
        // the stored columns share one fixed-width layout, such as the yyyy-MM-dd HH:mm:ss that
        // this class parses elsewhere.
        string sql = "SELECT * FROM m_terms WHERE from_at <= '" + ApiServerTime.TimeString + "' and to_at > '" + ApiServerTime.TimeString + "'";
        return DatabaseManager.ExecuteQuery<MTerms>(sql);
    }

    /// <summary>
    /// Same filter as GetMTerms, but the upper bound is close_at instead of to_at. A term therefore
    /// stays in this list after its to_at until close_at passes, and GetNowHeldEvent relies on this
    /// longer window.
    /// </summary>
    public static IList<MTerms> GetMTermsCloseAt() {
        string sql = "SELECT * FROM m_terms WHERE from_at <= '" + ApiServerTime.TimeString + "' and close_at > '" + ApiServerTime.TimeString + "'";
        return DatabaseManager.ExecuteQuery<MTerms>(sql);
    }

    /// <summary>
    /// Looks up one term by id with no period filter, so a term that has already ended is still
    /// returned.
    /// </summary>
    public static MTerms GetMTermsById(int aId) {
        return DatabaseManager.ExecuteQueryFirst<MTerms>("SELECT * FROM m_terms WHERE id = " + aId);
    }

    /// <summary>
    /// Returns null when no commodity type has this id.
    /// </summary>
    public static MCommodityType GetCommodityType(int id) {
        return DatabaseManager.ExecuteQueryFirst<MCommodityType>("SELECT * FROM m_commodity_type WHERE id = " + id);
    }

    public static IList<MCommodityType> GetComodityTypeList() {
        return DatabaseManager.ExecuteQuery<MCommodityType>("SELECT * FROM m_commodity_type");
    }

    public static MItem GetMItem(int id) {
        return DatabaseManager.ExecuteQueryFirst<MItem>("SELECT * FROM m_item WHERE id = " + id);
    }

    public static MTitle GetMTitle(int id) {
        return DatabaseManager.ExecuteQueryFirst<MTitle>("SELECT * FROM m_title WHERE id = " + id);
    }

    public static IList<MTitle> GetTitles() {
        return DatabaseManager.ExecuteQuery<MTitle>("SELECT * FROM m_title");
    }

    /// <summary>
    /// Picks the level whose inclusive min_exp to max_exp range contains point. With ranges 0–99
    /// and 100–199, a point of 100 gives the second row. If the ranges overlap, the first row
    /// SQLite returns wins.
    /// </summary>
    public static MUserLv GetUserLvByPoint(int point = 0) {
        return DatabaseManager.ExecuteQueryFirst<MUserLv>("SELECT * FROM m_user_lv WHERE min_exp <= " + point + " AND max_exp >= " + point);
    }

    /// <summary>
    /// ユーザーランク情報を取得する
    /// </summary>
    public static MUserLv GetUserLvByLv(int lv = 0)
    {
        // Matches the level number directly, without looking at experience ranges.
        return DatabaseManager.ExecuteQueryFirst<MUserLv>("SELECT * FROM m_user_lv WHERE lv = " + lv);
    }

    /// <summary>
    /// イベント情報を取得する
    /// </summary>
    public static MTerms GetMTerms(int aTermId)
    {
        // Runs the same query as GetMTermsById and has no period filter.
        return DatabaseManager.ExecuteQueryFirst<MTerms>("SELECT * FROM m_terms WHERE id = " + aTermId);
    }

    /// <summary>
    /// AllイベントIDに対応したm_reward情報を取得
    /// </summary>
    public static IList<MEventRewards> GetMEventRewards(int aEventId, int aRewardId)
    {
        // The arguments fill the placeholders by position, so aRewardId goes into id and aEventId
        // into event_id, the reverse of the parameter order.
        return DatabaseManager.ExecuteQuery<MEventRewards>("SELECT * FROM m_event_rewards WHERE id = {0} AND event_id = {1}", aRewardId, aEventId);
    }

    public static IList<MNormalRewards> GetMNormalRewards(int aRewardId)
    {
        // Returns every row that shares this id, because one reward id can stand for several
        // reward lines.
        return DatabaseManager.ExecuteQuery<MNormalRewards>("SELECT * FROM m_normal_rewards WHERE id = " + aRewardId);
    }

    /// <summary>
    /// イベント順位情報を取得する
    /// </summary>
    public static IList<MEventRankingInfo> GetMEventRankingInfo(int aEventId)
    {
        // Returns all ranking rows of the event, in the order SQLite gives them.
        return DatabaseManager.ExecuteQuery<MEventRankingInfo>("SELECT * FROM m_event_ranking_info WHERE event_id = " + aEventId);
    }

    /// <summary>
    /// イベント交換情報を取得する
    /// </summary>
    public static IList<MEventExchangeInfo> GetMEventExchangeInfo(int aEventId)
    {
        return DatabaseManager.ExecuteQuery<MEventExchangeInfo>("SELECT * FROM m_event_exchange_info WHERE event_id = " + aEventId);
    }

    /// <summary>
    /// 通常ランキング情報を取得する
    /// </summary>
    /// <returns></returns>
    public static IList<MNormalRankingInfo> GetMNormalRankingInfo()
    {
        // Only terms active right now count. A ranking row tied to an ended term is never
        // returned.
        IList<MTerms> terms = GetMTerms();
        // Returns null, not an empty list, when no term is active. The term_id 0 rows below are
        // then skipped as well, so callers must check for null.
        if (terms.Count == 0) return null;

        List<MNormalRankingInfo> result = new List<MNormalRankingInfo>() {};

        IList<MNormalRankingInfo> temp;
        // 現存するmterms本体の通常ランキングを一括取得
        for (int i = 0; i < terms.Count; i++){
            // Runs one query per active term. With active terms 4 and 9, this makes two queries
            // plus the term_id 0 query below, and the rows are grouped in term order.
            temp = DatabaseManager.ExecuteQuery<MNormalRankingInfo>("SELECT * FROM m_normal_ranking_info WHERE term_id = " + terms[i].id);
            // A null query result adds nothing, so the other terms still count.
            if (temp != null){
                result.AddRange(temp);
            }
        }
        // term_id が 0 の通常ランキングを取得
        temp = DatabaseManager.ExecuteQuery<MNormalRankingInfo>("SELECT * FROM m_normal_ranking_info WHERE term_id = 0");
        // Rows with term_id 0 belong to no term. They are appended last and appear whenever at
        // least one term is active.
        if (temp != null)
        {
            result.AddRange(temp);
        }
        return result;
    }

    //-------------------------------------------------------
    // 通常クエスト達成条件情報
    //-------------------------------------------------------
    public static IList<MNormalAchievementInfo> GetMNormalAchievementInfo()
    {
        // Term-bound rows for today's weekday take priority, and the weekday's term_id 0 rows are
        // a fallback only. Suppose today's week value has a row for term 5 and a row for term 0.
        // While term 5 is active, only the term 5 row comes back. Once it has ended, only the term
        // 0 row does.
        IList<MTerms> terms = GetMTerms();
        List<MNormalAchievementInfo> result = new List<MNormalAchievementInfo>();

        List<MNormalAchievementInfo> selectAchievementInfo = new List<MNormalAchievementInfo>();

        // 全てのMNormalAchievementInfoマスタ
        IList<MNormalAchievementInfo> all = DatabaseManager.ExecuteQuery<MNormalAchievementInfo>("SELECT * FROM m_normal_achievement_info");

        // The integer from ApiServerTime.DayOfWeek is compared as is with each row's week column.
        // The table must use the same numbering for every day.
        int week = (int)ApiServerTime.DayOfWeek();

        // 一週間のサイクルをループするために、曜日で絞り込みを実施する
        selectAchievementInfo = all.Where(item => item.week == week).ToList();

        foreach (MNormalAchievementInfo achievementInfo in selectAchievementInfo)
        {
            // Rows with term_id 0 are skipped in this first pass. They are used only by the
            // fallback below.
            if (achievementInfo.term_id != 0)
            {
                // The row is matched only against terms that GetMTerms already judged active. A
                // term_id missing from that list gives no match, and the row is dropped.
                List<MTerms> selectTerms = terms.Where(item => item.id == achievementInfo.term_id).ToList();
                foreach (MTerms term in selectTerms)
                {
                    if (term != null)
                    {
                        // ParseExact with a null provider uses the current culture and throws
                        // FormatException if from_at or to_at does not follow this exact layout.
                        DateTime start = DateTime.ParseExact(term.from_at, "yyyy-MM-dd HH:mm:ss", null);
                        DateTime end = DateTime.ParseExact(term.to_at, "yyyy-MM-dd HH:mm:ss", null);
                        // Here the current time comes from ApiServerTime.Time as a Unix time
                        // converted to DateTime, not from the TimeString used in the SQL.
                        DateTime now = UnixTime.FromUnixTime(ApiServerTime.Time);


                        // Both ends are inclusive here, while GetMTerms excludes to_at. A row is
                        // kept only if it passes both checks, so at exactly to_at the term is
                        // already missing from terms.
                        if (start <= now && end >= now)
                        {
                            result.Add(achievementInfo);
                        }
                    }
                    else
                    {
                        // This branch logs with the row's reward_id when a null entry turns up
                        // among the matched terms. The row is then not added.
                        Debug.LogError("reward_id = " + achievementInfo.reward_id + " のmTermsが無い！！！！");
                    }
                }
            }
        }

        // Any active term-bound row wins outright, and the weekday's term_id 0 rows are then left
        // out.
        if (result.Count != 0)
        {
            return result;
        }

        // Fallback: takes every row for today's weekday that is tied to no term.
        selectAchievementInfo = all.Where(item => item.week == week && item.term_id == 0).ToList();

        // Returns an empty list, never null, when the weekday has no rows of either kind.
        if (selectAchievementInfo.Count == 0) return result;


        foreach (MNormalAchievementInfo achievementInfo in selectAchievementInfo)
        {
            result.Add(achievementInfo);
        }

        return result;
    }

    /// <summary>
    /// イベント情報を取得する
    /// </summary>
    public static MEventInfo GetMEventInfo(int aEventId)
    {
        return DatabaseManager.ExecuteQueryFirst<MEventInfo>("SELECT * FROM m_event_info WHERE id = " + aEventId);
    }

    /// <summary>
    /// 開催中のイベント情報のみを取得する
    /// </summary>
    public static IList<MEventInfo> GetNowHeldEvent()
    {
        // Uses the close_at window, so an event stays "held" between to_at and close_at.
        IList<MTerms> terms = GetMTermsCloseAt();
        // Returns null when no term is in its close_at window, so the term_id 0 event below is not
        // returned either.
        if (terms.Count == 0) return null;

        // Builds an IN list from the active term ids, so ids 3, 7 and 12 become "3,7,12".
        // Aggregate without a seed needs at least one element, which the count check above
        // guarantees.
        string idlist = "SELECT * FROM m_event_info WHERE term_id in (" + terms.Select(mt => mt.id.ToString()).Aggregate((string a, string b) => a + "," + b) + ")";
        IList<MEventInfo> eventInfo = DatabaseManager.ExecuteQuery<MEventInfo>(idlist);

        // term_idが0のイベント情報のみを取得する
        MEventInfo temp = DatabaseManager.ExecuteQueryFirst<MEventInfo>("SELECT * FROM m_event_info WHERE term_id = 0");
        // Only the first term_id 0 row is added, through ExecuteQueryFirst. GetMNormalRankingInfo
        // and GetMBannerList append every term_id 0 row.
        if (temp != null){
            eventInfo.Add(temp);
        }
        return eventInfo;
    }

    /// <summary>
    /// Joins the equipment row with its growth view row. The growth level placeholder {1} is always
    /// filled with 1, and {0} is filled with id.
    /// </summary>
    public static IDictionary GetEquipById(object id , int exp = 0)
    {
        IDictionary result = DatabaseManager.ExecuteQueryFirst(
            "SELECT * FROM m_equip" +
            " INNER JOIN m_equip_growth_view ON m_equip.id = m_equip_growth_view.equip_id " +
            "AND m_equip_growth_view.lv = {1}" +
            " WHERE m_equip.id = {0}"
            , id, 1);
        // Sets min_exp and max_exp on the returned row to 0, replacing any joined columns of those
        // names. An equipment row must exist for these writes.
        result["min_exp"] = 0;
        result["max_exp"] = 0;
        return result;
    }

    public static int GetPowerupJewelCost(int aCnt)
    {
        // A cost row must exist for aCnt, because gold is read from the result directly.
        MEquipPowerupJewelCost cost = DatabaseManager.ExecuteQueryFirst<MEquipPowerupJewelCost>("SELECT * FROM m_equip_powerup_jewel_cost WHERE count = " + aCnt);
        return cost.gold;
    }

    /// <summary>
    /// 装備武器毛グラフィックデータ取得
    /// </summary>
    /// <param name="id">Identifier.</param>
    public static MEquipHair GetMEquipHair(string id, string gender)
    {
        MEquipHair result;

        // id and gender are added without quotes, so both strings must hold numeric text for the
        // comparison to match numeric columns.
        result = DatabaseManager.ExecuteQueryFirst<MEquipHair>("SELECT * FROM m_equip_hair WHERE equip_id = " + id + " AND gender = " + gender);
        return result;
    }

    /// <summary>
    /// 装備データ
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static MEquip GetMEquipById(string id)
    {
        MEquip result;

        // id is added without quotes, so it must be numeric text.
        result = DatabaseManager.ExecuteQueryFirst<MEquip>("SELECT * FROM m_equip WHERE id = "+ id);
        return result;
    }

    /// <summary>
    /// 進化情報
    /// </summary>
    public static MEquipEvolution GetEquipEvolutionById(int id)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipEvolution>("SELECT * FROM m_equip_evolution WHERE id = " + id);
    }

    /// <summary>
    /// 強化上限情報を取得する
    /// </summary>
    /// <param name="id"></param>
    public static MEquipPowerupMax GetEquipPowerupMax(int id)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipPowerupMax>("SELECT * FROM m_equip_powerup_max WHERE id = " + id);
    }

    public static MEquipEvolution GetEquipEvolution(int equip_id, int material_pattern)
    {
        // Identifies one evolution by the pair of equipment id and material pattern.
        // GetEquipEvolutionById looks one up by its own id instead.
        return DatabaseManager.ExecuteQueryFirst<MEquipEvolution>("SELECT * FROM m_equip_evolution WHERE equip_id = " + equip_id + " AND material_pattern = " + material_pattern);
    }

    /// <summary>
    /// //武器進化資材
    /// </summary>
    public static MEquipEvolutionMaterial GetEquipEvolutionMaterial(int pattern, int material_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipEvolutionMaterial>("SELECT * FROM m_equip_evolution_material WHERE pattern = " + pattern + " AND material_id =" + material_id);
    }
    /// <summary>
    /// Finds the level whose inclusive exp range contains exp within the level pattern. Suppose
    /// pattern 2 tops out at lv 50 with max_exp 9999. Then exp 12000 finds nothing; with getLimit
    /// true it returns the lv 50 row, and with getLimit false it returns null.
    /// </summary>
    public static MEquipLv GetMEquipLevelByLVPattern(int lv_pattern, int exp , bool getLimit = true)
    {
        MEquipLv result = DatabaseManager.ExecuteQueryFirst<MEquipLv>("SELECT * FROM m_equip_lv WHERE pattern = " + lv_pattern + " AND min_exp <= " + exp + " AND max_exp >= " + exp);
        if (result == null && getLimit == true)
        {
            // Caps exp beyond the last range at the highest level of the pattern: the rows are
            // sorted by lv descending and only one is kept.
            result = DatabaseManager.ExecuteQueryFirst<MEquipLv>("SELECT * FROM m_equip_lv WHERE pattern = " + lv_pattern + " order by lv desc limit 1");
        }
        else if (result == null && getLimit == false)
        {
            // Logs the pattern and returns null. The message text names equip_evolution although
            // this lookup is for levels.
            Debug.LogError("GetMEquipLevelByLVPattern : equip_evolution is null. : lv_pattern : " + lv_pattern);
        }
        return result;
    }

    /// <summary>
    /// アップグレード情報
    /// </summary>
    public static MEquipPowerupGrowth GetMEquipPowerupGrowth(int pattern, int rare, int lv){
        // Looks for the growth row at exactly this level for the pattern and rarity.
        MEquipPowerupGrowth result = DatabaseManager.ExecuteQueryFirst<MEquipPowerupGrowth>("SELECT * FROM m_equip_powerup_growth WHERE pattern = " + pattern + " AND rare = " + rare + " AND lv = " + lv);
        if (result == null)
        {
            // When the exact level has no row, falls back to the highest level defined for this
            // pattern and rarity, so levels past the table reuse its last row.
            result = DatabaseManager.ExecuteQueryFirst<MEquipPowerupGrowth>("SELECT * FROM m_equip_powerup_growth WHERE pattern = " + pattern + " AND rare = " + rare + " order by lv desc limit 1");
        }
        return result;
    }

    /// <summary>
    /// //アップグレード抽選情報
    /// </summary>
    public static IDictionary GetEquipPowerUpRand(int term_id, int type)
    {
        // Returns the raw first row as a column-name dictionary, or null when the pair of term_id
        // and type has no row.
        IDictionary result = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_equip_powerup_rand WHERE term_id = " + term_id + " AND type = " + type);
        return result;
    }

    public static MEquipPowerupTerm GetMEquipPowerupTerm()
    {
        // Always reads the row with id 1.
        return DatabaseManager.ExecuteQueryFirst<MEquipPowerupTerm>("SELECT * FROM m_equip_powerup_term WHERE id = 1");
    }

    //分解情報
    public static IList<MEquipResolution> GetEquipResolution(int equip_id)
    {
        return DatabaseManager.ExecuteQuery<MEquipResolution>("SELECT * FROM m_equip_resolution WHERE equip_id = " + equip_id);
    }

    /// <summary>
    /// //分解情報(タイプ指定)
    /// </summary>
    public static IList<MEquipResolution> GetEquipResolutionType(TUserEquip tUserEquip)
    {
        // Resolution type 0 is used below the maximum level and type 1 at it, so a fully levelled
        // item draws from a different set of resolution rows.
        int type = 0;
        if (tUserEquip.IsMaxLv())
        {
            type = 1;
        }
        return DatabaseManager.ExecuteQuery<MEquipResolution>("SELECT * FROM m_equip_resolution WHERE equip_id = " + tUserEquip.equip_id + " AND type = " + type);
    }

    public static MEquipSkillPassiveFixed GetEquipSkillPassiveFixed(int equip_id, int crystal_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipSkillPassiveFixed>("SELECT * FROM m_equip_skill_passive_fixed WHERE equip_id = " + equip_id + " AND crystal_id = " + crystal_id);
    }

    //武器進化資材
    public static IList<MEquipEvolutionMaterial> GetEquipEvolutionMaterials(int pattern)
    {
        return DatabaseManager.ExecuteQuery<MEquipEvolutionMaterial>("SELECT * FROM m_equip_evolution_material WHERE pattern = " + pattern);
    }

    //進化パフォーマンス
    public static IList<MEquipPerformance> GetMEquipPerformanceAll()
    {
        // Sorted by durability from high to low, so the last element has the lowest durability
        // threshold.
        return DatabaseManager.ExecuteQuery<MEquipPerformance>("SELECT * FROM m_equip_performance ORDER BY m_equip_performance.durability DESC");
    }

    //進化パフォーマンス
    public static MEquipPerformance GetMEquipPerformance(int durabilityPercentage)
    {
        // Picks the highest durability threshold that does not exceed durabilityPercentage. With
        // thresholds 100, 50 and 0, an input of 70 gives the 50 row and an input of 100 gives the
        // 100 row.
        IList<MEquipPerformance> equipPerformances = DatabaseManager.ExecuteQuery<MEquipPerformance>("SELECT * FROM m_equip_performance WHERE durability <= " + durabilityPercentage + " ORDER BY m_equip_performance.durability DESC");
        // When the input is below every threshold, no row qualifies.
        if (equipPerformances.Count == 0)
        {
            // Falls back to the last row of the full list, which is the lowest threshold because
            // of the descending sort.
            return GetMEquipPerformanceAll()[GetMEquipPerformanceAll().Count - 1];
        }
        // Runs the same query again and takes its first row, the highest threshold not above the
        // input.
        return DatabaseManager.ExecuteQuery<MEquipPerformance>("SELECT * FROM m_equip_performance WHERE durability <= " + durabilityPercentage + " ORDER BY m_equip_performance.durability DESC")[0];
    }

    public static IList<MEquipOverwrite> GetEquipOverwrite(int QuestId)
    {
        // QuestId fills the {0} placeholder.
        return DatabaseManager.ExecuteQuery<MEquipOverwrite>("SELECT * FROM m_equip_overwrite WHERE quest_id = {0}", QuestId);
    }

    /// <summary>
    /// 固定スキル
    /// マスタデータから引用
    /// </summary>
    public static IList<MEquipSkillPassiveFixed> GetMEquipSkillPassiveFixed(int equip_id)
    {
        return DatabaseManager.ExecuteQuery<MEquipSkillPassiveFixed>("SELECT * FROM m_equip_skill_passive_fixed WHERE equip_id = " + equip_id);
    }

    public static MEquipSlotDefault GetEquipSlotDefault(int equip_id, int no)
    {
        // The overload with no picks one default slot row by number. The single-argument overload
        // below returns every default slot of the equipment.
        return DatabaseManager.ExecuteQueryFirst<MEquipSlotDefault>("SELECT * FROM m_equip_slot_default WHERE equip_id = " + equip_id + " AND no = " + no);
    }

    public static IList<MEquipSlotDefault> GetEquipSlotDefault(int equip_id)
    {
        return DatabaseManager.ExecuteQuery<MEquipSlotDefault>("SELECT * FROM m_equip_slot_default WHERE equip_id = " + equip_id);
    }

    public static MEquipSlotDrop GetEquipSlotDrop(int pattern, int no)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipSlotDrop>("SELECT * FROM m_equip_slot_drop WHERE pattern = " + pattern + " AND no = " + no);
    }

    public static MEquipSlotDropCandidate GetEquipSlotDropCandidate(int pattern, int rand_pattern)
    {
        // Returns the first candidate row for this pair of pattern and rand_pattern.
        return DatabaseManager.ExecuteQueryFirst<MEquipSlotDropCandidate>("SELECT * FROM m_equip_slot_drop_candidate WHERE pattern = " + pattern + " AND rand_pattern = " + rand_pattern);
    }

    public static IDictionary GetEquipSlotDropRand(int pattern, int drop_pattern)
    {
        IDictionary temp = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_equip_slot_drop_rand WHERE pattern = " + pattern + " AND drop_pattern = " + drop_pattern);
        return temp;
    }

    public static MEquipSlotDropTerm GetEquipSlotDropTerm(int id, int coefficient)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipSlotDropTerm>("SELECT * FROM m_equip_slot_drop_term WHERE id = " + id + " AND coefficient = " + coefficient);
    }

    public static MEquipSlotGacha GetEquipSlotGacha(int pattern, int no)
    {
        return DatabaseManager.ExecuteQueryFirst<MEquipSlotGacha>("SELECT * FROM m_equip_slot_gacha WHERE pattern = " + pattern + " AND no = " + no);
    }

    public static MEquipSlotDropCandidate GetEquipSlotGachaCandidate(int pattern, int term_pattern)
    {
        // Reads the gacha candidate table but maps its rows into MEquipSlotDropCandidate, the same
        // type as drop candidates. The table is filtered by term_pattern, not rand_pattern.
        return DatabaseManager.ExecuteQueryFirst<MEquipSlotDropCandidate>("SELECT * FROM m_equip_slot_gacha_candidate WHERE pattern = " + pattern + " AND term_pattern = " + term_pattern);
    }

    public static IDictionary GetEquipSlotGachaRand(int pattern, int drop_pattern)
    {
        IDictionary temp = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_equip_slot_gacha_rand WHERE pattern = " + pattern + " AND drop_pattern = " + drop_pattern);
        return temp;
    }

    // ////////////////////////////////////////////////////////////
    // ガチャ
    // ////////////////////////////////////////////////////////////

    /// <summary>
    /// ガチャマスタデータを取得する
    /// </summary>
    /// <returns>The gacha by identifier.</returns>
    /// <param name="id">Gacha ID</param>
    public static MGacha GetGachaById(string id)
    {
        // id is added without quotes, so it must be numeric text.
        return DatabaseManager.ExecuteQueryFirst<MGacha>("SELECT * FROM m_gacha WHERE id = " + id);
    }

    /// <summary>
    /// //確定枠抽選情報
    /// </summary>
    public static IDictionary GetGachaFirstRand(int gacha_version, int lv, int group_id)
    {
        IDictionary result = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_gacha_first_rand WHERE gacha_version = " + gacha_version + " AND lv = " + lv +" AND group_id = " + group_id);
        return result;
    }

    /// <summary>
    /// //ガチャレベル抽選情報
    /// </summary>
    public static MGachaLv GetGachaLvByTimes(int gacha_id, int times)
    {
        // Chooses the gacha level whose inclusive min_times to max_times range contains the play
        // count. With ranges 1–9 and 10–19, a times value of 10 gives the second row.
        return DatabaseManager.ExecuteQueryFirst<MGachaLv>("SELECT * FROM m_gacha_lv WHERE gacha_id = " + gacha_id + " AND min_times <= " + times + " AND max_times >= " + times);
    }

    /// <summary>
    /// //ガチャ抽選情報
    /// </summary>
    public static IDictionary GetGachaSecondRand(int gacha_version, int lv, int group_id, int equip_id)
    {
        IDictionary result = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_gacha_second_rand WHERE gacha_version = " + gacha_version + " AND lv = " + lv + " AND group_id = " + group_id + " AND equip_id = " + equip_id);
        return result;
    }

    /// <summary>
    /// //ガチャ期間情報
    /// </summary>
    public static MGachaTerm GetGachaTerm(int gacha_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MGachaTerm>("SELECT * FROM m_gacha_term WHERE gacha_id = " + gacha_id);
    }

    /// <summary>
    /// //ガチャチケット情報
    /// </summary>
    public static MGachaTicket GetGachaTicket(int ticket_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MGachaTicket>("SELECT * FROM m_gacha_ticket WHERE id = " + ticket_id);
    }

    public static IList<MGachaSecondRand> GetGachaSecondRandList(int logic_id)
    {
        // Returns all second-draw rows sharing one logic_id, where GetGachaSecondRand picks a
        // single row by its four keys.
        return DatabaseManager.ExecuteQuery<MGachaSecondRand>("SELECT * FROM m_gacha_second_rand WHERE logic_id = " + logic_id);
    }

    public static MLoginBonus GetLoginBonus(int times, int no)
    {
        // A login bonus row is keyed by the pair of times and no.
        return DatabaseManager.ExecuteQueryFirst<MLoginBonus>("SELECT * FROM m_login_bonus WHERE times = " + times + " AND no = " + no);
    }

    public static IList<MLoginBonus> GetLoginBonusList()
    {
        return DatabaseManager.ExecuteQuery<MLoginBonus>("SELECT * FROM m_login_bonus");
    }

    public static MLoginBonusAround GetLoginBonusAround(int times, int no)
    {
        return DatabaseManager.ExecuteQueryFirst<MLoginBonusAround>("SELECT * FROM m_login_bonus_around WHERE times = " + times + " AND no = " + no);
    }

    public static IList<MLoginBonusAround> GetLoginBonusAroundList()
    {
        return DatabaseManager.ExecuteQuery<MLoginBonusAround>("SELECT * FROM m_login_bonus_around");
    }

    /// <summary>
    /// Gathers banners the same way GetMNormalRankingInfo gathers rankings. Banners of every active
    /// term come first, followed by every banner with term_id 0.
    /// </summary>
    public static List<MBanner> GetMBannerList()
    {
        IList<MTerms> terms = GetMTerms();

        // Returns null with no active term, so term_id 0 banners are not shown then either.
        if (terms.Count == 0)
        {
            return null;
        }

        List<MBanner> result = new List<MBanner>() { };

        IList<MBanner> temp;
        // 現存するmterms本体のバナーを一括取得
        for (int i = 0; i < terms.Count; i++)
        {
            // Runs one query per active term, and the results keep term order.
            temp = DatabaseManager.ExecuteQuery<MBanner>("SELECT * FROM m_banner WHERE term_id = " + terms[i].id);
            if (temp != null)
            {
                result.AddRange(temp);
            }
        }
        // term_id が 0 のバナーを取得
        temp = DatabaseManager.ExecuteQuery<MBanner>("SELECT * FROM m_banner WHERE term_id = 0");
        // Banners with term_id 0 belong to no term and are appended last.
        if (temp != null)
        {
            result.AddRange(temp);
        }
        return result;
    }

    public static MMaterial GetMaterialById(int id)
    {
        return DatabaseManager.ExecuteQueryFirst<MMaterial>("SELECT * FROM m_material WHERE id = " + id);
    }

    public static MMaterialCompositeSkill GetMaterialCompositeSkill(int base_skill_id, int base_skill_lv, int skill_id, int lv)
    {
        return DatabaseManager.ExecuteQueryFirst<MMaterialCompositeSkill>("SELECT * FROM m_material_composite_skill WHERE base_skill_id = " + base_skill_id + " AND base_skill_lv = " + base_skill_lv + " AND skill_id = " + skill_id + " AND lv = " + lv);
    }

    public static MMaterialCompositeJewel GetMaterialCompositeJewel(int base_materila_id, int material_id)
    {
        // The column name base_materila_id is used exactly as the table spells it.
        return DatabaseManager.ExecuteQueryFirst<MMaterialCompositeJewel>("SELECT * FROM m_material_composite_jewel WHERE base_materila_id = " + base_materila_id + " AND material_id = " + material_id);
    }

    public static MMaterialCompositeTerm GetMaterialCompositeTermById(string id)
    {
        return DatabaseManager.ExecuteQueryFirst<MMaterialCompositeTerm>("SELECT * FROM m_material_composite_term WHERE id = " + id);
    }

    public static MMaterialCompositeTerm GetMaterialCompositeTermNow()
    {
        //現在時刻
        MMaterialCompositeTerm temp = DatabaseManager.ExecuteQueryFirst<MMaterialCompositeTerm>("SELECT * FROM m_material_composite_term WHERE from_at <= '" + ApiServerTime.TimeString + "' AND to_at > '" + ApiServerTime.TimeString + "'");

        // When no composition term covers the current time, the term with id 1 is used.
        if (temp == null)
        {
            //通常
            return GetMaterialCompositeTermById(1.ToString());
        }

        return temp;
    }

    public static IList<MMaterialCompositeTerm> GetMaterialCompositeTermAll()
    {
        return DatabaseManager.ExecuteQuery<MMaterialCompositeTerm>("SELECT * FROM m_material_composite_term");
    }

    public static IList<MMaterialCompositeJewel> GetMMaterialCompositeJewelAll()
    {
        return DatabaseManager.ExecuteQuery<MMaterialCompositeJewel>("SELECT * FROM m_material_composite_jewel");
    }

    public static IList<MMaterialCompositeSkill> GetMMaterialCompositeSkillAll()
    {
        return DatabaseManager.ExecuteQuery<MMaterialCompositeSkill>("SELECT * FROM m_material_composite_skill");
    }

    public static MQuest GetQuest(int area_id, int quest_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuest>("SELECT * FROM m_quest WHERE area_id = " + area_id + " AND quest_id = " + quest_id);
    }

    public static MQuest GetQuest(int quest_id)
    {
        // Without area_id, this returns the first row SQLite finds for quest_id when several areas
        // share it.
        return DatabaseManager.ExecuteQueryFirst<MQuest>("SELECT * FROM m_quest WHERE quest_id = " + quest_id);
    }

    public static IList<MQuest> GetQuestTypeAreaId(int area_id, int type)
    {
        return DatabaseManager.ExecuteQuery<MQuest>("SELECT * FROM m_quest WHERE area_id = " + area_id + " AND type = " + type);
    }

    public static IList<MQuest> GetQuestTypeQuestId(int quest_id, int type)
    {
        return DatabaseManager.ExecuteQuery<MQuest>("SELECT * FROM m_quest WHERE quest_id = " + quest_id + " AND type = " + type);
    }

    public static IList<MQuestCounter> GetQuestCounterList()
    {
        return DatabaseManager.ExecuteQuery<MQuestCounter>("SELECT * FROM m_quest_counter");
    }
    public static IList<MQuestCounter> GetQuestCounterListForEvent()
    {
        // Leaves out counters whose event_id is 0, so only event counters remain.
        return DatabaseManager.ExecuteQuery<MQuestCounter>("SELECT * FROM m_quest_counter WHERE event_id != 0");
    }

    public static IList<MQuestPointupTerm> GetQuestPointUpTerm()
    {
        return DatabaseManager.ExecuteQuery<MQuestPointupTerm>("SELECT * FROM m_quest_pointup_term");
    }

    /// <summary>
    /// クエストカウンター情報を取得する
    /// </summary>
    public static MQuestCounter GetQuestCounter(string aNpcName)
    {
        // A null name becomes an empty string, and every single quote is doubled. A name a'b
        // therefore becomes the literal 'a''b' and matches a prefab named a'b exactly.
        return DatabaseManager.ExecuteQueryFirst<MQuestCounter>("SELECT * FROM m_quest_counter WHERE prefab = '" + (aNpcName ?? string.Empty).Replace("'", "''") + "'");
    }

    public static IDictionary GetQuestDropSkillRankRand(int battle_rank, int rank)
    {
        IDictionary temp = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_quest_drop_skill_rank_rand WHERE battle_rank = " + battle_rank + " AND rank = " + rank);
        return temp;
    }

    public static IDictionary GetQuestMapBattleDropBoxRand(int pattern, int no)
    {
        IDictionary temp = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_quest_map_battle_drop_box_rand WHERE pattern = " + pattern + " AND no = " + no);
        return temp;
    }

    public static IDictionary GetQuestMapBattleDropComboRand(int segment, int no)
    {
        // The second argument fills the type column through {1}, although the parameter is named
        // no.
        IDictionary temp = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_quest_map_battle_drop_combo_rand WHERE segment = {0} AND type = {1}", segment, no);
        return temp;
    }

    public static IDictionary GetQuestMapBattleRand(int pattern, int battle_id)
    {
        // Returns the raw first row for the pair of pattern and battle_id as a dictionary.
        IDictionary temp = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_quest_map_battle_rand WHERE pattern = " + pattern + " AND battle_id = " + battle_id);
        return temp;
    }

    public static MQuestMapSymbol GetQuestMapSymbol(int symbol_no)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestMapSymbol>("SELECT * FROM m_quest_map_symbol WHERE symbol_no = " + symbol_no);
    }

    public static IList<MQuestMapSymbol> GetAllQuestMapSymbol()
    {
        return DatabaseManager.ExecuteQuery<MQuestMapSymbol>("SELECT * FROM m_quest_map_symbol");
    }

    //防衛戦情報
    public static MQuestMapBattle GetMQuestMapBattleById(int battle_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestMapBattle>("SELECT * FROM m_quest_map_battle WHERE id = " + battle_id);
    }

    public static MQuestMapBattleStage GetQuestMapBattleStage(int pattern, int no)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestMapBattleStage>("SELECT * FROM m_quest_map_battle_stage WHERE pattern = " + pattern + " AND no = " + no);
    }

    public static MQuestReward GetQuestReward(int quest_id, int no)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestReward>("SELECT * FROM m_quest_reward WHERE quest_id = " + quest_id + " AND no = " + no);
    }

    public static IList<MQuestReward> GetQuestRewardList(string quest_id)
    {
        return DatabaseManager.ExecuteQuery<MQuestReward>("SELECT * FROM m_quest_reward WHERE quest_id = " + quest_id);
    }

    public static IList<MWeaponSkillReward> GetWeaponSkillReward(int type)
    {
        return DatabaseManager.ExecuteQuery<MWeaponSkillReward>("SELECT * FROM m_weapon_skill_reward WHERE type = " + type);
    }

    public static IList<MWeaponSkillReward> GetWeaponSkillReward()
    {
        return DatabaseManager.ExecuteQuery<MWeaponSkillReward>("SELECT * FROM m_weapon_skill_reward");
    }

    public static MSkill GetMSkillById(string id)
    {
        return DatabaseManager.ExecuteQueryFirst<MSkill>("SELECT * FROM m_skill WHERE id = " + id);
    }

    /// <summary>
    /// 敵スキル取得
    /// </summary>
    public static IList<MSkillEnemy> GetMSkillEnemyById(string id)
    {
        return DatabaseManager.ExecuteQuery<MSkillEnemy>("SELECT * FROM m_enemy_skill WHERE id = " + id);
    }

    /// <summary>
    /// 敵スキルの条件グループ取得
    /// </summary>
    public static IList<MSkillEnemyConditionGroup> GetMSkillEnemyConditionGroupById(string id)
    {
        return DatabaseManager.ExecuteQuery<MSkillEnemyConditionGroup>("SELECT * FROM m_enemy_skill_condition_group WHERE id = " + id);
    }

    /// <summary>
    /// 敵スキルの条件取得
    /// </summary>
    public static MSkillEnemyCondition GetMSkillEnemyConditionById(string id)
    {
        return DatabaseManager.ExecuteQueryFirst<MSkillEnemyCondition>("SELECT * FROM m_enemy_skill_condition WHERE id = " + id);
    }

    /// <summary>
    /// 敵スキルの効果取得
    /// </summary>
    public static MSkillEnemyEffect GetMSkillEnemyEffectById(string id)
    {
        return DatabaseManager.ExecuteQueryFirst<MSkillEnemyEffect>("SELECT * FROM m_enemy_skill_effect WHERE id = " + id);
    }

    public static IDictionary GetSkillById(string id, params string[] colmuns)
    {
        return DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_skill WHERE id = " + id);
    }

    public static IList<MQuest> GetQuestsByQuestId(string id) {
        return DatabaseManager.ExecuteQuery<MQuest>("SELECT * FROM m_quest WHERE quest_id = " + id);
    }

    public static MQuest GetQuestByNextQuestId(string next_quest_id) {
        // Finds the quest that lists next_quest_id as its successor. limit 1 keeps only the first
        // one.
        return DatabaseManager.ExecuteQueryFirst<MQuest>("SELECT * FROM m_quest WHERE next_quest_id = " + next_quest_id + " limit 1");
    }

    public static MQuestLocation GetQuestLocationName(int location_id) {
        return DatabaseManager.ExecuteQueryFirst<MQuestLocation>("SELECT * FROM m_quest_location WHERE location_id = " + location_id);
    }

    /// <summary>
    /// エリア毎のクエストクリスタルデータ取得
    /// </summary>
    /// <param name="id">エリアID</param>
    /// <returns></returns>
    public static IList<MQuest> GetQuestsByAreaId(string id) {
        return DatabaseManager.ExecuteQuery<MQuest>("SELECT * FROM m_quest WHERE area_id = " + id);
    }

    /// <summary>
    /// クエストエリア情報取得
    /// </summary>
    /// <returns></returns>
    public static IList<MQuestArea> GetQuestAreas() {
        return DatabaseManager.ExecuteQuery<MQuestArea>("SELECT * FROM m_quest_area");
    }

    /// <summary>
    /// クエスト座標情報取得
    /// </summary>
    /// <returns></returns>
    public static IList<MQuestLocation> GetQuestLocation() {
        return DatabaseManager.ExecuteQuery<MQuestLocation>("SELECT * FROM m_quest_location");
    }

    //エリアの最初のクエストIDを取得する。
    public static int GetAreaFirstQuestId(string area_id)
    {
        // Takes the lowest quest_id in the area. The area must have at least one quest, because
        // quest_id is read from the result directly.
        MQuest data = DatabaseManager.ExecuteQueryFirst<MQuest>("SELECT * FROM m_quest WHERE area_id = " + area_id + " order by quest_id asc limit 1");

        return data.quest_id;
    }

    public static int GetAreaEndQuestId(string area_id)
    {
        MQuest data = DatabaseManager.ExecuteQueryFirst<MQuest>("SELECT * FROM m_quest WHERE area_id = " + area_id + " order by quest_id desc limit 1");

        // Unlike GetAreaFirstQuestId, an area with no quests gives 0 here.
        if (data == null) return 0;

        return data.quest_id;
    }

    public static MQuestArea GetQuestAreaById(string id)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestArea>("SELECT * FROM m_quest_area WHERE id = " + id);
    }

    /// <summary>
    /// エリアフローデータ取得
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static IList<MQuestArea> GetQuestAreaType(int type)
    {
        return DatabaseManager.ExecuteQuery<MQuestArea>("SELECT * FROM m_quest_area WHERE type = " + type);
    }

    public static IList<MQuestMapOrder> GetQuestMapOrder(int pattern)
    {
        return DatabaseManager.ExecuteQuery<MQuestMapOrder>("SELECT * FROM m_quest_map_order WHERE pattern = " + pattern);
    }

    public static IList<MQuestMapOrder> GetDestMapID(int pattern, int map_id)
    {
        // Only the dest_map_id column is selected, so the returned rows carry that value alone.
        return DatabaseManager.ExecuteQuery<MQuestMapOrder>("SELECT dest_map_id FROM m_quest_map_order WHERE pattern = " + pattern + " AND map_id = " + map_id);
    }

    public static MQuestMapBattleClear GetQuestMapBattleClear(int pattern, int map_id)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestMapBattleClear>("SELECT * FROM m_quest_map_battle_clear WHERE pattern = " + pattern + " AND map_id = " + map_id);
    }

    /// <summary>
    /// マップオーブデータ取得
    /// </summary>
    /// <param name="mapId"></param>
    /// <returns></returns>
    public static MQuestMap GetQuestMap(int mapId)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestMap>("SELECT * FROM m_quest_map WHERE id = " + mapId);
    }

    /// <summary>
    /// クエストのクリア条件のリストを取得する
    /// </summary>
    /// <param name="id">クリア条件ID</param>
    /// <returns></returns>
    public static IList<MQuestClearCriteria> GetQuestClearCriteriaList(int id)
    {
        return DatabaseManager.ExecuteQuery<MQuestClearCriteria>("SELECT * FROM m_quest_clear_criteria WHERE id = " + id);
    }

    /// <summary>
    /// クエストの解放条件のリストを取得する
    /// </summary>
    /// <param name="id">解放条件ID</param>
    /// <returns></returns>
    public static IList<MQuestEntranceCriteria> GetQuestEntranceCriteriaList(int id)
    {
        return DatabaseManager.ExecuteQuery<MQuestEntranceCriteria>("SELECT * FROM m_quest_entrance_criteria WHERE id = " + id);
    }

    /// <summary>
    /// ユーザースキル
    /// </summary>
    /// <param name="id"></param>
    /// <param name="lv"></param>
    /// <returns></returns>
    public static MSkillEffect GetSkillEffect(int id, int lv)
    {
        // A skill effect row is keyed by skill id and level together.
        return DatabaseManager.ExecuteQueryFirst<MSkillEffect>("SELECT * FROM m_skill_effect WHERE id = " + id + " AND lv = " + lv);
    }

    /// <summary>
    /// パッシブスキル
    /// </summary>
    /// <param name="shape_id"></param>
    /// <param name="skill_id"></param>
    /// <returns></returns>
    public static IDictionary GetSkillPassive(int shape_id, int skill_id)
    {
        IDictionary data = DatabaseManager.ExecuteQueryFirst("SELECT * FROM m_skill_passive WHERE shape_id = " + shape_id + " AND skill_id = " + skill_id);

        return data;
    }

    /// <summary>
    /// ユーザーレベル
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public static MUserLv GetUserLevelByExp(int exp = 0)
    {
        // Runs the same query as GetUserLvByPoint.
        return DatabaseManager.ExecuteQueryFirst<MUserLv>("SELECT * FROM m_user_lv WHERE min_exp <= " + exp + " AND max_exp >= " + exp);
    }

    /// <summary>
    /// ユーザーパラメーター情報
    /// </summary>
    public static MUserLvParams GetUserParamsByLevel(int lv = 0)
    {
        return DatabaseManager.ExecuteQueryFirst<MUserLvParams>("SELECT * FROM m_user_lv_params WHERE lv = " + lv);
    }

    /// <summary>
    /// 敵のIDに対するデータの取得する
    /// </summary>
    /// <param name="enemyID"></param>
    /// <returns></returns>
    public static MQuestMapBattleWaveEnemy GetQuestMapBattleWaveEnemy(int enemyID)
    {
        return DatabaseManager.ExecuteQueryFirst<MQuestMapBattleWaveEnemy>("SELECT * FROM m_quest_map_battle_wave_enemy WHERE id = " + enemyID);
    }

    public static Dictionary<int, MAnnounce> GetAnnounce()
    {
        // Reads the server time once, so both bounds compare against the same value.
        string now = ApiServerTime.TimeString;

        // Keeps announcements whose from_at to to_at window contains now, with both ends
        // inclusive, and whose delete_flag is 0. They are sorted by priority, highest first.
        IList<MAnnounce> announce_ary = DatabaseManager.ExecuteQuery<MAnnounce>("SELECT * FROM m_announce WHERE " + "from_at <= '" + now + "'" + " AND " + "'" + now + "'" + " <= to_at AND delete_flag =0" + " order by priority desc;");
        Dictionary<int, MAnnounce> announce = new Dictionary<int, MAnnounce>();
        int i = 0;
        foreach (MAnnounce a in announce_ary)
        {
            // Keys run 0, 1, 2 in priority order, so key 0 is the highest-priority announcement.
            // With nothing active, the dictionary is empty.
            announce[i] = a;
            i++;
        }

        return announce;
    }

    /// <summary>
    /// //フォトン設定情報
    /// </summary>
    public static MPhoton GetPhotonSetting() {
        // Returns the first row of the settings table. No key is used.
        return DatabaseManager.ExecuteQueryFirst<MPhoton>("SELECT * FROM m_photon");
    }

    /// <summary>
    /// //投資情報
    /// </summary>
    public static MStoreInvest GetStoreInvest(int lv)
    {
        return DatabaseManager.ExecuteQueryFirst<MStoreInvest>("SELECT * FROM m_store_invest WHERE lv = " + lv);
    }

    public static MSmithInvest GetSmithInvest(int lv)
    {
        return DatabaseManager.ExecuteQueryFirst<MSmithInvest>("SELECT * FROM m_smith_invest WHERE lv = " + lv);
    }

    /// <summary>
    /// //料金情報
    /// </summary>
    public static MSmithEmploy GetSmithCost(int persons)
    {
        return DatabaseManager.ExecuteQueryFirst<MSmithEmploy>("SELECT * FROM m_smith_employ WHERE persons = " + persons);
    }

    /// <summary>
    /// //生産枠情報
    /// </summary>
    public static MSmithProductTerm GetSmithProductTerm(int player_smith_lv)
    {
        // Picks the row with the highest lv not above the player's level. With rows at lv 1, 5 and
        // 10, a player at lv 7 gets the lv 5 row.
        return DatabaseManager.ExecuteQueryFirst<MSmithProductTerm>("select * from m_smith_product_term WHERE lv <= " + player_smith_lv + " order by lv desc limit 1");
    }


    /// <summary>
    /// プレハブを持つ敵情報を取得する
    /// </summary>
    public static IList<MQuestMapBattleWaveEnemy> GetQuestEnemyInfo(int quest_id)
    {
        // Returns every wave enemy whose prefab_name has at least one character, across the whole
        // table.
        return DatabaseManager.ExecuteQuery<MQuestMapBattleWaveEnemy>("SELECT * FROM m_quest_map_battle_wave_enemy WHERE length(prefab_name) >= 1");
    }

    /// <summary>
    /// //ユーザー技能レベル情報
    /// </summary>
    public static MWeaponSkillLv GetWeaponSkillLvByPoint(int point = 0) {
        // The point range is inclusive at both ends.
        return DatabaseManager.ExecuteQueryFirst<MWeaponSkillLv>("SELECT * FROM m_weapon_skill_lv WHERE min_point <= " + point + " AND max_point >= " + point);
    }

    /// <summary>
    /// 武器スキルマスタデータ
    /// </summary>
    public static IList<MWeaponPerformance> GetMWeaponPerformanceAll()
    {
        return DatabaseManager.ExecuteQuery<MWeaponPerformance>("SELECT * FROM m_weapon_performance");
    }

    public static MUserInit GetMUserInit() {
        // Returns the first row of m_user_init. GetStatusMUserInit below selects one by id.
        return DatabaseManager.ExecuteQueryFirst<MUserInit>("SELECT * FROM m_user_init");
    }

    public static MUserInit GetStatusMUserInit(int status) {
        return DatabaseManager.ExecuteQueryFirst<MUserInit>("SELECT * FROM m_user_init WHERE id = " + status);
    }

    /// <summary>
    /// 武器スキルマスタデータ
    /// </summary>
    public static MWeaponPerformance GetWeaponPerformance(int equipType ,int lv)
    {
        // A weapon performance row is keyed by equipment type and level.
        return DatabaseManager.ExecuteQueryFirst<MWeaponPerformance>("SELECT * FROM m_weapon_performance WHERE type = " + equipType + " AND lv = " + lv);
    }

    /// <summary>
    /// //チュートリアル情報
    /// </summary>
    public static MTutorialUIPopup GetTutorialUIPopup(int id)
    {
        return DatabaseManager.ExecuteQueryFirst<MTutorialUIPopup>("SELECT * FROM m_tutorial_ui_popup WHERE id = " + id);
    }

    /// <summary>
    /// 街イベント取得
    /// </summary>
    public static MTownScenario GetTownScenario(int id) {
        return DatabaseManager.ExecuteQueryFirst<MTownScenario>("SELECT * FROM m_town_scenario WHERE id = " + id);
    }

    /// <summary>
    /// 街イベント一覧取得
    /// </summary>
    public static IList<MTownScenarioTerm> GetTownScenarioTerm(int boot_id = int.MinValue) {
        // int.MinValue marks "no filter". The default argument therefore returns every term, and
        // any other value limits the rows to that boot_id.
        var where = boot_id == int.MinValue ? string.Empty : " WHERE boot_id = " + boot_id;
        // The where string is either empty or begins with a space, so the concatenation stays
        // valid SQL.
        return DatabaseManager.ExecuteQuery<MTownScenarioTerm>("SELECT * FROM m_town_scenario_term" + where);
    }

    /// <summary>
    /// 再生する街イベントを取得する
    /// 条件
    ///     1.開始時刻が現在の時刻を超過していない
    ///     2.終了時刻が現在の時刻を超過している
    ///     3.未再生である
    /// </summary>
    /// <param name="boot_id"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static MTownScenario GetTownScenarioPlay(int boot_id, int value = int.MinValue) {
        // Collects the startable, unplayed terms for this boot_id, then returns the scenario with
        // the lowest priority value among them. It returns null when nothing qualifies or no
        // scenario row exists.
        var _list = new List<MTownScenarioTerm>();
        IList<MTownScenarioTerm> terms = GetTownScenarioTerm(boot_id);
        foreach (var term in terms)
        {
            // Uses the device's local clock in whole seconds, not ApiServerTime, so the result
            // follows the device time setting.
            var nowTicks = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
            DateTime start = DateTime.ParseExact(term.from_at, "yyyy-MM-dd HH:mm:ss", null);
            DateTime end = DateTime.ParseExact(term.to_at, "yyyy-MM-dd HH:mm:ss", null);
            var startTicks = start.Ticks / TimeSpan.TicksPerSecond;
            var endTicks = end.Ticks / TimeSpan.TicksPerSecond;
            // A term is in range from from_at through to_at, inclusive at both ends, compared in
            // whole seconds.
            if (nowTicks > endTicks || nowTicks < startTicks)
                continue;

            //開始条件
            bool isStart = false;
            switch ((MTownScenarioTerm.TOWNSCENARIO_BOOT_ID)term.boot_id) {
                case MTownScenarioTerm.TOWNSCENARIO_BOOT_ID.IN_TO_TOWN:
                    switch (term.param_1)
                    {
                        // param_1 0 means the scenario starts whenever the player enters town.
                        case 0:
                            isStart = true;
                            break;
                        // param_1 1 means it starts only after the quest with id param_2 has been
                        // cleared at least once. Any other param_1 never starts.
                        case 1:
                            foreach (TUserQuest tUserQuest in UserDataManagerBase.t_user_quest)
                            {
                                if (tUserQuest.clears != 0 && tUserQuest.quest_id == term.param_2)
                                {
                                    isStart = true;
                                    break;
                                }
                            }
                            break;
                    }
                    break;
                case MTownScenarioTerm.TOWNSCENARIO_BOOT_ID.NPC_CHECK_ID:
                    // value comes from the caller and defaults to int.MinValue, so without it this
                    // case matches only a param_1 of int.MinValue.
                    if (value == term.param_1) {
                        isStart = true;
                    }
                    break;
                case MTownScenarioTerm.TOWNSCENARIO_BOOT_ID.USER_LEVEL:
                    // Starts once the player's level has reached param_1.
                    if (UserDataManager.instance._Level >= term.param_1)
                        isStart = true;
                    break;
                case MTownScenarioTerm.TOWNSCENARIO_BOOT_ID.OPENED_AREA:
                    // OPENED_AREA terms, and boot values not listed here, never start.
                    break;
            }
            if (isStart) {
                // A scenario the player has already played is skipped, even when its conditions
                // hold.
                if (checkPlayedScenario(term.scenario_id) == false) {
                    _list.Add(term);
                }
            }
        }

        MTownScenario result = null;
        foreach (var term in _list)
        {
            // シナリオ取得
            var inst = GetTownScenario(term.scenario_id);
            // A term whose scenario_id has no scenario row is ignored.
            if (inst == null)
                continue;
            if (result == null)
            {
                result = inst;
            }
            else
            {
                // A lower priority value wins, and the strict comparison keeps the earlier one on
                // ties. For priorities 5, 2 and 2, the first scenario with 2 is returned.
                if (result.priority > inst.priority)
                    result = inst;
            }
        }
        return result;
    }

    /// <summary>
    /// クエストシナリオ検索
    /// </summary>
    /// <param name="boot"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static MQuestScenario GetQuestScenarioPlay(int boot, int value = 0) {
        // Only scenarios of the player's current quest, UserDataManager._QuestId, are considered.
        var scenarios = GetQuestScenario(UserDataManager._QuestId);
        string questId = UserDataManager._QuestId.ToString();
        foreach (var scenario in scenarios)
        {
            if (scenario.boot != boot)
                continue;
            // Also requires the scenario id's decimal text to contain the quest id's text. For
            // quest 12, ids 1203 and 3012 both pass and id 1300 does not.
            if (scenario.id.ToString().IndexOf(questId) == -1)
                continue;
            bool isStart = false;
            switch (boot) {
                case ScenarioFlag.QuestStart:
                    // A quest-start scenario plays when param_1 equals value.
                    if (scenario.param_1 == value) {
                        isStart = true;
                    }
                    break;
                case ScenarioFlag.QuestClear:
                    // A clear scenario plays as soon as its boot type matches.
                    isStart = true;
                    break;
                case ScenarioFlag.SpotQuestStart:
                    // Needs both conditions: param_1 must equal the current map id, and param_2
                    // must equal value.
                    if (scenario.param_1 == UserDataManager._MapId) {
                        isStart = value == scenario.param_2;
                        break;
                    }
                    break;
                case ScenarioFlag.SymbolBattle:
                    // Plays when param_1 equals value.
                    if (scenario.param_1 == value) {
                        isStart = true;
                        break;
                    }
                    break;
                case ScenarioFlag.MidBossEncount:
                    if (scenario.param_1 == value) {
                        isStart = true;
                    }
                    break;
            }
            if (isStart) {
                // Returns the first match in query order, with no priority comparison, unlike
                // GetTownScenarioPlay.
                return scenario;
            }
        }
        return null;
    }

    /// <summary>
    /// 街イベントが再生済みかを検証
    /// </summary>
    /// <param name="scenarioId"></param>
    /// <returns></returns>
    public static bool checkPlayedScenario(int scenarioId){
        // Scans the player's played town scenarios one by one and returns true on the first
        // matching scenario_id.
        foreach (TUserTownScenario data in UserDataManagerBase.t_user_town_scenario) {
            if (data.scenario_id == scenarioId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 吹き出し情報取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static MScenarioSpeech GetScenarioSpeech(int id) {
        return DatabaseManager.ExecuteQueryFirst<MScenarioSpeech>("SELECT * FROM m_scenario_speech WHERE id = " + id);
    }

    /// <summary>
    /// クエストシナリオ一覧取得
    /// </summary>
    public static IList<MQuestScenario> GetQuestScenario(int questId = -1)
    {
        // The default of -1 still adds a filter, so it only matches rows whose quest_id is -1, not
        // every row.
        var where = " WHERE quest_id = " + questId;
        return DatabaseManager.ExecuteQuery<MQuestScenario>("SELECT * FROM m_quest_scenario" + where);
    }


    public static IList<MTown_scenery> GetTownScenery() {
        // Returns town scenery active at the current server time, with to_at exclusive, highest
        // priority first.
        return DatabaseManager.ExecuteQuery<MTown_scenery>("SELECT * FROM m_town_scenery WHERE from_at <= '" + ApiServerTime.TimeString + "' AND to_at > '" + ApiServerTime.TimeString + "'" + " ORDER BY priority DESC");
    }

    public static List<MTownNovel> GetMTownNovelList() {
        // Copies the query result into a List, as the return type requires.
        return DatabaseManager.ExecuteQuery<MTownNovel>("SELECT * FROM m_novel").ToList();
    }

    public static List<MTownNovel> GetMTownNovel(int novel_id) {
#pragma warning disable 612,618
        // Warnings 612 and 618 are the compiler's obsolete-member warnings, turned off only around
        // this statement.
        return DatabaseManager.ExecuteQuery<MTownNovel>("SELECT * FROM m_novel WHERE novel_id = " + novel_id).ToList();
#pragma warning restore 612,618
    }

    public static List<MNovelTrigger> GetMNovelTriggerList() {
        return DatabaseManager.ExecuteQuery<MNovelTrigger>("SELECT * FROM m_novel_trigger").ToList();
    }

    public static List<MNovelTrigger> GetMNovelTriggerByTrigger(NovelTrigger novel_trigger) {
#pragma warning disable 612,618
        // The NovelTrigger value is compared as its integer value.
        return DatabaseManager.ExecuteQuery<MNovelTrigger>("SELECT * FROM m_novel_trigger WHERE novel_trigger = " + (int)novel_trigger).ToList();
#pragma warning restore 612,618
    }

    public static List<MPanel> GetMPanelList() {
        return DatabaseManager.ExecuteQuery<MPanel>("SELECT * FROM m_panel").ToList();
    }

    public static MPanel GetMPanel(int panel_id) {
        return DatabaseManager.ExecuteQueryFirst<MPanel>("SELECT * FROM m_panel WHERE id = " + panel_id);
    }


    public static List<MPanelSet> GetMPanelSetList() {
        return DatabaseManager.ExecuteQuery<MPanelSet>("SELECT * FROM m_panel_set").ToList();
    }

    public static List<MPanelReward> GetMPanelRewardList() {
        return DatabaseManager.ExecuteQuery<MPanelReward>("SELECT * FROM m_panel_reward").ToList();
    }

    public static MAbnomal_detail GetAbnomal_detail(int enemy_abnormalID, int actionNo) {
        // An action row is keyed by the abnormal id and action number together.
        return DatabaseManager.ExecuteQueryFirst<MAbnomal_detail>("SELECT * FROM m_abnomal_detail WHERE id = " + enemy_abnormalID + " AND action_no = " + actionNo);
    }

    /// <summary>
    /// 敵Abnomal情報を取得する
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static MAbnomal GetAbnomal(int id) {
        return DatabaseManager.ExecuteQueryFirst<MAbnomal>("SELECT * FROM m_abnomal WHERE id = " + id);
    }

    public static IList<MAbnomal> GetAbnomalList()
    {
        return DatabaseManager.ExecuteQuery<MAbnomal>("SELECT * FROM m_abnomal");
    }


    /// <summary>
    /// 敵マスター取得
    /// </summary>
    /// <param name="resistId"></param>
    /// <returns></returns>
    public static IList<MQuestMapBattleWaveEnemyResist> GetMQuestMapBattleWaveEnemyResistList(int resistId) {
        return DatabaseManager.ExecuteQuery<MQuestMapBattleWaveEnemyResist>("SELECT * FROM m_quest_map_battle_wave_enemy_resist WHERE id = " + resistId);
    }

    public static MQuestMapBattleWaveEnemyParams GetEnemyParam(int battleId, int sequenceNo) {
        StringBuilder sb = new StringBuilder();
        // Follows the battle through the chain: its first wave sequence entry numbered sequenceNo,
        // that entry's wave, the wave's enemy pack and then the pack's enemy parameters. It keeps
        // only parameters whose from to to range contains the battle's rank. The backticks quote
        // rank, from and to, which are SQL keywords.
        sb.Append("SELECT t5.* FROM m_quest_map_battle t1")
            .Append(" LEFT JOIN  m_quest_map_battle_wave_sequence t2 ON t2.pattern = t1.wave_sequence_pattern_1 AND t2.no = ").Append(sequenceNo)
            .Append(" LEFT JOIN m_quest_map_battle_wave t3 ON t3.pattern = t2.wave_pattern")
            .Append(" LEFT JOIN m_quest_map_battle_wave_enemy_pack t4 ON t4.pattern = t3.pack_pattern")
            .Append(" LEFT JOIN m_quest_map_battle_wave_enemy_params t5 ON t5.pattern = t4.enemy_params_pattern")
            .Append(" WHERE t1.id = ").Append(battleId)
            .Append(" AND t1.`rank` BETWEEN t5.`from` AND t5.`to`");
        // The BETWEEN test on t5 drops any row where a LEFT JOIN found nothing, so a broken chain
        // gives no row instead of an empty one.
        return DatabaseManager.ExecuteQueryFirst<MQuestMapBattleWaveEnemyParams>(sb.ToString());
    }

    #region 他のものを合わせる
    /// <summary>
    /// Selects one row of any table by id, limited to the listed columns when colmuns is given.
    /// </summary>
    public static IDictionary SelectById(string table, string id, params string[] colmuns)
    {
        string sql = "*";
        // A null or empty column list selects every column with *.
        if (colmuns != null && colmuns.Length > 0)
        {
            sql = string.Join(",", colmuns);
        }
        // id fills the {0} placeholder. The table and column names are inserted as text.
        return DatabaseManager.ExecuteQueryFirst("SELECT " + sql + " FROM " + table + " WHERE id = {0}", id);
    }

    public static IDictionary Select(string table, string where, string id, params string[] colmuns)
    {
        string sql = "*";
        if (colmuns != null && colmuns.Length > 0)
        {
            sql = string.Join(",", colmuns);
        }

        // The column name in where and the id are inserted as text, so id must already be a valid
        // SQL value, such as a number or a quoted string.
        return DatabaseManager.ExecuteQueryFirst("SELECT " + sql + " FROM " + table + " WHERE " + where + " = " + id);
    }

    public static IList<DataRow> SelectTableRowAll(string table, params string[] colmuns)
    {
        string sql = "*";
        if (colmuns != null && colmuns.Length > 0)
        {
            sql = string.Join(",", colmuns);
        }
        // Returns every row of the table with the chosen columns.
        return DatabaseManager.ExecuteQuery("SELECT " + sql + " FROM " + table);
    }

    public static IList<DataRow> SelectTableRowAll(string table, string where, string value, params string[] colmuns)
    {
        string sql = "*";
        if (colmuns != null && colmuns.Length > 0)
        {
            sql = string.Join(",", colmuns);
        }

        string wheresql = string.Empty;
        // A WHERE clause is added only when both where and value are non-empty. Otherwise every
        // row of the table comes back.
        if( !string.IsNullOrEmpty(where) && !string.IsNullOrEmpty(value) ){
             wheresql = "WHERE " + where + " = " + value;
        }

        return DatabaseManager.ExecuteQuery("SELECT " + sql + " FROM " + table + " "+ wheresql);
    }


    /// <summary>
    /// データベースのバージョン情報を取得
    /// </summary>
    /// <returns>取得したデータベースのバージョン</returns>
    public static int GetDatabaseVersion()
    {
        // -1 is the "unknown" result. It is returned both when the read throws and when nothing
        // else is set.
        int version = -1;
        try
        {
            version = MasterDB.GetDatabaseVersionInternal();
        }
        catch (System.Exception)
        {
            // Swallows any exception from the version read, so callers only see -1.
            return -1;
        }

        return version;
    }


    #endregion

    /// <summary>
    /// //計算
    /// </summary>
    public static int Calc(string formula)
    {
        // Lets SQLite evaluate an arithmetic expression as a SELECT. With SQLite's integer
        // division, "7/2" gives 3, while "7.0/2" gives 3.5.
        IDictionary d = DatabaseManager.ExecuteQueryFirst("SELECT " + formula + " AS result");
        // The result goes through double and is then cast to int, which truncates toward zero: 3.5
        // becomes 3 and -3.5 becomes -3.
        return (int)System.Convert.ToDouble(d["result"]);
    }

    /// <summary>
    /// //実績情報取得
    /// </summary>
    public static MUserAchievement GetAchievementId(int masterId) {
        return DatabaseManager.ExecuteQueryFirst<MUserAchievement>("SELECT * FROM m_user_achievement WHERE id = " + masterId);
    }

    /// <summary>
    /// 戦闘ウェーブ情報
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static IList<MQuestMapBattleSummonInfo> GetSummonInfos(int id) {
        return DatabaseManager.ExecuteQuery<MQuestMapBattleSummonInfo>("SELECT * FROM m_quest_map_battle_summon_info WHERE id = " + id);
    }

    public static List<string> GetBattleBackgrounds( int quest_id ) {
        List<string> bgs = new List<string>();

        // Returns the distinct stage backgrounds of the battle whose m_quest_map_battle id equals
        // the argument. Battles without a stage_pattern give no rows.
        var sql = "SELECT DISTINCT t2.background FROM m_quest_map_battle t1 "
            + "INNER JOIN m_quest_map_battle_stage t2 ON t1.stage_pattern = t2.pattern AND t1.stage_pattern IS NOT NULL "
            + "WHERE t1.id = " + quest_id.ToString() + ";";

        var bgtable = DatabaseManager.ExecuteQuery(sql);
        foreach ( var row in bgtable ) {
            // Each row's background value is turned into a string in query order.
            var bg = row["background"].ToString();
            bgs.Add( bg );
        }

        return bgs;
    }

    public static List<string> GetMapBackgrounds( int quest_id ) {
        List<string> bgs = new List<string>();

        // Uses both map_id and dest_map_id entries of the quest's map order pattern, leaving out
        // 0, and returns each distinct background of those maps once.
        var sql = "SELECT distinct t3.background "
            + "FROM m_quest t1 LEFT JOIN (SELECT pattern, map_id FROM m_quest_map_order WHERE map_id != 0 UNION ALL SELECT pattern, dest_map_id map_id FROM m_quest_map_order WHERE dest_map_id != 0) t2   ON t1.map_order_pattern = t2.pattern "
            + "LEFT JOIN m_quest_map t3 ON t3.id = t2.map_id "
            + "WHERE t1.quest_id =" + quest_id.ToString() + ";";

        var bgtable = DatabaseManager.ExecuteQuery( sql );
        foreach ( var row in bgtable ) {
            var bg = row[ "background" ].ToString();
            bgs.Add( bg );
        }

        return bgs;
    }


    /// <summary>
    /// アセットバンドル情報を取得する
    /// </summary>
    /// <remarks>
    /// type_id
    /// 1 : ゲーム内で使う参照情報
    /// 2 : 戦闘テスト機能で使う参照情報
    /// 3 : 召喚ユニットテスト機能で 使う参照情報
    /// </remarks>
    /// <param name="generalID">アセットバンドル情報テーブルのtype_param値</param>
    /// <param name="typeId">アセットバンドル情報テーブルのtype_id</param>
    /// <returns>アセットバンドル情報</returns>
    public static IList<MAssetBundle> GetAssetBundleInfoList(int generalID,int typeId = 1)
    {
        // typeId is compared as a quoted value, and the default of 1 selects the in-game entries
        // described in the remarks.
        return DatabaseManager.ExecuteQuery<MAssetBundle>("select * FROM m_asset_bundle where type_param = "+ generalID + " and type_id ='"+ typeId + "'");
    }

    /// <summary>
    /// Tipsの内容情報を取得する
    /// </summary>
    /// <param name="typeId">優先度</param>
    /// <param name="questId">大マップ(エリアID)若しくは小マップ(クエストID)</param>
    /// <returns>Tipsの内容情報</returns>
    public static IList<MTipsGroup> GetTipsInfoList(int typeId, int questId = 0)
    {
        // Joins each tips group with its tips filtered by type_id. A group appears once for every
        // matching tip row, so groups with several tips repeat.
        string sql = "SELECT tg.* FROM m_tips_group AS tg LEFT JOIN m_tips AS t ON tg.group_id = t.group_id where t.type_id = " + typeId;
        // Only type 0 also filters by type_param, using questId as the map or quest the tips
        // belong to.
        if(typeId == 0)
        {
            sql = sql + " AND t.type_param = " + questId;
        }

        return DatabaseManager.ExecuteQuery<MTipsGroup>(sql);
    }
}
