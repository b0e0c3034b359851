/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_Home" texture, fetched from the "ui_bg" resources each time bgTex is read.
 */
using UnityEngine;

//============================================================
public class Body_NewEquipChange : UIBody
{
	public Body_NewEquipChange()
	{
	}
}
public class UINewEquipChange : UIBodyManager
{
	public UINewEquipChange()
	{
	}

	public override string title { get { return "装備変更"; } }
	public override string info { get { return "アイコンをタップすると二つの武器と\n頭の防具/体の防具が変更できます"; } }

    public override Texture bgTex { get { return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Home") as Texture; } }
}
