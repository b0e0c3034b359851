using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装備系ユーティリティ
/// </summary>
public static class EquipUtils
{
	/// <summary>
	/// 装備の箇所
	/// </summary>
	public struct Position
	{
		/// <summary>
		/// メイン
		/// </summary>
		public static int MAIN = 1;
		/// <summary>
		/// サブ
		/// </summary>
		public static int SUB = 2;
		/// <summary>
		/// ヘッド
		/// </summary>
		public static int HEAD = 3;
		/// <summary>
		/// ボディ
		/// </summary>
		public static int BODY = 4;
	}
	/// <summary>
	/// 赤色・・・HPアップ
	/// </summary>
	public static readonly Color COLOR_UP = GetColor(251, 75, 52);
	/// <summary>
	/// 青色・・・HPダウン
	/// </summary>
	public static readonly Color COLOR_DOWN = GetColor(11, 149, 196);

	/// <summary>
	/// 装備推奨用データの生成
	/// </summary>
	/// <returns>装備データ</returns>
	/// <param name="positionId">装備箇所Id</param>
	public static Hashtable CreateEmptyData(int positionId)
	{
		Hashtable data = new Hashtable();
		data.Add("position_id", positionId);
		data.Add("equip_id", "00000000");

		return data;
	}

	/// <summary>
	/// ゲームオブジェクトの装備情報初期化を行う
	/// </summary>
	/// <param name="gameObject">ゲームオブジェクト</param>
	public static void SetEquipEmpty(GameObject gameObject)
	{
		// Throws if the object has no child named "empty", because Find returns null.
		gameObject.GetComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Textures/Equip_icon/00000000");
	   
		gameObject.SetActiveChildren(false);
		gameObject.transform.Find("empty").gameObject.SetActive(true);
	}

	/// <summary>
	/// 文字色の設定
	/// </summary>
	/// <returns>文字色</returns>
	/// <param name="r">赤</param>
	/// <param name="g">緑</param>
	/// <param name="b">青</param>
	/// <param name="a">アルファ</param>
	public static Color GetColor(int r, int g, int b, int a=255)
	{
		// Maps 0–255 channels onto Unity's 0–1 range, e.g. 251 becomes about 0.984; alpha defaults
		// to opaque.
		return new Color(r/255.0f, g/255.0f, b/255.0f, a/255.0f);
	}

	/// <summary>
	/// 装備品の画像パスの取得
	/// </summary>
	/// <returns>装備品の画像パス</returns>
	/// <param name="aEquipId">装備Id</param>
	public static string GetEquipAtras(int aEquipId)
	{
		// Folder and file share the id, e.g. 1201 gives "1201/1201".
		return string.Format("{0}/{0}", aEquipId.ToString());
	}
	public static string GetEquipIcon(int aEquipId)
	{
		// e.g. 1201 gives "Equip_icon/128px/1201".
		return string.Format("Equip_icon/128px/{0}", aEquipId.ToString());
	}
	public static string GetEquipLargeIcon(int aEquipId)
	{
		return string.Format("Equip_icon/256px/{0}", aEquipId);
	}

	private static List<object> list;
	/// <summary>
	/// 装備品リストのインスタンス生成
	/// </summary>
	/// <returns>装備品リスト</returns>
	public static IList CreateEquipList()
	{
		// The list is static and is replaced only when null or empty, so entries added by callers
		// stay in place for later calls.
		if (list == null || list.Count <= 0)
		{
			list = new List<object>();
		}
		return list;
	}

	/// <summary>
	/// 所有している装備品からレベル補正した装備品を取得
	/// </summary>
	/// <returns>レベル補正した装備品</returns>
	/// <param name="data">所有している装備品</param>
	public static IDictionary GetMergedEquip(IDictionary data)
	{
		data.Merge(DatabaseHelper.GetEquipById(data.GetString("equip_id"), data.GetInt("exp")));
		// The same instance that was passed in is returned, not a new dictionary.
		return data;
	}

	/// <summary>
	/// 装備品を装備しているステータスの合計値の取得
	/// </summary>
	/// <returns>ステータスの合計値</returns>
	public static IDictionary GetTotalStatus()
	{
		var data = new Dictionary<String, int>();
		data["count"] = 0;
		// Each entry must be an IDictionary, or the foreach cast throws InvalidCastException.
		foreach (IDictionary equip in CreateEquipList())
		{
			// Only entries with a positive position id add stats, but count includes every entry.
			// Stat keys are written only here, so when no entry qualifies the result holds "count"
			// alone.
			if (equip.GetInt("position_id") > 0)
			{
				data["hp"] = data.GetInt("hp") + equip.GetInt("hp");
				data["atk"] = data.GetInt("atk") + equip.GetInt("atk");
				data["def"] = data.GetInt("def") + equip.GetInt("def");
				data["spell_atk"] = data.GetInt("spell_atk") + equip.GetInt("spell_atk");
				data["spell_def"] = data.GetInt("spell_def") + equip.GetInt("spell_def");
				data["avoid"] = data.GetInt("avoid") + equip.GetInt("avoid");
				data["cost"] = data.GetInt("cost") + equip.GetInt("cost");
			}
			data["count"]++;
		}
		return data;
	}
}
