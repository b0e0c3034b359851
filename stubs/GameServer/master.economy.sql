-- Master rows of the gacha, the present box, panel missions and events with their medal exchange (the town's
-- UIGacha, UIPresentBox, UIPanelMission, UIEvent and UIReward screens, and Server.Economy.cs). Columns follow the
-- BaseM* fields.

-- What a commodity is called and the most of it that may be held (GetIconAndName, the server's caps).
INSERT OR IGNORE INTO m_commodity_type VALUES (1, 'exp', 'Exp', 'Exp', 999999999);
INSERT OR IGNORE INTO m_commodity_type VALUES (3, 'dia', 'Core stone', 'Core stone', 999999);
INSERT OR IGNORE INTO m_commodity_type VALUES (5, 'gachap', 'Gacha point', 'Gacha point', 999999);
INSERT OR IGNORE INTO m_commodity_type VALUES (6, 'eventp', 'Event point', 'Event point', 999999);
INSERT OR IGNORE INTO m_commodity_type VALUES (11, 'm_item', 'Item', 'Item', 999);
INSERT OR IGNORE INTO m_commodity_type VALUES (12, 'm_material', 'Material', 'Material', 999);
INSERT OR IGNORE INTO m_commodity_type VALUES (13, 'm_skill', 'Soul', 'Soul', 999);
INSERT OR IGNORE INTO m_commodity_type VALUES (14, 'm_equip', 'Equip', 'Equip', 100);
INSERT OR IGNORE INTO m_commodity_type VALUES (15, 'm_title', 'Title', 'Title', 1);
INSERT OR IGNORE INTO m_commodity_type VALUES (16, 'm_gacha_ticket', 'Gacha ticket', 'Gacha ticket', 99);
INSERT OR IGNORE INTO m_commodity_type VALUES (21, 'm_medal', 'Medal', 'Medal', 9999);

-- Time windows (MTerms.CheckWithinTerm, GetNowHeldEvent): 1 held now, 2 over.
CREATE TABLE m_terms (id INTEGER PRIMARY KEY, from_at TEXT, to_at TEXT, close_at TEXT);
INSERT INTO m_terms VALUES (1, '2000-01-01 00:00:00', '2099-12-31 23:59:59', '2099-12-31 23:59:59');
INSERT INTO m_terms VALUES (2, '2000-01-01 00:00:00', '2000-01-31 23:59:59', '2000-01-31 23:59:59');

-- Items: the event's medal (an item the exchange spends).
CREATE TABLE m_item (id INTEGER PRIMARY KEY, name TEXT, about TEXT, type INTEGER, condition_type INTEGER, condition_time INTEGER,
  condition_scope INTEGER, durability INTEGER, hp INTEGER, hp_max INTEGER, atk INTEGER, def INTEGER, spell_atk INTEGER,
  spell_def INTEGER, avoid INTEGER, critical INTEGER, stagger_atk INTEGER, stagger_def INTEGER, down_atk INTEGER, down_def INTEGER,
  param_1 INTEGER, param_2 INTEGER, carry_flag INTEGER);
INSERT INTO m_item VALUES (600001, 'Soul Medal', 'Exchanged for prizes at the medal exchange.', 9, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
-- The event stamina's heal (parts_stamina_info shows how many the user holds).
INSERT INTO m_item VALUES (700016, 'Stamina Drink', 'Heals the event stamina.', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- Gachas (Panel_Gacha): tab 3 the point gacha (gacha points, or a ticket when points are short), tab 2 the event
-- gacha (event points, 3 draws a user, a gacha ticket as its bonus), tab 1 the paid gacha (core stones). Tabs are laid out from the highest.
CREATE TABLE m_gacha (id INTEGER PRIMARY KEY, name TEXT, tab_no INTEGER, image_pattern INTEGER, term_id INTEGER);
INSERT INTO m_gacha VALUES (1, 'Point Gacha', 3, 1, 0);
INSERT INTO m_gacha VALUES (2, 'Event Gacha', 2, 1, 1);
INSERT INTO m_gacha VALUES (3, 'Premium Gacha', 1, 1, 0);
-- A gacha whose term is over: no tab.
INSERT INTO m_gacha VALUES (4, 'Old Gacha', 4, 1, 2);
CREATE TABLE m_gacha_term (gacha_id INTEGER, logic_id INTEGER, name TEXT, consecutive INTEGER, selected_group_id INTEGER,
  commodity_type INTEGER, level_up INTEGER, commodity_num INTEGER, ticket_id INTEGER, ticket_num INTEGER,
  btn_num_variable_flag INTEGER, gacha_icon TEXT, item_name TEXT, accounting INTEGER, about_1 TEXT, about_2 TEXT, about_3 TEXT,
  image_pattern INTEGER, bonus_commodity_type INTEGER, bonus_commodity_id INTEGER, bonus_commodity_num INTEGER,
  point_pattern INTEGER, user_max INTEGER, from_at TEXT, to_at TEXT);
INSERT INTO m_gacha_term VALUES (1, 1, 'Point Gacha', 1, 0, 5, 0, 100, 1, 1, 0, 'icon_gachap', 'Gacha points', 0, 'Draw with gacha points.', '', '', 1, 0, 0, 0, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_gacha_term VALUES (1, 2, 'Point Gacha x10', 10, 0, 5, 0, 1000, 1, 10, 0, 'icon_gachap', 'Gacha points', 0, 'Draw with gacha points.', '', '', 1, 0, 0, 0, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_gacha_term VALUES (2, 3, 'Event Gacha', 1, 0, 6, 0, 50, 0, 0, 0, 'icon_eventp', 'Event points', 1, 'Draw with event points.', '', '', 1, 16, 1, 1, 0, 3, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_gacha_term VALUES (3, 4, 'Premium Gacha', 1, 0, 3, 0, 50, 0, 0, 0, 'icon_dia', 'Core stones', 2, 'Draw with core stones.', '', '', 1, 11, 600001, 1, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_gacha_term VALUES (3, 5, 'Premium Gacha x10', 10, 0, 3, 0, 500, 0, 0, 0, 'icon_dia', 'Core stones', 2, 'Draw with core stones.', '', '', 1, 11, 600001, 10, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_gacha_term VALUES (4, 6, 'Old Gacha', 1, 0, 5, 0, 100, 0, 0, 0, 'icon_gachap', 'Gacha points', 0, '', '', '', 1, 0, 0, 0, 0, 0, '2000-01-01 00:00:00', '2000-01-31 23:59:59');
CREATE TABLE m_gacha_lv (gacha_id INTEGER, lv INTEGER, min_times INTEGER, max_times INTEGER);
INSERT INTO m_gacha_lv VALUES (1, 1, 0, 2147483647);
INSERT INTO m_gacha_lv VALUES (2, 1, 0, 2147483647);
INSERT INTO m_gacha_lv VALUES (3, 1, 0, 2147483647);
INSERT INTO m_gacha_lv VALUES (4, 1, 0, 2147483647);
-- The draw: a group by rate (1 common 80, 2 rare 20), then an equip of the group by rate (equips of master.equipment.sql).
CREATE TABLE m_gacha_first_rand (logic_id INTEGER, lv INTEGER, group_id INTEGER, rate INTEGER);
CREATE TABLE m_gacha_second_rand (logic_id INTEGER, lv INTEGER, group_id INTEGER, equip_id INTEGER, rate INTEGER);
CREATE TABLE m_gacha_second_rand_view (logic_id INTEGER, lv INTEGER, group_id INTEGER, equip_id INTEGER);
INSERT INTO m_gacha_first_rand SELECT l, 1, 1, 80 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
INSERT INTO m_gacha_first_rand SELECT l, 1, 2, 20 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
INSERT INTO m_gacha_second_rand SELECT l, 1, 1, 11000001, 40 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
INSERT INTO m_gacha_second_rand SELECT l, 1, 1, 21000001, 30 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
INSERT INTO m_gacha_second_rand SELECT l, 1, 1, 31000001, 30 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
INSERT INTO m_gacha_second_rand SELECT l, 1, 2, 14000001, 50 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
INSERT INTO m_gacha_second_rand SELECT l, 1, 2, 11000002, 50 FROM (SELECT 1 AS l UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6);
-- The showcase (GachaWeaponInfoUI): one equip shown.
CREATE TABLE m_gacha_image (pattern INTEGER, no INTEGER, filename TEXT, display_flag INTEGER, commodity_type INTEGER, equip_id INTEGER, equip_lv INTEGER);
INSERT INTO m_gacha_image VALUES (1, 1, 'gacha_image_01', 1, 14, 14000001, 1);
CREATE TABLE m_gacha_ticket (id INTEGER PRIMARY KEY, name TEXT, about TEXT);
INSERT INTO m_gacha_ticket VALUES (1, 'Gacha Ticket', 'Draws the point gacha once.');
CREATE TABLE m_gacha_substitute (gacha_id INTEGER, equip_rarity INTEGER, rate INTEGER, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER);

-- Panel missions (parts_body_panel_mission_top reads set 10001): nine panels, each cleared when the user record's
-- count for its clear_type reaches clear_param (1 the quest clear_sub_type cleared, 2 gacha draws, 3 presents
-- received, 4 medal exchanges); ui_info 1 offers to go to the quest. Rewards are boxed as presents.
CREATE TABLE m_panel_set (id INTEGER PRIMARY KEY, name TEXT, start_type INTEGER, start_param INTEGER, from_at TEXT, to_at TEXT,
  reward_id INTEGER, box_msg TEXT, img_path TEXT);
INSERT INTO m_panel_set VALUES (10001, 'First Panels', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 100, 'Panel set complete', 'panel_10001');
CREATE TABLE m_panel (id INTEGER PRIMARY KEY, panel_set_id INTEGER, position INTEGER, reward_id INTEGER, box_msg TEXT, ui_info TEXT,
  ui_detail TEXT, clear_type INTEGER, clear_sub_type INTEGER, clear_param INTEGER, msg_1 TEXT, msg_2 TEXT, dialog_msg_1 TEXT, dialog_msg_2 TEXT);
INSERT INTO m_panel VALUES (1, 10001, 1, 1, 'Panel 1', '0', 'Receive a present.', 3, 0, 1, 'Receive', 'a present', 'Receive a present.', '');
INSERT INTO m_panel VALUES (2, 10001, 2, 1, 'Panel 2', '0', 'Draw the gacha once.', 2, 0, 1, 'Draw', 'the gacha', 'Draw the gacha once.', '');
INSERT INTO m_panel VALUES (3, 10001, 3, 1, 'Panel 3', '0', 'Receive 3 presents.', 3, 0, 3, 'Receive', '3 presents', 'Receive 3 presents.', '');
INSERT INTO m_panel VALUES (4, 10001, 4, 1, 'Panel 4', '0', 'Draw the gacha 10 times.', 2, 0, 10, 'Draw', '10 times', 'Draw the gacha 10 times.', '');
INSERT INTO m_panel VALUES (5, 10001, 5, 2, 'Panel 5', '0', 'Exchange medals once.', 4, 0, 1, 'Exchange', 'medals', 'Exchange medals once.', '');
INSERT INTO m_panel VALUES (6, 10001, 6, 1, 'Panel 6', '0', 'Draw the gacha 20 times.', 2, 0, 20, 'Draw', '20 times', 'Draw the gacha 20 times.', '');
INSERT INTO m_panel VALUES (7, 10001, 7, 1, 'Panel 7', '0', 'Receive 10 presents.', 3, 0, 10, 'Receive', '10 presents', 'Receive 10 presents.', '');
INSERT INTO m_panel VALUES (8, 10001, 8, 1, 'Panel 8', '0', 'Exchange medals 3 times.', 4, 0, 3, 'Exchange', '3 times', 'Exchange medals 3 times.', '');
INSERT INTO m_panel VALUES (9, 10001, 9, 2, 'Panel 9', '0', 'Draw the gacha 30 times.', 2, 0, 30, 'Draw', '30 times', 'Draw the gacha 30 times.', '');
CREATE TABLE m_panel_reward (id INTEGER, no INTEGER, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER, commodity_param INTEGER);
INSERT INTO m_panel_reward VALUES (1, 1, 5, 0, 100, 0);
INSERT INTO m_panel_reward VALUES (2, 1, 21, 600001, 5, 0);
INSERT INTO m_panel_reward VALUES (100, 1, 16, 1, 3, 0);
INSERT INTO m_panel_reward VALUES (100, 2, 2, 0, 5000, 0);

-- The event held now (term 1): its medal 600001, its gacha 2, its medal exchange; its quests (master.quest.sql's event area)
-- cost stamina out of max_stamina 30, one point back every 300 s; 5 core stones or one decontaminant (item 700016) recover it.
CREATE TABLE m_event_info (id INTEGER PRIMARY KEY, category INTEGER, name TEXT, description TEXT, term_id INTEGER, event_medal_id INTEGER,
  point_shop_flag INTEGER, point_shop_id INTEGER, point_shop_name TEXT, is_ranking INTEGER, ranking_name TEXT, stamina_flag INTEGER,
  stamina_item_id INTEGER, max_stamina INTEGER, stamina_recover_rate INTEGER, gacha_id INTEGER, gacha_image TEXT, image_1 TEXT,
  image_2 TEXT, image_3 TEXT, image_4 TEXT, image_5 TEXT, image_6 TEXT, image_7 TEXT, image_8 TEXT, image_9 TEXT, help_url TEXT);
INSERT INTO m_event_info VALUES (1, 1, 'Soul Festival', 'Hunt and collect soul medals.', 1, 600001, 1, 1, 'Medal Exchange', 0, '', 1, 700016, 30, 300, 2,
  'event_gacha', 'event_01', 'event_02', 'event_03', '', '', '', '', '', '', '/help/event');
-- Last month's event (term 2, over): not held.
INSERT INTO m_event_info VALUES (2, 1, 'Old Festival', 'Over.', 2, 600001, 0, 0, '', 0, '', 0, 0, 0, 0, 0,
  '', '', '', '', '', '', '', '', '', '', '');
-- Exchanges: reward 1 for 5 medals at most twice, reward 2 for 30 medals with no limit.
CREATE TABLE m_event_exchange_info (event_id INTEGER, term_id INTEGER, reward_id INTEGER, exchange_limit INTEGER, points INTEGER);
INSERT INTO m_event_exchange_info VALUES (1, 1, 1, 2, 5);
INSERT INTO m_event_exchange_info VALUES (1, 1, 2, 0, 30);
CREATE TABLE m_event_rewards (id INTEGER, type INTEGER, type_param INTEGER, event_id INTEGER, no INTEGER, commodity_type INTEGER,
  commodity_id INTEGER, commodity_num INTEGER, commodity_param INTEGER);
INSERT INTO m_event_rewards VALUES (1, 3, 0, 1, 1, 16, 1, 2, 0);
INSERT INTO m_event_rewards VALUES (1, 3, 0, 1, 2, 14, 11000002, 1, 0);
INSERT INTO m_event_rewards VALUES (2, 3, 0, 1, 1, 14, 14000001, 1, 0);

-- The town's event, medal exchange and panel mission NPCs (TownCreateNpc, fukidashi_root): quest_type 4 event quests,
-- 12 the medal exchange, 11 panel missions.
INSERT INTO m_quest_counter VALUES (12, 4, 'Event Guide', 1, 1, 4.0, -1.0, 'npc012', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'The festival is on!', '', 1, 1);
INSERT INTO m_quest_counter VALUES (9005, 12, 'Medal Trader', 1, 1, 6.0, -1.0, 'npc005', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Medals for prizes.', '', 1, 1);
INSERT INTO m_quest_counter VALUES (9011, 11, 'Panel Keeper', 1, 0, 8.0, -1.0, 'npc011', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Clear the panels.', '', 1, 1);

-- The operators' presents (the server's own table; the client does not read it): each one held now is boxed once
-- for every user when the present box is opened.
CREATE TABLE m_present_campaign (id INTEGER PRIMARY KEY, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER, message TEXT,
  from_at TEXT, to_at TEXT);
INSERT INTO m_present_campaign VALUES (1, 5, 0, 1000, 'Welcome: gacha points', '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_present_campaign VALUES (2, 6, 0, 100, 'Welcome: event points', '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_present_campaign VALUES (3, 16, 1, 1, 'Welcome: a gacha ticket', '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_present_campaign VALUES (4, 21, 600001, 10, 'Festival: soul medals', '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_present_campaign VALUES (5, 2, 0, 500, 'Welcome: gold', '2000-01-01 00:00:00', '2099-12-31 23:59:59');

