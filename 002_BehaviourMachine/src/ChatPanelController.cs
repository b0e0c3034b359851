/*
 * Drives a sliding chat panel. Its open button plays a TweenPosition forward or back and swaps the
 * button's sprites. The help entry sends a "help" command through PhotonManager, posts "help" to
 * the battle chat and closes the panel half a second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatPanelController : SingletonMonoBehaviour<ChatPanelController>
{
	public UIButton _UIButtonOpen;
	public UIButton _UIButtonHelp;
	public UILabel _UILabelHelp;

	private TweenPosition _TweenPosition;
	private bool _CurOpen;
	private List<UIButton> _UIButtonChatList = new List<UIButton>();
	private bool _PushHelpFlag;


	protected override void Awake()
	{
		base.Awake();

		_TweenPosition = this.GetComponent<TweenPosition>();

		EventDelegate.Set( _UIButtonOpen.onClick, OnClick );

		_UIButtonChatList.AddRange( this.GetComponentsInChildren<UIButton>() );
		// The open button is also a child, so it is taken out of the chat button list.
		_UIButtonChatList.Remove( _UIButtonOpen );

		_PushHelpFlag = false;
	}


	private void OnClick()
	{

		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 5 );	

		if( _CurOpen )
		{
			this.Close();
		}
		else
		{
			this.Open();
		}
	}


	public void Open()
	{
		// Help is greyed out with four or more players or once it has been sent; _PushHelpFlag is
		// reset only in Awake, so help works once per panel.
		if( BattleCharacterList.players.Count >= 4 )
		{
			_UIButtonHelp.isEnabled = false;
			_UILabelHelp.color = Color.gray;
		}else{
			if( _PushHelpFlag )
			{
				_UIButtonHelp.isEnabled = false;
				_UILabelHelp.color = Color.gray;
			}else{
				_UIButtonHelp.isEnabled = true;
				_UILabelHelp.color = new Color( 1f, 1f, 1f, 1f );
			}
		}

		_TweenPosition.PlayForward();
		_CurOpen = true;
		OpenSprite( true );
	}


	public void Close()
	{
		_TweenPosition.PlayReverse();
		_CurOpen = false;
		OpenSprite( false );
	}

	
	public void OpenSprite( bool isOpen )
	{
		string img = string.Empty;
		if( isOpen )
		{
			img = "open";
		}else{
			img = "close";
		}

		// For example, when open this gives btn_chat_open_off for idle, hover and disabled, and
		// btn_chat_open_on when pressed.
		_UIButtonOpen.normalSprite = "btn_chat_" + img + "_off";
		_UIButtonOpen.hoverSprite = "btn_chat_" + img + "_off";
		_UIButtonOpen.pressedSprite = "btn_chat_" + img + "_on";
		_UIButtonOpen.disabledSprite = "btn_chat_" + img + "_off";
	}


	public void OnDisableHelp()
	{
		if( BattleCharacterList.players.Count >= 4 ) return;

		PhotonManager.SendCommand( "help" );
		_UIButtonHelp.isEnabled = false;
		_UILabelHelp.color = Color.gray;
		_PushHelpFlag = true;

		SingletonMonoBehaviour<BattleChatManager>.instance.SetChat( "help" );

		this.WaitThenCallbackRoutine( 0.5f, () => {
			this.Close();
		} );

	}
}
