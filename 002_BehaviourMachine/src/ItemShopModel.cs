/*
 * Builds the list of products the store offers right now by merging three queries on
 * m_store_product_term, keyed by commodity id and quantity. The base is the set of rows without a
 * start time whose level is at or below the user's store level. Rows whose from_at–to_at window
 * contains the current time replace base entries with the same key, and no level test is applied
 * to them. Rows whose hidden window contains the current time remove their key entirely.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;

public class ItemShopModel : MonoBehaviour 
{
	public static  IList<DataRow> GetItem () 
	{
		var click_data = new Dictionary<string, DataRow>();
		var master_query = "select * from m_store_product_term where delete_flag = 0 and from_at is null and lv <= " + UserDataManagerBase.t_user.store_lv.ToString();
		var master = DatabaseManager.ExecuteQuery(master_query);
		foreach (var data in master) {
			// Example key: commodity 5 sold in a quantity of 10 gives "5-10", so there is at most
			// one row per item and quantity pair. A later row with the same key replaces an
			// earlier one.
			var key = data["commodity_id"].ToString() + "-" + data["commodity_num"].ToString();
			click_data[key] = data;
		}

		// start, end期間のデータで、click_dataの初期値を上書きする.
		DateTime now = DateTime.Now;
		var query = new StringBuilder();
		query.Append("select * from m_store_product_term where delete_flag = 0")
			.Append(" and ('").Append(now.ToString("yyyy-MM-dd HH:mm:ss")).Append("' between from_at and to_at)");
		var query_result = DatabaseManager.ExecuteQuery(query.ToString());
		foreach (var data in query_result) {
			var key = data["commodity_id"].ToString() + "-" + data["commodity_num"].ToString();
			click_data[key] = data;
		}

		query = new StringBuilder();
		query.Append("select * from m_store_product_term where delete_flag = 0")
			.Append(" and ('").Append(now.ToString("yyyy-MM-dd HH:mm:ss")).Append("' between hidden_from_at and hidden_to_at)");
		var res = DatabaseManager.ExecuteQuery(query.ToString());
		foreach (var data in res) {
			var key = data["commodity_id"].ToString() + "-" + data["commodity_num"].ToString();
			// Removing a key that is not present has no effect, so hidden rows without a matching
			// offer are harmless.
			click_data.Remove(key);
		}

		return click_data.Select(pair => pair.Value).ToList();
	}
}
