/*
 * Runs the client side of in-game text chat. It connects a shared WelvevikPhotonChatApi instance
 * under the current user's id and name, pumps that client from Update, and shows the connection
 * state in parts_chat_new_ui. Outgoing text takes three routes: world chat is published on the
 * SUBSCRIBE_ALL channel, private chat goes out as a private message, and area chat is raised as a
 * PhotonNetwork event. Each route also records the line through ChatLogger. _Enable is the single
 * switch that connects or tears everything down, and Start turns it on.
 */
#define _DEBUGLOGFATAL
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using PhotonChatApi;

public class ChatController : SingletonMonoBehaviour<ChatController>
{
	
	private WelvevikPhotonChatApi photonChatApi;

	/// <summary>
	/// Zero means no user is set yet, and Update and CheckRoutine do nothing while it stays zero.
	/// EnableChat connects with whatever id and name these fields hold at that moment.
	/// </summary>
	public static int _ChatUserId = 0;
	public static string _ChatUserName = string.Empty;

	/// <summary>
	/// Channel name that SayAll and SaySystemAll publish to.
	/// </summary>
	public static string SUBSCRIBE_ALL = "obderel_all";
	
	/// <summary>
	/// Category strings that ChatLogger.Addlog and SetAllReaded use to file each logged line.
	/// </summary>
	public static string CHAT_ALL = "all_chat";
	public static string CHAT_PRIVATE = "private_chat";
	public static string CHAT_AREA = "area_chat";
	public static string CHAT_PARTY = "party_chat";
	
	/// <summary>
	/// Written as strings into the "type" field of the hashtables raised by SayArea,
	/// InsertPrivateDB and InsertAllDB.
	/// </summary>
	public static int CHAT_TYPE_ALL = 1;
	public static int CHAT_TYPE_PRIVATE = 2;
	public static int CHAT_TYPE_AREA = 3;
	public static int CHAT_TYPE_PARTY = 4;
	public static int CHAT_TYPE_SYSTEM_GACHA = 5;

	private bool __Enable = false;
	/// <summary>
	/// Only a real change does anything. Setting true calls EnableChat, setting false calls
	/// DidableChat, and assigning the current value again is ignored.
	/// </summary>
	public bool _Enable
	{
		get { return __Enable; }
		set {
			if( __Enable != value ) {
				__Enable = value;
				if( value ) {
					EnableChat();
				} else {
					DidableChat();
				}
			}
		}
	}

	private int fcount = 0;

    private void Start()
    {
    	// Fallback identity that stays in effect unless UserDataManager.gReady is already true
    	// when Start runs.
    	_ChatUserId = 5;
		_ChatUserName = "testuser";
    	if(UserDataManager.gReady)
    	{
			_ChatUserId = UserDataManagerBase.t_user.id;
			_ChatUserName = UserDataManagerBase.t_user.name;
    	}
		
		// The change from false to true makes the first connect attempt.
		_Enable = true;
    }
    
    private void OnEnable()
    {
    }
    
    private IEnumerator CheckRoutine() 
    {
    	while(true) 
		{
			if( ( _ChatUserId != 0 ) && _Enable && ObderelPhotonMonoBehaviour._IsJoinRoom ) 
			{
				Service();
				if(UserDataManager.gReady)
				{
					CheckView();
				}
			}
			yield return null;
		}
    }

    private void Update()
    {
    	// fcount cycles through 0 to 10, so work runs on counts 0, 5 and 10. Because 10 is
    	// followed by 0, two of the three runs fall on back-to-back frames.
    	int count = 5;
		if( ( _ChatUserId != 0 ) && ( ( fcount % count ) == 0 ) && _Enable ) {
			Service();
			if( UserDataManager.gReady ) {
				CheckView();
			}
		}
		fcount ++;
		if( fcount > 10 ) {
			fcount = 0;
		}
	}

	public bool IsConnect()
	{
		if(photonChatApi != null && photonChatApi.ChatClient != null)
		{
			return photonChatApi.isConnect;
		}
		
		return false;
	}
	
	public string GetState()
	{
		if(photonChatApi != null && photonChatApi.ChatClient != null)
		{
			return photonChatApi._chatClient.State.ToString();
		}
		
		return string.Empty;
	}

    private void Service()
    {
    	// Does nothing once DidableChat has cleared the api. Outside offline mode it pumps the
    	// client, and it reconnects only when it is neither connected nor mid-attempt and a room
    	// is joined.
    	if(photonChatApi != null && photonChatApi.ChatClient != null)
    	{
			if(!PhotonNetwork.offlineMode) photonChatApi.ChatClient.Service();
			
			if( !photonChatApi.isConnect && !photonChatApi.isTryConnect && ObderelPhotonMonoBehaviour._IsJoinRoom)
			{
				photonChatApi.Connect(_ChatUserId, _ChatUserName);
			}
    	}
    }
    
    private void EnableChat()
    {
    	if(photonChatApi == null)
    	{
    		// Obtained lazily here and again in CheckView, so a later enable after DidableChat
    		// picks up the instance again.
    		photonChatApi = WelvevikPhotonChatApi.GetInstance();
    	}
    	
    	if(photonChatApi != null && !photonChatApi.isConnect)
    	{
    		photonChatApi.Connect(_ChatUserId, _ChatUserName);
    	}
    }
    
    private void DidableChat()
    {
    	// Disconnects and clears both the client on the shared api and this reference. After this,
    	// IsConnect returns false and GetState returns empty until EnableChat runs again.
    	if(photonChatApi != null && photonChatApi.ChatClient != null)
    	{
    		photonChatApi.ChatClient.Disconnect();
    		photonChatApi.ChatClient = null;
    		photonChatApi = null;
    	}  
    	
    	// The logger is closed only when UserDataManager has an instance. This call can run more
    	// than once, from the setter, OnDestroy and OnApplicationQuit.
    	if(UserDataManager.hasInstance)
    	{
			ChatLogger logger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
			
			if(logger != null)
			{
				logger.Close();
			}
    	}
    }
    
	protected override void OnDestroy()
	{
		base.OnDestroy();
		DidableChat();
	}
	
	private void OnApplicationQuit()
    {
    	DidableChat();
    }
	
	private static Action akc;
	private static Action akd;
	private void CheckView()
	{
		// Shows the online look only when an api instance exists and reports isConnect. In every
		// other case it shows the offline look.
		if (photonChatApi == null) photonChatApi = WelvevikPhotonChatApi.GetInstance();
		if (photonChatApi != null && photonChatApi.isConnect) {
			parts_chat_new_ui.SetOnline();
		} else {
			parts_chat_new_ui.SetOffline();
		}
	}

	public void SayPrivate(int toUserId, string toUserName, string msg)
	{
		NgUser.userinfo ngUser = NgUser.GetUser(toUserId);
		// When NgUser.GetUser returns an entry whose userid equals toUserId, the message is
		// refused. A one-button dialog opens, both of its callbacks close it and play the same
		// sound, and nothing is sent or logged.
		if (ngUser.userid == toUserId)
		{
			DialogManager.OpenDialogOneButton("発言できません", "NGリストに含まれるプレイヤーには発言できません。", "OK", delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
			}, delegate
			{
				DialogManager.Close();
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
			});
			return;
		}
		// After the send, the same text is raised through InsertPrivateDB and stored in the local
		// log. The conversation with that player is then marked read.
		photonChatApi.SendPrivateMessage(toUserId.ToString(), 110, msg);
		InsertPrivateDB(_ChatUserId.ToString(), toUserId.ToString(), msg);
		ChatLogger instance = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
		instance.Addlog(CHAT_PRIVATE, msg, _ChatUserId, _ChatUserName, string.Empty, toUserId, toUserName);
		instance.SetAllReadedPlayer(toUserId);
	}

	public void SayArea(string msg)
	{
		PlayerCharacter.LocalPlayer._ChatLabel.ShowText(msg, Constants.CHAT_AREA_COLOR, true, false);
		ExitGames.Client.Photon.Hashtable ahtb = new ExitGames.Client.Photon.Hashtable();
		ahtb["type"] = CHAT_TYPE_AREA.ToString();
		ahtb["message"] = msg;
		ahtb["from_user_id"] = _ChatUserId.ToString();
		ahtb["from_user_name"] = _ChatUserName;
		ahtb["to_user_id"] = string.Empty;
		// Area text goes through the room event system, with the reliable flag set, rather than
		// through the chat client. Only players receiving room events get it.
		PhotonNetwork.RaiseEvent(100, ahtb, true, null);
		ChatLogger instance = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
		instance.Addlog(CHAT_AREA, msg, _ChatUserId, _ChatUserName, string.Empty, 0, string.Empty);
		instance.SetAllReaded(CHAT_AREA);
	}

	public void SayAll(string msg)
	{
		Dictionary<byte, string> adic = new Dictionary<byte, string>();
		adic[2] = _ChatUserId.ToString();
		adic[1] = _ChatUserName;
		adic[3] = msg;
		adic[5] = UserDataManager._ExclusivePassword;
		// User id followed by a random number from 1 to 999. For example, id 42 with a roll of 7
		// gives "427".
		adic[6] = _ChatUserId.ToString() + UnityEngine.Random.Range(1, 1000);
		// Event 98 is raised before the channel publish, so it goes out even when the publish
		// fails.
		InsertAllDB(_ChatUserId.ToString(), msg);
		Dictionary<byte, object> adico = new Dictionary<byte, object>();
		adico[112] = adic;
		photonChatApi.ChatClient.PublishMessage(SUBSCRIBE_ALL, adico);
		PlayerCharacter.LocalPlayer._ChatLabel.ShowText(msg, Constants.CHAT_WORLD_COLOR, true, true);
		ChatLogger instance = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
		instance.Addlog(CHAT_ALL, msg, _ChatUserId, _ChatUserName, string.Empty, 0, string.Empty);
		instance.SetAllReaded(CHAT_ALL);
	}
	
	private void InsertPrivateDB(string from_user_id ,string to_user_id , string message)
	{
		ExitGames.Client.Photon.Hashtable ahtb = new ExitGames.Client.Photon.Hashtable();
		ahtb["type"] = CHAT_TYPE_PRIVATE.ToString();
		ahtb["message"] = message;
		ahtb["from_user_id"] = from_user_id;
		ahtb["from_user_name"] = string.Empty;
		ahtb["to_user_id"] = to_user_id;
		PhotonNetwork.RaiseEvent(99, ahtb, true, null);
	}
	
	private void InsertAllDB(string from_user_id, string message)
	{
		ExitGames.Client.Photon.Hashtable ahtb = new ExitGames.Client.Photon.Hashtable();
		ahtb["type"] = CHAT_TYPE_ALL.ToString();
		ahtb["message"] = message;
		ahtb["from_user_id"] = from_user_id;
		ahtb["from_user_name"] = string.Empty;
		ahtb["to_user_id"] = string.Empty;
		PhotonNetwork.RaiseEvent(98, ahtb, true, null);
	}
	
	/// <summary>
	/// Sends the same fields as SayAll under key 113 but without key 6. Nothing is logged or shown
	/// locally, and when the api is null only an error is logged.
	/// </summary>
	public void SaySystemAll(string msg)
	{
		Dictionary<byte, string> asdic = new Dictionary<byte, string>();
		asdic[2] = _ChatUserId.ToString();
		asdic[1] = _ChatUserName;
		asdic[3] = msg;
		asdic[5] = UserDataManager._ExclusivePassword;
		Dictionary<byte, object> asdico = new Dictionary<byte, object>();
		asdico[113] = asdic;
		if (photonChatApi != null)
		{
			photonChatApi.ChatClient.PublishMessage(SUBSCRIBE_ALL, asdico);
		}
		else
		{
			Debug.LogError("photonChatApi is null.");
		}
	}
}
