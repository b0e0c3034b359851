/*
 * Holds one gacha tab's widgets and data in a serializable bundle. UpdateGachaLv looks up the
 * user's draw count for GachaTerm's gacha and refetches GachaLevel only when that count has
 * changed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Gacha_InfoSet
{  
    public UILabel TabLabel_On;
    public UILabel TabLabel_Off;

    public string SwitcherPrefix;
    public SwitcherRoot SwitcherRoot;

    public GameObject InfoObject;
    public UIWidget InfoWidget;
    public GachaWeaponInfoUI weaponInfoUI;	
    public MGachaTerm GachaTerm;
    public MGachaTerm GachaTerm_Consecutive;

    public MGachaLv GachaLevel;
    public MGacha Gacha;
    /// <summary>
    /// Starts at -1 so the first UpdateGachaLv call always fetches a level, even at 0 draws.
    /// </summary>
    public int times = -1;

    public struct SubmitButtonProp
    {
        public int Consecutive;
        public int CommodityNum;
        public int userMax;
        public int logicId;
    }

    public List<SubmitButtonProp> SubmitButtonPropList = new List<SubmitButtonProp>();

    public void UpdateGachaLv()
    {
        int opened_times = 0;
        foreach (TUserGacha gacha in UserDataManagerBase.t_user_gacha)
        {
            if (gacha.gacha_id == GachaTerm.gacha_id)
            {
                opened_times = gacha.times;
                break;
            }
        }

        // A missing user gacha record counts as 0 draws. The level is looked up by the term's
        // logic_id and the draw count.
        if (times != opened_times)
        {
            times = opened_times;
            GachaLevel = DatabaseHelper.GetGachaLvByTimes(GachaTerm.logic_id, opened_times);
        }
    }
}
