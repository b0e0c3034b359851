-- Master rows of quests, maps and battles (the game-server stand-in reads them in Server.Quest.cs; the client
-- through DatabaseHelper, BattleMapModel and StageManager). Column types follow the BaseM* fields.

-- Areas (parts_body_area_select: type = QuestType, type_param 0 normal / 1 hard; an event area's type_param is its event) and their places.
CREATE TABLE m_quest_location (location_id INTEGER PRIMARY KEY, location_name TEXT, about TEXT);
INSERT INTO m_quest_location VALUES (1, 'Green Forest', 'A forest at the edge of the town.');
CREATE TABLE m_quest_area (id INTEGER PRIMARY KEY, type INTEGER, type_param INTEGER, priority INTEGER, name TEXT, location_id INTEGER,
  location TEXT, about TEXT, quest_id INTEGER, timer_flag INTEGER, room_capacity INTEGER, from_at TEXT, to_at TEXT);
INSERT INTO m_quest_area VALUES (1, 1, 0, 1, 'Chapter 1', 1, 'Green Forest', 'The first chapter.', 1, 0, 4, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_quest_area VALUES (3, 6, 0, 1, 'Arena', 1, 'Green Forest', 'Strong foes for arena tickets.', 201, 0, 4, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_quest_area VALUES (2, 4, 1, 1, 'Jelly Hunt', 1, 'Green Forest', 'A hunt that costs stamina.', 101, 0, 4, '2000-01-01 00:00:00', '2099-12-31 23:59:59');

-- Quests: quest 2 opens once quest 1 is cleared (prev_area_id/prev_quest_id). stamina is what an event quest spends. A quest
-- is played on one map (map_id; the client calls nothing that leads to another): clear_map_id is that map.
CREATE TABLE m_quest (area_id INTEGER, quest_id INTEGER, type INTEGER, type_param INTEGER, priority INTEGER, bgm TEXT, tutorial_popup_id INTEGER,
  name TEXT, about TEXT, epilogue TEXT, map_order_pattern INTEGER, rank INTEGER, battlep_coefficient INTEGER, stamina INTEGER, start_map_id INTEGER,
  clear_map_id INTEGER, time_limit INTEGER, valuation INTEGER, scenario_id INTEGER, target_symbol_id INTEGER, prev_area_id INTEGER, prev_quest_id INTEGER,
  next_area_id INTEGER, next_quest_id INTEGER, open_term_id INTEGER, entrance_criteria_id INTEGER, clear_criteria_id INTEGER, speed_clear_id INTEGER,
  carry_item_id INTEGER, carry_item_num INTEGER, map_id INTEGER, delete_flag INTEGER DEFAULT 0);
INSERT INTO m_quest VALUES (1, 1, 1, 0, 1, '10', 0, 'Into the forest', 'Beat the jellyfish and their boss.', '', 1, 1, 100, 0, 1001, 1001, 1800, 0, 0, 2, 0, 0, 1, 2, 0, 0, 0, 0, 0, 0, 1001, 0);
INSERT INTO m_quest VALUES (1, 2, 1, 0, 2, '10', 0, 'Deeper in the forest', 'Opens when the first quest is cleared.', '', 1, 2, 100, 0, 1001, 1001, 1800, 0, 0, 2, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 1001, 0);
INSERT INTO m_quest VALUES (2, 101, 4, 0, 1, '10', 0, 'Jelly hunt', 'Costs 20 stamina.', '', 1, 1, 100, 20, 1001, 1001, 1800, 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1001, 0);

-- An arena quest: it takes carry_item_num arena tickets (item carry_item_id, UserDataManager.ARENA_TICKER_ID) to enter.
INSERT INTO m_quest VALUES (3, 201, 6, 0, 1, '10', 0, 'Arena bout', 'One ticket a bout.', '', 1, 1, 100, 0, 1001, 1001, 1800, 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 700001, 1, 1001, 0);

-- Maps and their order (map_id 0 marks the start map; a row map → dest_map_id is the way on).
CREATE TABLE m_quest_map (id INTEGER PRIMARY KEY, name TEXT, background TEXT, symbol_pattern INTEGER, delete_flag INTEGER DEFAULT 0);
INSERT INTO m_quest_map VALUES (1001, 'Forest entrance', 'bg_forest_map_1', 1, 0);
CREATE TABLE m_quest_map_order (pattern INTEGER, map_id INTEGER, dest_map_id INTEGER, position INTEGER);
INSERT INTO m_quest_map_order VALUES (1, 0, 1001, 1);

-- Symbols on the maps (symbol_no is the EnemySymbol's _SymbolId; a beaten one comes back symbol_interval seconds on), the battle each starts, and what a map needs
-- cleared before the way on opens.
CREATE TABLE m_quest_map_symbol (symbol_no INTEGER PRIMARY KEY, symbol_image TEXT, symbol_interval INTEGER, battle_pattern INTEGER, pattern INTEGER, symbol_type INTEGER);
INSERT INTO m_quest_map_symbol VALUES (1, 'jellyfish_symbol', 600, 1, 1, 1);
INSERT INTO m_quest_map_symbol VALUES (2, 'jellyking_symbol', 0, 2, 1, 2);
CREATE TABLE m_quest_map_battle_clear (pattern INTEGER, map_id INTEGER, symbol_id INTEGER, clears INTEGER, about TEXT);
INSERT INTO m_quest_map_battle_clear VALUES (1, 1001, 1, 1, 'Beat the jellyfish.');
INSERT INTO m_quest_map_battle_clear VALUES (1, 1001, 2, 1, 'Beat the jelly king.');

-- Battles (exp and gold won), their stages, waves and enemies.
CREATE TABLE m_quest_map_battle (id INTEGER PRIMARY KEY, rule_id INTEGER, time_limit INTEGER, rank INTEGER, coefficient INTEGER, exp INTEGER, gold INTEGER,
  stage_pattern INTEGER, param_1 INTEGER, param_2 INTEGER, wave_sequence_pattern_1 INTEGER);
INSERT INTO m_quest_map_battle VALUES (1, 1, 180, 1, 100, 40, 100, 1, 0, 0, 1);
INSERT INTO m_quest_map_battle VALUES (2, 1, 300, 1, 100, 80, 300, 2, 0, 0, 2);
CREATE TABLE m_quest_map_battle_stage (pattern INTEGER, no INTEGER, background TEXT, bgm TEXT, screens INTEGER, rank INTEGER, coefficient INTEGER,
  drop_box_pattern INTEGER, wave_sequence_pattern_1 INTEGER, wave_enemy_level_1 INTEGER, wave_sequence_pattern_2 INTEGER, enemy_group_tactics INTEGER,
  enemy_group_feature INTEGER, enemy_type INTEGER, combo_drop_pattern INTEGER, max_active_enemys INTEGER);
INSERT INTO m_quest_map_battle_stage VALUES (1, 1, 'bg_forest_battle', '11', 1, 1, 100, 0, 1, 1, 0, 0, 0, 0, 0, 4);
INSERT INTO m_quest_map_battle_stage VALUES (2, 1, 'bg_forest_battle', '12', 1, 1, 100, 0, 2, 1, 0, 0, 0, 0, 0, 4);
CREATE TABLE m_quest_map_battle_wave_sequence (pattern INTEGER, no INTEGER, wave_pattern INTEGER, next_pops INTEGER);
INSERT INTO m_quest_map_battle_wave_sequence VALUES (1, 1, 1, 0);
INSERT INTO m_quest_map_battle_wave_sequence VALUES (2, 1, 2, 0);
CREATE TABLE m_quest_map_battle_wave (pattern INTEGER, pack_pattern INTEGER);
INSERT INTO m_quest_map_battle_wave VALUES (1, 1);
INSERT INTO m_quest_map_battle_wave VALUES (2, 2);
CREATE TABLE m_quest_map_battle_wave_enemy_pack (pattern INTEGER, formation_pattern INTEGER, enemy_group_id INTEGER, enemy_params_pattern INTEGER);
INSERT INTO m_quest_map_battle_wave_enemy_pack VALUES (1, 1, 10000011, 1);
INSERT INTO m_quest_map_battle_wave_enemy_pack VALUES (2, 1, 10000021, 2);
CREATE TABLE m_quest_map_battle_wave_enemy (id INTEGER PRIMARY KEY, prefab_name TEXT, name TEXT, about TEXT, type INTEGER, enemy_breed INTEGER, hp INTEGER,
  atk INTEGER, def INTEGER, spell_atk INTEGER, spell_def INTEGER, avoid INTEGER, critical INTEGER, stagger_atk INTEGER, stagger_def INTEGER, down_atk INTEGER,
  down_def INTEGER, fire_atk INTEGER, ice_atk INTEGER, thunder_atk INTEGER, light_atk INTEGER, dark_atk INTEGER, fire_def INTEGER, ice_def INTEGER,
  thunder_def INTEGER, light_def INTEGER, dark_def INTEGER, skill_id INTEGER, summon_id INTEGER, summon_lv INTEGER, position_type INTEGER,
  abnomal_detail_id INTEGER, abnormal_resist_id INTEGER, stun_factor INTEGER, min_damage INTEGER, skill_missile_damage_rate INTEGER);
INSERT INTO m_quest_map_battle_wave_enemy VALUES (10000011, 'jellyfish', 'Jellyfish', '', 1, 1, 120, 20, 10, 0, 10, 0, 0, 10, 10, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1, 100);
INSERT INTO m_quest_map_battle_wave_enemy VALUES (10000021, 'jellyking', 'Jelly King', '', 2, 1, 300, 30, 20, 0, 20, 0, 0, 10, 10, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1, 100);
CREATE TABLE m_quest_map_battle_wave_enemy_params (pattern INTEGER, "from" INTEGER, "to" INTEGER, hp INTEGER, atk INTEGER, def INTEGER, spell_atk INTEGER,
  spell_def INTEGER, avoid INTEGER, critical INTEGER, stagger_atk INTEGER, stagger_def INTEGER, down_atk INTEGER, down_def INTEGER, fire_atk INTEGER,
  ice_atk INTEGER, thunder_atk INTEGER, light_atk INTEGER, dark_atk INTEGER, fire_def INTEGER, ice_def INTEGER, thunder_def INTEGER, light_def INTEGER, dark_def INTEGER);
INSERT INTO m_quest_map_battle_wave_enemy_params VALUES (1, 1, 99, 120, 20, 10, 0, 10, 0, 0, 10, 10, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_quest_map_battle_wave_enemy_params VALUES (2, 1, 99, 300, 30, 20, 0, 20, 0, 0, 10, 10, 10, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- What a quest gives when it is cleared (CommodityType: 1 exp, 2 gold, 12 a material; first_flag 1 only on the first clear).
CREATE TABLE m_quest_reward (quest_id INTEGER, no INTEGER, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER, param INTEGER, first_flag INTEGER);
INSERT INTO m_quest_reward VALUES (1, 1, 2, 0, 500, 0, 0);
INSERT INTO m_quest_reward VALUES (1, 2, 2, 0, 1000, 0, 1);
INSERT INTO m_quest_reward VALUES (1, 3, 1, 0, 60, 0, 0);
INSERT INTO m_quest_reward VALUES (1, 4, 12, 1, 2, 0, 0);

-- The user's levels the quests' exp leads through (the battle's and the quest's results show a level up): level 1 ends at 99.
UPDATE m_user_lv SET max_exp = 99 WHERE lv = 1;
INSERT INTO m_user_lv VALUES (2, 100, 299);
INSERT INTO m_user_lv VALUES (3, 300, 2147483647);
INSERT INTO m_user_lv_params VALUES (2, 10, 550, 55, 55, 55, 55, 11, 11, 10, 10, 10, 10);
INSERT INTO m_user_lv_params VALUES (3, 12, 600, 60, 60, 60, 60, 12, 12, 10, 10, 10, 10);

-- BattleMapScene.CheckIntoScenario (GetQuestScenarioPlay): no quest scenario.
CREATE TABLE m_quest_scenario (id INTEGER PRIMARY KEY, quest_id INTEGER, boot INTEGER, param_1 INTEGER, param_2 INTEGER, scene TEXT, scene_title TEXT);


-- SceneManager.LoadBattleMapScene (GetAssetBundleInfoList(area, 1)): the bundles an area's map and battles load — the map
-- backgrounds (prefab_bg_forest) and the symbols and enemies (prefab_enemy_<prefab>), by area (type_param). Server.Quest.cs serves them.
INSERT INTO m_asset_bundle VALUES (101, 1, 1, 'prefab_bg_forest');
INSERT INTO m_asset_bundle VALUES (102, 1, 1, 'prefab_enemy_jellyfish');
INSERT INTO m_asset_bundle VALUES (103, 1, 1, 'prefab_enemy_jellyking');
-- The event and arena areas play on the same forest map.
INSERT INTO m_asset_bundle VALUES (104, 1, 2, 'prefab_bg_forest');
INSERT INTO m_asset_bundle VALUES (105, 1, 2, 'prefab_enemy_jellyfish');
INSERT INTO m_asset_bundle VALUES (106, 1, 2, 'prefab_enemy_jellyking');
INSERT INTO m_asset_bundle VALUES (107, 1, 3, 'prefab_bg_forest');
INSERT INTO m_asset_bundle VALUES (108, 1, 3, 'prefab_enemy_jellyfish');
INSERT INTO m_asset_bundle VALUES (109, 1, 3, 'prefab_enemy_jellyking');

-- The town's scenario-quest counter (TownCreateNpc: quest_type 1 opens fukidashi_root.OpenScenarioQuest; its id, as its
-- prefab npc001, is TownNPCType.scenarioQuest, which the town banner's quest asks for) and its arena counter (quest_type 6:
-- OpenArenaQuest).
INSERT INTO m_quest_counter VALUES (1, 1, 'Quest Guide', 1, 0, -2.0, -1.0, 'npc001', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Off on a quest?', '', 1, 1);
INSERT INTO m_quest_counter VALUES (9006, 6, 'Arena Master', 1, 0, 12.0, -1.0, 'npc010', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Fight in the arena?', '', 1, 1);

-- The tips the loading screen shows on the way into a quest's battles (m_tips type 0, type_param the quest).
INSERT INTO m_tips_group VALUES (2, 1, 'QuestTips_01', 1, 1, 'Tips', 'Beat the symbols on the map to open the way on.');
INSERT INTO m_tips VALUES (2, 0, 1);
INSERT INTO m_tips VALUES (2, 0, 2);
INSERT INTO m_tips VALUES (2, 0, 101);
INSERT INTO m_tips VALUES (2, 0, 201);

-- battle
-- The battle, stage and enemy rows the battle reads by delete_flag (BattleModel), and the enemies' bad-status resists (none set).
ALTER TABLE m_quest_map_battle ADD COLUMN delete_flag INTEGER DEFAULT 0;
ALTER TABLE m_quest_map_battle_stage ADD COLUMN delete_flag INTEGER DEFAULT 0;
CREATE TABLE m_quest_map_battle_wave_enemy_resist (id INTEGER, abnormal_type INTEGER, resist_probability INTEGER);
ALTER TABLE m_quest_map_battle_wave_enemy ADD COLUMN delete_flag INTEGER DEFAULT 0;
-- The enemies at the stages' level (wave_enemy_level_1 = 1): EnemyUtil.GetEnemyIdByLv puts the level in the id's fourth digit.
INSERT INTO m_quest_map_battle_wave_enemy SELECT id + 10000, prefab_name, name, about, type, enemy_breed, hp, atk, def, spell_atk, spell_def, avoid, critical,
  stagger_atk, stagger_def, down_atk, down_def, fire_atk, ice_atk, thunder_atk, light_atk, dark_atk, fire_def, ice_def, thunder_def, light_def, dark_def, skill_id,
  summon_id, summon_lv, position_type, abnomal_detail_id, abnormal_resist_id, stun_factor, min_damage, skill_missile_damage_rate, 0 FROM m_quest_map_battle_wave_enemy WHERE id IN (10000011, 10000021);

-- The jelly king's skill (its skill_id; EnemySkillManager, EnemySkill): every 3 s alive (HP within 100% to 1%), the next
-- time it stands in "Idle", it shows its name and heals a fifth of its max HP (effect type 1, HpRecover).
CREATE TABLE m_enemy_skill (id INTEGER, no INTEGER, about TEXT, rate INTEGER, interval INTEGER, condition_group_id INTEGER,
  condition_group_calc_type INTEGER, effect_id INTEGER);
INSERT INTO m_enemy_skill VALUES (1, 1, 'Jelly Heal', 100, 300, 1, 1, 1);
CREATE TABLE m_enemy_skill_condition_group (id INTEGER, condition_group_id INTEGER);
INSERT INTO m_enemy_skill_condition_group VALUES (1, 1);
CREATE TABLE m_enemy_skill_condition (id INTEGER PRIMARY KEY, condition_type_id INTEGER, param TEXT);
INSERT INTO m_enemy_skill_condition VALUES (1, 1, 'FromPercent:100|ToPercent:1');
CREATE TABLE m_enemy_skill_effect (id INTEGER PRIMARY KEY, effect_type_id INTEGER, param TEXT);
INSERT INTO m_enemy_skill_effect VALUES (1, 1, 'Percent:20');
UPDATE m_quest_map_battle_wave_enemy SET skill_id = 1 WHERE prefab_name = 'jellyking';
