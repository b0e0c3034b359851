using UnityEngine;

/// <summary>
/// クエスト用スタートポイントリスト
/// エディタで並べて使用する
/// </summary>
public class QuestStartPos : DefaultManagedExecInEdit {
	/// <summary>
	/// クエストID.
	/// </summary>
	public int _QuestId = 0;
	
	/// <summary>
	/// プレイヤー発生位置を自動決定する際に参照する中心からの範囲
	/// </summary>
	public float _Range = 1f; 
}
