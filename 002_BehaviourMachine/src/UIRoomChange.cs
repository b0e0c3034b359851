/*
 * Returns fixed title and info strings and fetches the BG_Gate background from ResourceManager's
 * ui_bg group on each read.
 */
using UnityEngine;

public class UIRoomChange : UIBodyManager
{
	public override string title
	{
		get
		{
			return "タウンロック";
		}
	}

	public override string info
	{
		get
		{
			return "同じタウンロックパスを知っている\nフレンド同士でゲームが楽しめます";
		}
	}

	public override Texture bgTex
	{
		get
		{
			return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Gate", false, null);
		}
	}
}
