/*
 * Sells skills by level and count through /skill/sell, then applies the returned user row and
 * skill rows. SendRequest turns a list of SkillSellReq into nested JSON objects keyed by skill id,
 * then by level, with the count as the value. The num argument is not written into the body.
 */
using System;
using System.Text;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// スキル売却
/// </summary>
public class ApiSkillSell : ApiBase<ApiSkillSellReceiver, ApiSkillSell>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath() { return "/skill/sell"; }

	// リクエスト送信
	public void SendRequest( List<ApiSkillSell.SkillSellReq> skill_sell_req, int num, Action aOnSuccess = null, Action aOnError = null )
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("{\"skill_list\":{");
		// For example, one request for skill 7 with {1:2, 3:1} produces
		// {"skill_list":{"7":{"1":2,"3":1}}}. The level keys follow the dictionary's enumeration
		// order.
		for(int i  = 0; i < skill_sell_req.Count; i++){
			sb.Append("\"" + skill_sell_req[i].skill_id + "\":{");
			foreach(int key in skill_sell_req[i].skill_lv_num.Keys) {
				sb.Append("\"" + key.ToString() + "\":" + skill_sell_req[i].skill_lv_num[key] +",");
			}
			// Removes the comma left after the last level entry of this skill.
			sb.Remove( sb.Length - 1, 1 );
			sb.Append("}");
			if(i != skill_sell_req.Count-1){
				sb.Append(",");
			}
		}
		sb.Append("}}");
		
		// This call passes no final bool argument, unlike the other requests here.
		SetRequestURL( sb.ToString(), aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiSkillSellResult result = GetReceiver().result;		
		UserDataManagerBase.UpdateTUser( result.t_user );
		UserDataManagerBase.UpdateTUserSkill( result.t_user_skill );
	}
	
	/// <summary>
	/// skill_lv_num maps a skill level to the number of copies to sell at that level.
	/// </summary>
	public class SkillSellReq{
		public int skill_id;
		public Dictionary<int, int> skill_lv_num; // key;レベル, int; 枚数
		
		public SkillSellReq(){
			skill_lv_num = new Dictionary<int, int>();
		}
	}
};
