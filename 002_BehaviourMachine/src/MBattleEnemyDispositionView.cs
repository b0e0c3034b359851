using System;

//====================================================================================================
/*!
	@file	MBattleEnemyDispositionView.cs
	@brief	マスタデータ_敵パーティ表示設定クラス
	@note
					m_battle_enemy_disposition_view
*/
//====================================================================================================
[System.Serializable]
public class MBattleEnemyDispositionView : BaseMBattleEnemyDispositionView
{
}
