/// <summary>
/// Banner destinations, from none at zero through townUI and webView at seven and eight.
/// </summary>
public enum BannerTransitionType {
 none = 0,
 gatya = 1,
 quest = 2,
 dailyQuest = 3,
 mission = 4,
 dojo = 5,
 eventTop = 6,
 townUI = 7,
 webView = 8,
}
