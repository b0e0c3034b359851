/*
 * Static lookups against the quest map tables: a map's background image name, a quest's map id, a
 * quest's map symbols with zako and boss counts, and a symbol's interval. When a row is missing,
 * the background falls back to the default map name and the numeric lookups fall back to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMapModel : MonoBehaviour
{
	//とりあえず固定値　適当な森マップ
	public static string _DefaultMapName = "bg_forest_map_1";
	
	//マップ背景を取得
	public static string GetMapBackGround(int map_id)
	{
		string Query  = "select background from m_quest_map where delete_flag = 0 and id=" + map_id + ";";
		
		DataRow row = DatabaseManager.ExecuteQueryFirst(Query);
		
		//ちゃんとデータが取れる限りは、こうやって条件分岐
		if( row != null &&  row["background"] != null)
		{
			string background = (string)row["background"];

			//マップの登録がないものは画像名が1で入っている
			//データが取れない時は空文字になる
			if(background =="1" || background == string.Empty || background.Length <= 1)
			{
				// Reached for any value of one character or less, which covers "1" and the empty
				// string.
				return _DefaultMapName;
			}
			
			
			//適用されているマップを戻り値にする
			return (string)row["background"];
		}
		//データが取れないときは便宜上定義済みのデフォルトのマップを返しておく
		return _DefaultMapName;
	}

	//クエストからmap情報を取ってくる
	public static int GetMapIdForQuest(int quest_id)
	{
		//クエスト情報からmap_idを取得
		DataRow row = DatabaseManager.ExecuteQueryFirst(("select map_id from m_quest where delete_flag = 0 and quest_id=" + quest_id + ";"));
		
		if( row != null &&  row["map_id"] != null)
		{
			return (int)row["map_id"];
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Holds the result of the latest GetMapSymbolForQuest call; each call replaces it.
	/// </summary>
	public static IList<DataRow> _MapSymbols;

	//マップシンボル
	public static IList<DataRow> GetMapSymbolForQuest(int quest_id)
	{
		//マップマスタから、クエストIDを持ってるmapのsymbol_patternが入ってる
		//その情報から、m_map_symbolのpatternと一致する一覧が出る
		string Query  = "select * from m_quest_map_symbol WHERE pattern IN (\n" +
					"                        SELECT \n" +
					"                        qm.symbol_pattern\n" +
					"                        FROM   m_quest q\n" +
					"                        Left join m_quest_map qm on q.map_id = qm.id\n" +
					"                        WHERE q.quest_id =" + (quest_id) + ");";

		// The subquery takes the symbol_pattern of the map the quest points to, and the outer
		// query returns every symbol row with that pattern.
		_MapSymbols = DatabaseManager.ExecuteQuery(Query);


		// Counts are reset and rebuilt on each call. symbol_type 1 counts as zako and any other
		// value counts as boss, so types 1, 1, 2 give zako 2 and boss 1.
		_ZakoCount = 0;
		_BossCount = 0;

		foreach(DataRow row in _MapSymbols)
		{
			if((int)row["symbol_type"] == 1)
			{
				_ZakoCount++;
			}
			else
			{
				_BossCount++;
			}
		}
		
		return _MapSymbols;
	}

	public static int _BossCount;
	public static int _ZakoCount;

	public static int GetSymbolInterval(int symbol_id)
	{
		// The symbol_id argument is matched against symbol_no; the method returns 0 when no row or
		// a null interval comes back.
		string Query  = string.Format("SELECT symbol_interval FROM m_quest_map_symbol WHERE symbol_no = {0};", symbol_id);
		DataRow row = DatabaseManager.ExecuteQueryFirst(Query);

		if (row != null && row["symbol_interval"] != null)
		{
			return  (int)row["symbol_interval"];
		}
		else
		{
			return 0;
		}
	}
}
