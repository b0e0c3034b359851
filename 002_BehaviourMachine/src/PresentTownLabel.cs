using UnityEngine;

/// <summary>
/// Town menu label with the number of presents waiting in the present box; a sibling of
/// FriendTownLabel.
/// </summary>
public class PresentTownLabel : SingletonMonoBehaviour<PresentTownLabel>
{
	public UILabel presentLabel;

	void Start()
	{
		SetPresentTownLabel();
	}

	/// <summary>
	/// Shows the count of the presents held in the user data that are not received yet.
	/// </summary>
	public void SetPresentTownLabel()
	{
		int count = 0;
		TUserPresent[] presents = UserDataManagerBase.t_user_present;
		if (presents != null)
		{
			foreach (TUserPresent present in presents)
			{
				if (present != null && present.receive_flag == 0)
				{
					count++;
				}
			}
		}
		if (presentLabel != null)
		{
			presentLabel.text = count.ToString();
		}
	}

	/// <summary>
	/// Fetches the present box from the server, then shows its count.
	/// </summary>
	public void UpdatePresentTownLabel()
	{
		new ApiPresentIndex().SendRequest(SetPresentTownLabel);
	}
}
