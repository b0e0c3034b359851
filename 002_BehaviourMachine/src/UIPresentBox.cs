/*
 * Returns fixed title and info strings and fetches the BG_PresentBox texture from
 * ResourceManager's ui_bg group on every read.
 */
using UnityEngine;

public class UIPresentBox : UIBodyManager
{
	public override string title
	{
		get
		{
			return "プレゼント";
		}
	}

	public override string info
	{
		get
		{
			return "プレゼントの確認ができます\n期限付きのプレゼントは\n90日経過すると自動的に削除されます";
		}
	}

	public override Texture bgTex
	{
		get
		{
			return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_PresentBox", false, null);
		}
	}
}
