using UnityEngine;

/// <summary>
/// Reports the achievements that the server grants (achievement_result) to the platform's
/// achievement service and opens its achievement screen.
/// </summary>
public class AchievementHelper : SingletonMonoBehaviour<AchievementHelper>
{
	/// <summary>Reports each achievement by the platform id its master row names.</summary>
	public void Report(int[] achievementIds)
	{
		if (achievementIds == null || !SocialHelper.isLogined) return;
		foreach (int id in achievementIds)
		{
			MUserAchievement achievement = DatabaseHelper.GetAchievementId(id);
			if (achievement == null) continue;
			Social.ReportProgress(achievement.android_id, 100.0, success =>
			{
				if (!success) Debug.LogWarning("achievement report failed: " + achievement.android_id);
			});
		}
	}

	/// <summary>Signs in if needed, then opens the achievement screen.</summary>
	public void ShowAchievementsUI()
	{
		SocialHelper.instance.CheckAndLogin(success =>
		{
			if (success) Social.ShowAchievementsUI();
		});
	}
}
