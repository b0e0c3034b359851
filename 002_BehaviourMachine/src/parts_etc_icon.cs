/*
 * Draws an icon for a commodity that is not an item or equipment, such as experience, gold or
 * points. SetEtcIcon wraps the type and id in EtcIconData, hides the new badge and label, then
 * calls Substantiate. Substantiate checks the type against the database and loads a fixed texture
 * from Resources for it. The commodity id is stored, but only the type decides the picture.
 */
using UnityEngine;

public class EtcIconData
{
	public int _CommodityType;
	public int _CommodityId;

	public EtcIconData(int aCommodityType, int aCommodityId)
	{
		_CommodityType = aCommodityType;
		_CommodityId = aCommodityId;
	}
}

public class MEtcIcon
{
	public StData stData;

	public MEtcIcon(StData aStData)
	{
		stData = aStData;
	}
}

public class parts_etc_icon : parts_icon<parts_etc_icon>
{
	private void Init()
	{
		if (_UISpriteDic.ContainsKey("spr_new")) _UISpriteDic["spr_new"].gameObject.SetActive(false);
		SetShowLabel(false);
	}

	/// <summary>
	/// These icons have no description popup, so there is nothing to return.
	/// </summary>
	public override parts_popup GetPopup() 
	{
		return null;
	}

	public override void Substantiate(System.Object aObj)
	{
		// A direct cast, so any object other than EtcIconData throws InvalidCastException.
		var l_EtcIconData = (EtcIconData)aObj;
		var l_MCommodityType = DatabaseHelper.GetCommodityType(l_EtcIconData._CommodityType);
		// An unknown type logs an error and returns, leaving the previous texture in place.
		if (l_MCommodityType == null)
		{
			Debug.LogError("etcIcon mCommodityType " + l_EtcIconData._CommodityType + "は存在しない");
			return;
		}
		// The enum comes from the database record's id, not from the raw input value.
		var l_CommodityType = (CommodityType)l_MCommodityType.id;

		var l_Path = string.Empty;
		// A type without a case here leaves the path as string.Empty.
		switch (l_CommodityType)
		{
			case CommodityType.exp:				l_Path = GetPathExpIcon();							break;
			case CommodityType.gold:			l_Path = GetPathGoldIcon();							break;
			case CommodityType.dia:				l_Path = GetPathKakinsekiIcon();					break;
			case CommodityType.gachap:			l_Path = GetPathMuryouGachaPointIcon();				break;
			case CommodityType.eventp:			l_Path = GetPathEventPointIcon();					break;
			case CommodityType.m_title:			l_Path = GetPathHonorIcon();						break;
			case CommodityType.m_gacha_ticket:	l_Path = GetPathGachaTicketIcon();					break;
		}

		var l_Texture = Resources.Load(l_Path) as Texture2D;
		_UITextureDic["tex_etc_icon"].mainTexture = l_Texture;
	}

	public void SetEtcIcon(int aCommodityType, int aCommodityId)
	{
		_Obj = new EtcIconData(aCommodityType, aCommodityId);
		// Init runs first, so the badge and label are hidden even when the type lookup fails and
		// Substantiate returns early.
		Init();
		Substantiate(_Obj);
	}
	private static string GetPathExpIcon()				{ return "LocalData/EtcIcon/exp_128"; }
	private static string GetPathGoldIcon()				{ return "LocalData/EtcIcon/gold_128"; }
	private static string GetPathKakinsekiIcon()		{ return "LocalData/EtcIcon/kakinseki_128"; }
	private static string GetPathMuryouGachaPointIcon()	{ return "LocalData/EtcIcon/gacha_coin_128"; }
	private static string GetPathEventPointIcon()		{ return "LocalData/EtcIcon/Event_Point_128"; }
	private static string GetPathHonorIcon()			{ return "LocalData/EtcIcon/Honor_128"; }
	private static string GetPathGachaTicketIcon()		{ return "LocalData/EtcIcon/gacha_ticket_128"; }
}
