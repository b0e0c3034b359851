/*
 * Fills one row of a paged ranking list and asks the list for the next page when the last row of a
 * page is filled. Substantiate gets each row's data from the scroll controller, takes the row
 * index from its parent's name, and calls SetPlate. SetPlate sets the user icon, the frame, the
 * rank badge, and the name, score and equip icon for the mode. The layout follows the static
 * parts_ranking_user_plate_list.gMode. SetPlate with aMyRank true serves the player's own record,
 * where the ranking may be null.
 */
using UnityEngine;

public class parts_ranking_user_plate : UINewScrollElementParts
{
	[ReadOnly]
	public int _ParentId;
	
	[ReadOnly]
	public parts_user_icon _parts_user_icon;
	[ReadOnly]
	public parts_equip_icon _parts_equip_icon;
	
	[ReadOnly]
	public RankingData _Ranking;
	
	/// <summary>
	/// パネルにデータをセットする
	/// </summary>
	/// <param name="aRanking">ランキングデータ</param>
	/// <param name="aMyRank">自分の順位ならばtrue</param>
	public void SetPlate (RankingData aRanking, bool aMyRank = false)
	{
		if (!_parts_user_icon) _parts_user_icon = GetParts<parts_user_icon>("parts_user_icon");
		
		_Ranking = aRanking;
		
		//自分の順位処理
		if (aMyRank)
		{
			// In the own-record path aRanking may be null, so the icon is built from the current
			// user's data, and only if the icon has not loaded yet.
			UserData userData = UserDataManager.instance._UserDataCur;
			
			//プレイヤーアイコンの作成
			if (!_parts_user_icon.IsIconLoaded)
			{
				_parts_user_icon.SetUserIcon(
					userData.t_user_character.gender, 
					userData.t_user_character.hair, 
					userData.t_user_character.face,
					UserDataManager.equipHead.equip_id,
					UserDataManager.equipBody.equip_id
				);
			}
			
			//順位板は「その他」のみ
			_SwitcherRootDic["swt_Lank"].Activate("Lank_Other");
			
			if (aRanking == null) {
					_UILabelDic["lbl_Other"].text = "-";
			} else{
					_UILabelDic["lbl_Other"].text = aRanking.rank.ToString();
			}
			
			//状態アイコンはモード別
			switch (parts_ranking_user_plate_list.gMode)
			{
					case parts_ranking_user_plate_list.Mode.weapon_ranking:
					case parts_ranking_user_plate_list.Mode.contribute_ranking:
							_SwitcherRootDic["swt_flame"].Activate("flame_Player_Normal");
							break;
					case parts_ranking_user_plate_list.Mode.event_ranking:
							_SwitcherRootDic["swt_flame"].Activate("flame_Player_Event");
							break;
			}
			
			//プレイヤーアイコンのコールバック登録
			_parts_user_icon.SetOnLongClick(()=>
			{
			});
		}
		else
		{
			// On this path aRanking and its user_data, headEquip and bodyEquip must be non-null.
			UserData userData = UserDataManager.instance._UserDataCur;
			
			//bodyEquipとheadEquipはランキング情報から取得する
			_parts_user_icon.SetUserIcon(aRanking.user_data.gender, aRanking.user_data.hair, aRanking.user_data.face, aRanking.user_data.headEquip.equip_id, aRanking.user_data.bodyEquip.equip_id);
			
			//自分だった場合
			if (aRanking.user_id == userData.t_user.id){
					// A row belonging to the current user gets the player frame for the list mode
					// instead of a podium frame; its rank badge below still follows its rank.
					switch (parts_ranking_user_plate_list.gMode)
					{
							case parts_ranking_user_plate_list.Mode.weapon_ranking:
							case parts_ranking_user_plate_list.Mode.contribute_ranking:
									_SwitcherRootDic["swt_flame"].Activate("flame_Player_Normal");
									break;
							case parts_ranking_user_plate_list.Mode.event_ranking:
									_SwitcherRootDic["swt_flame"].Activate("flame_Player_Event");
									break;
					}
			} else {
					// Ranks 1, 2 and 3 pick the gold, silver and bronze frames; rank 4 or any
					// other value falls to flame_Other.
					if (aRanking.rank == 1){
							_SwitcherRootDic["swt_flame"].Activate("flame_Gold");
					} else if (aRanking.rank == 2){
							_SwitcherRootDic["swt_flame"].Activate("flame_Shilver");
					} else if (aRanking.rank == 3){
							_SwitcherRootDic["swt_flame"].Activate("flame_Bronze");
					} else {
							_SwitcherRootDic["swt_flame"].Activate("flame_Other");
					}
			}
			
			//１~３位と４位以下でラベル文字列変更
			if (aRanking.rank == 1){
					_SwitcherRootDic["swt_Lank"].Activate("Lank_Gold");
					_UILabelDic["lbl_Gold"].text = aRanking.rank.ToString();
			} else if (aRanking.rank == 2){
					_SwitcherRootDic["swt_Lank"].Activate("Lank_Shilver");
					_UILabelDic["lbl_Shilver"].text = aRanking.rank.ToString();
			} else if (aRanking.rank == 3){
					_SwitcherRootDic["swt_Lank"].Activate("Lank_Bronze");
					_UILabelDic["lbl_Bronze"].text = aRanking.rank.ToString();
			} else {
					_SwitcherRootDic["swt_Lank"].Activate("Lank_Other");
					_UILabelDic["lbl_Other"].text = aRanking.rank.ToString();
			}
			
			//プレイヤーアイコンのコールバック登録
			_parts_user_icon.SetOnLongClick(()=>
			{
					// Reads the _Ranking field when the long click happens, so a reused plate
					// opens the data from its latest SetPlate call.
					DialogManager.OpenUserInfoDetail(_Ranking.user_data, true);
			});
		}
		
		//モード別ディスプレイセット
		switch (parts_ranking_user_plate_list.gMode)
		{
			case parts_ranking_user_plate_list.Mode.weapon_ranking:
				_SwitcherRootDic["swt_status"].Activate("status_weapon");

				// The equip icon is found and set up inside a callback passed to
				// WaitThenCallbackRoutine with 0. That work therefore happens when the callback
				// runs, not during SetPlate. The lambda keeps this call's aRanking and aMyRank.
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, ()=>
				{
					//武器アイコンセット
					if (!_parts_equip_icon) _parts_equip_icon = GetParts<parts_equip_icon>("parts_equip_icon");
					
					// An unranked own record hides the icon; every other row shows it.
					if (aMyRank){
							//未ランクインだったら非表示に
							if (aRanking == null){
									_parts_equip_icon.gameObject.SetActive(false);
							} else{
									_parts_equip_icon.gameObject.SetActive(true);
							}
					} else {
							_parts_equip_icon.gameObject.SetActive(true);
					}
					
					// SetTUserEquip runs only while the icon is active, which skips the null
					// aRanking of an unranked own record.
					if (_parts_equip_icon.gameObject.activeSelf){
							_parts_equip_icon.SetTUserEquip(aRanking.rankedEquip, false); 
					}
					
					_parts_equip_icon.SetShowEquipped(false);
					_parts_equip_icon.SetShowDressEquipped(false);
					
					_parts_equip_icon.SetOnClick(()=>
					{
							// A tap toggles the list's shared small description popup.
							_parts_equip_icon.TogglePopUp(parts_ranking_user_plate_list.instance._parts_equip_small_description);
					});
					
					//長押しコールバック
					_parts_equip_icon.SetOnLongClick(()=>
					{
							DialogManager.OpenEquipDetail(aRanking.rankedEquip);
					});
				});
				
				// An unranked own record has no entry, so the current user's name is shown; the
				// contribute and event cases do the same and show "-" as the score.
				if (aMyRank && aRanking == null){
						_UILabelDic["lbl_UserName_weapon"].text = UserDataManager.instance._UserDataCur.t_user.name;
				} else {
						_UILabelDic["lbl_UserName_weapon"].text = aRanking.user_data.name;
				}
				break;
				
			case parts_ranking_user_plate_list.Mode.contribute_ranking:
				_SwitcherRootDic["swt_status"].Activate("status_contribute");
				
				if (aMyRank && aRanking == null){
						_UILabelDic["lbl_UserName_contribute"].text = UserDataManager.instance._UserDataCur.t_user.name;
						_UILabelDic["lbl_score_contribute"].text = "-";
				} else {
						_UILabelDic["lbl_UserName_contribute"].text = aRanking.user_data.name;
						_UILabelDic["lbl_score_contribute"].text = aRanking.displayScore.ToString();
				}
				break;
				
			case parts_ranking_user_plate_list.Mode.event_ranking:
				_SwitcherRootDic["swt_status"].Activate("status_event");
				
				if (aMyRank && aRanking == null){
						_UILabelDic["lbl_UserName_event"].text = UserDataManager.instance._UserDataCur.t_user.name;
						_UILabelDic["lbl_score_event"].text = "-";
				} else {
						_UILabelDic["lbl_UserName_event"].text = aRanking.user_data.name;
						_UILabelDic["lbl_score_event"].text = aRanking.displayScore.ToString();
				}
				break;
		}
	}

	public override void Substantiate(object aObj)
	{
		var aRanking = aObj as RankingData;

		// The parent's name, converted with ToInt, is the row index; for example, a parent named
		// "19" gives _ParentId 19.
		_ParentId = transform.parent.name.ToInt();

		// The next page is requested only when all three hold. This row must be the controller's
		// last dummy element, and parts_ranking_my_record.instance._Self must be false. The index
		// must also end in 9: parent "19" gives 19 % 10 == 9 and calls GetNextPage, while "15"
		// does not.
		if (_NewScrollElementDummy._ElementNumber == _NewScrollElementDummy._NewScrollController._ScrollElemntDummyList.Count - 1)
		{
			if (!parts_ranking_my_record.instance._Self)
			{
				if (_ParentId % 10 == 9)
				{
					parts_ranking_user_plate_list.instance.GetNextPage();
				}
			}
		}

		// An aObj that is not a RankingData becomes null here and is still passed on as a normal
		// row.
		SetPlate(aRanking);
	}
}
