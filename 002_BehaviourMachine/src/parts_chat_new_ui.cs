/*
 * Drives the chat panel: it opens and closes the chat window with tweens, keeps a map of chat
 * channels and shows a scrolling announcement ticker. Channel ids -2 and -1 are the fixed world
 * and area channels, and non-negative ids are private chats keyed by user id. The selected channel
 * decides which log category ChatLogger reads and which ChatController send method is used. Read
 * flags on channels feed the badge sprites through updateBadge. Outgoing text is filtered and
 * word-checked before sending, and _chatLogDataList is a bounded window of messages that
 * chatMessageFiller redraws when its state is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;

public class parts_chat_new_ui : UIParts2
{
	/// <summary>
	/// True while the panel is open; SetOpen sets it and SetClose and SetDeepClose clear it. It
	/// also hides the overall badge and lets RemoveChatChannel fall back to the area channel.
	/// </summary>
	[NonSerialized]
	public bool hasOpened;

	[NonSerialized]
	public int selfUserId;

	public FriendButtonFiller friendButtonFiller;

	public ChatMessageFiller chatMessageFiller;

	[SerializeField]
	private LeanTweenType chatOpenTweenType = LeanTweenType.easeOutQuart;

	[SerializeField]
	private LeanTweenType chatCloseTweenType = LeanTweenType.easeOutQuart;

	public Action allNormal;

	public Action updateBadge;

	public Action<int> activeUserCheck;

	[NonSerialized]
	public string selfUserName = string.Empty;

	/// <summary>
	/// Keys are -2 for world, -1 for area and a user id for each private chat, so each user has at
	/// most one entry.
	/// </summary>
	public Dictionary<int, ChatChannel> chatChannels = new Dictionary<int, ChatChannel>();

	private ChatChannel _currentChannel;

	/// <summary>
	/// Private channels held apart from chatChannels; ResetBtn merges those not yet present as
	/// read, then empties the list.
	/// </summary>
	public List<ChatChannel> instantFriends = new List<ChatChannel>();

	public Dictionary<int, MAnnounce> loopAnnounce;

	[NonSerialized]
	public int currentLoopAnnounce;

	/// <summary>
	/// Window of messages shown for the current channel; AddChatMsg keeps it at or below 20
	/// entries.
	/// </summary>
	private List<ChatLogData> _chatLogDataList = new List<ChatLogData>(60);

	/// <summary>
	/// Offset kept in step with _chatLogDataList; it drops by 10 each time AddChatMsg trims the
	/// list.
	/// </summary>
	private int _chatLogDataStartIndex;

	/// <summary>
	/// FIFO queue of one-off messages; CheckAnnounce plays these before the looping announcements.
	/// </summary>
	private List<string> infoMsg = new List<string>();

	private GameObject allChatBadge;

	private GameObject worldChatBadge;

	private GameObject areaChatBadge;

	public GameObject _Frame;

	public GameObject _AnnounceFrame;

	public GameObject _AnnouncePanel;

	public GameObject _ChatBtn;

	public GameObject _ChatList;

	public UILabel _lblAnnounce;

	public UIInput _UIInput;

	/// <summary>
	/// Set while a ticker message is scrolling; the tween's completion clears it so CheckAnnounce
	/// can start the next message.
	/// </summary>
	private bool IsNowPlay;

	/// <summary>
	/// Seconds a ticker message takes to scroll across.
	/// </summary>
	private float limittime = 10f;

	public static parts_chat_new_ui instance;

	public ChatChannel currentChannel => _currentChannel;

	public int chatLogDataStartIndex => _chatLogDataStartIndex;

	public List<ChatLogData> chatLogDataList => _chatLogDataList;

	[DllImport("c", EntryPoint = "pthread_key_create")]
	private static extern int pthread_key_create(IntPtr key, IntPtr destructor);

	[DllImport("c", EntryPoint = "pthread_key_delete")]
	private static extern int pthread_key_delete(IntPtr key);

	/// <summary>
	/// Publishes the singleton before other components can use it, then loads the announcements and
	/// starts the self-rescheduling CheckAnnounce loop.
	/// </summary>
	protected override void AwakeRun()
	{
		base.AwakeRun();
		instance = this;
		loopAnnounce = TownInfo.GetAnnounce();
		CheckAnnounce();
	}

	/// <summary>
	/// Badge objects are found by fixed hierarchy paths, so renaming those children makes Find
	/// return null and the .gameObject access throw. The panel starts closed; world and area are
	/// chained into allNormal so AllNormal resets both tabs, and the area channel is selected by
	/// default.
	/// </summary>
	protected override void StartRun()
	{
		base.StartRun();
		allChatBadge = base.transform.Find("Flame/Top_Flame/btn_ChatFlame/ChatFlameBadge_fx").gameObject;
		worldChatBadge = base.transform.Find("Flame/Tab_Btn/btn_world/spr_alart_world").gameObject;
		areaChatBadge = base.transform.Find("Flame/Tab_Btn/btn_area/spr_alart_area").gameObject;
		if (UserDataManager.gReady)
		{
			selfUserId = UserDataManagerBase.t_user.id;
			selfUserName = UserDataManagerBase.t_user.name;
		}
		SetClose();
		allNormal = (Action)Delegate.Combine(allNormal, new Action(SetWorldNormal));
		allNormal = (Action)Delegate.Combine(allNormal, new Action(SetAreaNormal));
		_UIButtonDic["btn_world"].SetOnClick(OnClickWorld);
		_UIButtonDic["btn_area"].SetOnClick(OnClickAreaUISound);
		_UIButtonDic["btn_ChatFlame"].SetOnClick(OnToggleBtn);
		_UIButtonDic["btn_Send"].SetOnClick(SendMsg);
		updateBadge = UpdateBadgeExceptFriends;
		ResetBtn();
		OnClickArea();
	}

	protected override void OnDestroyRun()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Reloads the announcements when a receiver exists and schedules another CheckAnnounce call 10
	/// seconds later.
	/// </summary>
	public void PollAnnounce()
	{
		if (TownInfo.receiver != null)
		{
			loopAnnounce = TownInfo.GetAnnounce();
			Invoke("CheckAnnounce", 10f);
		}
	}

	/// <summary>
	/// Runs every second through the Invoke at the end. Queued messages play at once, while a
	/// looping announcement plays after its own duration. The loop index advances only if
	/// PlayInfomation succeeds, and wraps: with 3 announcements and index 2, 3 - 1 &lt;= 2 resets
	/// it to 0.
	/// </summary>
	private void CheckAnnounce()
	{
		if (!IsNowPlay)
		{
			if (infoMsg.Count == 0)
			{
				if (loopAnnounce != null && base.isActiveAndEnabled && loopAnnounce.ContainsKey(currentLoopAnnounce))
				{
					string msg = loopAnnounce[currentLoopAnnounce].body;
					int duration = loopAnnounce[currentLoopAnnounce].duration;
					IsNowPlay = true;
					CoroutineExtensions.WaitThenCallbackRoutine(this, duration, delegate
					{
						if (PlayInfomation(msg))
						{
							if (loopAnnounce.Count - 1 <= currentLoopAnnounce)
							{
								currentLoopAnnounce = 0;
							}
							else
							{
								currentLoopAnnounce++;
							}
						}
					});
				}
			}
			else
			{
				string text = infoMsg[0];
				infoMsg.RemoveAt(0);
				IsNowPlay = true;
				PlayInfomation(text);
			}
		}
		Invoke("CheckAnnounce", 1f);
	}

	/// <summary>
	/// Puts a gray hint text in an empty input label and turns typed text white.
	/// </summary>
	private void CheckLbl()
	{
		if (_UILabelDic["lbl_inp_chat"].text == string.Empty)
		{
			_UILabelDic["lbl_inp_chat"].color = Color.gray;
			_UILabelDic["lbl_inp_chat"].text = "タップでコメント入力できます";
		}
		else
		{
			_UILabelDic["lbl_inp_chat"].color = Color.white;
		}
	}

	public void SetTargetUserName(string username)
	{
		_UILabelDic["lbl_who"].text = username;
	}

	/// <summary>
	/// Alpha 100 gives the background a translucent tint.
	/// </summary>
	public void SetBgColor(byte r, byte b, byte g)
	{
		_UISpriteDic["bg_Color"].color = new Color32(r, b, g, 100);
	}

	public void AddInfomation(string msg)
	{
		infoMsg.Add(msg);
	}

	/// <summary>
	/// Returns false and clears IsNowPlay outside the town scene or when the announce frame is
	/// hidden, so the caller keeps its loop index. Otherwise the label starts at x 400 and slides
	/// to -(width + 550): a 300-wide label ends at -850.
	/// </summary>
	public bool PlayInfomation(string msg)
	{
		if (!SceneManager._isTownScene)
		{
			IsNowPlay = false;
			return false;
		}
		if (!_AnnounceFrame.GetActive())
		{
			IsNowPlay = false;
			return false;
		}
		// The label is hidden while its text and position change, then shown again.
		_lblAnnounce.gameObject.SetActive(value: false);
		_lblAnnounce.text = msg;
		_lblAnnounce.transform.localPosition = new Vector3(400f, 0f, 0f);
		float toX = (_lblAnnounce.width + 550) * -1f;
		_lblAnnounce.gameObject.SetActive(value: true);
		LeanTween.moveLocalX(_lblAnnounce.transform.gameObject, toX, limittime).setOnComplete((Action)delegate
		{
			IsNowPlay = false;
		});
		return true;
	}

	/// <summary>
	/// Rebuilds the channel map: world and area count as read when ChatLogger has no unread
	/// entries. Instant friends not yet in the map are added as read. Friends and logged partners
	/// are only loaded once user data is ready.
	/// </summary>
	public void ResetBtn()
	{
		ChatLogger instance = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
		chatChannels[-2] = new ChatChannel(-2, "world", instance.GetNonReadCount(ChatController.CHAT_ALL) == 0);
		chatChannels[-1] = new ChatChannel(-1, "area", instance.GetNonReadCount(ChatController.CHAT_AREA) == 0);
		if (instantFriends != null)
		{
			foreach (ChatChannel instantFriend in instantFriends)
			{
				if (!IsFriendButtonAvailable(instantFriend.userId))
				{
					instantFriend.hasRead = true;
					chatChannels[instantFriend.userId] = instantFriend;
				}
			}
		}
		instantFriends.Clear();
		if (UserDataManager.gReady)
		{
			LoadFriend();
			MakeBtn();
		}
		UpdateBadgeExceptFriends();
	}

	/// <summary>
	/// Adds every friend as a read channel; an existing entry with the same id is replaced.
	/// </summary>
	private void LoadFriend()
	{
		for (int i = 0; i < UserDataManager.instance._TUserFriendListList.Length; i++)
		{
			ChatChannel chatChannel = new ChatChannel(UserDataManager.instance._TUserFriendListList[i].id, UserDataManager.instance._TUserFriendListList[i].name, hasRead: true);
			chatChannels[chatChannel.userId] = chatChannel;
		}
	}

	/// <summary>
	/// Registers each user from the chat log with the Photon chat API and creates a channel for
	/// those not already present. It then refills the friend button list, skipping the two fixed
	/// channels and users for whom NgUser returns a nonzero userid. Each button's read flag comes
	/// from that user's unread private count.
	/// </summary>
	private void MakeBtn()
	{
		PhotonChatApi.WelvevikPhotonChatApi chatApi = PhotonChatApi.WelvevikPhotonChatApi.GetInstance();
		ChatLogger chatLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
		List<UniqueUser> uniqUser = chatLogger.GetUniqUser(selfUserId);
		foreach (UniqueUser item in uniqUser)
		{
			chatApi.addFriend(item.userid.ToString());
			if (!IsFriendButtonAvailable(item.userid))
			{
				ChatChannel chatChannel = new ChatChannel(item.userid, item.name, hasRead: true);
				chatChannels[item.userid] = chatChannel;
			}
		}
		// The keys are copied first because the loop assigns read flags while going over the map.
		List<int> channelIds = new List<int>(chatChannels.Keys);
		instance.friendButtonFiller.Buttons.Clear();
		foreach (int channelId in channelIds)
		{
			if (chatChannels[channelId].userId == -2 || chatChannels[channelId].userId == -1 || NgUser.GetUser(chatChannels[channelId].userId).userid != 0)
			{
				continue;
			}
			if (chatLogger.GetNoneReadPrivateCount(chatChannels[channelId].userId, 50) == 0)
			{
				chatChannels[channelId].hasRead = true;
			}
			else
			{
				chatChannels[channelId].hasRead = false;
			}
			instance.friendButtonFiller.Buttons.Add(chatChannels[channelId]);
		}
		instance.friendButtonFiller.dirty = true;
	}

	/// <summary>
	/// Clears the message window so the filler reloads for the new channel.
	/// </summary>
	public void SetActiveChatChannel(ChatChannel channel)
	{
		_currentChannel = channel;
		ResetChatMsg();
	}

	/// <summary>
	/// Only private channels (id &gt;= 0) leave the map, so world and area can't be removed. If the
	/// removed channel was current and the panel is open, the area channel is selected so the panel
	/// always has a target.
	/// </summary>
	public void RemoveChatChannel(ChatChannel channel)
	{
		if (channel != null)
		{
			if (_currentChannel == channel)
			{
				_currentChannel = null;
			}
			if (channel.userId >= 0)
			{
				chatChannels.Remove(channel.userId);
			}
			instantFriends.Remove(channel);
			if (hasOpened && _currentChannel == null)
			{
				OnClickArea();
			}
		}
	}

	/// <summary>
	/// Selects the world channel: it resets all tabs, marks world logs read in ChatLogger, sets the
	/// title and colour, and reloads messages only when the channel actually changes.
	/// </summary>
	public void OnClickWorld()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
		AllNormal();
		if (chatChannels.ContainsKey(-2))
		{
			ChatChannel chatChannel = chatChannels[-2];
			chatChannel.buttonColorState = UIButtonColor.State.Pressed;
			_UIButtonDic["btn_world"].SetColorState(chatChannel.buttonColorState);
			ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).SetAllReaded(ChatController.CHAT_ALL);
			_UISpriteDic["Spr_R_world"].gameObject.SetActive(value: true);
			_UISpriteDic["Spr_L_world"].gameObject.SetActive(value: true);
			chatChannel.hasRead = true;
			SetTargetUserName("ワールド");
			SetBgColor(19, 66, 85);
			if (_currentChannel != chatChannel)
			{
				_currentChannel = chatChannel;
				ResetChatMsg();
			}
		}
		updateBadge();
	}

	/// <summary>
	/// Added to allNormal, so AllNormal runs it to reset the world tab.
	/// </summary>
	public void SetWorldNormal()
	{
		if (chatChannels.ContainsKey(-2))
		{
			ChatChannel chatChannel = chatChannels[-2];
			chatChannel.buttonColorState = UIButtonColor.State.Normal;
			_UIButtonDic["btn_world"].SetColorState(chatChannel.buttonColorState);
			_UISpriteDic["Spr_R_world"].gameObject.SetActive(value: false);
			_UISpriteDic["Spr_L_world"].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Same selection as OnClickAreaUISound but without the click sound, for calls made from code
	/// such as StartRun, SetOpen and RemoveChatChannel.
	/// </summary>
	public void OnClickArea()
	{
		AllNormal();
		if (chatChannels.ContainsKey(-1))
		{
			ChatChannel chatChannel = chatChannels[-1];
			chatChannel.buttonColorState = UIButtonColor.State.Pressed;
			_UIButtonDic["btn_area"].SetColorState(chatChannel.buttonColorState);
			ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).SetAllReaded(ChatController.CHAT_AREA);
			_UISpriteDic["Spr_R_area"].gameObject.SetActive(value: true);
			_UISpriteDic["Spr_L_area"].gameObject.SetActive(value: true);
			chatChannel.hasRead = true;
			SetTargetUserName("エリア");
			SetBgColor(17, 76, 7);
			if (_currentChannel != chatChannel)
			{
				_currentChannel = chatChannel;
				ResetChatMsg();
			}
		}
		updateBadge();
	}

	public void OnClickAreaUISound()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
		AllNormal();
		if (chatChannels.ContainsKey(-1))
		{
			ChatChannel chatChannel = chatChannels[-1];
			chatChannel.buttonColorState = UIButtonColor.State.Pressed;
			_UIButtonDic["btn_area"].SetColorState(chatChannel.buttonColorState);
			ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).SetAllReaded(ChatController.CHAT_AREA);
			_UISpriteDic["Spr_R_area"].gameObject.SetActive(value: true);
			_UISpriteDic["Spr_L_area"].gameObject.SetActive(value: true);
			chatChannel.hasRead = true;
			SetTargetUserName("エリア");
			SetBgColor(17, 76, 7);
			if (_currentChannel != chatChannel)
			{
				_currentChannel = chatChannel;
				ResetChatMsg();
			}
		}
		updateBadge();
	}

	/// <summary>
	/// Added to allNormal, so AllNormal runs it to reset the area tab.
	/// </summary>
	public void SetAreaNormal()
	{
		if (chatChannels.ContainsKey(-1))
		{
			ChatChannel chatChannel = chatChannels[-1];
			chatChannel.buttonColorState = UIButtonColor.State.Normal;
			_UIButtonDic["btn_area"].SetColorState(chatChannel.buttonColorState);
			_UISpriteDic["Spr_R_area"].gameObject.SetActive(value: false);
			_UISpriteDic["Spr_L_area"].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Online state comes only from the Photon chat API's OnlineUsers map.
	/// </summary>
	public bool IsOnline(int userId)
	{
		return PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(userId);
	}

	/// <summary>
	/// Ignored while _Frame is still tweening, so taps during an animation do nothing. Opening
	/// re-enables the tab colliders and marks the friend list dirty. It selects the area channel
	/// when none is current; otherwise it reloads the current channel's messages.
	/// </summary>
	public void SetOpen()
	{
		if (LeanTween.isTweening(_Frame))
		{
			return;
		}
		LeanTween.moveLocalY(_Frame, 333f, 0.5f).setEase(chatOpenTweenType);
		LeanTween.moveLocalY(_ChatList, -365f, 0.5f).setEase(chatOpenTweenType);
		LeanTween.moveLocalY(_ChatBtn, -298f, 0.5f).setEase(chatOpenTweenType);
		if (SceneManager._isTownScene)
		{
			_AnnounceFrame.SetActive(value: true);
			_AnnouncePanel.SetActive(value: true);
		}
		friendButtonFiller.dirty = true;
		_UIButtonDic["btn_world"].GetComponent<BoxCollider>().enabled = true;
		_UIButtonDic["btn_area"].GetComponent<BoxCollider>().enabled = true;
		_ChatList.SetActive(value: true);
		hasOpened = true;
		if (_currentChannel == null)
		{
			OnClickArea();
		}
		else
		{
			ResetChatMsg();
			updateBadge();
		}
	}

	/// <summary>
	/// Also skipped while _Frame tweens. OnFinishClose, run when the frame tween ends, hides the
	/// list and clears messages; the tab colliders are disabled at once.
	/// </summary>
	public void SetClose()
	{
		if (!LeanTween.isTweening(_Frame))
		{
			LeanTween.moveLocalY(_Frame, -164f, 0.5f).setEase(chatCloseTweenType).setOnComplete((Action)OnFinishClose);
			LeanTween.moveLocalY(_ChatList, -441f, 0.5f).setEase(chatCloseTweenType);
			LeanTween.moveLocalY(_ChatBtn, -298f, 0.5f).setEase(chatCloseTweenType);
			if (SceneManager._isTownScene)
			{
				_AnnounceFrame.SetActive(value: true);
				_AnnouncePanel.SetActive(value: true);
			}
			_UIButtonDic["btn_world"].GetComponent<BoxCollider>().enabled = false;
			_UIButtonDic["btn_area"].GetComponent<BoxCollider>().enabled = false;
			hasOpened = false;
		}
	}

	/// <summary>
	/// Cancels any running tweens so it always wins over a pending open or close. It moves
	/// everything further down and hides the announce frame, which also makes PlayInfomation refuse
	/// new messages.
	/// </summary>
	public void SetDeepClose()
	{
		LeanTween.cancel(_Frame);
		LeanTween.moveLocalY(_Frame, -600f, 0.2f).setOnComplete((Action)OnFinishClose);
		LeanTween.cancel(_ChatList);
		LeanTween.moveLocalY(_ChatList, -411f, 0.2f);
		LeanTween.cancel(_ChatBtn);
		LeanTween.moveLocalY(_ChatBtn, -400f, 0.2f);
		_AnnounceFrame.SetActive(value: false);
		_AnnouncePanel.SetActive(value: false);
		_UIButtonDic["btn_world"].GetComponent<BoxCollider>().enabled = false;
		_UIButtonDic["btn_area"].GetComponent<BoxCollider>().enabled = false;
		hasOpened = false;
	}

	private void OnFinishClose()
	{
		_ChatList.SetActive(value: false);
		ResetChatMsg();
	}

	/// <summary>
	/// While opening, it registers itself as the Android back-button handler so back closes the
	/// panel. Channels are rebuilt before the open animation so badges and buttons are current.
	/// </summary>
	private void OnToggleBtn()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);
		if (hasOpened)
		{
			SetClose();
			return;
		}
		ResetBtn();
		SetOpen();
		SingletonMonoBehaviour<InputManager>.instance.AddAndroidBackButtonDelegate(OnToggleBtn);
	}

	/// <summary>
	/// Removes every text element found in a fixed list of symbols. After each removal the scan
	/// restarts, because Replace changes the text-element indexes. The loop stops after a full pass
	/// finds nothing, and the result is written to both the label and the input.
	/// </summary>
	public void OnChangeInput()
	{
		string text = _UILabelDic["lbl_inp_chat"].text;
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		bool removedAny = true;
		while (removedAny)
		{
			StringInfo stringInfo = new StringInfo(text);
			removedAny = false;
			for (int i = 0; i < stringInfo.LengthInTextElements; i++)
			{
				string textElement = stringInfo.SubstringByTextElements(i, 1);
				if ("❥❤ღ💛💙💜💚💔💗💓💕💖💞💘💌😄😃😊😉😍😘😚😜😝😳😁😔😌😒😞😣😢😂😭😪😥😰😅😓😩😫😨😱😠😡😤😖😆😋😷😎😵😲😈👿😐😶😇😏👲👳👮👷💂👶👦👧👨👩👴👵👱👸☭♚♔♛♕☠❧❦⁂☏☎✆➷☺☻☹✉❀✿☸✞✟✄✃✂✖☀☂💧☁☃❅❆❄♜♝♞♟♖♗♘♙♭♮♯♨☑☒∮☝☞☜☛☚✐✏✎✒✑✍☪☽☤☣✰✯✡✩✪✫✱✲✢☄❢❣⇒⇐⇑⇓⇨⇦⇧⇩⇢⇠⇡⇣↗↘↖↙⇛⇚↕↔⇕⇔↷↺↶↻↱↰↳↲↴↵↪↩⇇⇉⇈⇊⇄⇆⇅⤵⤴✨✊✌\uFE0F✋☝\uFE0F❤\uFE0F⭐\uFE0F☀\uFE0F⛅\uFE0F☁\uFE0F⚡\uFE0F☔\uFE0F❄\uFE0F⛄\uFE0F✂\uFE0F✒\uFE0F✏\uFE0F⚽\uFE0F⚾\uFE0F⛳\uFE0F☕\uFE0F⛪\uFE0F⛺\uFE0F⛵\uFE0F⚓\uFE0F✈\uFE0F⛲\uFE0F⚠\uFE0F⛽\uFE0F♨\uFE0F⬆\uFE0F⬇\uFE0F⬅\uFE0F➡\uFE0F↗\uFE0F↖\uFE0F↪\uFE0F↘\uFE0Fℹ\uFE0F↙\uFE0F⏪↔\uFE0F⏩↕\uFE0F⏫⏬◀\uFE0F⤵\uFE0F▶\uFE0F⤴\uFE0F↩\uFE0F♿\uFE0F㊙\uFE0F㊗\uFE0FⓂ\uFE0F✅✴\uFE0F⛔\uFE0F✳\uFE0F❇\uFE0F❎➿♑\uFE0F♻\uFE0F♒\uFE0F♈\uFE0F♓\uFE0F♉\uFE0F⛎♊\uFE0F♋\uFE0F♌\uFE0F♍\uFE0F♎\uFE0F♏\uFE0F♐\uFE0F❌‼\uFE0F⁉\uFE0F❗\uFE0F❓❕❔⭕\uFE0F✖\uFE0F➕➖➗\uFE0F〽\uFE0F◼\uFE0F◻\uFE0F◾\uFE0F◽\uFE0F▪\uFE0F▫\uFE0F✔\uFE0F☑\uFE0F➰〰⚫\uFE0F⚪\uFE0F⬜\uFE0F⬛\uFE0F".Contains(textElement))
				{
					text = text.Replace(textElement, string.Empty);
					removedAny = true;
					break;
				}
			}
		}
		_UILabelDic["lbl_inp_chat"].text = (_UIInput.value = text);
	}

	/// <summary>
	/// When closed, the overall badge shows if any channel or instant friend is unread. The world
	/// and area badges always follow their channels' flags, which requires keys -2 and -1 to exist,
	/// as ResetBtn ensures.
	/// </summary>
	public void UpdateBadgeExceptFriends()
	{
		if (hasOpened)
		{
			allChatBadge.SetActive(value: false);
		}
		else
		{
			bool allRead = true;
			foreach (KeyValuePair<int, ChatChannel> chatChannel in chatChannels)
			{
				if (chatChannel.Value != null && !chatChannel.Value.hasRead)
				{
					allRead = false;
					break;
				}
			}
			if (allRead)
			{
				foreach (ChatChannel instantFriend in instantFriends)
				{
					if (!instantFriend.hasRead)
					{
						allRead = false;
						break;
					}
				}
			}
			allChatBadge.SetActive(!allRead);
		}
		if ((bool)worldChatBadge)
		{
			worldChatBadge.SetActive(!chatChannels[-2].hasRead);
		}
		if ((bool)areaChatBadge)
		{
			areaChatBadge.SetActive(!chatChannels[-1].hasRead);
		}
	}

	/// <summary>
	/// At 20 entries the oldest 10 are dropped and the start index moves back by 10: 20 entries
	/// with start 15 become 10 with start 5, then 11 after the add. Incoming messages mark the
	/// current channel unread.
	/// </summary>
	public void AddChatMsg(ChatLogData data)
	{
		if (_chatLogDataList.Count == 20)
		{
			_chatLogDataList.RemoveRange(0, 10);
			_chatLogDataStartIndex -= 10;
		}
		_chatLogDataList.Add(data);
		chatMessageFiller.state = ChatMessageFiller.State.DIRTY;
		SetCurrentChatReadFlag(read: false);
	}

	/// <summary>
	/// The filler is told to reset only when a channel is selected; with none, only the window is
	/// cleared.
	/// </summary>
	public void ResetChatMsg()
	{
		_chatLogDataStartIndex = 0;
		_chatLogDataList.Clear();
		if (_currentChannel != null)
		{
			chatMessageFiller.state = ChatMessageFiller.State.RESET;
		}
	}

	public void SetCurrentChatReadFlag(bool read)
	{
		if (_currentChannel != null)
		{
			_currentChannel.hasRead = read;
			updateBadge();
		}
	}

	/// <summary>
	/// Fills buffer from the log category of the current channel; world and area pass user id 0,
	/// private chats pass the partner's id. With no channel, buffer is left untouched.
	/// </summary>
	public void LoadChatMsg(List<ChatLogData> buffer, int limit, int offset)
	{
		if (_currentChannel != null)
		{
			switch (_currentChannel.userId)
			{
			case -2:
				ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLimitLog(buffer, ChatController.CHAT_ALL, 0, limit, offset);
				break;
			case -1:
				ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLimitLog(buffer, ChatController.CHAT_AREA, 0, limit, offset);
				break;
			default:
				ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLimitLog(buffer, ChatController.CHAT_PRIVATE, _currentChannel.userId, limit, offset);
				break;
			}
		}
	}

	/// <summary>
	/// Returns 0 when no channel is selected.
	/// </summary>
	public int GetCurrentChatLogCount()
	{
		if (_currentChannel != null)
		{
			switch (_currentChannel.userId)
			{
			case -2:
				return ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLogCount(ChatController.CHAT_ALL, 0);
			case -1:
				return ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLogCount(ChatController.CHAT_AREA, 0);
			default:
				return ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLogCount(ChatController.CHAT_PRIVATE, _currentChannel.userId);
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns null when no channel is selected; otherwise the logger's entry at offset for that
	/// category.
	/// </summary>
	public ChatLogData? GetCurrentChatLog(int offset)
	{
		if (_currentChannel != null)
		{
			switch (_currentChannel.userId)
			{
			case -2:
				return ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLog(offset, ChatController.CHAT_ALL, 0);
			case -1:
				return ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLog(offset, ChatController.CHAT_AREA, 0);
			default:
				return ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME).GetLog(offset, ChatController.CHAT_PRIVATE, _currentChannel.userId);
			}
		}
		return null;
	}

	/// <summary>
	/// The button is disabled during a send. When the inner SendMsg returns false, the button is
	/// re-enabled and the input cleared at once. On true, the button stays disabled until
	/// OnKeyWordOK or OnKeyWordNg re-enables it.
	/// </summary>
	private void SendMsg()
	{
		if (_UIButtonDic["btn_Send"].enabled)
		{
			_UIButtonDic["btn_Send"].enabled = false;
			if (!SendMsg(_UILabelDic["lbl_inp_chat"].text))
			{
				_UIButtonDic["btn_Send"].enabled = true;
				UILabel inputLabel = _UILabelDic["lbl_inp_chat"];
				string emptyText = (_UIInput.value = string.Empty);
				inputLabel.text = emptyText;
			}
		}
	}

	/// <summary>
	/// Empty or whitespace text plays an error sound. "#fps" toggles the frame-rate label, and text
	/// starting with "#info" toggles a WmInfo component; adding one also needs
	/// UserDataManager._Allowed. World and area messages go to the word check and still return
	/// false, so the caller resets the input right away. Private messages to an offline user open a
	/// dialog instead of sending.
	/// </summary>
	private bool SendMsg(string msg)
	{
		if (string.IsNullOrEmpty(msg) || string.IsNullOrEmpty(msg.Trim()))
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
			return false;
		}
		if (msg == "#fps")
		{
			if (SingletonMonoBehaviour<FrameRate>.instance.isShowChatLabel)
			{
				SingletonMonoBehaviour<FrameRate>.instance.SetChatLabelActive(false);
			}
			else
			{
				SingletonMonoBehaviour<FrameRate>.instance.SetChatLabelActive(true);
			}
			return false;
		}
		if (msg.StartsWith("#info"))
		{
			WmInfo component = base.transform.gameObject.GetComponent<WmInfo>();
			if ((bool)component)
			{
				UnityEngine.Object.Destroy(component);
			}
			else if (UserDataManager._Allowed)
			{
				base.transform.gameObject.AddComponent<WmInfo>();
			}
			return false;
		}
		if (_currentChannel == null)
		{
			return false;
		}
		if (_currentChannel.userId == -2 || _currentChannel.userId == -1)
		{
			GameLibHelper.CheckWord(msg, OnKeyWordOK, OnKeyWordNg);
			return false;
		}
		else
		{
			if (!IsOnline(_currentChannel.userId))
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
				DialogManager.OpenDialogOneButton("フレンドの状況", _currentChannel.name + "さんはオフラインです", "OK", delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.Close();
				}, delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.Close();
				});
				return false;
			}
			GameLibHelper.CheckWord(msg, OnKeyWordOK, OnKeyWordNg);
		}
		return true;
	}

	/// <summary>
	/// Called back after the word check passes. World messages stop at 100 per day, counted by
	/// ChatLogger. The sent message is appended straight to the window, without AddChatMsg, so it
	/// is neither trimmed nor marks the channel unread.
	/// </summary>
	private void OnKeyWordOK(string msg)
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 7);
		_UIButtonDic["btn_Send"].enabled = true;
		UILabel inputLabel = _UILabelDic["lbl_inp_chat"];
		string emptyText = (_UIInput.value = string.Empty);
		inputLabel.text = emptyText;
		if (_currentChannel == null)
		{
			return;
		}
		switch (_currentChannel.userId)
		{
		case -2:
		{
			ChatLogger instance = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
			if (100 <= instance.GetTodayAllChatCount())
			{
				DialogManager.OpenDialogOneButton("ワールドチャット発言回数の上限です", "ワールドチャットの発言回数は１日" + 100 + "回までとなります。\n\n[d54838]※回数制限は毎日0:00に初期化されます[-]", "OK", delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.Close();
				}, delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.Close();
				});
				return;
			}
			SingletonMonoBehaviour<ChatController>.instance.SayAll(msg);
			break;
		}
		case -1:
			SingletonMonoBehaviour<ChatController>.instance.SayArea(msg);
			break;
		default:
			SingletonMonoBehaviour<ChatController>.instance.SayPrivate(_currentChannel.userId, _currentChannel.name, msg);
			break;
		}
		ChatLogData chatLogData = new ChatLogData();
		chatLogData.from_user_id = selfUserId;
		chatLogData.from_user_name = selfUserName;
		chatLogData.message = msg;
		chatLogData.to_user_id = _currentChannel.userId;
		chatLogData.to_user_name = _currentChannel.name;
		_chatLogDataList.Add(chatLogData);
		chatMessageFiller.state = ChatMessageFiller.State.DIRTY;
	}

	/// <summary>
	/// Only re-enables sending; the input text is kept so it can be edited.
	/// </summary>
	private void OnKeyWordNg(string msg)
	{
		_UIButtonDic["btn_Send"].enabled = true;
		DialogManager.OpenDialogOneButton(string.Empty, "不適切な言葉が含まれています。", "OK");
	}

	/// <summary>
	/// Resets the stored colour state of every channel, then runs the allNormal chain to reset the
	/// tab visuals.
	/// </summary>
	public void AllNormal()
	{
		foreach (KeyValuePair<int, ChatChannel> chatChannel in chatChannels)
		{
			chatChannel.Value.buttonColorState = UIButtonColor.State.Normal;
		}
		if (allNormal != null)
		{
			allNormal();
		}
	}

	public bool IsFriendButtonAvailable(int userId)
	{
		return chatChannels.ContainsKey(userId);
	}

	/// <summary>
	/// Announces the first result whose equipment rarity is at least 4 to world chat and returns
	/// its id. Returns 0 if none qualifies or the array is null or empty. Any later qualifying
	/// results are not announced.
	/// </summary>
	public int CheckGachaResult(TGachaResult[] LastGachaResult)
	{
		if (LastGachaResult == null || LastGachaResult.Length == 0)
		{
			return 0;
		}
		foreach (TGachaResult row in LastGachaResult)
		{
			MEquip mEquipById = DatabaseHelper.GetMEquipById(row.id.ToString());
			int minRare = 4;
			if (mEquipById.rare >= minRare)
			{
				SingletonMonoBehaviour<ChatController>.instance.SaySystemAll(selfUserName + "さんが" + mEquipById.name + "☆" + mEquipById.rare + "を獲得!!");
				return row.id;
			}
		}
		return 0;
	}

	/// <summary>
	/// Both switches do nothing when no panel instance exists; they choose between the send button
	/// and the offline button.
	/// </summary>
	public static void SetOnline()
	{
		if (!(instance == null))
		{
			instance._SwitcherRootDic["swt_btn"].Activate("btn_Send");
		}
	}

	public static void SetOffline()
	{
		if (!(instance == null))
		{
			instance._SwitcherRootDic["swt_btn"].Activate("btn_Offline");
		}
	}

	private static int GetTLSCapacity()
	{
		List<IntPtr> keys = new List<IntPtr>();
		int keyCount = 0;
		while (true)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(4);
			keys.Add(intPtr);
			if (pthread_key_create(intPtr, IntPtr.Zero) != 0)
			{
				break;
			}
			keyCount++;
		}
		for (int i = 0; i < keys.Count; i++)
		{
			if (i < keyCount)
			{
				pthread_key_delete(keys[i]);
			}
			Marshal.FreeHGlobal(keys[i]);
		}
		return keyCount;
	}
}
