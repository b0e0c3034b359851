/*
 * Static battle helpers read master tables through DatabaseManager and keep some results in static
 * fields. LoadBattleDropLate fills _DropLate first. GetDropItem then picks a row by combo count,
 * and ExecDropItem acts on that row by its commodity type. Item rows go through LoadMItem, which
 * fills a one-time cache, and ExeItem, which spawns a drop whose callback heals the player or
 * refills the skill gauge. GetBattleStage and LoadBattleDropLate both resolve a battle's
 * stage_pattern first, then the stage row by pattern and number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleModel : MonoBehaviour
{
    public BattleModel()
    {
    }

    public static string _DefaultMapName = "bg_forest_nomal_1";

    /// <summary>
    /// Stays null until LoadBattleDropLate finds a nonzero combo_drop_pattern. A stage whose
    /// pattern is 0 does not assign it, so the previously loaded list stays in place.
    /// </summary>
    public static IList<MQuestMapBattleDropComboRand> _DropLate = null;


    /// <summary>
    /// Keyed by item id and filled in one pass by LoadMItem. If ids repeat, a later row overwrites
    /// an earlier one.
    /// </summary>
    static Dictionary<int, MItem> _Items = new Dictionary<int, MItem>();


    public static DataRow GetEnemyInfo(int enemy_id)
    {
        string memberQuery = "select * from m_quest_map_battle_wave_enemy where delete_flag = 0 and id = " + enemy_id;
        return DatabaseManager.ExecuteQueryFirst(memberQuery);
    }

    /// <summary>
    /// Needs two lookups: battle to stage_pattern, then pattern plus stage number to the stage row.
    /// Integer columns come back as strings in the dictionary. It returns null if the battle row,
    /// its pattern, the stage row or the background is missing.
    /// </summary>
    public static Dictionary<string, string> GetBattleStage(int battle_id, int stage_no)
    {
        Dictionary<string, string> stage = new Dictionary<string, string>();
        string memberQuery = "select stage_pattern from m_quest_map_battle where delete_flag = 0 and id=" + battle_id + ";";
        DataRow memberData = DatabaseManager.ExecuteQueryFirst(memberQuery);
        if (memberData != null)
        {
            if (memberData["stage_pattern"] != null)
            {
                int pattern = (int)memberData["stage_pattern"];
                memberQuery = "select * from m_quest_map_battle_stage where delete_flag = 0 and pattern=" + pattern + " and no=" + stage_no + ";";
                memberData = DatabaseManager.ExecuteQueryFirst(memberQuery);
                if (memberData != null)
                {
                    if (memberData["background"] != null)
                    {
                        stage["background"] = (string)memberData["background"];
                        stage["screens"] = ((int)memberData["screens"]).ToString();
                        stage["can_jumpin"] = ((int)memberData["can_jumpin"]).ToString();
                        return stage;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Rows are tried in list order. The first row whose inclusive min..max range holds the combo
    /// count and whose roll succeeds is returned. A failed roll falls through to later matching
    /// rows, so overlapping ranges give extra chances. For example, with ranges 1..10 and 5..20, a
    /// combo of 7 is rolled twice.
    /// </summary>
    public static MQuestMapBattleDropComboRand GetDropItem(int combo_count)
    {
        if (_DropLate == null)
        {
            return null;
        }
            

        foreach (MQuestMapBattleDropComboRand drop in _DropLate)
        {
            if(drop.min_combos <= combo_count && combo_count <= drop.max_combos)
            {
                // 抽選
                System.Random rand = new System.Random();
                // Next(n) returns 0..n-1 and the test below is >, so the chance is
                // numerator/denominator; with 1/10 it passes only on 0, which is 1 in 10. A
                // denominator of 0 makes Next return 0, so that row drops whenever numerator is above 0.
                int roll = rand.Next(drop.rate_denominator);
                if (drop.rate_numerator > roll)
                {
                    return drop;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The return value is the raw gold value before the division, for example 250 for a
    /// commodity_num of 250. Every other commodity type returns 0.
    /// </summary>
    public static int ExecDropItem(MQuestMapBattleDropComboRand DropItem, PlayerCharacter character, EnemyCharacter enemy)
    {
        int commodity_id = DropItem.commodity_id;
        int commodity_num = DropItem.commodity_num;
        int Money = 0;

        if (DropItem.commodity_type == (int)CommodityType.gold)
        {
            // dorozenはx100の値で返してくるので100で除算
            Money = commodity_num;
            commodity_num = commodity_num / 100;
            // The scatter height is taken from the local y of the enemy's skeleton, not from the
            // player.
            float playerCenterY = enemy.skeletonAnimation.transform.localPosition.y;
            CoinManager.instance.Scatter(enemy.transform.position, playerCenterY, commodity_num);
        }

        if (DropItem.commodity_type == (int)CommodityType.gachap)
        {
            DropManager.instance.DropItem("gatha",enemy.transform.position, null);

        }

        if (DropItem.commodity_type == (int)CommodityType.m_item)
        {
            // An id missing from m_item makes LoadMItem's dictionary lookup throw
            // KeyNotFoundException before ExeItem runs.
            MItem item = LoadMItem(commodity_id);
            ExeItem(item , character , enemy);
        }

        return Money;
    }

    /// <summary>
    /// Each listed id spawns its own named drop at the enemy's position, and the effect is placed
    /// in the callback handed to DropItem. Ids in the first group heal by item.hp / 100.0f, so an
    /// hp of 2500 passes 25.0. Ids in the second group refill the skill gauge by param_1. Any other
    /// id spawns nothing.
    /// </summary>
    public static void ExeItem(MItem item ,  PlayerCharacter player , EnemyCharacter enemy)
    {
        if (item.id == 110001)
        {
            DropManager.instance.DropItem("cure_lv1",enemy.transform.position , () => {
                player.HpRecovery(item.hp / 100.0f,0);
            });

        } else if (item.id == 110002)
        {
            DropManager.instance.DropItem("cure_lv2", enemy.transform.position, () => {
                player.HpRecovery(item.hp / 100.0f, 0);
            });

        } else if (item.id == 110003)
        {
            DropManager.instance.DropItem("cure_lv3", enemy.transform.position, () => {
                player.HpRecovery(item.hp / 100.0f, 0);
            });

        } else if (item.id == 110004)
        {
            DropManager.instance.DropItem("cure_lv4", enemy.transform.position, () => {
                player.HpRecovery(item.hp / 100.0f, 0);
            });

        } else if (item.id == 110005)
        {
            DropManager.instance.DropItem("cure_lv5", enemy.transform.position, () => {
                player.HpRecovery(item.hp / 100.0f, 0);
            });
        } else if (item.id == 610013)
        {
            DropManager.instance.DropItem("skill_lv1", enemy.transform.position, () => {
                player.RecoverSkillGauge(item.param_1);
            });

        }
        else if (item.id == 610014)
        {
            DropManager.instance.DropItem("skill_lv2", enemy.transform.position, () => {
                player.RecoverSkillGauge(item.param_1);
            });

        }
        else if (item.id == 610015)
        {
            DropManager.instance.DropItem("skill_lv3", enemy.transform.position, () => {
                player.RecoverSkillGauge(item.param_1);
            });

        }
        

    }


    public static MQuestMapBattle GetMQuestMapBattle(int battle_id)
    {
        string query = "select * from m_quest_map_battle where delete_flag = 0 and id=" + battle_id + ";";

        // The null check returns the same value either way, so callers receive null when no row
        // exists.
        MQuestMapBattle quest_map_battle = DatabaseManager.ExecuteQueryFirst<MQuestMapBattle>(query);
        if (quest_map_battle != null)
        {
            return quest_map_battle;
        }

        return null;
    }

    public static MQuestMapBattleStage GetMQuestMapBattleStage(int pattern, int no)
    {
        string query = "select * from m_quest_map_battle_stage where delete_flag = 0 and pattern=" + pattern + " and no = " + no + ";";

        MQuestMapBattleStage quest_map_battle_stage = DatabaseManager.ExecuteQueryFirst<MQuestMapBattleStage>(query);
        if (quest_map_battle_stage != null)
        {
            return quest_map_battle_stage;
        }

        return null;
    }

    /// <summary>
    /// If the battle row is missing, pattern stays 0 and the stage query still runs with pattern 0.
    /// </summary>
    public static void LoadBattleDropLate(int battle_id, int stage_no)
    {
        int combo_Drop_pattern = 0;
        int pattern = 0;

        string query = "select * from m_quest_map_battle where delete_flag = 0 and id=" + battle_id + ";";
        DataRow membderdata = DatabaseManager.ExecuteQueryFirst(query);
        if (membderdata != null)
        {
            pattern= (int)membderdata["stage_pattern"];

        }

        query = "select * from m_quest_map_battle_stage where delete_flag = 0 and pattern=" + pattern + " and no=" + stage_no + ";";
        DataRow bresultMember = DatabaseManager.ExecuteQueryFirst(query);
        if (bresultMember  != null)
        {
            combo_Drop_pattern = (int)bresultMember["combo_drop_pattern"];
        }

        // A combo_drop_pattern of 0, from a missing stage or a stored 0, skips loading and leaves
        // _DropLate as it was.
        if (combo_Drop_pattern != 0)
        {
            query = "select * from m_quest_map_battle_drop_combo_rand where delete_flag = 0 and pattern =" + combo_Drop_pattern + ";";
            _DropLate = DatabaseManager.ExecuteQuery<MQuestMapBattleDropComboRand>(query);

        }

    }


    public static MItem LoadMItem(int item_id)
    {
        // The whole table loads only while the cache is empty. If m_item returns no rows, the
        // query repeats on every call.
        if (_Items.Count == 0)
        {
            string query = "select * from m_item where delete_flag = 0;";
            IList<MItem> mItems = DatabaseManager.ExecuteQuery<MItem>(query);
            for (int i = 0; i < mItems.Count; i++)
            {
                _Items[mItems[i].id] = mItems[i];
            }
        }

        // The indexer throws for an id that is absent from the cache.
        return _Items[item_id];
    }

    /// <summary>
    /// The prefix test is case-sensitive. Names starting with "boss_eye" share one category. Any
    /// other name is lowercased and appended, so "Slime" becomes "prefab_enemy_slime".
    /// </summary>
    public static string GetEnemyResourceCategory(string prefabName)
    {
        if(prefabName.StartsWith("boss_eye"))
        {
            return "prefab_enemy_common";
        }else{
            string lower = prefabName.ToLower() ;
            return "prefab_enemy_" + lower;
        }
    }
}
