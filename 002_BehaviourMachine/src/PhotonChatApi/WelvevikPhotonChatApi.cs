/*
 * Wraps a Photon Chat client in a lazily created shared instance that connects with the user id,
 * publishes this player's online status as a byte-keyed string table, and tracks other users in
 * the static OnlineUsers map. Connect only starts the attempt; OnConnected, called back by the
 * client, loads friends, sends the status and subscribes to the shared channel. Incoming world and
 * private messages are unpacked by numeric keys, filtered against NG users and the receiver's own
 * id, logged through ChatLogger, and pushed to the chat UI when it exists. isTryConnect and
 * isConnect together keep Connect from starting a second attempt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon.Chat;

using Hashtable		= System.Collections.Generic.Dictionary< byte, string >;
using TableBase		= System.Collections.Generic.Dictionary< byte, object >;

namespace PhotonChatApi
{
	public class WelvevikPhotonChatApi : IChatClientListener{
		/// <summary>
		/// Keyed by user id; each value is the table built in SetOnline, with 255 for the name, 253
		/// for the room and 254 for the exclusive password.
		/// </summary>
		public static Dictionary<int, object>	OnlineUsers = new Dictionary<int, object>();

		public	String			UserName		= String.Empty;
		public	int				UserId;
		public	string			ChatAppId;
		public	List<string>	friends			= new List<string>();
		public	int				HistoryLengthToFetch;

		/// <summary>
		/// Status payload: 255 user name, 254 user id until SetOnlineStatus replaces it with the
		/// exclusive password, 253 room instance count, 252 login time, 251 current Unix time.
		/// </summary>
		public	Hashtable	_dicSelfOnlineStatus	=	new Hashtable();

		public	ChatChannel	selectedChannel;

		public	string	selectedChannelName;
		public	int		selectedChannelIndex;

		public	bool	doingPrivateChat;
		public	string	isGetChannel;
		public	string	isSender;
		public	int		targetUserId;
		public	string	targetUserName;
		public	bool	isAddFriends;

		public	ChatClient	_chatClient;
		public	string		onAtMessage;

		public	bool	isConnect;
		/// <summary>
		/// isTryConnect is true between a successful Connect call and OnConnected or
		/// OnDisconnected; isConnect becomes true only in OnConnected.
		/// </summary>
		public	bool	isTryConnect;

		private	static	WelvevikPhotonChatApi	_Instance	= null;
		public	static	Action< int, string >	OnUserOnline = null;
		public	static	Action< int, string >	OnUserOffline = null;

		/// <summary>
		/// Connect, Disconnect, addFriend and OnDisconnected reach the friend list and status table
		/// through _Instance, so they expect this method to have run first.
		/// </summary>
		public static WelvevikPhotonChatApi GetInstance()
		{
			if ( _Instance == null )
			{
				_Instance = new WelvevikPhotonChatApi();
			}
			return	_Instance;
		}
		/// <summary>
		/// Last message token seen per sender id in OnGetMessages, used to drop repeated deliveries
		/// of the same world message.
		/// </summary>
		private Dictionary<int, string>	lastToken = new Dictionary<int, string>();
		/// <summary>
		/// Runs when the instance is collected; leaves the shared channel and closes the
		/// connection.
		/// </summary>
		~WelvevikPhotonChatApi()
		{
			if ( ChatClient != null )
			{
				ChatClient.Unsubscribe( new string[] { ChatController.SUBSCRIBE_ALL} );
				ChatClient.Disconnect();
			}
		}
		public void DebugReturn (ExitGames.Client.Photon.DebugLevel level, string message)
		{
		}
		/// <summary>
		/// Leaves the shared channel and resets the friend list and both flags before closing;
		/// OnDisconnected resets the same state again when the client reports it.
		/// </summary>
		public void Disconnect()
		{
			if ( ChatClient != null )
			{
				ChatClient.Unsubscribe( new string[] { ChatController.SUBSCRIBE_ALL} );

				_Instance.friends.Clear();
				isTryConnect	=	false;
				isConnect		=	false;
				ChatClient.Disconnect(); 
			}
		}
		
		/// <summary>
		/// Created on first access with UDP and this object as listener, so every callback below
		/// arrives here; reading it always returns a client, making a new one when the field is
		/// null.
		/// </summary>
		public ChatClient ChatClient
		{
			get
			{
				if (_chatClient == null)
				{
					_chatClient = new ChatClient( this, ExitGames.Client.Photon.ConnectionProtocol.Udp );
				}
				return _chatClient;
			}

			set { _chatClient = value; }
		}
		/// <summary>
		/// Stores the name and id even when it returns early. Returns true at once when connected
		/// and false while an attempt is pending; otherwise returns whether the start succeeded,
		/// authenticating with the user id as a string.
		/// </summary>
		public bool Connect( int userid = 0, string userName = "DummyUser" )
		{
			UserName = userName;
			UserId = userid;
			if ( isConnect == true )
			{
				return true;
			}
			if ( isTryConnect == true )
			{
				return false;
			}

			bool	isSuccess = ChatClient.Connect( PhotonChatData.ChatAppID, "1.1", new ExitGames.Client.Photon.Chat.AuthenticationValues( UserId.ToString() ) );
			if ( isSuccess == true )
			{
				// Seeds the status table; SetOnlineStatus later overwrites key 254.
				_Instance._dicSelfOnlineStatus[ 255 ] = UserName;
				_Instance._dicSelfOnlineStatus[ 254 ] = UserId.ToString();
			}

			// A failed start leaves isTryConnect false, so the next call can retry.
			isTryConnect	=	isSuccess;
			return isSuccess;
		}
		
		/// <summary>
		/// Ignored before OnConnected. The local list keeps an id from being sent twice, so a user
		/// found both in the chat log and in the friend table is added once.
		/// </summary>
		public void addFriend( string user_id )
		{
			if ( isConnect == false )
			{
				return;
			}
			if ( _Instance.friends.Contains( user_id ) == false )
			{
				_Instance.friends.Add( user_id );
				ChatClient.AddFriends( new string[] { user_id } );
			}
		}
		/// <summary>
		/// Called back by ChatClient once connected. Friends come from three sources only when user
		/// data is ready; the status is then published and the shared channel subscribed with 0
		/// history messages fetched.
		/// </summary>
		public void OnConnected()
		{
			isTryConnect = false;
			isConnect = true;

			if ( UserDataManager.gReady )
			{
				var chatLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);

				var chatUsers = chatLogger.GetUniqUser(UserDataManagerBase.t_user.id);
				foreach (var user in chatUsers)
				{
					addFriend(user.userid.ToString());
				}

				foreach (var item in UserDataManagerBase.t_user_friend)
				{
					addFriend(item.friend_id.ToString());
				}

				for (int i=0; i<UserDataManager.instance._TUserFriendListList.Length; ++i)
				{
					addFriend(UserDataManager.instance._TUserFriendListList[i].id.ToString());
				}
			}

			SetOnlineStatus();
			ChatClient.Subscribe( new string[] { ChatController.SUBSCRIBE_ALL}, 0 );
		}
		public void CityChangeRoom()
		{
			if ( ChatClient != null )
			{
				SetOnlineStatus();
			}
		}
		/// <summary>
		/// Status 2 is sent with the whole table, so every key written so far, including 255 from
		/// Connect, goes out each time.
		/// </summary>
		public void SetOnlineStatus()
		{
			_dicSelfOnlineStatus[ 254 ] = UserDataManager._ExclusivePassword;
			_dicSelfOnlineStatus[ 253 ] = UserDataManager._CityRoomInstanceCount.ToString();
			_dicSelfOnlineStatus[ 252 ] = UserDataManager._LoginTime.ToString();
			_dicSelfOnlineStatus[ 251 ] = UnixTime.Now().ToString();
			ChatClient.SetOnlineStatus( 2, _dicSelfOnlineStatus );
		}
		/// <summary>
		/// Client callback; clears the same state as Disconnect so a later Connect starts a new
		/// attempt.
		/// </summary>
		public void OnDisconnected()
		{
			_Instance.friends.Clear();
			isConnect = false;
			isTryConnect	=	false;
		}
		public void OnChatStateChange( ChatState state )
		{
		}
		public void OnSubscribed(string[] channels, bool[] results)
		{
			foreach ( string channel in channels )
			{
			}
		}

		public void OnUnsubscribed( string[] channels )
		{
			foreach ( string channel in channels )
			{
			}
		}

		/// <summary>
		/// The inner table uses 2 id, 1 name, 3 text and 5 exclusive password, wrapped under the
		/// caller's type key; OnPrivateMessage reads type 110.
		/// </summary>
		public void SendPrivateMessage( string target, byte type, string message = "" )
		{
            var item = new Hashtable
            {
                { 2, UserId.ToString()},
                { 1, UserName},
                { 3, message},
                { 5, UserDataManager._ExclusivePassword },
            };
            var messageTable = new TableBase();
			messageTable[ type ] = item;

			ChatClient.SendPrivateMessage( target, messageTable );
		}

		/// <summary>
		/// Status above 0 counts as online, 0 or below as offline. The message must be the
		/// byte-to-string table published by SetOnlineStatus; online users are stored with name,
		/// room and password, offline ones removed, before the callbacks fire.
		/// </summary>
		public void OnStatusUpdate( string user, int status, bool gotMessage, object message )
		{
			var properties	=	(Hashtable)message;

			if ( 0 < status )
			{
				SetOnline( user.ToInt(), properties[ 255 ], properties[ 253 ], properties[ 254 ] );

				if (OnUserOnline != null)	OnUserOnline( user.ToInt(), properties[ 255 ] );
			}
			else
			{
				OnlineUsers.Remove( user.ToInt() );

				if (OnUserOffline != null)	OnUserOffline( user.ToInt(), string.Empty );
			}
		}
		/// <summary>
		/// Sorting the two ids gives both users the same channel name: UserId 42 and target 7 yield
		/// "7:42" on either side. Subscribes with no history and returns that name.
		/// </summary>
		public string SubscribeP( string target )
		{
			int[]	keyValues = { UserId, target.ToInt() };
			Array.Sort< int >( keyValues );

			string	subsVal = keyValues[ 0 ].ToString() + ":" + keyValues[ 1 ].ToString();

			var table110 = new TableBase();
			table110[ 110 ] = target;

			ChatClient.Subscribe( new string[] { subsVal }, 0 );

			return	keyValues[ 0 ].ToString() + ":" + keyValues[ 1 ].ToString();
		}
		/// <summary>
		/// Subscribes to a channel named exactly partyName with no history and always returns true.
		/// </summary>
		public bool SubscribeParty( string partyName )
		{
			string	subsVal = partyName;

			ChatClient.Subscribe( new string[] { subsVal }, 0 );
			var table118 = new TableBase();
			table118[ 118 ] = partyName;
			return true;
		}
		/// <summary>
		/// Drops this user's own sends, then walks the whole private channel buffer, not only the
		/// new message, and clears it at the end so later calls do not process these messages
		/// again.
		/// </summary>
		public void OnPrivateMessage( string sender, object message, string channelName )
		{
			if (UserId.ToString() == sender)	return;

			var channel = ChatClient.PrivateChannels[channelName];

			foreach (var chat in channel.Messages)
			{
				TableBase messageTable;
				Hashtable properties;

				// Only envelopes with key 110 are handled; others are skipped and cleared with the
				// rest.
				if (!(chat is TableBase))	{ continue; }

				messageTable = (TableBase)chat;
				if (!messageTable.ContainsKey(110)) {	continue; }

				properties = ( Hashtable )messageTable[ 110 ];
				int 			user_id	= properties[ 2].ToInt();
				NgUser.userinfo	ngUser	= NgUser.GetUser(user_id);

                // A match from NgUser.GetUser skips this sender's message.
                if (ngUser.userid == user_id) { continue; }

                var user_nm = properties[1];
                var _message = properties[ 3];

				string	ExclusivePassword = properties[ 5 ];

				// Receiving a message also marks the sender online, with room "0" since private
				// messages carry no room.
				SetOnline( user_id, user_nm, "0", ExclusivePassword );

                if (user_id != UserId)
                {
                    var chatLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
                    chatLogger.Addlog(ChatController.CHAT_PRIVATE, _message, user_id, user_nm, string.Empty, UserId, UserName);
                }

                // The view gets the message only when open on this sender's channel; the sender's
                // button is flagged unread if available, otherwise the buttons are reset, and the
                // badge is refreshed either way.
                if (parts_chat_new_ui.instance != null)
                {
                    if (parts_chat_new_ui.instance.hasOpened && parts_chat_new_ui.instance.currentChannel != null &&
                        parts_chat_new_ui.instance.currentChannel.userId == user_id)
                    {
                        ChatLogData chatLogData = new ChatLogData();
                        chatLogData.from_user_id = user_id;
                        chatLogData.from_user_name = user_nm;
                        chatLogData.message = _message;
                        chatLogData.to_user_id = UserId;
                        chatLogData.to_user_name = UserName;
                        parts_chat_new_ui.instance.AddChatMsg(chatLogData);
                    }
                    if (parts_chat_new_ui.instance.IsFriendButtonAvailable(user_id))
                    {
                        parts_chat_new_ui.instance.chatChannels[user_id].hasRead = false;
                    }
                    else
                    {
                        parts_chat_new_ui.instance.ResetBtn();
                    }
                    parts_chat_new_ui.instance.updateBadge.Invoke();
                }
			}
			channel.ClearMessages();
		}

		public void OnGetMessages( string channelName, string[] senders, object[] messages )
		{
			int user_id;
			string user_nm		= string.Empty;
			string chat_message	= string.Empty;
			String	ExclusivePassword	=	string.Empty;
			TableBase messageTable;
			Hashtable properties;

			for ( int i = 0; i < messages.Length; i++ )
			{
				string result = string.Empty;

				messageTable = (TableBase)messages[ i ];
				if (messageTable.ContainsKey(112))
				{
					properties = ( Hashtable )messageTable[ 112 ];
                    result += " " + properties[2];
                    result += " / " + properties[ 1];
                    result += " / " + properties[ 3];
				}
            }

			// Loops to senders.Length and reads messages by the same index, so both arrays must
			// line up. Any exception ends the rest of the batch and is discarded.
			try
			{
				for ( int i = 0; i < senders.Length; i++ )
				{

                    if (messages[i] is TableBase)
                    {
                        messageTable = (TableBase)messages[ i ];
                        string chat_type = string.Empty;
                        Hashtable chatTable = new Hashtable();

                        // Key 112 holds a world chat message: 2 sender id, 1 name, 3 text, 5
                        // exclusive password, 6 token.
                        if (messageTable.ContainsKey(112))
						{
                            chatTable = (Hashtable)messageTable[112];
							user_id = chatTable[ 2].ToInt();
							NgUser.userinfo	ngUser = NgUser.GetUser(user_id);
							if ( ngUser.userid == user_id )	{ continue; }
							if ( UserId == user_id )	{ continue; }
							user_nm = chatTable[ 1];
							chat_message = chatTable[ 3];
							string	token = chatTable[ 6 ];

							// A token equal to the sender's last one is skipped: tokens a, a, b
							// from sender 7 process the first and third only. A new sender starts
							// at an empty string, so an empty token from them is skipped too.
							if ( lastToken.ContainsKey( user_id ) == false )
							{
								lastToken[ user_id ] = string.Empty;
							}
							if ( token == lastToken[ user_id ] )
							{
								lastToken[ user_id ] = token;
								continue;
							}
							lastToken[ user_id ] = token;

							ExclusivePassword	= chatTable[ 5 ];

							SetOnline( user_id, user_nm, "0", ExclusivePassword );
							{
								chat_type = ChatController.CHAT_ALL;
								var chatLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
								chatLogger.Addlog(chat_type, chat_message, user_id, user_nm, string.Empty, UserId, UserName);

								VisiblePlayerList.ShowMessage( user_id, chat_message, Constants.CHAT_WORLD_COLOR );
							}
							// The view gets the message only when its world channel is open, but
							// the world channel is flagged unread and the badge refreshed either
							// way.
							if ( parts_chat_new_ui.instance != null )
							{
								if ( parts_chat_new_ui.instance.hasOpened && parts_chat_new_ui.instance.currentChannel != null
									&& parts_chat_new_ui.instance.currentChannel.userId == DefConst.ALL_USER_ID ) 	// -2 world
								{
									ChatLogData	chatLogData		= new ChatLogData();
									chatLogData.from_user_id	= user_id;
									chatLogData.from_user_name	= user_nm;
									chatLogData.message			= chat_message;
									parts_chat_new_ui.instance.AddChatMsg( chatLogData );
								}

								parts_chat_new_ui.instance.chatChannels[ DefConst.ALL_USER_ID ].hasRead = false;
								parts_chat_new_ui.instance.updateBadge.Invoke();
							}
						}
						// Key 113 carries an info line shown to everyone except the user whose id
						// is in key 2; it is checked whether or not key 112 is present.
						if ( messageTable.ContainsKey( 113 ) )
						{
							chatTable = (Hashtable)messageTable[ 113 ];
							int mute_user_id = chatTable[ 2 ].ToInt();
							chat_message = chatTable[ 3 ];
							if ( UserId != mute_user_id )
							{
								parts_chat_new_ui.instance.AddInfomation( chat_message );
							}
						}
					}
				}
			}
			catch ( Exception )
			{
			}
		}


		/// <summary>
		/// Replaces any earlier entry for user_id with a new table, keyed as OnStatusUpdate reads
		/// it.
		/// </summary>
		public static void SetOnline(int user_id, string user_name, string room_nm, string Exclusive)
		{
            var user = new Dictionary<byte, string>
    		{
    		    {255,		user_name},
    		    {253,		room_nm},
    		    {254,		Exclusive}
    		};

			OnlineUsers[user_id] = user;
		}
	}
}
