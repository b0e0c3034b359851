using UnityEngine;

/// <summary>
/// The town's quest bodies that UIBody keeps instantiated once opened (area select, quest select,
/// reward and ranking), matched by their object names.
/// </summary>
public class UIBodySet : SingletonMonoBehaviour<UIBodySet>
{
	public Body_AreaSelect Area;
	public Body_QuestSelect Quest;
	public Body_Reward Reward;
	public Body_Ranking Rank;
}
