/*
 * Serializable record type that adds only a public parameterless constructor to its base class.
 */
using System;

[System.Serializable]
public class TCampaignSerialList : BaseTCampaignSerialList
{
	public TCampaignSerialList(){}
}
