/// <summary>
/// Shows up to four friends in fixed slots named parts_user_info_0 to 3. Start hides every slot and
/// its lbl_txt_user label. Each enable requests the friend list with filter {1,3,5}. On success,
/// slot i is filled from friend i, or is hidden with its label shown instead. The failure callback
/// does nothing.
/// </summary>
public class parts_party_list : UIParts2
{
	protected override void StartRun()
	{
		for (int index = 0; index < 4; ++index)
		{
			parts_user_info parts = base.GetParts<parts_user_info>("parts_user_info_" + index.ToString());
			this._UILabelDic["lbl_txt_user" + index].gameObject.SetActive(false);
			parts.gameObject.SetActive(false);
		}
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		int[] _friendFilter = new int[3] {1,3,5};
		new ApiFriendDataIndex().SendRequest(_friendFilter, () =>
		{
			var friends = UserDataManager.instance._TUserFriendListList;
			for (int i = 0; i < 4; ++i)
			{
				var parts = this.GetParts<parts_user_info>("parts_user_info_" + i.ToString());
				// This test means i < friends.Length. With 2 friends, slots 0 and 1 are filled,
				// and slots 2 and 3 show their labels.
				if (friends.Length - 1 >= i)
				{
					parts.gameObject.SetActive(true);
					parts.setValue(friends[i]);
				}
				else
				{
					parts.gameObject.SetActive(false);
					this._UILabelDic["lbl_txt_user" + i.ToString()].gameObject.SetActive(true);
				}
			}
		}, () => {});
	}
}
