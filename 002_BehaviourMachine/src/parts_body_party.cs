/*
 * At start, shows only btn_04 of the right-side button part and hides that part's search child. It
 * wires btn_04 to open the parts_body_friend sibling under the grandparent through its Body_Friend
 * component, passing false.
 */
using UnityEngine;

public class parts_body_party : UIParts2
{
	public GameObject _GoPartsSerch;

	protected override void StartRun()
	{
		parts_friend_party_btn_right pfpbr = base.GetParts<parts_friend_party_btn_right>("parts_friend_party_btn_right");
		pfpbr._UIButtonDic["btn_01"].gameObject.SetActive(false);
		pfpbr._UIButtonDic["btn_02"].gameObject.SetActive(false);
		pfpbr._UIButtonDic["btn_03"].gameObject.SetActive(false);
		pfpbr._UIButtonDic["btn_04"].gameObject.SetActive(true);
		this._GoPartsSerch = pfpbr._UIParts2Dic["parts_serch"].gameObject;
		this._GoPartsSerch.SetActive(false);
		UIButtonExtension.SetOnClick(pfpbr._UIButtonDic["btn_04"], delegate
		{
			base.transform.parent.transform.parent.transform.Find("parts_body_friend").GetComponent<Body_Friend>().Open(false);
		}, false, false);
	}

}
