/*
 * Fills the shop ticket confirmation using labels assigned in the inspector. It shows wording
 * chosen by ticket state, every ticket's effect description and an optional validity end. It also
 * stores a detail page URL from the first ticket, which OpenDetailWebView later opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class dialog_body_shop_ticket_confirm : MonoBehaviour
{
	public UILabel lbl_txt;
	public UILabel lbl_validEndTime;
	public UILabel lbl_message;
	public int ticketDialogueType;
	string detailUrl;
	
	/// <summary>
	/// Sets the body.
	/// </summary>
	public void SetBody(ShopTicketType gachaTicketType , List<ShopTicketResult> shopTicket , int validDays , string validEndTime)
	{
		// Init clears every label and the URL so that text from an earlier call, such as the
		// cannot-buy message, does not remain.
		Init();
		string nextText   = string.Empty;
		string finalelyText = string.Empty;
		switch(gachaTicketType){
			case ShopTicketType.not_have_ticket :
			nextText = "この商品を購入すると、\n";
			finalelyText = "の効果を得ることができます。\n";
			break;
			
			case ShopTicketType.have_ticket_additional_purchase :
			nextText = "この商品を購入すると、\n";
			finalelyText = "の効果を延長させることができます。\n";		
			break;
							
			case ShopTicketType.have_ticket_not_additional_purchase :
			nextText = "この商品の効果により\n";
			finalelyText = "の効果が得られています。\n";	
			lbl_message.text = "すでに所持しているので購入できません。";
			break;
			
			// Unknown states log an error and fall back to the not-owned wording.
			default:
			Debug.LogError("dialog_body_shop_ticket_confirm SetBody Default");
			nextText = "この商品を購入すると、\n";
			finalelyText = "の効果を得ることができます。\n";
			break;
		}
		
		string commodity = string.Empty;
		foreach( var itr in shopTicket)
		{
			commodity = commodity + itr.effect_description + "\n";
		}
		
		lbl_txt.text = nextText + commodity + finalelyText;
		
		if(!string.IsNullOrEmpty(validEndTime))
		{
			lbl_validEndTime.text = "現在" + validEndTime + "まで有効です。";
		}
		
		// shopTicket must hold at least one entry; an empty list throws here.
		detailUrl = shopTicket[0].description_url;
	}
	
	/// <summary>
	/// Inits the label.
	/// </summary>
	private void Init()
	{
		lbl_txt.text = string.Empty;
		lbl_validEndTime.text = string.Empty;
		lbl_message.text = string.Empty;
		detailUrl = string.Empty;
	}
	
	/// <summary>
	/// Opens the detail web view.
	/// </summary>
	public void OpenDetailWebView()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
		GetComponentInChildren<BoxCollider>().enabled = false;
		// The collider is re-enabled after 2 only if this component still exists, since Unity
		// treats a destroyed object as null.
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance , 2f , () => { if(this != null){GetComponentInChildren<BoxCollider>().enabled = true;} });
		
		SingletonMonoBehaviour<WebView>.instance.OpenPage(HttpClient.baseUrl + detailUrl);
	}
}
