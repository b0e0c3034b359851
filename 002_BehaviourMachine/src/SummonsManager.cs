/*
 * Bookkeeping for summoned enemies: a counter capped at maxCount, enemy lists keyed by prefab
 * name, and summon info lists keyed by group id. CreateSummonsPool rebuilds both maps from
 * groupIds through the database, and AllDeath triggers the die event on each active summoned
 * enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class SummonsManager : SingletonMonoBehaviour<SummonsManager> {
    public int count;
    public int maxCount = 5;
    public Dictionary<string, List<EnemyCharacter>> summonedEnemies = new Dictionary<string, List<EnemyCharacter>>();

    public Dictionary<int, IList<MQuestMapBattleSummonInfo>> summonedInfos
        = new Dictionary<int, IList<MQuestMapBattleSummonInfo>>();

    public List<int> groupIds = new List<int>();


    public void AddSummons(int enemyID, Vector3 pos) {
        // Only the master client counts summons; other clients return immediately.
        if (!PhotonNetwork.isMasterClient) return;

        string path = SingletonMonoBehaviour<StageManager>.instance.GetPrefabName(enemyID);
        if (this.count >= maxCount) return;
        // The prefab name must already be a key in summonedEnemies. The first inactive enemy found
        // adds one to count; with count 4 of 5 that makes 5, and later calls return early until
        // RemoveSummons lowers it.
        foreach (var enemy in this.summonedEnemies[path]) {
            if (enemy.gameObject.activeSelf) continue;
            this.count += 1;
            return;
        }
    }

    public void RemoveSummons() {
        this.count -= 1;
    }



    public void CreateSummonsPool() {
        summonedEnemies.Clear();
        summonedInfos.Clear();

        if (this.groupIds.Count <= 0) return;

        foreach (var id in this.groupIds) {
            var infos = DatabaseHelper.GetSummonInfos(id);

            foreach (var info in infos) {
                string path = SingletonMonoBehaviour<StageManager>.instance.GetPrefabName(info.enemy_id);
                if (!this.summonedEnemies.ContainsKey(path)) {
                    AddEnemyPool(info.enemy_id);
                }
            }
            // A group id listed twice keeps its first info list.
            if (!this.summonedInfos.ContainsKey(id)) {
                this.summonedInfos.Add(id, infos);
            }
        }
    }

    private void AddEnemyPool(int id) {
        for (int i = 0; i < maxCount; i++) {
        }
    }

    
    public void AllDeath() {
        foreach (var enemies in this.summonedEnemies) {
            foreach (var enemy in enemies.Value) {
                if (!enemy.gameObject.activeSelf) continue;
                enemy._MonsterEvents.OnDieEnable();
            }
        }
    }
}
