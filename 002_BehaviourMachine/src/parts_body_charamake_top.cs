/*
 * Top menu of the character settings screen with two buttons. One sets
 * UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG and loads the character-make scene, which then runs its
 * change flow. The other switches the town UI to UIAvatarChange, passing UICharamakeTop.
 */
using UnityEngine;

public class parts_body_charamake_top : UIParts2
{
	[SerializeField]
	private UIButton charamakeButton;

	[SerializeField]
	private UIButton avatarButton;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// Buttons assigned in the inspector take priority; otherwise they are looked up by name in
		// _UIButtonDic after the base AwakeRun.
		if (charamakeButton == null)
		{
			charamakeButton = _UIButtonDic["btn_Charamake"];
		}
		if (avatarButton == null)
		{
			avatarButton = _UIButtonDic["btn_Avatarmake"];
		}
		UIButtonExtension.SetOnClick(charamakeButton, new System.Action(GoCharamake), false, false);
		UIButtonExtension.SetOnClick(avatarButton, new System.Action(GoAvatarMake), false, false);
	}

	private void GoCharamake()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
		UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG = true;
		SceneManager.LoadCharaMake();
	}

	private void GoAvatarMake()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.Root.Button, 1);
		SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIAvatarChange", "UICharamakeTop");
	}
}
