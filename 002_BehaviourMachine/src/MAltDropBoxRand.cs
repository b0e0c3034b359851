using System;

//====================================================================================================
/*!
	@file	MAltDropBoxRand.cs
	@brief	マスタデータ_代わりにドロップ抽選クラス
	@note
					m_alt_drop_box_rand
*/
//====================================================================================================
[System.Serializable]
public class MAltDropBoxRand : BaseMAltDropBoxRand
{
}
