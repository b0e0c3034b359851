/*
 * Fills the tutorial gacha result panel from the last gacha result on its first update. A single
 * result is shown as one enlarged icon; other counts, including zero, are shown as entries in a
 * scroll list. Each result with an equipment record is paired with the user's equipment for its
 * transaction id, or with a dummy record when none is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Panel_Gacha_Result : UIParts2
{
    public UILabel _CaptionLbl;
    public UILabel _GachaPointLbl;
    public UILabel _DiaNumLbl;
    public UILabel _PossessionNumLbl;
    public UILabel _EquipNumOverLbl;
    public ScrollController _scroll;

    protected override void OnUpdateFirstRun ()
	{
        base.OnUpdateFirstRun();
        ApplyUserData();
    }
    private void ApplyUserData()
	{
		TUser gUser = UserDataManagerBase.t_user;
		TUserEquip[] gUserEquip = UserDataManagerBase.t_user_equip;

        int possessionNum = 3;
        const int EQUIP_MAX = 100;
        // Written as count/max, which here gives "3/100".
        _UILabelDic["Label_possessionVal"].text = possessionNum.ToString() + "/" + EQUIP_MAX.ToString();
        
		TGachaResult[] gachaResult = UserDataManager.LastGachaResult;

		List<TGachaResult> overResList = new List<TGachaResult>();

		parts_icon<parts_equip_icon>.ClearButtonFunc();

		// An empty result array also takes the scroll branch and leaves the list empty.
		if(gachaResult.Length == 1)
		{
            _SwitcherRootDic["Swt_Result"].Activate("One_Result");

			TGachaResult equipData = gachaResult [0];
			MEquip gMEquip = equipData.GetEquip ();

			if(gMEquip != null)
			{
                if (equipData.substitute_type != 0)
                {
                    //置き換わった場合
                    overResList.Add(equipData);
                }

                // A dummy record is used when no owned equipment matches the transaction id, so
                // the icon can still be drawn.
                TUserEquip pTUserEquip = UserDataManager.GetTUserEquipByTransactionId(equipData.user_equip_id);
				if(pTUserEquip == null)
				{
					pTUserEquip = gMEquip.GetDummyTUserEquip(0);
				}
                                
                GameObject one_result = _SwitcherRootDic["Swt_Result"].GetSwicherObj("One_Result");

                parts_equip_icon equip_icon = null;

                _UILabelDic["lbl_name"].text = gMEquip.name;

                // The icon may not exist yet under the switcher object, so this polls until it
                // appears. Then it doubles its size, sets the data, hides its label and makes a
                // long press open the detail view.
                CoroutineExtensions.WaitThenCallbackRoutine(this, () =>
                {
                    equip_icon = one_result.GetComponentInChildren<parts_equip_icon>();
                    return equip_icon != null;
                }, () =>
                {
                    equip_icon.transform.SetLocalScale(2f, 2f, 1f);
                    equip_icon.SetTUserEquip( pTUserEquip, false);
                    equip_icon.SetShowLabel(false);
                    equip_icon.SetOnLongClick(() => DialogManager.OpenEquipDetail(pTUserEquip, false, null));
                });
			}
		}
		else
		{
            _SwitcherRootDic["Swt_Result"].Activate("scroll_view");
            
            NewScrollController scroll = _NewScrollControllerDic["scr_icon"];
            // Cleared first so entries from an earlier result do not remain.
            scroll.Clear();
            parts_icon<parts_equip_icon>.ClearButtonFunc();

            for ( int i = 0; i < gachaResult.Length; i++ )
			{
				MEquip gMEquip = gachaResult [i].GetEquip ();
				
				// Results with no equipment record are skipped and get no entry.
				if(gMEquip != null)
				{
					if(gachaResult[i].substitute_type != 0)
					{
						//置き換わった場合
						overResList.Add(gachaResult[i]);
					}
					
					TUserEquip pTUserEquip = UserDataManager.GetTUserEquipByTransactionId(gachaResult[i].user_equip_id);
					if(pTUserEquip == null)
					{
						pTUserEquip = gMEquip.GetDummyTUserEquip(0);
					}

					EquipIconData icon = new EquipIconData(pTUserEquip);
					// Lets a long tap on the entry show its info.
					icon._LongTapInfo = true;
					scroll.CreateNewScrollElement(icon);
				}
			}
		}
	}
}
