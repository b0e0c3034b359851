using System;
using UnityEngine;

/// <summary>
/// One warp pattern of the metal mandragora: the offsets it may warp to, each with a random
/// flicker range.
/// </summary>
[Serializable]
public class WarpSet
{
	[Serializable]
	public class WarpPos
	{
		public Vector2 Pos;
		public Vector2 flicker;
	}

	public WarpPos[] warpPos = new WarpPos[0];
}
