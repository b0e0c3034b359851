/*
 * Asks a UIGrid to reposition by flagging a GridReposition component, adding one on first use.
 */
using UnityEngine;


public static class UIGridExtension
{
	public static void RepositionNow(this UIGrid aUIGrid)
	{
		GridReposition gridReposition = aUIGrid.GetComponent<GridReposition>();
		if (!gridReposition)	gridReposition = aUIGrid.gameObject.AddComponent<GridReposition>();
		
		gridReposition.repositionNow = true;
	}
}
