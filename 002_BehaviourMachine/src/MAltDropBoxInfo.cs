using System;

//====================================================================================================
/*!
	@file	MAltDropBoxInfo.cs
	@brief	マスタデータ_代替えドロップ情報
	@note
					m_alt_drop_box_info
*/
//====================================================================================================
[System.Serializable]
public class MAltDropBoxInfo : BaseMAltDropBoxInfo
{
}
