/*
 * Avatar screen manager: tutorial users see creation text and everyone else sees change text, both
 * on the BG_Home background.
 */
using UnityEngine;

public class UICharacterMake : UIBodyManager
{
	/// <summary>
	/// TownCharacterMakeFlag sets this to true.
	/// </summary>
	public static bool TOWN_CHARAMAKE_OPEN_FLAG = false;

	public override string title
	{
		get
		{
			if(UserDataManagerBase.t_user.isTutorialUser){
				return "アバター作成";
			}

			return "アバター変更";

		}
	}
	
	public override string info
	{
		get
		{
			if(UserDataManagerBase.t_user.isTutorialUser){
				return "新しいアバターを作成します。";
			}
			return "アバターを変更します。";
		}
	}
	public override Texture bgTex {get{ return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Home");}}
	
}
