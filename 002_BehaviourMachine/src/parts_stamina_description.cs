/*
 * Writes the given area name and description text into two labels.
 */
using UnityEngine;

public class parts_stamina_description : UIParts2
{
	public void SetDescriotionLabel(string areaName, string about)
	{
		this._UILabelDic["lbl_quest_name"].text = areaName;
		this._UILabelDic["lbl_quest_story"].text = about;
	}
}
