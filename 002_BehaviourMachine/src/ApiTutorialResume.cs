/*
 * Defines the request to /tutorial/resume, which tells the server where the tutorial resumes, and
 * a reply whose result holds the user record. ApplyToUserData overwrites the shared user record
 * with it.
 */
using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// チュートリアル復帰受付
/// </summary>
[Serializable]
public class ApiTutorialResumeReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiTutorialResumeResult result	;
};

#region JSON_SCHEMA

// root
//   |--t_user [t] : ユーザー情報

[Serializable]
public class ApiTutorialResumeResult {
	public TUser t_user;
};

#endregion

public class ApiTutorialResume : ApiBase<ApiTutorialResumeReceiver, ApiTutorialResume>
{
	/// <summary>
	/// These are the values callers can pass as resumePoint. SendRequest sends whatever int it gets
	/// as point, without checking it against them.
	/// </summary>
	public const int RESUME_POINT_PROLOGUE = 2;
	public const int AFTERBATTLE = 3;
	public const int AFTERSURVIVAL = 4;

	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/resume";	}

	// リクエスト送信
	public void SendRequest( int resumePoint, Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("point", resumePoint);
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	// 更新内容は、現在の内容で上書きする。
	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiTutorialResumeResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser( result.t_user );
	}
};
