/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_Home" texture from the "ui_bg" resources.
 */
using UnityEngine;

public class Body_Friend : UIBody
{
	public Body_Friend()
	{
		
	}
}

public class UIFriend : UIBodyManager
{
	public UIFriend()
	{
		
	}

	public override string title{get{return "フレンド";}}
	public override string info{get{return "一緒にバトルをクリアしたプレイヤーは\nフレンド一覧に登録されます\nタップでフレンドの詳細が確認できます";}}
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_Home") as Texture;}}
}
