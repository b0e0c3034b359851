/// <summary>
/// Area and quest ids the town screens check against t_user_quest. Quest ids are the area id
/// times 1000 plus the quest number (10001 the first quest of area 10; 14005, the last quest of
/// area 14, unlocks the hard mode). Area 10 is the first area beside the town (its icon is
/// 01_Forest); the dojo opens once its last quest is cleared ("１エリアクリア後から利用可能").
/// </summary>
public static class QuestData
{
	public enum AreaNumbers
	{
		TOWN = 10,
	}

	public enum QuestNumbers
	{
		EXERCISEHALL = 10005,
	}
}
