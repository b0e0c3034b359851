/// <summary>
/// Friend list states: Friend is zero, the default value, then Favorite and Ng.
/// </summary>
public enum FriendStatus {
 Friend = 0,
 Favorite = 1,
 Ng = 2,
}
