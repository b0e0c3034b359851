using UnityEngine;

/// <summary>
/// Serialized entry used to choose an enemy action by weight.
/// </summary>
[System.Serializable]
public class SelectorSettings {
	public int enemyId;		// エネミーID。実際は~ランク付きだけど、MEnemyと照合するためだけに使用。
	public bool isAtkList;		// attack or other どっち
	public bool isOtherList;	// otherの時 true (isAtkListが否の時のみ参照)
	public FsmEventId eventId;		// リストの項目タイプ
	public int ratio;	// 比率
}
