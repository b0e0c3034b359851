-- The town's master rows (run after master.sql).

-- PhotonManager.IsTownLockRockClear: the town goes online (the Photon lobby and room) once the quest of the
-- quest_type 100 counter is cleared; quest 0 opens it from the start. Its prefab names no NPC.
INSERT INTO m_quest_counter VALUES (9100, 100, 'Town', 0, 0, 0.0, 0.0, '', 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59', '', '', 0, 0);
-- The town-lock NPC (TownNpcType.townLock): its bubble opens the room change (fukidashi_root.OpenRoomChange).
INSERT INTO m_quest_counter VALUES (9007, 7, 'Gatekeeper', 1, 0, -4.0, -1.0, 'npc004', 0, 1, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Lock the town?', '', 1, 1);

-- The town's banners and announcements (/information/town; Banner, parts_chat_new_ui.PollAnnounce).
CREATE TABLE m_banner (id INTEGER PRIMARY KEY, term_id INTEGER, banner_image TEXT, priority INTEGER, inverval INTEGER, transition INTEGER,
  detail TEXT, exclusive_town_flag INTEGER, from_at TEXT, to_at TEXT);
INSERT INTO m_banner VALUES (1, 0, 'banner_gacha', 2, 5, 1, '', 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_banner VALUES (2, 0, 'banner_quest', 1, 5, 2, '', 1, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
CREATE TABLE m_announce (id INTEGER PRIMARY KEY, priority INTEGER, body TEXT, duration INTEGER, from_at TEXT, to_at TEXT, delete_flag INTEGER);
INSERT INTO m_announce VALUES (1, 2, 'Welcome to the town!', 10, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 0);
INSERT INTO m_announce VALUES (2, 1, 'An old notice.', 10, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 1);

-- A town novel (TownNovelManager: the NPCs' talk, turn by turn): its trigger (panelSetGet, 5) plays it on the town's
-- next load once panel 1 is cleared and its reward not yet taken; the trigger id is then registered (/novel/regist)
-- and the novel not offered again.
INSERT INTO m_novel_trigger VALUES (1, 1, 5, 1, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_novel VALUES (1, 1, 1, 'npc011', 'Panel Keeper', 2, 1, 0.3, 0, 0, '', '', 'A panel cleared! Come and take its reward.');
INSERT INTO m_novel VALUES (1, 2, 1, 'npc011', 'Panel Keeper', 2, 1, 0.3, 0, 0, '', '', 'Clear all nine for the set''s prize.');

-- A town scenario (TownScene.PlaySenario after the day's news: IN_TO_TOWN, 100) for a user who has cleared quest 1
-- (param_1 1, param_2 the quest), played once (ScenarioSceneManager → /scenario/regist): its title, then a pause.
INSERT INTO m_town_scenario VALUES (1, 'town_scenario_001', 'The first quest', 1);
INSERT INTO m_town_scenario_term VALUES (1, 1, 100, 1, 1, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
