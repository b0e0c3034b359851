/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_BlackSmith" texture from the "ui_bg" resources.
 */
using UnityEngine;

public class Body_EquipPowerUp : UIBody
{
	public Body_EquipPowerUp()
	{
		
	}
}

public class UIEquipPowerUp : UIBodyManager
{
	public UIEquipPowerUp()
	{
		
	}
	
	public override string title{get{return "強化合成";}}
	public override string info{get{return "武具アイコンをタップした後\n強化素材アイコンをタップすれば\n武具の強化ができます";}}
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_BlackSmith") as Texture;}}
}
