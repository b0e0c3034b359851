-- The title's, character creation's and the login bonus's master rows (after master.sql).
-- The avatar's hair shown under a head piece (MEquip.GetHairBitList): the plain head 20000000 hides no hair
-- part, for either gender.
CREATE TABLE m_equip_hair (equip_id INTEGER, gender INTEGER, toggle INTEGER);
INSERT INTO m_equip_hair VALUES (20000000, 1, 0);
INSERT INTO m_equip_hair VALUES (20000000, 2, 0);
-- The round rewards of the login card (LoginBonusNewUI2): the next one after 4 rounds of 7 days, then after 8.
INSERT INTO m_login_bonus_around VALUES (4, 1, 2, 0, 5000, 'Login bonus round 4');
INSERT INTO m_login_bonus_around VALUES (8, 2, 2, 0, 10000, 'Login bonus round 8');
-- The town NPC whose bubble opens the character settings (TownNpcType.gloria, fukidashi_root.OpenGloria).
INSERT INTO m_quest_counter VALUES (9009, 9, 'Stylist', 1, 0, 4.0, -1.0, 'npc008', 0, 1, '2000-01-01 00:00:00', '2099-12-31 23:59:59', 'Change your look?', '', 1, 1);
