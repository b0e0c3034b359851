/*
 * Declares empty bodies and UIBodyManager screens for the gacha draw and its result. Each screen
 * supplies only a title and help text, and its bgTex returns null, so no background texture is
 * given.
 */
using UnityEngine;

public class Body_Gacha : UIBody
{
	public Body_Gacha()
	{
		
	}
}

public class Body_GachaResult : UIBody
{
	public Body_GachaResult()
	{
		
	}
}
public class UIGacha : UIBodyManager
{
	public UIGacha()
	{
		
	}

	public override string title{get{return "装備ガチャ";}}
	public override string info{get{return "ガチャを回すと攻略に有利な様々な\n武具がゲットできます！詳しくは\n出現武具確率ボタンをタップして下さい";}}
	public override Texture bgTex{get{return null;}}
}
	
public class UIGachaResult : UIBodyManager
{
	public UIGachaResult()
	{
		
	}
	
	public override string title{get{return "ガチャ結果";}}
	public override string info{get{return "長押しで装備の詳細を確認できます";}}

    public override Texture bgTex{get{return null;}}
}
