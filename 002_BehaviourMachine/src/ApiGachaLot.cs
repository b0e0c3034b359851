/*
 * Draws from a gacha, or for a tutorial user calls the tutorial epilogue route instead, and
 * applies the returned user, equipment, present, ticket, slot and gacha state to UserDataManager
 * together with the draw results. GetApiPath records the chosen route in isTutorial, and
 * ApplyToUserData reads that flag, which stays false until GetApiPath has run. In tutorial mode
 * the stored results are built from equipment already held, not from gacha_result.
 */
using System;
using System.Collections.Generic;

public class ApiGachaLot : ApiBase<ApiGachaLotReceiver, ApiGachaLot>
{
	/// <summary>
	/// Set only by GetApiPath. It decides how LastGachaResult and LastGachaBonus are filled in
	/// ApplyToUserData.
	/// </summary>
	bool isTutorial;

	public ApiGachaLot () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		if(UserDataManagerBase.t_user.isTutorialUser)
		{
			isTutorial = true;
			return "/tutorial/epilogue";
		}
		else
		{
			isTutorial = false;
			return "/gacha/lot";
		}
	}

	public void SendRequest(int gacha_id,
	                        int logic_id,
	                        int times,
	                        bool by_ticket,
	                        Action aOnSuccess = null,
	                        Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		sendnameValue.Add("gacha_id", gacha_id);
		sendnameValue.Add("logic_id", logic_id);
		sendnameValue.Add("times", times);
		// by_ticket is sent only when it is true; otherwise the key is left out of the request.
		if(by_ticket)
		{
			sendnameValue.Add("by_ticket", true);
		}

		// Unlike the other requests in this document, no fourth argument is passed to
		// SetRequestURL.
		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	/// <summary>
	/// Parameterless overload that sends no body values.
	/// </summary>
	public void SendRequest(Action aOnSuccess = null,
	                        Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiGachaLotResult result = GetReceiver().result;

		UserDataManagerBase.UpdateTUser(result.t_user);
		UserDataManagerBase.UpdateTUserEquip(result.t_user_equip);
		UserDataManagerBase.UpdateTUserPresent(result.t_user_present);
		UserDataManagerBase.UpdateTUserGachaTicket(result.t_user_gacha_ticket);

		if(isTutorial)
		{
			var tutorialResults = new List<TGachaResult>();

			TUserEquip[] userEquips = null;

			// Uses _UserDataAdd's equipment when that list is non-empty and otherwise falls back
			// to _UserDataCur's list. Each entry becomes one result of type m_equip carrying its
			// equip_id.
			if(UserDataManager.instance._UserDataAdd != null &&
			   UserDataManager.instance._UserDataAdd.t_user_equip != null &&
			   UserDataManager.instance._UserDataAdd.t_user_equip.Length > 0)
			{
				userEquips = UserDataManager.instance._UserDataAdd.t_user_equip;
			}
			else
			{
				userEquips = UserDataManager.instance._UserDataCur.t_user_equip;
			}

			foreach(var userEquip in userEquips)
			{
				TGachaResult gachaResult = new TGachaResult();

				gachaResult.type = (int)CommodityType.m_equip;											/// 装備はタイプ(14)固定
				gachaResult.id = userEquip.equip_id;	/// 装備ID
				gachaResult.present_box = "false";								/// チュートリアルでは必要ないはず

				tutorialResults.Add(gachaResult);
			}
			UserDataManager.LastGachaResult = tutorialResults.ToArray();

			// The tutorial draw stores no bonus.
			UserDataManager.LastGachaBonus = null;
		}
		else
		{
			UserDataManager.LastGachaResult = result.gacha_result;
			UserDataManager.LastGachaBonus = result.bonus;
		}

		// The chat check and the present label are touched only for users who are not tutorial
		// users.
		if (!UserDataManagerBase.t_user.isTutorialUser)
		{
			parts_chat_new_ui.instance.CheckGachaResult(result.gacha_result);
		}
		UserDataManagerBase.UpdateTUserEquipSlot(result.t_user_equip_slot);
		UserDataManagerBase.UpdateTUserGacha(result.t_user_gacha);
		UserDataManagerBase.UpdateTUserGachaLogic(result.t_user_gacha_logic);

		if (!UserDataManagerBase.t_user.isTutorialUser)
		{
			SingletonMonoBehaviour<PresentTownLabel>.instance.SetPresentTownLabel();
		}
	}
}
