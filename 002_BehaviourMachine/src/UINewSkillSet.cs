/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_BlackSmith" texture from the "ui_bg" resources.
 */
using UnityEngine;


public class Body_NewSkillSet : UIBody
{
	public Body_NewSkillSet()
	{
	}
}

public class UINewSkillSet : UIBodyManager
{
	public UINewSkillSet()
	{
	}

	public override string title{get{return "ソウルセット";}}
	public override string info{get{return "武具のスロットにソウルをセットします\nすでにソウルがセットされている場合\n上書きか付け替えの選択が必要です";}}

    public override Texture bgTex { get { return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_BlackSmith") as Texture; } }
}
