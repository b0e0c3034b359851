/*
 * Serializable record type that adds only a parameterless constructor to its base.
 */
using System;

[System.Serializable]
public class TPhotonStatus : BaseTPhotonStatus
{
	public TPhotonStatus(){}
}
