/*
 * Serializable scenery row adding nothing beyond BaseMTownScenery.
 */
using System;
using UnityEngine;

[Serializable]
public class MTownScenery : BaseMTownScenery
{
	public MTownScenery()
	{
	}
}
