using System.Collections.Generic;

/// <summary>
/// The battle symbols the user has entered in this session, in the order entered.
/// </summary>
public class JoinBattleList : SingletonMonoBehaviour<JoinBattleList>
{
	private readonly List<int> _Ids = new List<int>();

	/// <summary>
	/// Records a symbol once; entering it again does not add it twice.
	/// </summary>
	public void AddId(int symbolId)
	{
		if (!_Ids.Contains(symbolId))
		{
			_Ids.Add(symbolId);
		}
	}
}
