/// <summary>
/// Achievement condition kinds, numbered zero to five, from questClear to evolution.
/// </summary>
public enum AchieveType {
 questClear = 0,
 comboCount = 1,
 totalProficiencyLv = 2,
 totalGetGold = 3,
 totalFriendCount = 4,
 evolution = 5,
}
