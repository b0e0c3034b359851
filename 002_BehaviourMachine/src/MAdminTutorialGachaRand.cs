using System;

//====================================================================================================
/*!
	@file	MAdminTutorialGachaRand.cs
	@brief	マスタデータ_チュートリアルガチャ抽選クラス
	@note
					m_admin_tutorial_gacha_rand
*/
//====================================================================================================
[System.Serializable]
public class MAdminTutorialGachaRand : BaseMAdminTutorialGachaRand
{
}
