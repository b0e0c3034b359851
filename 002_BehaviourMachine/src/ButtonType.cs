/// <summary>
/// Six input buttons numbered from zero, from mainAtk through subAtk to swipe.
/// </summary>
public enum ButtonType {
 mainAtk = 0,
 ex = 1,
 skill = 2,
 cWeapon = 3,
 subAtk = 4,
 swipe = 5,
}
