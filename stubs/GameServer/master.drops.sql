-- What a battle's stages drop (the game-server stand-in draws a stage's item box in Server.Battle.cs; the client reads the combo
-- drops in BattleModel.LoadBattleDropLate). A stage takes a pattern by m_quest_map_battle_stage.drop_box_pattern / combo_drop_pattern.

-- Item boxes: one a stage, holding one of its pattern's rows, drawn by rate (CommodityType: 2 gold, 11 an item, 12 a material).
CREATE TABLE m_quest_map_battle_drop_box_rand (pattern INTEGER, no INTEGER, commodity_type INTEGER, commodity_id INTEGER, commodity_num INTEGER,
  param INTEGER, rate INTEGER, delete_flag INTEGER DEFAULT 0);
INSERT INTO m_quest_map_battle_drop_box_rand VALUES (1, 1, 12, 3, 1, 0, 100, 0);

-- Combo drops: a hit whose combo count is within min_combos..max_combos drops this row when its draw passes (BattleModel.GetDropItem);
-- type 2 is coins, commodity_num gold a hundred to a coin.
CREATE TABLE m_quest_map_battle_drop_combo_rand (pattern INTEGER, min_combos INTEGER, max_combos INTEGER, commodity_type INTEGER, commodity_id INTEGER,
  commodity_num INTEGER, rate_numerator INTEGER, rate_denominator INTEGER, max_lots INTEGER, param INTEGER, delete_flag INTEGER DEFAULT 0);
INSERT INTO m_quest_map_battle_drop_combo_rand VALUES (1, 1, 1, 2, 0, 200, 1, 1, 1, 0, 0);
