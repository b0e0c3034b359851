/*
 * Singleton tracking one quest's progress: retries, map joins, battle clears, quest and battle
 * start times, and the highest quest ids tried and cleared. Init resets the counters and picks the
 * clear target from the quest id. BattleClear feeds wins or retries; IsQuestClear and
 * IsQuestFailed read them, and the time helpers format the remaining time as mm:ss.
 */
using UnityEngine;
using System;

public class QuestManager
{
    protected static QuestManager instance = null;

    private int retryCount = 0;

    private int mapJoinCount = 0;

    public int battleClearCount = 0;

    private DateTime questStartTime, battleStartTime;

    private int lastClearQuestId = 0;
    private int lastTryQuestId = 0;

    public static int QUEST_TIME = 9999;

    public static readonly int BATTLE_TIME = 5;

    private int clearCondition = 2;
    private int questId = 1;
    public int battleId = 1;

    public static QuestManager Instance
    {
        get
        {
            if( instance == null )
            {
                // Created on first access and initialised for quest 1.
                instance = new QuestManager();
                instance.Init (1);
            }

            return instance;
        }
    }

    public int LastClearQuestId
    {
        set
        {
            // Only ever raises the stored id; for example, assigning 5 then 3 keeps 5.
            if ( lastClearQuestId < value)
            {
                lastClearQuestId = value;
            }
        }
        get{return lastClearQuestId;}
    }

    public int LastTryQuestId
    {
        set
        {
            if ( lastTryQuestId < value)
            {
                lastTryQuestId = value;
            }
        }
        get{return lastTryQuestId;}
    }

    public void Init( int questId )
    {
        retryCount = 0;
        mapJoinCount = 0;
        battleClearCount = 0;
        questStartTime = DateTime.Now;
        battleStartTime = DateTime.Now;

        this.questId = questId;
        // Quest 1 and below need two battle clears; later quests need one.
        if (questId > 1)
        {
            clearCondition = 1; //1击破
        }
        else
        {
            clearCondition = 2; //2击破
        }
    }

    public bool IsBossBattle()
    {
        return battleId > 1;
    }

    public string GetQuestTitle()
    {
        if (IsBossBattle())
        {
            return "レッドドラゴンを討伐せよ";
        }
        return "モンスター軍団を２個討伐せよ";
    }

    public string GetQuestCondition()
    {
        // Example: one clear of two gives "1/2".
        return "" + battleClearCount + "/" + clearCondition;
    }

    public void QuestJoin()
    {
        mapJoinCount++;

        LastTryQuestId = questId;
    }

    public bool IsFirstQuestJoin()
    {
        // Stays true after Init until QuestJoin is called.
        return mapJoinCount <= 0;
    }

    public void BattleJoin( int battleId )
    {
        this.battleId = battleId;
        battleStartTime = DateTime.Now;
    }

    public bool IsQuestClear()
    {
        DebFunc.Log();
        // Clearing also records this quest in LastClearQuestId.
        if( battleClearCount >= clearCondition )
        {
            LastClearQuestId = questId;
            return true;
        }
        return false;
    }

    public bool IsQuestFailed()
    {
        return retryCount >= 3;
    }

    public bool IsQuestTimeup()
    {
        return (DateTime.Now - questStartTime).Minutes >= QUEST_TIME;
    }

    public string GetQuestTimeLimitEx()
    {
        // A time_limit of 0 means no limit.
        if (UserDataManager.instance._QuestActive.time_limit == 0)
        {
            return "--:--";
        }

        // This is the end time, start_at plus time_limit, in the same seconds as
        // ApiServerTime.Time.
        long leftTime = UserDataManager.instance._QuestActive.time_limit + UserDataManager.instance._QuestActive.start_at;
        if ((leftTime - ApiServerTime.Time) <= 0)
        {
            return "00:00";
        }

        // Example: 125 seconds left gives "02:05"; minutes above 99 print with more digits.
        long leftMin = (leftTime - ApiServerTime.Time) / 60;
        long leftSec = (leftTime - ApiServerTime.Time) % 60;
        
        return string.Format("{0:D2}",leftMin) + ":" + string.Format("{0:D2}",leftSec);
    }

	public string GetQuestTimeLimit()
	{
		// QUEST_TIME is read as seconds here.
		return TimeSpanFormatter (new TimeSpan(0, 0, QUEST_TIME) - (DateTime.Now - questStartTime));
	}

    public bool IsBattleTimeup()
    {
        return (DateTime.Now - battleStartTime).Minutes >= BATTLE_TIME;
    }

    public string GetBattleTimeLimit()
    {
        // Example: 1:20 elapsed of 5 minutes gives "03:40".
        return TimeSpanFormatter (new TimeSpan(0, BATTLE_TIME, 0) - (DateTime.Now - battleStartTime));
    }

    public int GetLiveCount()
    {
        // Example: one retry leaves 2, and the third retry makes IsQuestFailed true.
        return 3 - retryCount;
    }
    
    public void BattleClear( bool clear )
    {
        if(clear)
        {
            // Only a win in the battle whose id equals the quest id counts toward the clear
            // condition.
            if ( battleId == questId )
            {
                battleClearCount++;
            }
        }
        else
        {
            retryCount++;
        }
    }

    public static string TimeSpanFormatter( TimeSpan ts, string format = "mm:ss" )
	{
        string formatted = format;
        // Uses only the Minutes and Seconds parts as absolute values, so hours are dropped and a
        // span of -1:30 prints "01:30".
        formatted = formatted.Replace( "mm", System.Math.Abs( ts.Minutes ).ToString("00") );
        formatted = formatted.Replace("ss", System.Math.Abs(ts.Seconds).ToString("00"));
        
		return formatted;
	}
}
