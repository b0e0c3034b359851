/*
 * Base for one server API call. A subclass supplies the path and the way to copy the parsed
 * response into user data, then calls SetRequestURL or DownLoad with its callbacks. GameApiManager
 * is handed ApiSuccess and ApiError. A successful body is parsed into T on a worker thread, and
 * back on the main thread ParseSuccess applies it and runs the success callback. Error text is
 * kept in _Error for the error and status readers. One instance holds a single callback pair, so
 * starting another request before the first answers overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using LitJson;
using UniRx;
using MiniJSON;

public abstract class ApiBase<T, T2>
{
	protected string _Json;
	/// <summary>
	/// Last error text, which is either a server error body or the message of an exception thrown
	/// while parsing.
	/// </summary>
	protected string _Error;

	public ApiError Error;
	protected Action _OnSuccess;
	protected Action _OnError;

	protected T _receiver;

	protected abstract string GetApiPath();
	protected abstract void ApplyToUserData();


	/// <summary>
	/// アクセス先URLを返す
	/// </summary>
	private string url
	{
		get
		{
			return HttpClient.baseUrl + GetApiPath();
		}
	}
	
	public virtual T GetReceiver()
	{
		// Parses _Json once and caches the result. After ApiSuccess has set _receiver on the
		// worker thread, the stored object comes back without a second parse. The two Measure
		// calls with one label bracket the parse.
		if (_receiver == null)
		{
			GlobalStopWatch.Measure (typeof(T2) + " to obj", ColorEx.lightPurple);
			_receiver = JsonMapper.ToObject<T> (_Json);
			GlobalStopWatch.Measure (typeof(T2) + " to obj", ColorEx.lightPurple);
		}
		return _receiver;
	}

	/// <summary>
	/// API用リクエストデータを作る
	/// </summary>
	protected void SetRequestURL(Action aOnSuccess, Action aOnError, bool retry = true)
	{
		this._OnSuccess = aOnSuccess;
		this._OnError = aOnError;
		GameApiManager.instance.SetRequestURL(url, null, ApiSuccess, ApiError, retry);
	}
	/// <summary>
	/// API用リクエストデータを作る
	/// </summary>
	protected void SetRequestURL(object data, Action aOnSuccess, Action aOnError, bool retry = true)
	{
		this._OnSuccess = aOnSuccess;
		this._OnError = aOnError;
		GameApiManager.instance.SetRequestURL(url, data, ApiSuccess, ApiError, retry);
	}

	/// <summary>
	/// ファイルをダウンロードする
	/// </summary>
	protected void DownLoad(string filename, Action aOnSuccess, Action aOnError, bool retry = true)
	{
		this._OnSuccess = aOnSuccess;
		this._OnError = aOnError;
		GameApiManager.instance.SetRequestURL (url + filename , null, ApiSuccess, ApiError, retry);
	}
	/// <summary>
	/// APi成功時の処理
	/// </summary>
	protected virtual void ApiSuccess(string aResult)
	{
		_Json = aResult;
		if (_Json.Length <= 1000)
		{
			Debug.Log (_Json);
		}
		// This is a plain substring test, so any body containing error_code anywhere takes the
		// error path and is never parsed into T.
		if (_Json.Contains ("error_code")) //エラーな場合。
		{
			this.ApiError(_Json);
		}
		else
		{
			// The blocker goes up before the worker-thread parse and comes down in the error
			// handler or on completion. Completion follows ParseSuccess, so the callbacks run
			// while it is still up.
			GameApiManager.instance.SetBlockerActive (true);
			Observable.Start(
				()=>
			{
				GlobalStopWatch.Measure(typeof(T2) + " to obj async", ColorEx.lightPurple);
				_receiver = JsonMapper.ToObject<T>(_Json);
				GlobalStopWatch.Measure(typeof(T2) + " to obj async", ColorEx.lightPurple);
			}).ObserveOnMainThread().Subscribe(_=>ParseSuccess(), 
				(ex) => {Debug.LogException(ex); GameApiManager.instance.SetBlockerActive(false); this.ApiError(ex.Message);},
				()=>GameApiManager.instance.SetBlockerActive(false));
		}
	}

	/// <summary>
	/// API成功時呼び出し処理
	/// </summary>
	private void ParseSuccess()
	{
		// Without a user data manager the response is parsed but not applied, and the success
		// callback still runs.
		if(UserDataManagerBase.hasInstance)
		{
			UserDataManager.instance._UserDataUp = new UserData();
			UserDataManager.instance._UserDataAdd = new UserData();
			
			GlobalStopWatch.Measure("apply to user data", Color.yellow);
			ApplyToUserData();
			GlobalStopWatch.Measure("apply to user data", Color.yellow);
			UserDataManager.instance.UpdateStat();
		}
		
		if (this._OnSuccess != null)
		{
			this._OnSuccess();
		}

		// The callbacks are cleared after use, so a later response on this instance cannot fire
		// them again.
		this._OnSuccess = null;
		this._OnError = null;
	}

	/// <summary>
	/// API失敗時の処理
	/// </summary>
	private void ApiError(string aResult)
	{
		Debug.LogError(aResult);
		this._Error = aResult;

		if (this._OnError != null)
		{
			Debug.LogError("ApiBase Error!!!!!!");
			this._OnError();
		}

		this._OnSuccess = null;
		this._OnError = null;
	}

	/// <summary>
	/// エラーコードを返す
	/// </summary>
	public int GetErrorCode()
	{
		// Returns 0 when nothing is stored, when the deserialized value is not a dictionary, or
		// when error_code is absent. A non-numeric code makes int.Parse throw.
		if (string.IsNullOrEmpty(this._Error))
			return 0;

        var res = Json.Deserialize(this._Error) as Dictionary<string, object>;
		
		if (res != null && res.ContainsKey("error_code"))
		{
			return int.Parse(CollectionUtils.GetString(res, "error_code"));
		}

		return 0;
	}

	/// <summary>
	/// エラーメッセージを返す
	/// </summary>
	public string GetErrorMessage()
	{
		if (string.IsNullOrEmpty(this._Error))
			return string.Empty;


		var res = Json.Deserialize(this._Error) as Dictionary<string, object>;
		
		if (res != null && res.ContainsKey("error_message"))
		{
			return CollectionUtils.GetString(res, "error_message");
		}
		
		return string.Empty;
	}
	

	/// <summary>
	/// ステータスを返す
	/// </summary>
	public int GetStatus()
	{
		// Unlike GetErrorCode, this returns -1 when nothing is found, so 0 can be a real status.
		if (string.IsNullOrEmpty(this._Error))
			return -1;
		
		
		var res = Json.Deserialize(this._Error) as Dictionary<string, object>;
		
		if (res != null && res.ContainsKey("status"))
		{
			return int.Parse(CollectionUtils.GetString(res, "status"));
		}
		
		return -1;
	}


}
