/*
 * While the static Enable flag is on, each frame copies Network.player.ipAddress into IpAddress
 * when it changes and pings a fixed host about once a second. Start publishes the instance in
 * Instance and keeps its object across scene loads.
 */
using UnityEngine;

public class NetworkInfo : MonoBehaviour {
	
	public static NetworkInfo Instance;
	
	public string IpAddress = string.Empty;
	
	private UnityEngine.Ping _p;
	
	static bool _enable = false;
	void Start(){
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	public static void Enable(){
		_enable = true;	
	}
	
	public static void Disable(){
		_enable = false;
	}

	private float _time = 0f;
	void Update () {
		
		if(false == _enable)
			return;

		if(Network.player.ipAddress != IpAddress)
		{
			IpAddress = Network.player.ipAddress;
		}
		
		// The ping runs on the first frame at or past one second of accumulated deltaTime, then
		// the timer restarts from zero.
		if(_time >= 1f)
		{
			ping();
			_time = 0f;
		}
		else
		{
			_time += Time.deltaTime;
		}
	}
	
	public void ping()
	{
		string ip = "203.0.113.10";
		if(null == _p)
		{
			_p = new UnityEngine.Ping(ip);
		}
		else
		{
			if(_p.isDone && _p.time > 0)
			{
				string pingsuccess = "ping成功 : "+ip+" : "+_p.time+"ms";
			}
			else
			{
				string pingfailure = "ping失敗 : "+ip;
			}
			_p = null;
			_p = new UnityEngine.Ping(ip);
		}
	}
}
