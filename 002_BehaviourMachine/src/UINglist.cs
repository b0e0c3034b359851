/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_BlackSmith" texture from the "ui_bg" resources.
 */
using UnityEngine;

public class Body_Nglist : UIBody
{
	public Body_Nglist()
	{
		
	}
}

public class UINglist : UIBodyManager
{
	public UINglist()
	{
		
	}
	
	public override string title{get{return "NGリスト";}}
	public override string info{get{return "話をしたくない相手として\nNG登録したプレイヤーを確認できます\nこの画面で登録解除する事も可能です";}}
	
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_BlackSmith") as Texture;}}
}
