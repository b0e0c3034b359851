/*
 * Top support NPC panel that sets two labels, opens the battle tutorial list when its button is
 * clicked, and opens a help page in the web view.
 */
using UnityEngine;

public class parts_support_npc_top : UIParts2
{
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		_UILabelDic["help_label"].text = "ヘルプ";
		_UILabelDic["tutorial_label"].text = "チュートリアル";
		// The click handler is set again on every enable, so it stays bound after the panel is
		// reopened.
		_UIButtonDic["TutorialButton"].SetOnClick(() => OnBattleTutorial());
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();
	}

	public void OnBattleTutorial()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		// Opens the list panel by key through the UISupportNPC body manager. The list panel's back
		// button reopens this panel the same way.
		SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UISupportNPC")._UIBodyDic["panel_body_support_npc_battle"].Open();
	}
	public void OnHelp()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		SingletonMonoBehaviour<WebView>.instance.OpenPage("/support/help", null);
	}
}
