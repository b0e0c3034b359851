/*
 * Fills an event plate with a title and description, enables one of two button variants by colour
 * with its click action and label, and switches the plate between its open and closed states. The
 * anchors on the connected widget are refreshed at the end so the layout follows the new content.
 */
using System;
using UnityEngine;

public class parts_event_r_plate : UIParts2
{
	public UIConnecter _UIConnecter;

	public void SetPlate(string aStrTitle, string aStrDescription, string aStrBtnLabel, parts_event_r_plate.Color aColor, Action aOnkButton, bool eventOpenFlag = true)
	{
		this._UILabelDic["lbl_open_title"].text = aStrTitle;
		this._UILabelDic["lbl_open_description"].text = aStrDescription;
		// A colour other than yellow or green leaves both button variants untouched.
		switch (aColor)
		{
		case parts_event_r_plate.Color.yellow:
			this._SwitcherRootDic["lbl_open_description"].Activate("btn_open_run_Y");
			this._UIButtonDic["btn_open_run_Y"].SetOnClick(aOnkButton, false, false);
			this._UILabelDic["lbl_button_label_Y"].text = aStrBtnLabel;
			break;
		case parts_event_r_plate.Color.green:
			this._SwitcherRootDic["lbl_open_description"].Activate("btn_open_run_G");
			this._UIButtonDic["btn_open_run_G"].SetOnClick(aOnkButton, false, false);
			this._UILabelDic["lbl_button_label_G"].text = aStrBtnLabel;
			break;
		}
		if (eventOpenFlag)
		{
			this._SwitcherRootDic["swt_obj"].Activate("Open");
		}
		else
		{
			this._SwitcherRootDic["swt_obj"].Activate("Close");
		}
		this._UIConnecter._TargetWidget.UpdateAnchors();
	}

	public enum Color
	{
		yellow,
		green
	}
}
