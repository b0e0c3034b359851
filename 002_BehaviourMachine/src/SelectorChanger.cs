/*
 * Tunes event weights on EventRandomSelect components for the enemy they belong to. Each
 * SelectorSettings entry names an enemy master id, an event id, a ratio and whether to search the
 * attack list, the other list or both; when enabled in a battle scene, entries for other enemies
 * set their matching events to 0 and entries for this enemy set them to their ratio.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectorChanger : MonoBehaviour {
    public EventRandomSelect[] selectors;
    public List<SelectorSettings> settingsList = new List<SelectorSettings>();

    private EnemyCharacter enemy;

    public void Awake() {
        // Selectors assigned in the Inspector are kept; only an empty array falls back to a search
        // of the children, logging an error if none exist.
        if (selectors.Length <= 0) {
            selectors = this.transform.GetComponentsInChildren<EventRandomSelect>();
            if (selectors.Length <= 0) {
                Debug.LogError("SelectorChanger:Selectorを取得できませんでした");
            }
        }
        // Found on this object or a parent; OnEnable reads its master id.
        this.enemy = this.GetComponentInParent<EnemyCharacter>();
    }

    public void OnEnable() {
        if (!SceneManager._isBattleScene) return;
        // Non-matching entries are cleared first, so a matching entry keeps its ratio when
        // event ids repeat.
        foreach (var settings in this.settingsList) {
            if (settings.enemyId != this.enemy._EnemyMasterId) {
                this.SetEvent(settings, false);
            }
        }
        foreach (var settings in this.settingsList) {
            if (settings.enemyId == this.enemy._EnemyMasterId) {
                this.SetEvent(settings, true);
            }
        }
    }

    private void SetEvent(SelectorSettings settings, bool isValid) {
        foreach (var selector in this.selectors) {
            if (!EventCheck(settings, selector)) continue;
            if (isValid) {
                SetRatio(settings, selector, settings.ratio);
            } else {
                SetRatio(settings, selector, 0);
            }
        }
    }

    private bool EventCheck(SelectorSettings settings, EventRandomSelect selector) {
        if (settings.isAtkList) {
            foreach (var ratio in selector._EventAtkList) {
                if (settings.eventId == ratio._FsmEventId) return true;
            }
        }
        if (settings.isOtherList) {
            foreach (var ratio in selector._EventOtherList) {
                if (settings.eventId == ratio._FsmEventId) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Every matching item in each chosen list gets the value. Example: eventId 5 with ratio 30
    /// sets all items with _FsmEventId 5 to 30 for this enemy, or to 0 for another.
    /// </summary>
    private void SetRatio(SelectorSettings settings, EventRandomSelect selector, int ratio) {
        if (settings.isAtkList) {
            foreach (var item in selector._EventAtkList) {
                if (settings.eventId == item._FsmEventId) {
                    item._Ratio = ratio;
                }
            }
        }
        if (settings.isOtherList) {
            foreach (var item in selector._EventOtherList) {
                if (settings.eventId == item._FsmEventId) {
                    item._Ratio = ratio;
                }
            }
        }
    }
}
