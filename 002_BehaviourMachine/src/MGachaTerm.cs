/*
 * Links a gacha term to its second-stage random entries, loaded once by logic_id and cached, and
 * to the current user's gacha and ticket records found by gacha_id and ticket_id. IsGachaCanRetry
 * compares user_max with the user's recorded times, treating zero or less as no limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class MGachaTerm : BaseMGachaTerm
{
	public IList<MGachaSecondRand> GachaSecondRands
	{
		get
		{
			if(_gacha_second_rands == null) {
				_gacha_second_rands = DatabaseHelper.GetGachaSecondRandList(base.logic_id);
			}
			return _gacha_second_rands;
		}
    }
    private IList<MGachaSecondRand> _gacha_second_rands = null; 
	
	public TUserGacha GetUserGacha()
	{
		return UserDataManagerBase.t_user_gacha.Where(d => d.gacha_id == gacha_id).FirstOrDefault();
		
	}
	
	public TUserGachaTicket GetUserGachaTicket()
	{
		if(UserDataManagerBase.t_user_gacha_ticket == null) return null;
		// Gives null both when the user has no ticket list and when no ticket matches ticket_id.
		return UserDataManagerBase.t_user_gacha_ticket.Where(d => d.ticket_id == ticket_id).FirstOrDefault();
	}
	
	public MGachaTerm GetTutorialGachaTarm()
	{
		MGachaTerm gacha = DatabaseHelper.GetGachaTerm(2); //チュートリアル用ガチャは2で決まってる
		return gacha;
	}
	
	public bool IsGachaCanRetry()
	{
		if(TutorialManager.IsTutorial())
			//チュートリアル中はDBの値が取れない
			return false;
		if(user_max<=0)
			return true;
		// Example: user_max 3 with times 2 returns true; times 3 or more returns false.
		if(user_max > UserDataManager.GetTUserGacha(gacha_id).times)
			return true;
		return false;
	}
}
