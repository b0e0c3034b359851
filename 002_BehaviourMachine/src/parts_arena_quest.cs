/*
 * Builds one selectable arena quest row showing its name, level, ticket cost, a new or complete
 * badge and its reward icons. Clicking the row background plays a sound and resets every other row
 * in parts_body_quest_select.partsArenaQuestList to the plain background. It then marks this row
 * as selected and passes the quest to the caller's callback. If the quest's carry item is not the
 * arena ticket, an error dialog sends the player back to the title scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class parts_arena_quest : UIParts2
{
	/// <summary>
	/// The click handler compares this reference with each row's mQuest to tell this row apart from
	/// the others.
	/// </summary>
	public MQuest mQuest;

	protected override void AwakeRun()
	{
		base.AwakeRun ();
		// The icons are collected right away, but their colliders are turned off two frames later.
		// This keeps reward icons inside the row from taking clicks.
		parts_all_icon[] cardIcons = GetComponentsInChildren<parts_all_icon>();
		
		StartCoroutine( Util.Wait2Frame( () => {
			
			foreach( parts_all_icon icon in cardIcons )
			{
				BoxCollider collider = icon.gameObject.GetComponentInChildren<BoxCollider>();
				if( collider != null )
				{
					collider.enabled = false;
				}
			}
		}));
	}

	public void SetLabel( System.Action< MQuest > action, int sinkoudo, MQuest row )
	{
		mQuest = row;
		
		// SetCardIcon waits one frame before reading mQuest, so mQuest must already hold the row
		// assigned just above.
		StartCoroutine( SetCardIcon( sinkoudo ));

		_UIButtonDic[ "swt_bg" ].SetOnClick( () =>
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0);

			// Rows are compared by reference. A row holding the same MQuest object as this one
			// keeps its current background.
			for( int i = 0; i < parts_body_quest_select.partsArenaQuestList.Count; i++ )
			{
				if( parts_body_quest_select.partsArenaQuestList[ i ].mQuest != mQuest )
				{
					parts_body_quest_select.partsArenaQuestList[ i ].SetNoSelectBg();
				}
			}

			_SwitcherRootDic[ "swt_bg" ].Activate( "spr_bg_selected" );

			action( row );

		}, false, false );

		_UILabelDic[ "lbl_area_name" ].text = row.name.ToString();

		_UILabelDic[ "lbl_lv" ].text = "Lv " + row.rank.ToString();

		// On a mismatch the name, level and click handler are already set, but the ticket label
		// and badges are left untouched because of the early return.
		if( row.carry_item_id != UserDataManager.ARENA_TICKER_ID )		// 激闘予備チケットのID
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0);
			
			Debug.LogError( "規定外の激闘チケットID = " + row.carry_item_id ); 
			
			DialogManager.OpenDialogOneButton("闘技場エラー", "初期化エラーが発生しました。タイトルへ戻ります。", "OK", () => {
				
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0);
				SceneManager.LoadTitleScene();
				DialogManager.Close();
				
			}, () => {
				
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0);
				SceneManager.LoadTitleScene();
				DialogManager.Close();
			});
			
			return;
		}
		else
		{
			_UILabelDic[ "lbl_use_ticket" ].text = row.carry_item_num.ToString();
		}

		// A value of 0 shows the new badge, 1 shows the complete badge and 2 hides both. Any other
		// value leaves both badges as they were.
		switch( sinkoudo )
		{
		case 0:
			_UISpriteDic[ "spr_new" ].gameObject.SetActive( true );
			_UISpriteDic[ "spr_complete" ].gameObject.SetActive( false );
			break;
		case 1:
			_UISpriteDic[ "spr_new" ].gameObject.SetActive( false );
			_UISpriteDic[ "spr_complete" ].gameObject.SetActive( true );
			break;
		case 2:
			_UISpriteDic[ "spr_new" ].gameObject.SetActive( false );
			_UISpriteDic[ "spr_complete" ].gameObject.SetActive( false );
			break;
		default:
			break;
		}
	}

	private IEnumerator SetCardIcon( int sinkoudo )
	{
		yield return 0;
		parts_all_icon[] cardIcons = GetComponentsInChildren<parts_all_icon>();
		IList<MQuestReward> _QuestReward = DatabaseHelper.GetQuestRewardList( mQuest.quest_id.ToString() );
		List<MQuestReward> currentQuestReward = new List<MQuestReward>();

		foreach( MQuestReward data in _QuestReward )
		{
			// Experience and gold rewards are never shown. With progress 0 or 2 every other reward
			// is listed, while progress 1 lists only rows whose first_flag is 0.
			if( sinkoudo == 0 || sinkoudo == 2 )
			{
				if( data.commodity_type != (int)CommodityType.exp && data.commodity_type != (int)CommodityType.gold )
				{
					currentQuestReward.Add( data );
				}
			}
			else
			{
				if( data.first_flag == 0 && data.commodity_type != (int)CommodityType.exp && data.commodity_type != (int)CommodityType.gold )
				{
					currentQuestReward.Add( data );
				}
			}
		}

		// Every icon is hidden first, so icons beyond the reward count stay hidden. For example, 2
		// rewards and 4 icons leave icons 2 and 3 off.
		for( int i = 0; i < cardIcons.Length; i++ )
		{
			cardIcons[i].gameObject.SetActive( false );
		}
		
		for( int i = 0; i < currentQuestReward.Count; i++ )
		{
			cardIcons[i].SetActiveTransition( true );
			cardIcons[i].SetCommodity( currentQuestReward[i].commodity_type, currentQuestReward[i].commodity_id );
			cardIcons[i].SetLabel( "x" + currentQuestReward[i].commodity_num.ToString() );
		}
	}
	public void SetNoSelectBg()
	{
		_SwitcherRootDic[ "swt_bg" ].Activate( "spr_bg" );
	}

	/// <summary>
	/// Unlike SetNoSelectBg, this activates the selected sprite directly instead of going through
	/// the switcher.
	/// </summary>
	public void SetYesSelectBg()
	{
		_UISpriteDic[ "spr_bg_selected" ].gameObject.SetActive( true );
	}
}
