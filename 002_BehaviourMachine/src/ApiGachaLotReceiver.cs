/*
 * Declares the serializable shapes of a gacha draw response: the envelope holding the result, and
 * the result's user, gacha, logic, equipment, slot, draw, bonus, present and ticket data that
 * ApiGachaLot applies.
 */
using UnityEngine;

using System;

[Serializable]
public class ApiGachaLotReceiver
{
	public int master_version;
	public int user_id;
	public ApiGachaLotResult result;
}

[Serializable]
public class ApiGachaLotResult
{
	public TUser t_user;
	public TUserGacha[] t_user_gacha;
	public TUserGachaLogic[] t_user_gacha_logic;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
	public TGachaResult[] gacha_result;
	public TGachaBonus bonus;
	public TUserPresent[] t_user_present;
	public TUserGachaTicket[] t_user_gacha_ticket;
}
