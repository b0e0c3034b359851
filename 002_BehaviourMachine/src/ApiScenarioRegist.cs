/*
 * Records that a scenario has been read. SendRequest posts a hand-built JSON body to
 * /scenario/regist, and the reply's town scenario rows go to UserDataManagerBase.
 */
using UnityEngine;
using System;
using System.Text;
using LitJson; //JSON解析に使用

// シナリオ既読
[Serializable]
public class ApiScenarioRegistReceiver{
	public int master_version;
	public PhotonData photon;
	public ApiScenarioRegistResult result;
}
[Serializable]
public class ApiScenarioRegistResult{
	public TUserTownScenario[] t_user_town_scenario;
}

public class ApiScenarioRegist : ApiBase<ApiScenarioRegistReceiver, ApiScenarioRegist>
{

	// 結果JSONから結果クラスにパース
	public static ApiScenarioRegistReceiver GetResult(string aJson){
		DebFunc.Log(aJson);
		return JsonMapper.ToObject<ApiScenarioRegistReceiver>(aJson);
	}
	
	protected override string GetApiPath()
	{
		return "/scenario/regist"; // シナリオ既読記録
	}

	public void SendRequest(int scenario_id, Action aOnSuccess = null, Action aOnError = null)
	{
		DebFunc.Log();
		StringBuilder aBuilder = new StringBuilder();
		// The body is built by hand as {"scenario_id":"<id>"}, with the id quoted as a string. For
		// example, 42 becomes {"scenario_id":"42"}.
		aBuilder.Append("{\"scenario_id\":\"" + scenario_id.ToString() + "\"}");
		
		SetRequestURL(aBuilder.ToString(), aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		// シナリオIDを記録しているのでそれを使って既読フラグを立てる
		UserDataManagerBase.UpdateTUserTownScenario(GetReceiver().result.t_user_town_scenario);
	}
}
