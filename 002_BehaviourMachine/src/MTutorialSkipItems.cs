/*
 * Serializable row type whose data comes entirely from its base.
 */
using System;
using UnityEngine;

/// <summary>
/// メモリ削減用にTutorialSkipItemDialogエリアをまるっと移設しました
/// </summary>
[Serializable]
public class MTutorialSkipItems : BaseMTutorialSkipItems
{
	public MTutorialSkipItems()
	{
	}
}
