/*
 * Holds the state of one weapon chain and converts it to and from a colon-separated string.
 * ParseStringData expects the field order that ToStringData writes: type as an int, sequence
 * count, chain count, then the two flags.
 */
using UnityEngine;

[System.Serializable]
public class ChainInfo {
	public EquipWeaponType type;	
	
	//between 1 ~ 4
	public int sequenceCount;			//連撃のシーケンスを何回シーケンスしたか。1 ~ 4
	public int curWeaponChainCount;

	public bool isMain;					//true - main    false - sub
	public bool isFinish;				//フィニッシュ判定。何かしら操作したらfalse

	public string ToStringData() {
		return (int)type + ":" + sequenceCount + ":" + curWeaponChainCount + ":" + isMain + ":" + isFinish;
	}

	public void ParseStringData(string str) {
		// A string with fewer than five fields, or with a field that does not parse, throws.
		// Strings should therefore come from ToStringData.
		string[] logSplitData = str.Split(':');
		type = (EquipWeaponType)int.Parse(logSplitData[0]);		
		sequenceCount = int.Parse(logSplitData[1]);		
		curWeaponChainCount = int.Parse(logSplitData[2]);		
		isMain = bool.Parse(logSplitData[3]);		
		isFinish = bool.Parse(logSplitData[4]);
	}
}
