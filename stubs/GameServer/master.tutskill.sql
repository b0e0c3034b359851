-- The tutorial's soul steps (after master.tutorial.sql): the soul the fourth quest leaves is picked for the composition
-- by its own main effect (parts_body_skill_composition2: effect id 2100084), the power-up crystal's effect under its id.
UPDATE m_skill SET effect_main_id = 2100084 WHERE id = 2100084;
CREATE TEMP TABLE tutorial_skill_effect AS SELECT * FROM m_skill_effect WHERE id = 2002;
UPDATE tutorial_skill_effect SET id = 2100084;
INSERT INTO m_skill_effect SELECT * FROM tutorial_skill_effect;
DROP TABLE tutorial_skill_effect;
-- One more of the same soul raises it a level, as the power-up crystal's.
INSERT INTO m_material_composite_skill VALUES (2100084, 1, 2100084, 1, 1, 200);
-- The tutorial's quests after the first (quest select: QuestOpened_2..4 of the bundled tutorial data open quests 2, 3 and 4
-- of chapter 1, each once the one before is cleared): quest 2's values under the next ids and names, each of quests 2-4 on a
-- map of its own (map order and clear patterns 2-4; the forest's background and symbols): a map's symbols are shared by whoever
-- is on it (the map room of its id), so a jellyfish beaten in the quest before would not be back for its repop time.
INSERT INTO m_quest_map VALUES (1002, 'Forest path', 'bg_forest_map_1', 1, 0);
INSERT INTO m_quest_map VALUES (1003, 'Training ground', 'bg_forest_map_1', 1, 0);
INSERT INTO m_quest_map VALUES (1004, 'Trial ground', 'bg_forest_map_1', 1, 0);
INSERT INTO m_quest_map_order VALUES (2, 0, 1002, 1);
INSERT INTO m_quest_map_order VALUES (3, 0, 1003, 1);
INSERT INTO m_quest_map_order VALUES (4, 0, 1004, 1);
INSERT INTO m_quest_map_battle_clear SELECT 2, 1002, symbol_id, clears, about FROM m_quest_map_battle_clear WHERE pattern = 1 AND map_id = 1001;
INSERT INTO m_quest_map_battle_clear SELECT 3, 1003, symbol_id, clears, about FROM m_quest_map_battle_clear WHERE pattern = 1 AND map_id = 1001;
INSERT INTO m_quest_map_battle_clear SELECT 4, 1004, symbol_id, clears, about FROM m_quest_map_battle_clear WHERE pattern = 1 AND map_id = 1001;
UPDATE m_quest SET map_order_pattern = 2, start_map_id = 1002, clear_map_id = 1002, map_id = 1002 WHERE area_id = 1 AND quest_id = 2;
CREATE TEMP TABLE tutorial_quest AS SELECT * FROM m_quest WHERE area_id = 1 AND quest_id = 2;
UPDATE tutorial_quest SET quest_id = 3, priority = 3, prev_quest_id = 2, name = 'Forest training', about = 'Opens when the second quest is cleared.',
  map_order_pattern = 3, start_map_id = 1003, clear_map_id = 1003, map_id = 1003;
INSERT INTO m_quest SELECT * FROM tutorial_quest;
UPDATE tutorial_quest SET quest_id = 4, priority = 4, prev_quest_id = 3, name = 'Forest trial', about = 'Opens when the third quest is cleared.',
  map_order_pattern = 4, start_map_id = 1004, clear_map_id = 1004, map_id = 1004;
INSERT INTO m_quest SELECT * FROM tutorial_quest;
DROP TABLE tutorial_quest;
-- The loading screen's tips on the way into their battles, as quest 2's.
INSERT INTO m_tips SELECT group_id, type_id, quest FROM m_tips, (SELECT 3 AS quest UNION SELECT 4) WHERE type_id = 0 AND type_param = 2;
-- What each leaves on its first clear for the town's next guided step (param of an equip: its exp, FirstClearEffect): the
-- training hammer (quest 2, for the equip change), a sword at its max level and the evolution's material ×2 (quest 3, for the
-- evolution), two of the soul the skill set offers (quest 4).
INSERT INTO m_quest_reward VALUES (2, 1, 14, 14200040, 1, 0, 1);
INSERT INTO m_quest_reward VALUES (3, 1, 14, 11000001, 1, 200, 1);
INSERT INTO m_quest_reward VALUES (3, 2, 12, 3, 2, 0, 1);
INSERT INTO m_quest_reward VALUES (4, 1, 13, 2100084, 2, 0, 1);
-- The training hammer's slots are the iron hammer's.
INSERT INTO m_equip_slot_default SELECT 14200040, no, active_flag, skill_id, lv FROM m_equip_slot_default WHERE equip_id = 14000001;
