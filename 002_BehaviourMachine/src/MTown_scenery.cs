/*
 * Serializable scenery row; every field comes from BaseMTown_scenery.
 */
using System;
using UnityEngine;

/// <summary>
/// 各エリア「改装前」に表示する背景です
/// </summary>
[Serializable]
public class MTown_scenery : BaseMTown_scenery
{
	public MTown_scenery()
	{
	}
}
