/*
 * Appearance-equipment screen manager that supplies a fixed title and info text, plus the BG_Home
 * background from the ui_bg resources.
 */
using UnityEngine;

public class UIAvatarChange : UIBodyManager
{
	public override string title
	{
		get 
		{
			return "見た目装備変更";
		}
	}
	
	public override string info
	{
		get 
		{
			return "アイコンをタップすると頭と体の\n見た目装備を設定できます";
		}
	}
	public override Texture bgTex {get{ return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Home");}}
}
