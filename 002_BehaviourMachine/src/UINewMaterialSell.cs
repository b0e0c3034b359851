/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_Store" texture. The texture is fetched from the "ui_bg" resources each time bgTex is read,
 * and is null if the resource is not a Texture.
 */
using UnityEngine;


//============================================================
public class Body_NewMaterialSell : UIBody
{
	public Body_NewMaterialSell()
	{
	}
}
public class UINewMaterialSell : UIBodyManager
{
	public UINewMaterialSell()
	{
	}

	public override string title { get { return "素材売却"; } }
	public override string info { get { return "武具から抽出した素材を売却すると\nゴールドが得られます"; } }

    public override Texture bgTex { get { return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Store") as Texture; } }
}
//============================================================
