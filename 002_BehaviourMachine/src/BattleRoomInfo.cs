using UnityEngine;

/// <summary>
/// Plain data for one battle room, with no logic; Serializable lets Unity save these public fields
/// and show them in the Inspector.
/// </summary>
[System.Serializable]
public class BattleRoomInfo
{
	//ルームの生存情報
	
	//ルーム名
	public string _RoomName;
	
	//ルームのIP
	public string _RoomIp;
	
	//呼び出ししたプレイヤーのシンボル
	public int _SymbolId;
	
	//ルーム識別ID
	public int _RoomId;
	
	//バージョン
	public string _build;

	/// <summary>
	/// ルームプレイヤー人数
	/// </summary>
	public int _PlayerCount ;

	//レアシンボルが出やすい確率
	public int _RareEncounter ;

	/// <summary>
	/// 援護要請タイムステータス
	/// </summary>
	public int _HelpRequest ;

	/// <summary>
	/// バトルウィン可能な状態になった時間
	/// </summary>
	public long _BattleWinTime ;

	//ルームが作成された時間
	public long _RoomCreateTime;
	
	//募集期間
	public int _RepopTime;
	
	//閉めた時間
	public long _CloseTime;
}
