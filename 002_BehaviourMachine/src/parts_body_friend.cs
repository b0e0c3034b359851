/*
 * On its first update, picks friend or party mode from the name of the grandparent object. In
 * either mode it hides all four buttons of the parts_friend_party_btn_right child, then asks the
 * town UI manager to hide its exec button. MsgOff hides that whole button part.
 */
using UnityEngine;

public class parts_body_friend : UIParts2
{
	private static int TYPE_FRIEND = 1, TYPE_PARTY=2;

	public GameObject _GoPartsSerch;

	private static int TYPE_MODE = 0;

	protected override void StartRun()
	{
	}

	protected override void OnUpdateFirstRun()
	{
		parts_friend_party_btn_right pfpbr = base.GetParts<parts_friend_party_btn_right>("parts_friend_party_btn_right");
		// TYPE_MODE is static, so the mode chosen here is shared by every instance of this class.
		if (base.transform.parent.transform.parent.name == "UIFriend")
		{
			TYPE_MODE = TYPE_FRIEND;
			pfpbr._UIButtonDic["btn_01"].gameObject.SetActive(false);
			pfpbr._UIButtonDic["btn_02"].gameObject.SetActive(false);
			pfpbr._UIButtonDic["btn_03"].gameObject.SetActive(false);
			pfpbr._UIButtonDic["btn_04"].gameObject.SetActive(false);
		}
		else
		{
			TYPE_MODE = TYPE_PARTY;
			pfpbr._UIButtonDic["btn_01"].gameObject.SetActive(false);
			pfpbr._UIButtonDic["btn_02"].gameObject.SetActive(false);
			pfpbr._UIButtonDic["btn_03"].gameObject.SetActive(false);
			pfpbr._UIButtonDic["btn_04"].gameObject.SetActive(false);
		}
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
	}

	public void MsgOff()
	{
		_UIParts2Dic["parts_friend_party_btn_right"].gameObject.SetActive(false);
	}

}
