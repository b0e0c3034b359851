/*
 * Sets up the Android crash-reporting component on a child object and separately uploads each
 * logged exception as a text crash log. Awake creates the child inactive, configures it, activates
 * it, and subscribes to Unity's log event; OnDestroy removes that subscription. Uploads run one at
 * a time, so exceptions logged while a post is pending are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;

public class HockeyAppLoader : MonoBehaviour
{
	public static HockeyAppLoader instance;

	public static string ApiToken {
		get { return "YOUR_HOCKEYAPP_API_TOKEN"; }
	}
	const string CUSTOM_LOG_HEAD_TEMP = "Package: #{package}\nVersion: #{version} \nOS: #{os}\nManufacturer: #{device_oem}\nModel: #{device_model}\nDate: #{datetime}\n";

	private HockeyAppAndroid _hockeyAppAndroid;
	private HockeyAppIOS _hockeyAppIOS;

	private bool _apiSending = false;
	
	void Awake()
	{
		instance = this;
		
		var obj = new GameObject("_HockeyApp");
		// The component is configured while its object is inactive, so its fields are set before
		// its Awake runs on activation.
		obj.SetActive(false);
		//---HockeyApp Android の初期化
		_hockeyAppAndroid = obj.AddComponent<HockeyAppAndroid>();
		_hockeyAppAndroid.appID = BuildEnvironment.HockeyAppAppID;
		_hockeyAppAndroid.packageID = BuildEnvironment.HockeyAppPackageID;
		_hockeyAppAndroid.serverURL = "";
		_hockeyAppAndroid.exceptionLogging = false;
		_hockeyAppAndroid.autoUpload = true;
		_hockeyAppAndroid.updateManager = true;
		obj.SetActive(true);
		
		obj.ResetTransform(gameObject, false);

		Application.logMessageReceived += SendCustomReport;
	}

	void OnDestroy()
	{
		Application.logMessageReceived -= SendCustomReport;
	}

	private void SendCustomReport(string condition, string stackTrace, LogType type)
	{
		if (type != LogType.Exception || _apiSending) return;

		// Each #{...} placeholder in the header template is replaced in turn; the device maker
		// field always gets the literal text oem.
		string content = CUSTOM_LOG_HEAD_TEMP.Replace("#{package}", CurrentBundleVersion.bundleIdentifier)
							.Replace("#{version}", BuildEnvironment.BUNDLE_VERSION)
							.Replace("#{os}", Application.platform.ToString())
		                    .Replace("#{device_oem}", "oem")
							.Replace("#{device_model}", SystemInfo.deviceModel)
							.Replace("#{datetime}", DateTime.Now.ToString());

		// The exception message and stack trace follow the header after a blank line.
		content += "\n" + condition + "\n\n" + stackTrace;

		string appId = _hockeyAppAndroid.appID;

		string url = "https://rink.hockeyapp.net/api/2/apps/" + appId + "/crashes/upload";
		
		byte[] logData = System.Text.Encoding.UTF8.GetBytes(content);
		
		var headers = new Dictionary<string, string> {
			{ "X-HockeyAppToken", ApiToken }
		};

		WWWForm form = new WWWForm();
		form.AddBinaryData("log", logData, "crash.log", "application/octet-stream");
		form.AddField("contact", "crash-report@studio.example");
		form.AddField("userID", "1234567890");

		_apiSending = true;

		// The post is abandoned after 5 seconds; success and error both clear the flag so the next
		// exception can be sent.
		ObservableWWW.Post(url, form, headers, null)
			.Timeout(TimeSpan.FromSeconds(5))
			.Subscribe(
				(res) => { _apiSending = false; },
				(err) => { 
					Debug.LogError("custom report err : " + err);
					Debug.LogError("crash report upload url : " + url);

	                _apiSending = false;
				});
	}
}
