/*
 * Pairs an empty body with a UIBodyManager screen that holds a UIAreaQuestSelect reference and
 * supplies its title, help text and the "BG_BlackSmith" background.
 */
using UnityEngine;

public class Body_Event : UIBody
{
	public Body_Event()
	{
		
	}
}

public class UIEvent : UIBodyManager
{
	public UIEvent()
	{
		
	}

	public UIAreaQuestSelect uiAreaQuestSelect;
	
	public override string title{get{return "討伐イベント";}}
	public override string info{get{return "月に一度のお祭りイベント！\nイベントメニューを選択して下さい";}}
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_BlackSmith") as Texture;}}
}
