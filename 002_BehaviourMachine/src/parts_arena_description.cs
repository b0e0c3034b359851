/// <summary>
/// Writes an arena area's name and description, and the user's arena ticket count from
/// UserDataManager, into three labels.
/// </summary>
public class parts_arena_description : UIParts2
{
	public void SetDescriotionLabel( string areaName, string locationName, string about, bool questFlag )
	{
		_UILabelDic[ "lbl_quest_name" ].text = areaName;
		_UILabelDic[ "lbl_quest_story" ].text = about;

		_UILabelDic[ "lbl_ticket" ].text = UserDataManager.instance._UseArenaTicket.ToString();
	}
}
