/*
 * Serializable container for one user's server tables, with one public field per table and arrays
 * where a user has many rows. Two read-only properties give filtered views while
 * SceneManager._isTownScene is true, and hand back the raw array otherwise.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class UserData
{
    public TGachaResult[] t_gacha_result;
    public TUser t_user;
    public TUserCharacter t_user_character;
    public TUserDevice t_user_device;
    public TUserEquip[] t_user_equip;
    public TUserEquipSlot[] t_user_equip_slot;
    public TUserEventPoints t_user_event_points;
    public TUserEventStamina t_user_event_stamina;
    public TUserFriend[] t_user_friend;
    public TUserGacha[] t_user_gacha;
    public TUserGachaLogic[] t_user_gacha_logic;
    public TUserGachaTicket[] t_user_gacha_ticket;
    public TUserItem[] t_user_item;
    public TUserLogin t_user_login;
    public TUserMaterial[] t_user_material;
    public TUserMultiBattlePoints[] t_user_multi_battle_points;
    public TUserPresent[] t_user_present;
    public TUserQuest[] t_user_quest;
    public TUserQuestBattle t_user_quest_battle;
    public TUserQuestBattleHistory[] t_user_quest_battle_history;
    public TUserQuestBattleMember[] t_user_quest_battle_member;
    public TUserRewardExchanged[] t_user_reward_exchanged;
    public TUserSkill[] t_user_skill;
    public TUserStatus[] t_user_status;
    public TUserTitle[] t_user_title;
    public TUserTownScenario[] t_user_town_scenario;
    public TUserWeaponSkill[] t_user_weapon_skill;
    public TCampaignSerialList[] t_campaign_serial_list;
    public TPhotonStatus[] t_photon_status;
    public TUserAchievement[] t_user_achievement;
    public TUserDeviceData[] t_user_device_data;
    public TUserEquipEvaluation[] t_user_equip_evaluation;
    public TUserEquipRecord[] t_user_equip_record;
    public TUserInvited[] t_user_invited;
    public TUserNormalAchievements[] t_user_normal_achievements;
    public TUserRankingStatus[] t_user_ranking_status;

    /// <summary>
    /// In the town scene this returns a new array of the slots whose active_flag is 0, 1 or 2, or
    /// null when there are no slots. Elsewhere it returns the stored array itself, so edits to that
    /// result change t_user_equip_slot.
    /// </summary>
    public TUserEquipSlot[] visible_t_user_equip_slot
    {
        get
        {
            if (SceneManager._isTownScene)
            {
                if ( t_user_equip_slot == null ) return null ;
                //最初から働いている装備のみ渡す
                return t_user_equip_slot.Where((us) =>
                {
                    return us.active_flag == 1 || us.active_flag == 2 || us.active_flag == 0;
                }).ToArray();
            }
            return t_user_equip_slot;
        }
    }

    /// <summary>
    /// The town-scene filter keeps only skills whose Skill.active_flag is 1 or 2, so flag 0 is
    /// dropped here even though the slot filter keeps it. Outside town the stored array is returned
    /// unchanged.
    /// </summary>
    public TUserSkill[] visible_t_user_skill
    {
        get
        {
            if (SceneManager._isTownScene)
            {
                //最初から働いている装備のみ渡す
                return t_user_skill.Where((us) =>
                {
                    return us.Skill.active_flag == 1 || us.Skill.active_flag == 2;
                }).ToArray();
            }
            return t_user_skill;
        }
    }
}
