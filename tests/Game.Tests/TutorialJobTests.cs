using System;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tutorial run from the start as a user taps it: the three tutorial battles in order (each resume point the
/// server takes), the login bonus, the three-years story and the town; and a run stopped in the middle going on at
/// its step on the next run.
/// </summary>
public class TutorialJobTests : Host
{
	/// <summary>The tutorial status of each reply that carries the user's row, in order, repeats dropped.</summary>
	static int[] Statuses(string log)
	{
		var statuses = new System.Collections.Generic.List<int>();
		foreach (Match m in Regex.Matches(log, "\"tutorial\":(\\d+)"))
		{
			int status = int.Parse(m.Groups[1].Value);
			if (statuses.Count == 0 || statuses[^1] != status) statuses.Add(status);
		}
		return statuses.ToArray();
	}

	static string LastLine(string log) => log.Split('\n').Last(l => l.StartsWith("[start] ran")).Trim();

	[Fact]
	public void ANewUsersTutorialRunsItsBattlesInOrderThroughTheLoginBonusAndTheStoryToTheTown()
	{
		string log = StartProcess.Run(DataDir, "tutorial-full.txt");
		// Character creation starts it (1); each battle's end sends the next resume point; the story's end three years on.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Statuses(log));
		Assert.Contains("Tutee、訓練を始める。", log);
		Assert.Contains("二戦目だ。気を抜くな。", log);
		Assert.Contains("最後の戦いだ。", log);
		Assert.Contains("それから三年の月日が流れた", log);
		// The town's first visit plays the guide's scenario for the status the story left (afterThreeYears).
		Assert.Contains("ここがウォーヘッドの拠点だ。", log);
		Assert.Matches("scene TownScene; user \\d+, tutorial 5$", LastLine(log));
	}

	[Fact]
	public void ARunStoppedAfterTheFirstBattleGoesOnAtTheSecondOnTheNextRun()
	{
		string first = StartProcess.Run(DataDir, "tutorial-stop.txt");
		Assert.EndsWith("tutorial 2", LastLine(first));

		// The server's status 2 gives step 3 (LoadTutorialStepFromStatus): the second battle, not the first again.
		string next = StartProcess.Run(DataDir, "tutorial-resume.txt");
		Assert.DoesNotContain("訓練を始める。", next);
		Assert.Contains("二戦目だ。気を抜くな。", next);
		Assert.Contains("最後の戦いだ。", next);
		Assert.EndsWith("tutorial 3", LastLine(next));
	}
}

/// <summary>The server's tutorial status as the tutorial's requests move it, through the game's own Api classes.</summary>
public class TutorialStatusRulesTests : ServerHost
{
	static bool Send(Action<Action, Action> send)
	{
		bool done = false, failed = false;
		send(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		return done;
	}

	[Fact]
	public void ResumePointsOnlyMoveTheStatusOnAndTheStoryEndsOnlyAfterTheBattles()
	{
		// Before the battles are over the three-years story is refused (the client then stores step 10 all the same).
		var early = new ApiTutorialThreeYears();
		Assert.False(Send((ok, ng) => early.SendRequest(ok, ng)));
		Assert.Equal(1040102, early.GetErrorCode());

		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(3, ok, ng)));
		Assert.Equal(3, UserDataManagerBase.t_user.tutorial);
		// A point behind the status (a battle replayed after a restart) leaves it where it is.
		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(2, ok, ng)));
		Assert.Equal(3, UserDataManagerBase.t_user.tutorial);

		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(4, ok, ng)));
		Assert.True(Send((ok, ng) => new ApiTutorialThreeYears().SendRequest(ok, ng)));
		Assert.Equal(TutorialStep.afterThreeYears, TutorialManager.GetTutorialStep());
		Assert.True(UserDataManagerBase.t_user.isTutorialUser);
	}

	[Fact]
	public void ATutorialUsersQuestSelectOpensTheTutorialQuestsByStepFromTheBundledData()
	{
		Resources.Root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		int[] Open(TutorialStep step)
		{
			TutorialManager.SetTutorialStep((int)step);
			bool done = false;
			new ApiQuestInfo().SendRequest((int)QuestType.normal, 0, () => done = true);
			Assert.True(done);
			return UserDataManager.instance._QuestOpened.area_list.areas.SelectMany(a => a.area).Select(a => a.data.quest_id).ToArray();
		}
		Assert.Equal(new[] { 1 }, Open(TutorialStep.afterThreeYears));
		Assert.Equal(new[] { 1, 2 }, Open(TutorialStep.afterQuest2));
	}
}
