-- The tutorial's master rows (after master.sql).
-- The speech the tutorial's and the story's command chains show (Command_MessageID picks the first row,
-- Command_SetMessage shows speechCount rows from it); [PLAYER] is the made character's name.
CREATE TABLE m_scenario_speech (id INTEGER PRIMARY KEY, speaker TEXT, speech TEXT);
INSERT INTO m_scenario_speech VALUES
  (101, '教官', '[PLAYER]、訓練を始める。'),
  (102, '教官', '敵が来るぞ。\n攻撃ボタンで攻撃だ！'),
  (103, '教官', 'よくやった。次へ進もう。'),
  (111, '教官', '二戦目だ。気を抜くな。'),
  (112, '教官', '見事だ。'),
  (121, '教官', '最後の戦いだ。'),
  (122, '教官', '訓練はここまでだ。'),
  (201, '', 'それから三年の月日が流れた――'),
  (202, '[PLAYER]', 'ここが“タウン”か。'),
  (203, '案内人', 'ようこそ。まずは装備を整えるといい。'),
  (211, '案内人', 'ここがウォーヘッドの拠点だ。'),
  (212, '案内人', 'クエストに出て腕を磨くといい。'),
  (221, '案内人', '仕上げに、ガチャで新しい装備を手に入れよう。'),
  (222, '案内人', '右下のボタンからガチャを回してみよう。'),
  (231, '案内人', 'クエストで手に入れた訓練用の剣を分解してみよう。'),
  (232, '案内人', '装備メニューから分解を選ぼう。'),
  (241, '案内人', '分解で素材が手に入った。次は強化だ。'),
  (251, '案内人', '強化できたな。次のクエストへ向かおう。'),
  (261, '案内人', 'クエストでハンマーを手に入れたな。'),
  (262, '案内人', '装備メニューの装備変更で、メイン武器をハンマーに替えてみよう。'),
  (271, '案内人', '装備を替えたな。次のクエストへ向かおう。'),
  (281, '案内人', '剣が最大レベルまで育ったな。'),
  (282, '案内人', '装備メニューの進化で、剣を進化させてみよう。'),
  (291, '案内人', '進化できたな。次のクエストへ向かおう。'),
  (301, '案内人', 'クエストでソウルを手に入れたな。'),
  (302, '案内人', 'スキルメニューのスキルセットで、武器の空きスロットにソウルをセットしてみよう。'),
  (311, '案内人', 'セットできたな。次はソウルの合成だ。');
-- The user's starting values: row 1 the new user (/tutorial/start gives its equipment worn, its exp, gold and stones;
-- its comment is the default profile comment), row 2 the tutorial's town part (its dia + 5 pays the tutorial draw);
-- body_equip of row 1 is the body piece worn once the three-years story has run.
CREATE TABLE m_user_init (id INTEGER PRIMARY KEY, status INTEGER, exp INTEGER, gold INTEGER, dia INTEGER, max_lv INTEGER,
  speed INTEGER, main_equip INTEGER, sub_equip INTEGER, head_equip INTEGER, body_equip INTEGER, additional_equip INTEGER, comment TEXT);
INSERT INTO m_user_init VALUES
  (1, 0, 0, 0, 0, 1, 0, 11000001, 14000001, 21000001, 31000001, 0, 'よろしくお願いします。'),
  (2, 5, 0, 1000, 0, 1, 0, 0, 0, 0, 0, 0, 'よろしくお願いします。');
-- The starting head piece hides no hair part, for either gender (MEquip.GetHairBitList).
INSERT INTO m_equip_hair VALUES (21000001, 1, 0);
INSERT INTO m_equip_hair VALUES (21000001, 2, 0);
-- The tutorial's gacha (Panel_Gacha: tab 0, which only tutorial users see): one draw for 5 core stones, the stones the
-- town's guide gives for it (m_user_init row 2's dia + 5); what it draws is m_admin_tutorial_gacha_rand's, by rate.
INSERT INTO m_gacha VALUES (5, 'First Gacha', 0, 1, 0);
INSERT INTO m_gacha_term VALUES (5, 7, 'First Gacha', 1, 0, 3, 0, 5, 0, 0, 0, 'icon_dia', 'Core stones', 2, 'Your first draw.', '', '', 1, 0, 0, 0, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
INSERT INTO m_gacha_lv VALUES (5, 1, 0, 2147483647);
CREATE TABLE m_admin_tutorial_gacha_rand (equip_id INTEGER, rate INTEGER);
INSERT INTO m_admin_tutorial_gacha_rand VALUES (11000002, 1);
-- The training sword the tutorial's first quest leaves to resolve (parts_body_decomposition picks equip 11100010): the
-- bronze sword's values under its own id and name.
CREATE TEMP TABLE tutorial_equip AS SELECT * FROM m_equip WHERE id = 11000001;
UPDATE tutorial_equip SET id = 11100010, name = 'Training Sword', about = 'A sword for training.';
INSERT INTO m_equip SELECT * FROM tutorial_equip;
DROP TABLE tutorial_equip;
INSERT INTO m_equip_resolution VALUES (11100010, 0, 1, 1);
-- The tutorial's first quest (quest 1, the one quest a user at TutorialStep.afterThreeYears is offered) leaves it: a reward of its
-- first clear (commodity type 14, an equip).
INSERT INTO m_quest_reward VALUES (1, 5, 14, 11100010, 1, 0, 1);
-- The hammer the tutorial's second quest leaves (parts_body_equip_change offers the first hammer not worn; the fourth step
-- wears equip 14200040 if it is not yet): the iron hammer's values under its own id and name, light enough to wear in
-- place of the starting sword within the first level's cost.
CREATE TEMP TABLE tutorial_equip AS SELECT * FROM m_equip WHERE id = 14000001;
UPDATE tutorial_equip SET id = 14200040, name = 'Training Hammer', about = 'A hammer for training.', cost = 1;
INSERT INTO m_equip SELECT * FROM tutorial_equip;
DROP TABLE tutorial_equip;
-- The soul the tutorial's fourth quest leaves (parts_body_skill_set2 offers skill 2100084 for a weapon's empty slot): the
-- power-up crystal's values under its own id and name.
CREATE TEMP TABLE tutorial_skill AS SELECT * FROM m_skill WHERE id = 2002;
UPDATE tutorial_skill SET id = 2100084, name = 'Training Soul', crystal_name = 'Training soul';
INSERT INTO m_skill SELECT * FROM tutorial_skill;
DROP TABLE tutorial_skill;
