-- Master rows of equipment, skills, materials and the blacksmith (the town's equip screens and the server's
-- /equip, /skill, /material and /smith routes). Columns follow the BaseM* fields.

-- Equipment. Ids: first digit 1 weapon (second digit the kind: 1 sword, 4 hammer), 2 head, 3 body; 10000000,
-- 20000000 and 30000000 are the empty sub, head and body slots. Params at level n are
-- floor(max_lv_<param> * coefficient / 10000) with the m_equip_powerup_growth coefficient of that level.
CREATE TABLE m_equip (id INTEGER PRIMARY KEY, name TEXT, about TEXT, type INTEGER, rare INTEGER, cost INTEGER,
  material_flag INTEGER, lv_pattern INTEGER, max_lv INTEGER, durability INTEGER, hit_effect_id INTEGER,
  slot_gacha_candidate_pattern INTEGER, slot_drop_candidate_pattern INTEGER, powerup_growth_pattern INTEGER,
  max_lv_growth_total INTEGER, max_lv_hp INTEGER, max_lv_atk INTEGER, max_lv_def INTEGER, max_lv_spell_atk INTEGER,
  max_lv_spell_def INTEGER, max_lv_avoid INTEGER, max_lv_critical INTEGER, max_lv_stagger_atk INTEGER,
  max_lv_stagger_def INTEGER, max_lv_down_atk INTEGER, max_lv_down_def INTEGER, powerup_count INTEGER,
  attribute_id INTEGER, attr_fire_atk INTEGER, attr_fire_def INTEGER, attr_ice_atk INTEGER, attr_ice_def INTEGER,
  attr_thunder_atk INTEGER, attr_thunder_def INTEGER, attr_holy_atk INTEGER, attr_holy_def INTEGER,
  attr_dark_atk INTEGER, attr_dark_def INTEGER, evolution_id INTEGER, evolution_max_rare INTEGER,
  enemy_breed INTEGER, lucks INTEGER, shape_id INTEGER, temp_value_a INTEGER, temp_value_b INTEGER, temp_value_c INTEGER);
INSERT INTO m_equip VALUES (10000000, 'None', '', 10, 0, 0, 0, 1, 1, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_equip VALUES (20000000, 'None', '', 20, 0, 0, 0, 1, 1, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_equip VALUES (30000000, 'None', '', 30, 0, 0, 0, 1, 1, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_equip VALUES (11000001, 'Bronze Sword', 'A plain sword.', 11, 1, 3, 0, 1, 3, 30, 0, 0, 0, 1, 0, 100, 200, 20, 50, 10, 10, 10, 10, 10, 10, 10, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2, 0, 0, 1, 0, 0, 0);
INSERT INTO m_equip VALUES (11000002, 'Silver Sword', 'The bronze sword evolved.', 11, 2, 4, 0, 1, 3, 40, 0, 0, 0, 1, 0, 150, 300, 30, 80, 20, 20, 20, 20, 20, 20, 20, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 0, 0, 1, 0, 0, 0);
INSERT INTO m_equip VALUES (14000001, 'Iron Hammer', 'A heavy hammer.', 14, 1, 4, 0, 1, 3, 30, 0, 0, 0, 1, 0, 120, 260, 40, 0, 10, 0, 20, 30, 10, 30, 10, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 4, 0, 0, 0);
INSERT INTO m_equip VALUES (21000001, 'Leather Cap', 'A cap.', 21, 1, 2, 0, 1, 3, 30, 0, 0, 0, 1, 0, 80, 0, 60, 0, 40, 10, 0, 0, 10, 0, 10, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0);
INSERT INTO m_equip VALUES (31000001, 'Leather Armour', 'An armour.', 31, 1, 3, 0, 1, 3, 30, 0, 0, 0, 1, 0, 200, 0, 100, 0, 60, 0, 0, 0, 20, 0, 20, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0);

-- Level by exp (TUserEquip.EquipLv): pattern 1 reaches lv 3 at 200 exp.
CREATE TABLE m_equip_lv (pattern INTEGER, lv INTEGER, min_exp INTEGER, max_exp INTEGER);
INSERT INTO m_equip_lv VALUES (1, 1, 0, 99);
INSERT INTO m_equip_lv VALUES (1, 2, 100, 199);
INSERT INTO m_equip_lv VALUES (1, 3, 200, 2147483647);

CREATE TABLE m_equip_powerup_growth (pattern INTEGER, rare INTEGER, lv INTEGER, coefficient INTEGER);
INSERT INTO m_equip_powerup_growth VALUES (1, 0, 1, 10000);
INSERT INTO m_equip_powerup_growth VALUES (1, 1, 1, 5000);
INSERT INTO m_equip_powerup_growth VALUES (1, 1, 2, 7500);
INSERT INTO m_equip_powerup_growth VALUES (1, 1, 3, 10000);
INSERT INTO m_equip_powerup_growth VALUES (1, 2, 1, 5000);
INSERT INTO m_equip_powerup_growth VALUES (1, 2, 2, 7500);
INSERT INTO m_equip_powerup_growth VALUES (1, 2, 3, 10000);

-- Power-up: the exp bonus of stone materials (stone_coefficient %), jewel gold by powerup count, jewel caps.
CREATE TABLE m_equip_powerup_term (id INTEGER PRIMARY KEY, name TEXT, stone_coefficient INTEGER, from_at TEXT, to_at TEXT);
INSERT INTO m_equip_powerup_term VALUES (1, 'normal', 150, '2000-01-01 00:00:00', '2099-12-31 23:59:59');
CREATE TABLE m_equip_powerup_jewel_cost (count INTEGER PRIMARY KEY, gold INTEGER);
INSERT INTO m_equip_powerup_jewel_cost VALUES (1, 100);
INSERT INTO m_equip_powerup_jewel_cost VALUES (2, 200);
INSERT INTO m_equip_powerup_jewel_cost VALUES (3, 300);
INSERT INTO m_equip_powerup_jewel_cost VALUES (4, 400);
INSERT INTO m_equip_powerup_jewel_cost VALUES (5, 500);
CREATE TABLE m_equip_powerup_max (id INTEGER PRIMARY KEY, hp INTEGER, atk INTEGER, def INTEGER, spell_atk INTEGER,
  spell_def INTEGER, avoid INTEGER, critical INTEGER, durability INTEGER);
INSERT INTO m_equip_powerup_max VALUES (1, 50, 50, 50, 50, 50, 20, 20, 20);

-- Evolution: m_equip.evolution_id -> the equip it becomes and the materials it takes (gold: max_lv * 100).
CREATE TABLE m_equip_evolution (id INTEGER PRIMARY KEY, equip_id INTEGER, material_pattern INTEGER);
INSERT INTO m_equip_evolution VALUES (1, 11000002, 1);
CREATE TABLE m_equip_evolution_material (pattern INTEGER, material_id INTEGER, num INTEGER);
INSERT INTO m_equip_evolution_material VALUES (1, 3, 2);

-- Resolution: what an equip breaks into (type 1 at its max level, type 0 below).
CREATE TABLE m_equip_resolution (equip_id INTEGER, type INTEGER, material_id INTEGER, num INTEGER);
INSERT INTO m_equip_resolution VALUES (11000001, 0, 1, 2);
INSERT INTO m_equip_resolution VALUES (11000001, 1, 3, 1);
INSERT INTO m_equip_resolution VALUES (14000001, 0, 1, 3);
INSERT INTO m_equip_resolution VALUES (14000001, 1, 3, 1);
INSERT INTO m_equip_resolution VALUES (21000001, 0, 1, 1);
INSERT INTO m_equip_resolution VALUES (21000001, 1, 3, 1);
INSERT INTO m_equip_resolution VALUES (31000001, 0, 1, 1);
INSERT INTO m_equip_resolution VALUES (31000001, 1, 3, 1);

-- Skill slots a new equip gets (active_flag 1 the active skill, 2 a passive slot, skill_id 0 empty).
CREATE TABLE m_equip_slot_default (equip_id INTEGER, no INTEGER, active_flag INTEGER, skill_id INTEGER, lv INTEGER);
INSERT INTO m_equip_slot_default VALUES (11000001, 1, 1, 1001, 1);
INSERT INTO m_equip_slot_default VALUES (11000001, 2, 2, 0, 0);
INSERT INTO m_equip_slot_default VALUES (11000002, 1, 1, 1001, 1);
INSERT INTO m_equip_slot_default VALUES (11000002, 2, 2, 0, 0);
INSERT INTO m_equip_slot_default VALUES (11000002, 3, 2, 0, 0);
INSERT INTO m_equip_slot_default VALUES (14000001, 1, 1, 1002, 1);
INSERT INTO m_equip_slot_default VALUES (14000001, 2, 2, 0, 0);
INSERT INTO m_equip_slot_default VALUES (21000001, 1, 2, 0, 0);
INSERT INTO m_equip_slot_default VALUES (31000001, 1, 2, 0, 0);

-- Durability correction (GetMEquipPerformance: the row of the highest durability % not above the equip's).
CREATE TABLE m_equip_performance (durability INTEGER, correction INTEGER, critical INTEGER, active_flag INTEGER, passive_flag INTEGER);
INSERT INTO m_equip_performance VALUES (0, 50, 0, 0, 0);
INSERT INTO m_equip_performance VALUES (50, 80, 1, 1, 0);
INSERT INTO m_equip_performance VALUES (100, 100, 1, 1, 1);

-- Skills: 1001/1002 the weapons' active skills, 2001/2002 passive crystals (active_flag 2) (gold: what one sells for per lv).
CREATE TABLE m_skill (id INTEGER PRIMARY KEY, active_flag INTEGER, name TEXT, max_lv INTEGER, attribute_type INTEGER,
  about TEXT, about_simple TEXT, effect_type INTEGER, effect_time INTEGER, is_active_always INTEGER, effect_main_id INTEGER,
  main_condition_type INTEGER, main_condition_target INTEGER, main_condition_from INTEGER, main_condition_to INTEGER,
  main_condition_param INTEGER, main_state_condition INTEGER, main_state_condition_target INTEGER,
  main_state_condition_param INTEGER, main_after_effect INTEGER, effect_sub_id INTEGER, sub_condition_type INTEGER,
  sub_condition_target INTEGER, sub_condition_from INTEGER, sub_condition_to INTEGER, sub_condition_param INTEGER,
  sub_state_condition INTEGER, sub_state_condition_target INTEGER, sub_state_condition_param INTEGER,
  sub_after_effect INTEGER, motion_set_prefab TEXT, effect_prefab TEXT, crystal_name TEXT, crystal_about TEXT,
  equip_type_id INTEGER, gold INTEGER, evaluation INTEGER, rarity INTEGER, battle_ranking INTEGER, voice_pattern INTEGER);
INSERT INTO m_skill VALUES (1001, 1, 'Slash', 3, 0, 'A sweeping cut.', 'Cut', 0, 0, 0, 1001, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '', 'skill_slash', 'Slash crystal', '', 11, 100, 1, 1, 0, 0);
INSERT INTO m_skill VALUES (1002, 1, 'Smash', 3, 0, 'A crushing blow.', 'Smash', 0, 0, 0, 1002, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '', 'skill_smash', 'Smash crystal', '', 14, 100, 1, 1, 0, 0);
INSERT INTO m_skill VALUES (2001, 2, 'Guard Up', 3, 0, 'Defence up.', 'Def+', 0, 0, 1, 2001, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '', '', 'Guard crystal', '', 0, 50, 1, 1, 0, 0);
INSERT INTO m_skill VALUES (2002, 2, 'Power Up', 3, 0, 'Attack up.', 'Atk+', 0, 0, 1, 2002, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, '', '', 'Power crystal', '', 0, 50, 1, 1, 0, 0);

CREATE TABLE m_skill_effect (id INTEGER, lv INTEGER, cool_time INTEGER, damage_type INTEGER, damage_depend_type INTEGER,
  target_type INTEGER, coefficient INTEGER, damage_factor INTEGER, rate INTEGER, missiles INTEGER, missile_damage INTEGER,
  abnormal_id INTEGER, abnomal_rate INTEGER, float_type INTEGER, fixed_type INTEGER, fixed_rising INTEGER,
  active_gauge_coefficient_1 INTEGER, active_gauge_coefficient_2 INTEGER, active_gauge_coefficient_3 INTEGER,
  special_target_type INTEGER, special_target_group_type INTEGER, special_condition_param INTEGER,
  special_condition_scale INTEGER, special_condition_targets INTEGER, effect_interval INTEGER, effect_time INTEGER);
INSERT INTO m_skill_effect VALUES (1001, 1, 10000, 1, 0, 5, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (1001, 2, 10000, 1, 0, 5, 120, 100, 100, 0, 0, 0, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (1001, 3, 10000, 1, 0, 5, 140, 100, 100, 0, 0, 0, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (1002, 1, 12000, 1, 0, 5, 150, 100, 100, 0, 0, 0, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (1002, 2, 12000, 1, 0, 5, 170, 100, 100, 0, 0, 0, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (1002, 3, 12000, 1, 0, 5, 190, 100, 100, 0, 0, 0, 0, 0, 0, 0, 100, 100, 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (2001, 1, 0, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (2001, 2, 0, 0, 0, 0, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (2001, 3, 0, 0, 0, 0, 15, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (2002, 1, 0, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (2002, 2, 0, 0, 0, 0, 10, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO m_skill_effect VALUES (2002, 3, 0, 0, 0, 0, 15, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- Skill composition: a base skill at base_skill_lv with num of skill_id at lv becomes base lv + 1, for gold.
CREATE TABLE m_material_composite_skill (base_skill_id INTEGER, base_skill_lv INTEGER, skill_id INTEGER, lv INTEGER, num INTEGER, gold INTEGER);
INSERT INTO m_material_composite_skill VALUES (2001, 1, 2001, 1, 1, 200);
INSERT INTO m_material_composite_skill VALUES (2001, 2, 2001, 1, 1, 400);
INSERT INTO m_material_composite_skill VALUES (2002, 1, 2002, 1, 1, 200);

-- Materials (type: 1 stone, 3 jewel, 4 gold, 5 silver, 6 orb): exp a power-up gains from one, gold one sells
-- for, gold_powerup the per-cost gold of a power-up.
CREATE TABLE m_material (id INTEGER PRIMARY KEY, name TEXT, about TEXT, rare INTEGER, type INTEGER, exp INTEGER,
  gold INTEGER, gold_powerup INTEGER, non_delete INTEGER, param_1 INTEGER, param_2 INTEGER);
INSERT INTO m_material VALUES (1, 'Small Stone', 'Gives 50 exp.', 1, 1, 50, 10, 5, 0, 0, 0);
INSERT INTO m_material VALUES (2, 'Large Stone', 'Gives 200 exp, 300 to a sword.', 2, 1, 200, 40, 500, 0, 11, 0);
INSERT INTO m_material VALUES (3, 'Evolution Ore', 'Used in evolution.', 2, 4, 0, 100, 0, 0, 0, 0);
INSERT INTO m_material VALUES (4, 'Ruby', 'Raises attack.', 3, 3, 0, 300, 0, 0, 2, 10);
CREATE TABLE m_material_type (id INTEGER PRIMARY KEY, name TEXT, about TEXT);
INSERT INTO m_material_type VALUES (1, 'Stone', '');
INSERT INTO m_material_type VALUES (3, 'Jewel', '');
INSERT INTO m_material_type VALUES (4, 'Gold', '');

-- Material composition: num of material_id (and gold) make one base_materila_id.
CREATE TABLE m_material_composite_jewel (base_materila_id INTEGER, material_id INTEGER, num INTEGER, gold INTEGER);
INSERT INTO m_material_composite_jewel VALUES (2, 1, 4, 100);
CREATE TABLE m_material_composite_term (id INTEGER PRIMARY KEY, name TEXT, gold INTEGER, from_at TEXT, to_at TEXT);
INSERT INTO m_material_composite_term VALUES (1, 'normal', 100, '2000-01-01 00:00:00', '2099-12-31 23:59:59');

-- Blacksmith: gold to invest at each level (0 = the top level), hands to employ, products by level.
CREATE TABLE m_smith_invest (lv INTEGER PRIMARY KEY, name TEXT, about TEXT, gold INTEGER, material_pattern INTEGER);
INSERT INTO m_smith_invest VALUES (1, 'Smith Lv1', '', 1000, 0);
INSERT INTO m_smith_invest VALUES (2, 'Smith Lv2', '', 3000, 0);
INSERT INTO m_smith_invest VALUES (3, 'Smith Lv3', '', 0, 0);
CREATE TABLE m_smith_employ (persons INTEGER PRIMARY KEY, commodity_num INTEGER);
INSERT INTO m_smith_employ VALUES (1, 10);
INSERT INTO m_smith_employ VALUES (2, 20);
CREATE TABLE m_smith_product_term (id INTEGER PRIMARY KEY, lv INTEGER, about TEXT, commodity_id INTEGER, commodity_num INTEGER,
  pay_commodity_type INTEGER, pay_commodity_num INTEGER, from_at TEXT, to_at TEXT, hidden_from_at TEXT, hidden_to_at TEXT);
INSERT INTO m_smith_product_term VALUES (1, 1, 'Repair kit', 1, 1, 2, 500, '2000-01-01 00:00:00', '2099-12-31 23:59:59', '', '');
INSERT INTO m_smith_product_term VALUES (2, 2, 'Quick kit', 2, 1, 3, 1, '2000-01-01 00:00:00', '2099-12-31 23:59:59', '', '');
