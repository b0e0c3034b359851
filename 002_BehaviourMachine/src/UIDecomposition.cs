/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_BlackSmith" texture from the "ui_bg" resources.
 */
using UnityEngine;

public class Body_Decomposition : UIBody
{
	public Body_Decomposition()
	{
		
	}
}

public class UIDecomposition : UIBodyManager
{
	public UIDecomposition()
	{
		
	}
	
	public override string title{get{return "装備分解";}}
	public override string info{get{return "アイコンをタップすると\n武具から攻略が有利になる\n様々な素材が抽出できます";}}
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_BlackSmith") as Texture;}}
}
