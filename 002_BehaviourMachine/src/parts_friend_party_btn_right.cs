/*
 * A button holder with no behaviour of its own. Other parts toggle the entries in its
 * _UIButtonDic.
 */
using UnityEngine;

public class parts_friend_party_btn_right : UIParts2
{

	protected override void StartRun()
	{
	}
}
