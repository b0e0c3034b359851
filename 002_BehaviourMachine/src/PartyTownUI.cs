/*
 * Shows the number of friend records, read once at start, on the party label.
 */
using UnityEngine;

public class PartyTownUI : MonoBehaviour 
{
	public UILabel partyLabel;

	void Start () 
	{
		partyLabel.text = UserDataManagerBase.t_user_friend.Length.ToString ();
	}
	

}
