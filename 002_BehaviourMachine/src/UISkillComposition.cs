/*
 * Supplies the soul composition screen's title, help text on what raises the success chance, and
 * the blacksmith background.
 */
using UnityEngine;

public class UISkillComposition : UIBodyManager
{
	override public string title
	{
		get
		{
			return "ソウル合成";
		}
	}
	override public string info
	{
		get
		{
			return "ソウル同士を合成します\n" +
				"同じソウル、同レベルの方が\n" +
				"レベルアップ成功確率が高まります";
		}
	}
	override public Texture bgTex
	{
		get
		{
			return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_BlackSmith");
		}
	}
}
