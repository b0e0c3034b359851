/*
 * Holds the shape of the evolution reply. A receiver wraps the updated user, equipment, slots,
 * materials and skills, plus an integer achievement_result array that ApiEquipEvolution applies.
 */
using UnityEngine;
using System;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiEquipEvolutionReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiEquipEvolutionResult result;
}

[Serializable()]
public class ApiEquipEvolutionResult
{
	public TUser t_user;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
	public TUserMaterial[] t_user_material;
    public TUserSkill[] t_user_skill;
    public int[] achievement_result;
}
