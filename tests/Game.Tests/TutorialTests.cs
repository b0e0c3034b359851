using UnityEngine;
using Xunit;

/// <summary>The tutorial's resume rules (TutorialManager): the server's status to the saved step, the character kept during the tutorial, the returning-device marker.</summary>
public class TutorialTests : Host
{
	/// <summary>The device ID holder without its sign-in (that runs when it is switched on).</summary>
	public class SignedInUuid : UuIdManager
	{
		protected override void OnEnableRun() { }
	}

	const string Uuid = "device-a";

	public TutorialTests()
	{
		new GameObject("UuIdManager").AddComponent<SignedInUuid>().uuid = Uuid;
		var users = new GameObject("UserDataManager").AddComponent<UserDataManagerBase>();
		users._UserDataCur.t_user = new TUser { id = 1 };
		users._UserDataCur.t_user_character = new TUserCharacter();
	}

	static int SavedStep(string uuid = Uuid) => PlayerPrefs.GetInt("tutorial_start_" + uuid, -1);

	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 1)]
	[InlineData(2, 3)]
	[InlineData(3, 5)]
	[InlineData(4, 7)]
	[InlineData(5, 8)]
	[InlineData(17, 8)]
	[InlineData(999, -999)]
	[InlineData(-1, 0)]
	public void TheServersTutorialStatusGivesTheStepToResumeFrom(int status, int step)
	{
		TutorialManager.LoadTutorialStepFromStatus(status);
		Assert.Equal(step, SavedStep());
		Assert.Equal(status, UserDataManagerBase.t_user.tutorial);
	}

	[Fact]
	public void ARelaunchedTutorialResumesWithTheCharacterMadeOnThisDevice()
	{
		PlayerPrefs.SetInt("tutorial_start_other-device", 5);

		// Character making saves the choices before the server knows them.
		TutorialManager.LoadTutorialStepFromStatus(0);
		TutorialManager.SaveTutorialCharacterData("Rin", 2, 3, 4, 5);
		UserDataManagerBase.t_user.name = "server name";
		TutorialManager.LoadTutorialCharacterData();
		Assert.Equal("server name", UserDataManagerBase.t_user.name);

		// After the first battle the server's status 1 resumes there, with the saved character.
		TutorialManager.LoadTutorialStepFromStatus(1);
		TutorialManager.LoadTutorialCharacterData();
		Assert.Equal(1, SavedStep());
		Assert.Equal("Rin", UserDataManagerBase.t_user.name);
		Assert.Equal(2, UserDataManagerBase.t_user_character.gender);
		Assert.Equal(3, UserDataManagerBase.t_user_character.hair);
		Assert.Equal(4, UserDataManagerBase.t_user_character.face);
		Assert.Equal(5, UserDataManagerBase.t_user_character.voice);

		Assert.Equal(5, SavedStep("other-device"));
	}

	[Fact]
	public void TheReturningDeviceMarkerIsAbsentUntilRaisedAndThenStays()
	{
		Assert.False(TutorialManager.CheckReactiveTutorialUser());
		TutorialManager.RaiseTutorialReactiveFlag();
		Assert.True(TutorialManager.CheckReactiveTutorialUser());
		TutorialManager.RaiseTutorialReactiveFlag();
		Assert.True(TutorialManager.CheckReactiveTutorialUser());
	}
}
