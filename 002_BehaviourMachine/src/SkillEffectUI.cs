/*
 * Spawns skill popups over battle characters. Active skill names appear at once from a pool.
 * Passive skill notices go into a per-character queue, and the first notice for a character starts
 * a coroutine that, once a player character has intruded, shows one queued notice at a time, runs
 * its end callback and waits a second before the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class SkillEffectUI : SingletonMonoBehaviour<SkillEffectUI> {
    private const float skillLabelShowTime = 1f;
    
    public GameObject setActiveSkillName;
    public GameObject setPassiveSkillName;

    private Pool activeSkillPool;
    private Pool passiveSkillPool;

    /// <summary>
    /// A key is added once per character, and its presence means a coroutine already serves that
    /// queue; only OnEnable clears the map.
    /// </summary>
    private Dictionary<BattleCharacter, Queue<EffectParam>> skillQueueDic = new Dictionary<BattleCharacter, Queue<EffectParam>>();

    public class EffectParam {
        public string skillName;
        public string skillLv;
        public string slotNo;
        public BattleCharacter targetChara;
        public Action endCallback;

        public void SetParam(string skillName, string skillLv, string slotNo, BattleCharacter targetChara, Action endCallback = null) {
            this.skillName = skillName;
            this.skillLv = skillLv;
            this.slotNo = slotNo;
            this.targetChara = targetChara;
            this.endCallback = endCallback;
        }
    }

    protected override void Awake() {
        base.Awake();

        activeSkillPool = Pool.GetObjectPool(setActiveSkillName);
        passiveSkillPool = Pool.GetObjectPool(setPassiveSkillName);
    }

    private void OnEnable() {
        skillQueueDic.Clear();
    }

    // アクティブスキル発動表示
    public void SetPlayerActiveSkill(string skillName, GameObject playerObj) {
        GameObject skillObj = activeSkillPool.GetInstance();
        SetActiveSkillName setPlayerActiveSkillObj = skillObj.GetComponent<SetActiveSkillName>();

        setPlayerActiveSkillObj.SetSkillName(skillName);

        skillObj.transform.parent = this.gameObject.transform;
        skillObj.transform.position = FukidashiButton.WorldToUI(playerObj.transform.position, null);
        skillObj.transform.localScale = Vector3.one;
    }

    // パッシブスキル発動表示
    public void SetPlayerPassiveSkillObject(EffectParam param) {
        var chara = param.targetChara;
        if (!skillQueueDic.ContainsKey(chara)) {
            skillQueueDic.Add(chara, new Queue<EffectParam>());
            StartCoroutine(this.StartEffectQueue(chara));
        }
        // Duplicates are checked only among notices still waiting, so a slot can be queued again
        // once its earlier notice has been dequeued.
        if (!skillQueueDic[chara].Any(p => p.slotNo == param.slotNo)) {
            skillQueueDic[chara].Enqueue(param);
        }
    }

    private IEnumerator StartEffectQueue(BattleCharacter chara) {
        while (true) {
            // Catches a destroyed character too, since Unity objects compare equal to null once
            // destroyed.
            if (chara == null) {
                Debug.LogError("StartEffectQueue : chara is null.");
                break;
            }
            if (chara is PlayerCharacter) {
                PlayerCharacter player = chara as PlayerCharacter;
                // This wait is checked on every pass, so player notices hold while _Intruded is
                // false; other characters never wait.
                while (!player._Intruded) {
                    yield return null;
                    if (chara == null) yield break;
                }
            }
            // ここから下暫定
            Queue<EffectParam> queue = skillQueueDic[chara];
            if (queue.Count > 0) {
                EffectParam fxParam = queue.Dequeue();
                SetPlayerPassiveSkill(fxParam);
                // The end callback fires as soon as the popup is spawned, not when it disappears.
                if (fxParam.endCallback != null) fxParam.endCallback();
                // Shown notices are spaced by the 1 s wait plus one frame; an empty queue is
                // polled once per frame.
                yield return new WaitForSeconds(skillLabelShowTime);
            }
            yield return null;
        }
    }

    // 暫定変更
    private void SetPlayerPassiveSkill(EffectParam param) {
        GameObject skillObj = passiveSkillPool.GetInstance();

        skillObj.transform.parent = this.gameObject.transform;
        skillObj.transform.position = FukidashiButton.WorldToUI(param.targetChara.transform.position, null);
        skillObj.transform.localScale = Vector3.one;

        skillObj.GetComponent<SetPassiveSkillLabel>().SetPassiveSkillLvNameLabel(param.skillName, param.skillLv);
    }
}
