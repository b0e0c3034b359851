/*
 * Serializable scenario-term row with two enums: QUEST_CLEAR implicitly equals 1, and boot ids run
 * 100 to 103.
 */
using System;
using UnityEngine;

[Serializable]
public class MTownScenarioTerm : BaseMTownScenarioTerm
{
	public MTownScenarioTerm()
	{
	}

	public enum IN_TO_TOWN_PARAM1
	{
		NONE		= 0,
		QUEST_CLEAR  ,
	}

	public enum TOWNSCENARIO_BOOT_ID
	{
		IN_TO_TOWN		= 100 ,
		NPC_CHECK_ID	= 101 ,
		USER_LEVEL		= 102 ,
		OPENED_AREA		= 103 ,
	}
}
