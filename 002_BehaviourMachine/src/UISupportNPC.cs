/*
 * Configures the help screen's title, hint text, background and NPC picture. Open shows the NPC
 * widget at zero alpha and has the town UI feed it in. It then registers a close-all handler that
 * feeds the widget out and hides it, sets the talk line, and opens the base with false whatever
 * aGotoOther holds.
 */
using UnityEngine;

public class UISupportNPC : UIBodyManager
{
	public UIWidget npcWidget;
	public UILabel	Talk;

	override public string title
	{
		get
		{
			return "ヘルプ";
		}
	}
	override public string info
	{
		get
		{
			return "わからないことがあったらグローリア兵長に聞いてみよう！";
		}
	}
	override public Texture bgTex
	{
		get
		{
			return TownUIManager.GetBackGroundTexture("BG_Help");
		}
	}
	
	override public void Open(bool aGotoOther = false)
	{
		if(npcWidget != null)
		{
			npcWidget.gameObject.SetActive(true);
			npcWidget.alpha = 0;
			TownUIManager.instance.FeedTownNPCTexture(npcWidget, true);
		}

		
		TownUIManager.instance.SetOnCloseAll (() =>
		{
			TownUIManager.instance.FeedTownNPCTexture(npcWidget, false, () =>
			{
				//ゴチャゴチャしてたから見えないようにしている
				npcWidget.gameObject.SetActive(false);
			});
		});
		if (Talk != null){
			Talk.text = "立派な戦士になれるように\n" +
				"私が鍛えてやろう";
		}
		base.Open (false);
	}
}
