/*
 * Returns a fixed title and a background from ResourceManager; the info text lives in a public
 * static field, so other code can replace what the getter returns.
 */
using UnityEngine;

public class UIRanking : UIBodyManager
{
	public static string infoText = "各ランキングでは\nユーザーアイコンを長押しする事で\n他プレイヤーの詳細情報が確認できます";

	public override string title
	{
		get
		{
			return "ランキング";
		}
	}

	public override string info
	{
		get
		{
			return UIRanking.infoText;
		}
	}

	public override Texture bgTex
	{
		get
		{
			return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_BlackSmith", false, null);
		}
	}
}
