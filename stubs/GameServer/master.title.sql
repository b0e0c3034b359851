-- The title's, character creation's and the login bonus's master rows (after master.sql).
-- The avatar's hair shown under a head piece (MEquip.GetHairBitList): the plain head 20000000 hides no hair
-- part, for either gender.
CREATE TABLE m_equip_hair (equip_id INTEGER, gender INTEGER, toggle INTEGER);
INSERT INTO m_equip_hair VALUES (20000000, 1, 0);
INSERT INTO m_equip_hair VALUES (20000000, 2, 0);
