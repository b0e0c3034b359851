/*
 * Quest scenario record that defines BOOT_ID codes 200 through 204, one for each listed map or
 * battle moment.
 */
using System;

[Serializable]
public class MQuestScenario : BaseMQuestScenario {
	
	public enum BOOT_ID
	{
		IN_AREAMAP      = 200, // エリアマップに入った時
		QUEST_CLEAR     = 201, // クエストACT1戦目で勝利
		START_AREAMAP   = 202, // エリアマップ開始直後
		SYMBOL_CLEAR    = 203, // マスクリア時
		SYMBOL_ENCOUNT  = 204, // マスイベントで遭遇時、戦闘開始直前
	}

}
