/// <summary>
/// Equip slots: repaire is -1, not_equiped is zero, and the dress slots jump to 13 and 14.
/// </summary>
public enum EquipPosition {
 repaire = -1,
 not_equiped = 0,
 main = 1,
 sub = 2,
 head = 3,
 body = 4,
 dressHead = 13,
 dressBody = 14,
}
