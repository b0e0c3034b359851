/*
 * One row in the title change list, holding a title's name, text and id, with an equipped mark and
 * selection backgrounds.
 */
using UnityEngine;

public class TitlePlate : MonoBehaviour
{
	
	public	GameObject	equipNowIcon;
	public	UILabel		titleName;
	/// <summary>
	/// Keeps the plain name string, apart from the label text.
	/// </summary>
	public	string		_titleName;
	public	UILabel		titleText;
	public	int			id;
	
	public	GameObject	selectYesBG;
	public	GameObject	selectNoBG;
	
	public	GameObject	takeOver;

	public parts_exercise_hall_change_title changeTitleTop;
	
	public void SetNameTextId(string name, string text, int id)
	{
		_titleName	= name;
		titleName.text	= name;
		titleText.text	= text;
		this.id			= id;
	}

	public void SetTakeOver()
	{
		takeOver.SetActive(true);
	}

	public void SetSelected()
	{	
		// Sends this row's id to the title change screen, so SetNameTextId must have set id first.
		changeTitleTop.PushTitle(id);		
	}
	public void SetEquipIcon()
	{
		equipNowIcon.SetActive(true);
	}
	public void SetNoEquipIcon()
	{
		equipNowIcon.SetActive(false);
	}
}
