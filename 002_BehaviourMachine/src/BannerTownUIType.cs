/// <summary>
/// Town UI screens a banner can open, numbered 1 to 15; no member equals the default zero.
/// </summary>
public enum BannerTownUIType {
 equip = 1,
 powerUp = 2,
 evolution = 3,
 decomposition = 4,
 sell = 5,
 skillSet = 6,
 skillComp = 7,
 shop = 8,
 profile = 9,
 option = 10,
 ngUser = 11,
 invitation = 12,
 serialCode = 13,
 takeOver = 14,
 help = 15,
}
