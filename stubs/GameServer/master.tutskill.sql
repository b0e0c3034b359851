-- The tutorial's soul steps (after master.tutorial.sql): the soul the fourth quest leaves is picked for the composition
-- by its own main effect (parts_body_skill_composition2: effect id 2100084), the power-up crystal's effect under its id.
UPDATE m_skill SET effect_main_id = 2100084 WHERE id = 2100084;
CREATE TEMP TABLE tutorial_skill_effect AS SELECT * FROM m_skill_effect WHERE id = 2002;
UPDATE tutorial_skill_effect SET id = 2100084;
INSERT INTO m_skill_effect SELECT * FROM tutorial_skill_effect;
DROP TABLE tutorial_skill_effect;
-- One more of the same soul raises it a level, as the power-up crystal's.
INSERT INTO m_material_composite_skill VALUES (2100084, 1, 2100084, 1, 1, 200);
