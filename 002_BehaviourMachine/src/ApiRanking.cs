/*
 * Fetches ranking pages and prepares other users' equipment for display. ApiRanking builds the
 * request from a ranking type, an optional sub-parameter, a page and a personal flag. It stores
 * the personal row and the ranking array on UserDataManager. PublicUserData and RankingData wrap
 * the equipment in the reply through GetTUserEquipSub. That method uses the locally held equipment
 * when the row is the current user's. Otherwise it fills in empty placeholders and slot lists from
 * the reply, and marks the item as not the user's own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiRankingReceiver
{
	public int master_version;
	public int user_id;
	public ApiRankingResult result;
}
[Serializable]
public class ApiRankingResult
{
	public string updated_at; // TUpdatedAt ランキング情報の最終更新時間
	public RankingData personal; // ranking.respのDATACODE参照	(※他のユーザ情報は取得不可の為、行数は常に1行)
	public RankingData[] ranking; // ranking.respのDATACODE参照
}

[Serializable]
public class PublicUserData
{
	public int id;
	public string name;
	public string comment;
	public string town_join_at;  //時間で比較する 次のフォーマットの文字列で与えられる。 "yyyy-mm-dd hh:mm:ss"
	public int lv;
	public int gender;
	public int hair;
	public int face;
	public int voice;
	public UserParam parameter;
	public int main_equip_id;
	public int sub_equip_id;
	public int head_equip_id;
	public int body_equip_id;
	public TUserEquip main_equip_id_param;
	public TUserEquipSlot[] main_equip_slot;
	public TUserEquip sub_equip_id_param;
	public TUserEquipSlot[] sub_equip_slot;
	public TUserEquip body_equip_id_param;
	public TUserEquipSlot[] body_equip_slot;
	public TUserEquip head_equip_id_param;
	public TUserEquipSlot[] head_equip_slot;
	public string icon;
	public int quest_id;
	public string room_name; // lv30後半で追加
	public int status; // lv30後半で追加
	
	/// <summary>
	/// Each of the four equip properties runs GetTUserEquipSub on every read. Each one passes its
	/// own position, param object, slot array and the matching locally held equipment.
	/// </summary>
	public TUserEquip mainEquip{
		get{
			return GetTUserEquipSub(EquipPosition.main, id, main_equip_id_param, main_equip_slot, UserDataManager.equipMain);
		}
	}
	public TUserEquip subEquip{
		get
		{
			return GetTUserEquipSub(EquipPosition.sub, id, sub_equip_id_param, sub_equip_slot, UserDataManager.equipSub);
		}
	}
	public TUserEquip headEquip{
		get{
			return GetTUserEquipSub(EquipPosition.head, id, head_equip_id_param, head_equip_slot, UserDataManager.equipHead);
		}
	}
	public TUserEquip bodyEquip{
		get{	
			return GetTUserEquipSub(EquipPosition.body, id, body_equip_id_param, body_equip_slot, UserDataManager.equipBody);
		}
	}

	/// <summary>
	/// Takes the reply's equipment (the com path) in two cases: when aUserId is not the current
	/// user, or when the local equipment is null. Otherwise it returns the local equipment
	/// unchanged, without touching its slots or _Mine.
	/// </summary>
	public static TUserEquip GetTUserEquipSub(EquipPosition aEquipPosition, int aUserId, TUserEquip aTUserEquip, TUserEquipSlot[] aTUserEquipSlotArr, TUserEquip aTUserEquipUserDataMan)
	{
		bool com = false;
		if(aUserId != UserDataManager.instance._UserDataCur.t_user.id){
			com = true;
		}else if(aTUserEquipUserDataMan == null){
			com = true;
		}else{
			aTUserEquip = aTUserEquipUserDataMan;
		}
		if(com){
			// Only sub, head and body receive an empty placeholder. For main, repaire and
			// not_equiped, aTUserEquip is left as passed.
			if(aTUserEquip == null){
				switch(aEquipPosition){
				case EquipPosition.repaire:
					break;
				case EquipPosition.not_equiped:
					break;
				case EquipPosition.main:
					break;
				case EquipPosition.sub:
					aTUserEquip = TUserEquip.emptySub;
					break;
				case EquipPosition.head:
					aTUserEquip = TUserEquip.emptyHead;
					break;
				case EquipPosition.body:
					aTUserEquip = TUserEquip.emptyBody;
					break;
				}
			}
			// Slots are built once per TUserEquip object. An object that already has a slot list
			// keeps it on later calls, even if a different slot array is passed. A null slot array
			// becomes an empty one.
			if(aTUserEquip._TUserEquipSlotList == null){
				aTUserEquip._TUserEquipSlotList = new List<TUserEquipSlot>();
				if(aTUserEquipSlotArr == null){	aTUserEquipSlotArr = new TUserEquipSlot[0];	}
				SetSlot(aTUserEquip, aTUserEquipSlotArr);
			}
			// Marks the item as another user's equipment on the com path.
			aTUserEquip._Mine = false;
		}
		return aTUserEquip;
	}
	
	/// <summary>
	/// Copies the slot array into two separate new lists, so later changes to one list do not
	/// affect the other.
	/// </summary>
	private static void SetSlot(TUserEquip aTUserEquip, TUserEquipSlot[] tUserEquipSlotList)
	{
		aTUserEquip._TUserEquipSlotList = new List<TUserEquipSlot>();
		aTUserEquip._TUserEquipSlotList.AddRange(tUserEquipSlotList);
		aTUserEquip._TUserEquipSlotListAll = new List<TUserEquipSlot>();
		aTUserEquip._TUserEquipSlotListAll.AddRange(tUserEquipSlotList);
	}
}

[Serializable]
public class RankingData //ranking.respのDATACODE参照
{
	public int rank;
	public int user_id;
	public PublicUserData user_data; // 他人のデータであることに注意
	public int score;
	public TUserEquip ranked_equip; // ranking.respのDATACODE参照
	public TUserEquipSlot[] ranked_equip_slot;

	/// <summary>
	/// Caps the shown score at TUserEventPoints.maxDisplayPoint. A score equal to or below the cap
	/// is returned as is, and any higher score returns the cap.
	/// </summary>
	public int displayScore{
		get{
			if(score <= TUserEventPoints.maxDisplayPoint){
				return score;
			}else{
				return TUserEventPoints.maxDisplayPoint;
			}
		}
	}
	/// <summary>
	/// Passes null as the local equipment, so even the current user's row takes the com path. It is
	/// always treated as the main position and marked not the user's own.
	/// </summary>
	public TUserEquip rankedEquip{
		get{
			return PublicUserData.GetTUserEquipSub(EquipPosition.main, user_id, ranked_equip, ranked_equip_slot, null);
		}
	}
	
	private void SetSlot(TUserEquip aTUserEquip, TUserEquipSlot[] tUserEquipSlotList)
	{
		aTUserEquip._TUserEquipSlotList = new List<TUserEquipSlot>();
		aTUserEquip._TUserEquipSlotList.AddRange(tUserEquipSlotList);
		aTUserEquip._TUserEquipSlotListAll = new List<TUserEquipSlot>();
		aTUserEquip._TUserEquipSlotListAll.AddRange(tUserEquipSlotList);
	}

}


public class ApiRanking : ApiBase<ApiRankingReceiver, ApiRanking>
{

	public enum RankingType : int
	{
		/// <summary>
		/// These numbers are sent as the "ranking" parameter.
		/// </summary>
		weapon_ranking = 1, 
		contribute_ranking = 2,
		event_ranking = 3,
	}

	protected override string GetApiPath()
	{
		return "/ranking/ranking";
	}

	protected override void ApiSuccess (string aResult)
	{
		// When a test JSON asset is assigned on GameApiManager, its text replaces the server reply
		// before the base class processes it.
		if(SingletonMonoBehaviour<GameApiManager>.instance._TestJson){
			aResult = SingletonMonoBehaviour<GameApiManager>.instance._TestJson.text;
		}
		base.ApiSuccess (aResult);
	}
	
	/// <summary>
	/// For example, weapon_ranking with subParam 3, page 1 and personal true sends ranking=1,
	/// equip_type=3, page=1 and personal="true". contribute_ranking ignores subParam, and
	/// event_ranking sends it as event_id.
	/// </summary>
	public void SendRequest(RankingType rankingType, int subParam, int page, bool personal, Action aOnSuccess=null, Action aOnError=null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"ranking", (int)rankingType}
		};
		switch(rankingType){
		case RankingType.weapon_ranking:
			param.Add("equip_type", subParam);
			break;
		case RankingType.contribute_ranking:
			break;
		case RankingType.event_ranking:
			param.Add("event_id", subParam);
			break;
		}
		param.Add("page", page);
		if(personal){
			// The personal flag goes out as the string "true" or "false", not as a bool.
			param.Add("personal", "true");
		}else{
			param.Add("personal", "false");
		}
		SetRequestURL(param, aOnSuccess, aOnError, true);
	}
	/// <summary>
	/// Sends only ranking, page and personal, with no equip_type or event_id.
	/// </summary>
	public void SendRequest(RankingType rankingType, int page, bool personal, Action aOnSuccess=null, Action aOnError=null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"ranking", (int)rankingType}, 
			{"page", page}
		};
		
		if(personal){
			param.Add("personal", "true");
		}else{
			param.Add("personal", "false");
		}
		
		SetRequestURL(param, aOnSuccess, aOnError, true);
	}
	
	protected override void ApplyToUserData()
	{
		// A null personal row clears the stored one. A null ranking array, by contrast, leaves the
		// previously stored array in place.
		if(GetReceiver().result.personal != null){
			UserDataManager.instance.rankingDataPersonal = GetReceiver().result.personal;
		}else{
			UserDataManager.instance.rankingDataPersonal = null;
		}
		if(GetReceiver().result.ranking != null){
			UserDataManager.instance.rankingDataArr = GetReceiver().result.ranking;
		}
	}
}
