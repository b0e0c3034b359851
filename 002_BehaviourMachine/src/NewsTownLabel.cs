using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Town menu label with the number of unread news; a sibling of FriendTownLabel. A news item
/// counts as read once NewsHistory holds its id or the server marks it read.
/// </summary>
public class NewsTownLabel : SingletonMonoBehaviour<NewsTownLabel>
{
	public UILabel newsLabel;

	/// <summary>
	/// Counts the unread items of the news list fetched last (UserDataManager._InformationList).
	/// </summary>
	public void Init()
	{
		int count = 0;
		InformationList[] infoList = UserDataManager.instance._InformationList;
		if (infoList != null)
		{
			List<int> readIds = NewsHistory.instance.TakeHistoryList();
			foreach (InformationList information in infoList)
			{
				if (information != null && !information.is_read && !readIds.Contains(information.id))
				{
					count++;
				}
			}
		}
		if (newsLabel != null)
		{
			newsLabel.text = count.ToString();
		}
	}
}
