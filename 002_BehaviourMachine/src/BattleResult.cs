/*
 * Drives the battle result screen as steps of a BehaviourMachine state machine, and its animated
 * steps end by sending the NEXT event. The experience step tweens a slider through each level
 * gained, chaining one TweenSlider per level up to a final partial fill. The drop step scales item
 * icons in one at a time. Each tween is added as a new component and recorded in
 * instantCompornent, so DeleteInstantCompornet can destroy them later. ExptoLevel turns a total
 * experience value into a level and the fraction of that level not yet earned, using LevelTable as
 * cumulative thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResult : MonoBehaviour
{
    //アタッチしてください
    public BehaviourMachine.StateMachine fsm;

    //ラベル
    public UILabel getGoldLabel;
    public UILabel getEXPLabel;
    public UISlider getEXPMeter;

    public UIPlayTween playtween;

    //アイテムアイコン
    public GameObject[] getItemIcons;
    public GameObject[] dropItemIcons;

    //レベル計算データ
    public long exp_now;
    public long exp_get;
    private class instantCompornentData
    {
        public UnityEngine.Object compornent;
        public instantCompornentData( UnityEngine.Object compornent ) { this.compornent = compornent; }
    }
    List<instantCompornentData> instantCompornent = new List<instantCompornentData>();
    public int nowLevel;
    long[] LevelTable = new long[] { 1000, 2500, 4000, 6500, 9000, 12000 }; //ゲームデータ

    void Start()
    {
        // Fixed starting values: level 1, no experience, and a gain of 5400, which spans three
        // level-ups in Begin_EXPMeter.
        nowLevel = 1;
        exp_now = 0;
        exp_get = 5400;
    }

    void Update()
    {

    }

    public void SendNextEvent()
    {
        SendEvent("NEXT");
    }

    public void DeleteInstantCompornet()
    {
        foreach ( instantCompornentData data in this.instantCompornent )
        {
            UnityEngine.Object.Destroy(data.compornent);
        }
    }

    public void SendOpenAction( bool isOpen )
    {
        if( playtween )
        {
            playtween.Play(true);
        }
    }

    #region 内部イベント
    //内部処理

    private void SendEvent(string eventName)
    {
        fsm.SendEvent(eventName);
    }
    #endregion

    #region Exp入手
    private void Init_EXPMeter(bool isResult = false)
    {
        int nextLevel = 1;
        long nextExp = 0;
        // The meter shows the filled part, so the remaining fraction is inverted; with exp_now 0,
        // ExptoLevel returns 1 and the bar starts empty.
        float len = ExptoLevel(isResult ? ( exp_now + exp_get ) : exp_now, out nextLevel, out nextExp);
        getEXPMeter.value = 1 - len;
        getEXPMeter.ForceUpdate();
    }

    private void Begin_EXPMeter_OverUp()
    {
        Begin_EXPMeter(true);
    }

    private void Begin_EXPMeter(bool overUp = false)
    {
        //経験値上げちゃうよ
        int nextLevel = 1;
        long nextExp = 0;
        float len = 1 - ExptoLevel(exp_now, out nextLevel, out nextExp);
        // Reuses the out variables, so nextLevel here is the level after the gain. Example: 0 +
        // 5400 experience gives level 4 and 1100 left of a 2500 span, so len2 = 0.56.
        float len2 = 1 - ExptoLevel(exp_now + exp_get, out nextLevel, out nextExp);

        // Each full-bar tween calls back through Begin_EXPMeter_OverUp, and nowLevel climbs one
        // per call. With 0 + 5400, three 0-to-1 fills raise nowLevel to 2, 3 and 4. The next
        // overUp call finds no level left, tweens 0 to 0.56 and sends NEXT.
        if (nextLevel > nowLevel)
        {
            //レベルアップしなら
            nowLevel++;
            // After the first fill, the bar restarts from empty for each further level.
            if (overUp) len = 0;
            createTweenSlider(len, 1, Begin_EXPMeter_OverUp);
        }
        else if (overUp)
        {
            //終了
            createTweenSlider(0, len2, SendNextEvent);
        }
        else
        {
            //まだレベルアップしない>
            createTweenSlider(len, len2, SendNextEvent);
        }
    }

    static float _expsliderDuration(float start, float end)
    {
        // Duration equals the distance moved, so a full 0-to-1 fill lasts one second and 0 to 0.56
        // lasts 0.56 seconds.
        return (end - start);
    }

    private void createTweenSlider(float from, float to, EventDelegate.Callback callback = null )
    {
        TweenSlider tween = this.getEXPMeter.gameObject.AddComponent<TweenSlider>();
        tween.from = from;
        tween.to = to;
        tween.duration = _expsliderDuration(from, to);
        if ( callback != null )
        {
            // Set replaces any existing onFinished delegates, so only this callback runs when the
            // tween ends.
            EventDelegate.Set(tween.onFinished, callback);
        }
        else
        {
            EventDelegate.Remove(tween.onFinished, callback);
        }
        this.instantCompornent.Add(new instantCompornentData(tween));
    }
    #endregion

    #region アイテムドロップ
    private void Init_DropIcons(bool isResult = false)
    {
        //未ゲットにアイテムは見せない
        foreach (GameObject obj in this.getItemIcons)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in this.dropItemIcons)
        {
            obj.SetActive(false);
        }
    }

    //受走一覧
    public class DropItem
    {
        public GameObject gameObject;
    }

    List<DropItem> openDromItem = new List<DropItem>();

    private void Start_DropItemOpen()
    {
        //全部数えあげる
        this.openDromItem.Clear();
        foreach ( GameObject obj in this.getItemIcons )
        {
            DropItem item = new DropItem();
            item.gameObject = obj;
            item.gameObject.SetActive(false);
            this.openDromItem.Add(item);
        }

        foreach (GameObject obj in this.dropItemIcons)
        {
            DropItem item = new DropItem();
            item.gameObject = obj;
            item.gameObject.SetActive(false);
            this.openDromItem.Add(item);
        }

        //次の受走を開く
        NextOpenItem();
    }

    private void NextOpenItem()
    {
        // Icons open one after another, because each scale tween's onFinished calls back here for
        // the next entry. An empty queue, or an entry whose object is gone, sends NEXT and ends
        // the sequence.
        if (this.openDromItem.Count > 0)
        {
            DropItem item = this.openDromItem[0];
            if (item.gameObject)
            {
                createItemOpenAnimation(item.gameObject, NextOpenItem);
                this.openDromItem.RemoveAt(0);
            }
            else
            {
                this.openDromItem.RemoveAt(0);
                SendNextEvent();
            }
        }
        else
        {
            SendNextEvent();
        }
    }

    private void createItemOpenAnimation( GameObject itemObj, EventDelegate.Callback callback = null )
    {
        itemObj.SetActive(true);
        TweenScale tween = itemObj.AddComponent<TweenScale>();
        tween.from = new Vector3(0,0,0);
        tween.to = new Vector3(1,1,1);
        // Each icon grows from zero to full scale over a quarter second.
        tween.duration = 0.25f;
        if (callback != null)
        {
            EventDelegate.Set(tween.onFinished, callback);
        }
        else
        {
            EventDelegate.Remove(tween.onFinished, callback);
        }
        this.instantCompornent.Add(new instantCompornentData(tween));
    }
    #endregion

    #region Exp計算
    float ExptoLevel(long exp, out int level, out long nextExp)
    {
        // LevelTable holds cumulative totals: the first entry above exp gives the level, and the
        // result is the fraction of that level's span not yet earned. Example: 2500 falls in the
        // 2500-to-4000 span, giving level 3 with 1500 of 1500 left, so it returns 1.
        for (int i = 0; i < LevelTable.Length; i++)
        {
            if (LevelTable[i] > exp)
            {
                level = (i + 1);
                nextExp = LevelTable[i] - exp;
                if (i == 0)
                {
                    return ((float)nextExp / LevelTable[i]);
                }
                else
                {
                    return ((float)nextExp / (LevelTable[i] - LevelTable[i - 1]));
                }
            }
        }
        // At 12000 or more, the level stays at the table length, 6, with nothing left to earn and
        // a fraction of 1.
        level = LevelTable.Length;
        nextExp = 0;
        return 1;
    }
    #endregion
}
