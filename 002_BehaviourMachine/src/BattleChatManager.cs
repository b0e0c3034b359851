/*
 * Shows chat messages as speech bubbles over player characters. SetChat hands the local player's
 * view id and text to whatever handler is attached to chatAction. SetFukidasiChat takes a view id
 * and text, hides any bubble already showing for that player, and fills a free bubble. The bubbles
 * are the child BattleChatObj components, gathered once in Start (inactive ones included). An
 * inactive bubble counts as free, and an active one as in use.
 */
using UnityEngine;

public class BattleChatManager : SingletonMonoBehaviour<BattleChatManager>
{
	BattleChatObj[] battleChatObjs;

	public System.Action<int, string> chatAction;

	void Start()
	{
        battleChatObjs = GetComponentsInChildren<BattleChatObj>(true);
	}

	public void SetChat(string chatMessage)
	{
		int viewId = PlayerCharacter.LocalPlayer.photonView.viewID;
		// A handler must be attached to chatAction before the first call, because this line is the
		// only path from here to the bubbles.
		chatAction.Invoke(viewId, chatMessage);
	}

	public void SetFukidasiChat(int viewId, string chatMessage)
	{
		BattleCharacter bchara = BattleCharacterList.GetCharacterByViewId(viewId);
		// Unknown view ids and characters that are not PlayerCharacter are dropped without showing
		// anything.
		if (bchara == null || bchara is PlayerCharacter == false)
			return;

		// 起動中のフキダシ
		BattleChatObj onChatObj = GetChatObj(viewId, true);
		if (onChatObj != null)
		{	// 既にチャットにセットされた場合、フキダシを一時非表示にして、新しいフキダシを表示する
			onChatObj.gameObject.SetActive(false);
		}

		// 使用していないフキダシ
		BattleChatObj freeChatObj = GetChatObj(viewId, false);
		// Activated first: an inactive bubble cannot start its fade and close coroutines.
		freeChatObj.gameObject.SetActive(true);
		// The match is a case-sensitive substring test, so any text containing "help", such as
		// "helpme", shows the help bubble and not the text.
		if (chatMessage.Contains("help"))
		{
			freeChatObj.ActiveHelp(bchara as PlayerCharacter);
		}
		else
		{

			freeChatObj.ActiveChat(chatMessage, bchara as PlayerCharacter);
		}
	}

	/// <summary>
	/// With isActiveObj true, returns the active bubble whose curPlayer has this view id. With
	/// false, returns the first inactive bubble and ignores viewId. Returns null when nothing
	/// matches.
	/// </summary>
	BattleChatObj GetChatObj(int viewId, bool isActiveObj)
	{
		foreach (BattleChatObj chatObj in battleChatObjs)
		{
			if (chatObj.gameObject.activeSelf == isActiveObj)
			{
				if (isActiveObj)
				{
					int chatObjViewId = chatObj.curPlayer.photonView.viewID;
					if (chatObjViewId == viewId)
					{
						return chatObj;
					}
				}
				else
				{
					return chatObj;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Activates bubbles in array order and stops at the first one that is already active.
	/// </summary>
	public void ShowBattleChat(BattleCharacter character)
	{
		foreach (BattleChatObj battleChatObj in battleChatObjs)
		{
			if (battleChatObj.gameObject.activeSelf)
				return;

			battleChatObj.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Deactivates bubbles in array order and stops at the first one that is already inactive.
	/// </summary>
	public void HideBattleChat(BattleCharacter character)
	{
		foreach (BattleChatObj battleChatObj in battleChatObjs)
		{
			if (battleChatObj.gameObject.activeSelf == false)
				return;

			battleChatObj.gameObject.SetActive(false);
		}
	}
}
