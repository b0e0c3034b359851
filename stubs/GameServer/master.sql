-- Master database of the game-server stand-in: the tables that the boot, the title and the town read
-- (through DatabaseHelper), with the plainest rows. Column types follow the BaseM* fields:
-- INTEGER for int, REAL for float, TEXT for string.

-- MasterDB.GetDatabaseVersionInternal; the server's master_version is read from here.
CREATE TABLE m_version (id INTEGER PRIMARY KEY);
INSERT INTO m_version VALUES (1);

-- TUser.level (GetUserLevelByExp) and TUser.mUserLvParams (GetUserParamsByLevel).
CREATE TABLE m_user_lv (lv INTEGER PRIMARY KEY, min_exp INTEGER, max_exp INTEGER);
INSERT INTO m_user_lv VALUES (1, 0, 2147483647);

CREATE TABLE m_user_lv_params (lv INTEGER PRIMARY KEY, cost INTEGER, hp INTEGER, atk INTEGER, def INTEGER,
  spell_atk INTEGER, spell_def INTEGER, avoid INTEGER, critical INTEGER, stagger_atk INTEGER, stagger_def INTEGER,
  down_atk INTEGER, down_def INTEGER);
INSERT INTO m_user_lv_params VALUES (1, 10, 500, 50, 50, 50, 50, 10, 10, 10, 10, 10, 10);

-- TownScene.Awake, NameLabelManager, PhotonManager (GetPhotonSetting).
CREATE TABLE m_photon (city_join_check INTEGER, city_join_limit INTEGER, map_join_limit INTEGER, battle_join_limit INTEGER,
  battle_timeout_master INTEGER, lockcity_join_limit INTEGER, lockcity_pass_len INTEGER);
INSERT INTO m_photon VALUES (1, 20, 4, 4, 30, 20, 4);

-- TownScene.Awake background (GetTownScenery).
CREATE TABLE m_town_scenery (id INTEGER PRIMARY KEY, name TEXT, priority INTEGER, from_at TEXT, to_at TEXT);
INSERT INTO m_town_scenery VALUES (1, 'bg_town_normal', 1, '2000-01-01 00:00:00', '2099-12-31 23:59:59');

-- TownScene.CheckSenario (GetTownScenarioPlay): no town scenario.
CREATE TABLE m_town_scenario (id INTEGER PRIMARY KEY, scene TEXT, scene_title TEXT, priority INTEGER);
CREATE TABLE m_town_scenario_term (id INTEGER PRIMARY KEY, scenario_id INTEGER, boot_id INTEGER, param_1 INTEGER,
  param_2 INTEGER, from_at TEXT, to_at TEXT);

-- Town NPCs and novels (PhotonManager, TownNovelManager, fukidashi_root): none.
CREATE TABLE m_quest_counter (id INTEGER PRIMARY KEY, quest_type INTEGER, name TEXT, display_at INTEGER, event_id INTEGER,
  pos_x REAL, pos_y REAL, prefab TEXT, quest_id INTEGER, exclusive_town_flag INTEGER, from_at TEXT, to_at TEXT,
  dialogue TEXT, sound_file TEXT, fukidashi INTEGER, fukidashi_pos INTEGER);
CREATE TABLE m_novel_trigger (trigger_id INTEGER PRIMARY KEY, novel_id INTEGER, novel_trigger INTEGER, trigger_param_1 INTEGER,
  trigger_param_2 INTEGER, skip_flag INTEGER, from_at TEXT, to_at TEXT);
CREATE TABLE m_novel (novel_id INTEGER, speech_turn INTEGER, npc_number INTEGER, npc_texture_name TEXT, npc_name TEXT,
  position INTEGER, move_transition INTEGER, move_transition_time REAL, emotion INTEGER, fukidashi_form INTEGER,
  effect TEXT, se TEXT, speech TEXT);

-- LoginBonusNewUI2 (GetLoginBonusList, GetLoginBonusAroundList) and its icons (GetCommodityType).
-- The server gives the row of the login day (no = (times - 1) % 7 + 1) as a present.
CREATE TABLE m_login_bonus (times INTEGER, no INTEGER, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER, message TEXT);
INSERT INTO m_login_bonus VALUES (1, 1, 2, 0, 1000, 'Login bonus day 1');
INSERT INTO m_login_bonus VALUES (1, 2, 2, 0, 1000, 'Login bonus day 2');
INSERT INTO m_login_bonus VALUES (1, 3, 2, 0, 1000, 'Login bonus day 3');
INSERT INTO m_login_bonus VALUES (1, 4, 2, 0, 1000, 'Login bonus day 4');
INSERT INTO m_login_bonus VALUES (1, 5, 2, 0, 1000, 'Login bonus day 5');
INSERT INTO m_login_bonus VALUES (1, 6, 2, 0, 1000, 'Login bonus day 6');
INSERT INTO m_login_bonus VALUES (1, 7, 2, 0, 1000, 'Login bonus day 7');
CREATE TABLE m_login_bonus_around (times INTEGER, no INTEGER, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER, message TEXT);

CREATE TABLE m_commodity_type (id INTEGER PRIMARY KEY, logic_name TEXT, name TEXT, about TEXT, max_holds INTEGER);
INSERT INTO m_commodity_type VALUES (2, 'gold', 'Gold', 'Gold', 999999999);

-- DownloadManager.ReserveInitBundleDownload (GetAssetBundleInfoList): no bundles.
CREATE TABLE m_asset_bundle (id INTEGER PRIMARY KEY, type_id INTEGER, type_param INTEGER, bundle_category TEXT);

-- Panel_NowLoad_Tips2 (GetTipsInfoList): one tip for every tips type (0..6). A name holding "FirstTips"
-- is loaded from Resources/LocalData/FirstTips/ rather than from a bundle.
CREATE TABLE m_tips_group (group_id INTEGER, no INTEGER, name TEXT, template_id INTEGER, weight INTEGER, title TEXT, description TEXT);
INSERT INTO m_tips_group VALUES (1, 1, 'FirstTips_01', 1, 1, 'Tips', 'Tap the screen to go on.');
CREATE TABLE m_tips (group_id INTEGER, type_id INTEGER, type_param INTEGER);
INSERT INTO m_tips VALUES (1, 0, 0);
INSERT INTO m_tips VALUES (1, 1, 0);
INSERT INTO m_tips VALUES (1, 2, 0);
INSERT INTO m_tips VALUES (1, 3, 0);
INSERT INTO m_tips VALUES (1, 4, 0);
INSERT INTO m_tips VALUES (1, 5, 0);
INSERT INTO m_tips VALUES (1, 6, 0);
