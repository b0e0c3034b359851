-- The tutorial's master rows (after master.sql).
-- The speech the tutorial's and the story's command chains show (Command_MessageID picks the first row,
-- Command_SetMessage shows speechCount rows from it); [PLAYER] is the made character's name.
CREATE TABLE m_scenario_speech (id INTEGER PRIMARY KEY, speaker TEXT, speech TEXT);
INSERT INTO m_scenario_speech VALUES
  (101, '教官', '[PLAYER]、訓練を始める。'),
  (102, '教官', '敵が来るぞ。\n画面をタップして攻撃だ！'),
  (103, '教官', 'よくやった。次へ進もう。'),
  (111, '教官', '二戦目だ。気を抜くな。'),
  (112, '教官', '見事だ。'),
  (121, '教官', '最後の戦いだ。'),
  (122, '教官', '訓練はここまでだ。'),
  (201, '', 'それから三年の月日が流れた――'),
  (202, '[PLAYER]', 'ここが“タウン”か。'),
  (203, '案内人', 'ようこそ。まずは装備を整えるといい。'),
  (211, '案内人', 'ここがウォーヘッドの拠点だ。'),
  (212, '案内人', 'クエストに出て腕を磨くといい。');
-- The user's starting values by status: row 1 the new user (its comment is the default profile comment),
-- row 2 the tutorial's town part; body_equip is the body piece worn once the three-years story has run.
CREATE TABLE m_user_init (id INTEGER PRIMARY KEY, status INTEGER, exp INTEGER, gold INTEGER, dia INTEGER, max_lv INTEGER,
  speed INTEGER, main_equip INTEGER, sub_equip INTEGER, head_equip INTEGER, body_equip INTEGER, additional_equip INTEGER, comment TEXT);
INSERT INTO m_user_init VALUES
  (1, 0, 0, 1000, 0, 1, 0, 0, 0, 0, 0, 0, 'よろしくお願いします。'),
  (2, 5, 0, 1000, 0, 1, 0, 0, 0, 0, 0, 0, 'よろしくお願いします。');
