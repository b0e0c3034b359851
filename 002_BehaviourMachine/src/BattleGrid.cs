using UnityEngine;

/// <summary>
/// This class represents one unit on the 'tactical grid'.
/// </summary>
public class BattleGrid 
{
	/// <summary>
	/// Position of this tile on a tactical grid.
	/// </summary>
	public Vector3 pos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Leaves pos at the origin until the caller assigns it.
	/// </summary>
	public BattleGrid ()
	{
	}
}
