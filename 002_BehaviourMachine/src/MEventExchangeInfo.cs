using System;

//====================================================================================================
/*!
	@file	MEventExchangeInfo.cs
	@brief	マスタデータ_イベント交換情報
	@note
					m_event_exchange_info
*/
//====================================================================================================
[System.Serializable]
public class MEventExchangeInfo : BaseMEventExchangeInfo
{
}
