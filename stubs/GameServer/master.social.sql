-- Master rows of the exercise hall and the rankings (game-server stand-in). Weapon types: 11 sword, 12 spear,
-- 13 knuckle, 14 hammer, 15 staff (parts_exercise_hall_weapon_list, parts_ranking_user_plate_list).

-- TUserWeaponSkill.level / min_point / max_point (GetWeaponSkillLvByPoint); the server's reward levels.
CREATE TABLE m_weapon_skill_lv (lv INTEGER PRIMARY KEY, min_point INTEGER, max_point INTEGER);
INSERT INTO m_weapon_skill_lv VALUES (1, 0, 99);
INSERT INTO m_weapon_skill_lv VALUES (2, 100, 299);
INSERT INTO m_weapon_skill_lv VALUES (3, 300, 2147483647);

-- The exercise hall's rewards by weapon and level (GetWeaponSkillReward); /exercise/reward gives them.
CREATE TABLE m_weapon_skill_reward (type INTEGER, lv INTEGER, no INTEGER, commodity_type INTEGER, commodity_id INTEGER,
  commodity_num INTEGER, message TEXT);
INSERT INTO m_weapon_skill_reward VALUES (11, 2, 1, 15, 1, 1, 'Sword Lv2');
INSERT INTO m_weapon_skill_reward VALUES (11, 2, 2, 2, 0, 500, 'Sword Lv2');
INSERT INTO m_weapon_skill_reward VALUES (11, 3, 1, 15, 2, 1, 'Sword Lv3');
INSERT INTO m_weapon_skill_reward VALUES (14, 2, 1, 15, 3, 1, 'Hammer Lv2');

-- Titles (GetMTitle, GetTitles): the change-title list and the reward dialog.
CREATE TABLE m_title (id INTEGER PRIMARY KEY, name TEXT, about TEXT, type INTEGER, area INTEGER, area_category INTEGER, released_at TEXT);
INSERT INTO m_title VALUES (1, 'Swordsman', 'Sword proficiency Lv2', 1, 0, 0, '2000-01-01 00:00:00');
INSERT INTO m_title VALUES (2, 'Sword Master', 'Sword proficiency Lv3', 1, 0, 0, '2000-01-01 00:00:00');
INSERT INTO m_title VALUES (3, 'Hammerer', 'Hammer proficiency Lv2', 1, 0, 0, '2000-01-01 00:00:00');

-- The bonus each weapon level gives (GetMWeaponPerformanceAll): correction per mille.
CREATE TABLE m_weapon_performance (type INTEGER, lv INTEGER, up_param_type INTEGER, correction INTEGER);
INSERT INTO m_weapon_performance VALUES (11, 1, 2, 1000);
INSERT INTO m_weapon_performance VALUES (11, 2, 2, 1050);
INSERT INTO m_weapon_performance VALUES (11, 3, 2, 1100);
INSERT INTO m_weapon_performance VALUES (14, 1, 2, 1000);
INSERT INTO m_weapon_performance VALUES (14, 2, 2, 1050);

-- The rankings held (GetMNormalRankingInfo: term 0 is always held) and their rewards (GetMNormalRewards).
CREATE TABLE m_normal_ranking_info (term_id INTEGER, event_id INTEGER, ranking_type INTEGER, reward_id INTEGER, "from" INTEGER, "to" INTEGER);
INSERT INTO m_normal_ranking_info VALUES (0, 0, 1, 1, 1, 10);
INSERT INTO m_normal_ranking_info VALUES (0, 0, 2, 1, 1, 10);
CREATE TABLE m_event_ranking_info (term_id INTEGER, event_id INTEGER, ranking_type INTEGER, reward_id INTEGER, "from" INTEGER, "to" INTEGER);
-- The event held now (master.economy.sql's event 1) is ranked by its points: its button on the rankings' top
-- (parts_rankng_top keeps the held events with is_ranking 1), the top ten given its reward 2.
UPDATE m_event_info SET is_ranking = 1, ranking_name = 'Soul Festival Ranking' WHERE id = 1;
INSERT INTO m_event_ranking_info VALUES (1, 1, 3, 2, 1, 10);
CREATE TABLE m_normal_rewards (id INTEGER, type INTEGER, type_param INTEGER, event_id INTEGER, no INTEGER, commodity_type INTEGER,
  commodity_id INTEGER, commodity_num INTEGER, commodity_param INTEGER);
INSERT INTO m_normal_rewards VALUES (1, 1, 0, 0, 1, 2, 0, 1000, 0);

-- The town's dojo and ranking NPCs (TownNpcType dojo = 8, ranking = 10): their bubbles open the exercise hall and the
-- rankings (TownCreateNpc.SetNpcFukidashiButton). npc007 is the dojo NPC Panel_TownMenu walks to.
INSERT INTO m_quest_counter VALUES (7, 8, 'Dojo Master', 1, 0, -6.0, -1.0, 'npc007', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Train your arms.', '', 1, 1);
INSERT INTO m_quest_counter VALUES (9010, 10, 'Ranking Clerk', 1, 0, 10.0, -1.0, 'npc013', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'See the rankings.', '', 1, 1);
