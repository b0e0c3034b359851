/*
 * Binds caller actions to the sword and hammer buttons; parts_ranking_l supplies both when it
 * enters weapon mode.
 */
using System;

using UnityEngine;

public class parts_ranking_l_weapon : UIParts2
{
	public	void	OnClickSword(Action aOnClick)
	{
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_sword"], aOnClick, false);
	}

	public	void	OnClickHammer(Action aOnClick)
	{
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_hummer"], aOnClick, false);
	}
}
