/*
 * Fills a confirmation dialog body with the given title and room-number strings and wires the
 * go-town button to the supplied callback.
 */
using UnityEngine;
using System;

public class dialog_body_roomchage_NEW_confirm : UIParts2 
{
	UILabel roomNumberLabel;
	UIButton goTownButton;

	public void SetBody(string roomNo, string title, System.Action goTownButtonAction)
	{
		roomNumberLabel = _UILabelDic["lbl_YourRoomNo"];
		goTownButton = _UIButtonDic["btn_GoTown"];
		_UILabelDic["lbl_Title"].text = title;
		roomNumberLabel.text = roomNo;

		UIButtonExtension.SetOnClick(goTownButton, goTownButtonAction);
	}

}
