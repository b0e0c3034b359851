/// <summary>
/// Writes a quest's area name and description into the name and story labels.
/// </summary>
public class parts_quest_description : UIParts2
{
	public void SetDescriotionLabel( string areaName, string about )
	{
		_UILabelDic[ "lbl_quest_name" ].text = areaName;
		_UILabelDic[ "lbl_quest_story" ].text = about;
	}
}
