/*
 * Toggles a party slot between an empty placeholder and a member card. Enabling resets the slot to
 * the empty state. Both setters fill the same level, name, scouter and quest indicators. They
 * differ only in showing a room number with the login icon, or a last-login time with the logout
 * icon.
 */
using UnityEngine;

public class PartyMemberSet : MonoBehaviour 
{
	public GameObject member;
	public GameObject none;
	public UISprite screenShot;
	public UILabel lvVal;
	public UILabel userName;
	public UILabel scouterVal;
	public GameObject questStatus;
	public GameObject noQuestStatus;
	public GameObject iconLogin;
	public UILabel roomNum;
	public GameObject iconLogout;
	public UILabel loginTime;
	
	void OnEnable ()
	{
		none.SetActive (true);
		member.SetActive (false);
	}

	public void NoMember ()
	{
		member.SetActive (false);
		none.SetActive (true);
	}

	public void SetLoginMember (string screenShot, int userLv, string userName, int scouter, bool isQuest, string roomNum)
	{
		member.SetActive (true);
		none.SetActive (false);
		this.lvVal.text = userLv.ToString ();
		this.userName.text = userName;
		this.scouterVal.text = scouter.ToString ();
		// Exactly one of the two quest objects ends up visible, picked by isQuest.
		if (isQuest)
		{
			questStatus.SetActive (true);
			noQuestStatus.SetActive (false);
		}
		else
		{
			questStatus.SetActive (false);
			noQuestStatus.SetActive (true);
		}
		// Only the login path writes roomNum, so the loginTime label keeps whatever text it had
		// before.
		this.roomNum.text = roomNum;
		iconLogin.SetActive (true);
		iconLogout.SetActive (false);
		member.SetActive (true);
	}

	/// <summary>
	/// Shows the member card in its logged-out state; the empty slot is hidden.
	/// </summary>
	public void SetOfflineMember (string screenShot, int userLv, string userName, int scouter, bool isQuest, string loginTime)
	{
		member.SetActive (true);
		none.SetActive (false);
		this.lvVal.text = userLv.ToString ();
		this.userName.text = userName;
		this.scouterVal.text = scouter.ToString ();
		if (isQuest)
		{
			questStatus.SetActive (true);
			noQuestStatus.SetActive (false);
		}
		else
		{
			questStatus.SetActive (false);
			noQuestStatus.SetActive (true);
		}
		// Only the offline path writes loginTime, leaving the roomNum label unchanged.
		this.loginTime.text = loginTime;
		iconLogin.SetActive (false);
		iconLogout.SetActive (true);
		member.SetActive (true);
	}
}
