/*
 * Holds one character's look as a serializable set of strings: a sex flag plus face, hair and
 * equipment names. ToMaterialName joins some of these into one key, and Clear blanks them.
 */
using UnityEngine;

[System.Serializable]
public class AvatarInfo {
	public bool _IsMan = true;
	public string _Face = string.Empty;
	public string _Hair = string.Empty;
	public string _EquipHead = string.Empty;
	public string _EquipBody = string.Empty;
	public string _EquipMain = string.Empty;
	public string _EquipSub = string.Empty;

	/// <summary>
	/// Example: a man with body "b1", head "h2", face "f3" and hair "h4" gives
	/// "mb1&amp;h2&amp;f3&amp;h4". Main and sub equipment are not part of the key.
	/// </summary>
	public string ToMaterialName(){
		return ( _IsMan ? "m" : "w" )
			+ _EquipBody
			+ "&" + _EquipHead
			+ "&" + _Face
			+ "&" + _Hair;
	}

	/// <summary>
	/// _IsMan is left unchanged.
	/// </summary>
	public void Clear(){
		_Face = string.Empty;
		_Hair = string.Empty;
		_EquipHead = string.Empty;
		_EquipBody = string.Empty;
		_EquipMain = string.Empty;
		_EquipSub = string.Empty;
	}
}
