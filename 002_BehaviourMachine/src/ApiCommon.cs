/*
 * Shared response types. PhotonData holds connection values that several receivers embed.
 * BaseModel lets a concrete model be filled one field at a time by name, turned into JSON and
 * shallow-copied. SetValue finds a public field by reflection and skips names the type lacks. It
 * stores a value only when the value's runtime type matches the field type exactly.
 */
using System;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

/// <summary>photon情報</summary>
[Serializable]
public class PhotonData {
	public string        global_ip		;	// グローバルIPアドレス
	public string        ChatAppID		;	// チャット用AppID
}

/// <summary>
/// 存在しないフィールドに値をセットした時の対応
/// </summary>
[Serializable]
public abstract class BaseModel
{
	/// 以下のフィールドは、クラスに定義がなくても受信されることがあるフィールド
	static private string[] gExcludeArr =
	{
		"created_at",
		"delete_flag",
		"updated_at",
		"deleted_at",
	};
	
	/// <summary>
	/// Built from gExcludeArr on the first SetValue call, then shared by every subclass.
	/// </summary>
	private static List<string> gExcludeList;

	/// <summary>
	/// 警告済みのフィールド名
	/// </summary>
	public static HashSet<string> _AlreadyWarned = new HashSet<string>();

	/// <summary>リフレクションでやる場合は、Setterを利用する</summary>
	public void SetValue( string field_name, object value ){

		if(gExcludeList == null){
			gExcludeList = new List<string>();
			gExcludeList.AddRange(gExcludeArr);
		}

		var finfo = this.GetType().GetField(field_name);
		//登録されていないフィールド。
		if(finfo == null){
			if(!gExcludeList.Contains(field_name)){
			}
			return;
		}

		// Only int, float and string fields are handled, and any other field type throws. No
		// conversion is done, so a boxed long or double given for an int field throws. Null
		// becomes 0, 0f or null.
		if(finfo.FieldType == typeof(int)){
			if(value == null){
				finfo.SetValue(this, 0); // null -> 0
			}else if(value is int){
				finfo.SetValue(this, value);
			}else{
				throw new UnityException("value type is mismatch. : " + field_name);
			}
		}else if(finfo.FieldType == typeof(float)){
			if(value == null){
				finfo.SetValue(this, 0f); // null -> 0
			}else if(value is float){
				finfo.SetValue(this, value);
			}else{
				throw new UnityException("value type is mismatch. : " + field_name);
			}
		}else if(finfo.FieldType == typeof(string)){
			if(value == null){
				finfo.SetValue(this, null);
			}else if(value is string){
				finfo.SetValue(this, value);
			}else{
				throw new UnityException("value type is mismatch. : " + field_name);
			}
		}else{
			throw new UnityException("unchecked field type." + field_name);
		}
	}

	/// <summary>フィールドをJSON文字列に変換する</summary>
	public string ToJson(){
		var dic = new Dictionary<string, object>();
		System.Reflection.FieldInfo[] fields = this.GetType().GetFields();
		foreach(var finfo in fields){
			// Each public field that GetFields returns becomes one entry keyed by its name, which
			// MiniJSON then serializes.
			dic.Add(finfo.Name, finfo.GetValue(this));
		}
		return MiniJSON.Json.Serialize(dic);
	}

	/// <summary>
	/// シャローコピーを返す
	/// </summary>
	/// <returns>The copy.</returns>
	public System.Object ShallowCopy(){
		// Arrays and other reference fields are shared between the copy and the original, not
		// duplicated.
		return this.MemberwiseClone();
	}
}
