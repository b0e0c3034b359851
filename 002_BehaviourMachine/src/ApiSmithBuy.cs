/*
 * Defines the purchase request to /smith/buy and the shape of its reply. SendRequest hands a
 * product term id and a quantity to the base class as parameters. After the reply is parsed into
 * ApiSmithBuyReceiver, ApplyToUserData copies the returned user record and item list into the
 * shared user data.
 */
using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// 購入
/// 商品番号smith_product_term_idと購入数numを入力して購入を実行
/// </summary>
[Serializable]
public class ApiSmithBuyReceiver {
	public int master_version		;	// マスターバージョン
	public int user_id				;	// ユーザID

	public ApiSmithBuyResult result	;
};

#region JSON_SCHEMA

// root
//  |--t_user      [t] : ユーザー情報
//  |--t_user_item [t] : ユーザー別アイテム

[Serializable]
public class ApiSmithBuyResult {
	public TUser			t_user			;	// ユーザー
	public TUserItem[]		t_user_item		;	// ユーザー別アイテム
};

#endregion

public class ApiSmithBuy : ApiBase<ApiSmithBuyReceiver, ApiSmithBuy> {

	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/buy";	}

	// リクエスト送信
	public void SendRequest( int smith_product_term_id, int num, Action aOnSuccess = null, Action aOnError = null ) {
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("smith_product_term_id", smith_product_term_id);
		param.Add("num", num);
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		// The result field must be present when this runs, because it is dereferenced without a
		// check.
		ApiSmithBuyResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser( result.t_user );
		UserDataManagerBase.UpdateTUserItem( result.t_user_item );
	}
}
