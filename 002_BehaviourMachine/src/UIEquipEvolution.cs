/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_BlackSmith" texture from the "ui_bg" resources.
 */
using UnityEngine;

public class Body_Evolution : UIBody
{
	public Body_Evolution()
	{
		
	}
}

public class UIEquipEvolution : UIBodyManager
{
	public UIEquipEvolution()
	{
		
	}
	
	public override string title{get{return "進化合成";}}
	public override string info{get{return "武具の進化ができます\n進化には武具Lv.MAXにした上で\nゴールドと固有の進化素材が必要です";}}
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_BlackSmith") as Texture;}}
}
