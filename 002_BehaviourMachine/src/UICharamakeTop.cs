/*
 * Supplies the fixed Japanese title, info text and home background texture (fetched from
 * ResourceManager) for the character settings top screen.
 */
using UnityEngine;

public class UICharamakeTop : UIBodyManager
{
	public override string title
	{
		get
		{
			return "キャラクター設定";
		}
	}

	public override string info
	{
		get
		{
			return "アバター変更・見た目装備変更でお好みのスタイルに\nいつでもカスタマイズができます";
		}
	}

	public override Texture bgTex
	{
		get
		{
			return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg","BG_Home") as Texture;
		}
	}
}
