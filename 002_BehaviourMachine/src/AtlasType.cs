/// <summary>
/// Atlas slots numbered zero to five: hair, face, then four equipment slots.
/// </summary>
public enum AtlasType {
 hair = 0,
 face = 1,
 equip_head = 2,
 equip_body = 3,
 equip_weapon = 4,
 equip_weapon_sub = 5, // 神速刀派生で2つの剣を持っている
}
