/*
 * Shows a ranking from the server one page at a time, for the weapon, contribute or event ranking
 * chosen through the static gMode and gWeapon, appending each page's entries to the
 * "scr_ranking_user_plate" scroll controller. _ApiRanking doubles as an in-flight guard: GetPage
 * creates it and refuses to send while it is set, and each callback clears it only if it is still
 * the request captured at send time, so replies to requests discarded by Reload or GetMyRanking
 * are ignored. On success the list is shown and either the personal record panel is filled or, for
 * a self-centred fetch, the list is centred on the user's own row. On failure an empty-state label
 * replaces the arrows and the record.
 */
using UnityEngine;

public class parts_ranking_user_plate_list : parts_list_base
{
	public enum Mode
	{
		weapon_ranking,
		contribute_ranking,
		event_ranking,
	}

	public enum Weapon
	{
		sword,
		hammer
	}

	private ApiRanking _ApiRanking;
	/// <summary>
	/// Mirrors OnEnableRun/OnDisableRun so other code can test whether the list is on screen
	/// without a reference to it.
	/// </summary>
	public static bool isEnable;
	public static Mode gMode;
	public static Weapon gWeapon;
	/// <summary>
	/// Passed to CreateNewScrollElement; true only for the first batch after a reset, and cleared
	/// once any page arrives.
	/// </summary>
	public bool _Reposition;
	/// <summary>
	/// 1-based page index sent with each request; Reload and GetMyRanking reset it to 1, and
	/// GetNextPage raises it by one.
	/// </summary>
	public int _CurPage = 1;
	[ReadOnlyAttribute]
	public parts_equip_small_description _parts_equip_small_description;

	public UILabel noneUser;
	public UISprite up;//上
	public UISprite down;//下

	public static parts_ranking_user_plate_list instance = null;
	/// <summary>
	/// true shows the empty-state label and hides the arrows and the personal record; false does
	/// the reverse, so the two states never show together.
	/// </summary>
	public void NoneUser(bool b){
		if(parts_body_ranking.instance!=null){
			parts_body_ranking.instance._parts_ranking_my_record.SetActive(!b);
		}
		noneUser.gameObject.SetActive(b);

		up.gameObject.SetActive(!b);
		down.gameObject.SetActive(!b);
	}

	protected override void AwakeRun(){
		base.AwakeRun();

		// Set in Awake and never cleared here, so the static keeps pointing at the most recently
		// awakened list.
		instance=this;
	}
	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		isEnable = true;
	}
	
	protected override void OnDisableRun()
	{
		base.OnDisableRun();
		
		isEnable = false;
	}

public void Reload(){
		_NewScrollControllerDic["scr_ranking_user_plate"].Clear();
		_CurPage = 1;
		_Reposition = true;
		
		_NewScrollControllerDic["scr_ranking_user_plate"].Clear();
		// The scroll root stays hidden until a success callback turns it back on, so an emptied
		// list is not shown while the first page loads.
		_NewScrollController.gameObject.SetActive(false);
		// Dropping the pending request lets GetPage send at once; if the old reply arrives later,
		// it fails the identity check in its callback.
		_ApiRanking = null;
		GetPage();
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		//ランキングTOPへ戻った時用
		if (!_parts_equip_small_description)
		{
			_parts_equip_small_description = GetParts<parts_equip_small_description>("parts_equip_small_description");
		}
		_parts_equip_small_description.SetActive(false);
	}

	/// <summary>
	/// The page counter only rises when no request is pending, since GetPage would drop the call.
	/// </summary>
	public void GetNextPage()
	{
		if (_ApiRanking != null)
		{
			return;
		}
		_CurPage++;

		GetPage();
	}

	public void GetTop(){
		Reload();
	}

	public void GetMyRanking()
	{
		// Unlike Reload, this leaves the scroll root active and asks for the page holding the
		// user's own row.
		_CurPage = 1;
		_Reposition = true;
		
		_NewScrollControllerDic["scr_ranking_user_plate"].Clear();

		_ApiRanking = null;
		GetPage (true);
	}

	private void GetPage (bool aSelf = false)
	{
		// A non-null _ApiRanking means a request is still pending, so further calls are ignored
		// until a callback resets it or Reload/GetMyRanking discard it.
		if (_ApiRanking == null)
		{
			// A new request object is created for each send, which gives each send its own
			// identity for the callback checks.
			_ApiRanking = new ApiRanking();
		}
		else
		{
			return;
		}

		// Captured so each callback can tell whether it still belongs to the current request.
		ApiRanking request = _ApiRanking;

		switch (gMode)
		{
			case Mode.weapon_ranking:
			{
				// Sword sends 11 and hammer 14 as the ranking subtype; a weapon value outside both
				// cases would send 0.
				int rankingType = 0;
				switch (gWeapon)
				{
					case Weapon.sword:
					{
						rankingType = 11;
						break;
					}
					case Weapon.hammer:
					{
						//ハンマーの場合
						rankingType = 14;
						break;
					}	
				}

				_ApiRanking.SendRequest(ApiRanking.RankingType.weapon_ranking, rankingType, _CurPage, aSelf
					, () =>
					{
						// A stale reply returns here without touching the list or the guard, so a
						// newer request keeps its slot.
						if (_ApiRanking != request) return;
						_NewScrollController.gameObject.SetActive(true);
		                
                    	for (int i = 0; i < UserDataManager.instance.rankingDataArr.Length; i++)
                    	{
                    	    // Elements are appended, not replaced, so successive pages stack in
                    	    // the same scroll list.
                    	    _NewScrollControllerDic["scr_ranking_user_plate"].CreateNewScrollElement(UserDataManager.instance.rankingDataArr[i], _Reposition);
                    	}

                    	// Clearing the guard after the elements are added is what lets the next
                    	// GetNextPage go through.
                    	_ApiRanking = null;
                    	_Reposition = false;

                    	//自分以外のランキングの場合、自分のランキングを取得してくる
                    	if(aSelf == false){
                    		// Only for ordinary pages: the user's own record comes with the page
                    		// data and is shown in the separate panel.
                    		parts_ranking_my_record.instance.SetMyRank(UserDataManager.instance.rankingDataPersonal);
                    		//ランキング情報をセットしたら後は勝手に表示する
                    		if(!parts_ranking_my_record.instance.gameObject.activeSelf){
                    			parts_ranking_my_record.instance.SetActiveTransition(true);
                    		}
                    	}else{
                    		//自分のランキングを取得している場合は、何位から開始するか配列が知っているので、そこまで送る
                    		int centerPosition = FindMyElement();
                    		if(centerPosition != -1){
                    			_NewScrollControllerDic["scr_ranking_user_plate"].SetCenter(FindMyElement());
                    		}
                    	}

                    	NoneUser(false);
					}, () =>
					{
						// A failure also clears the guard, so the same page can be asked for
						// again.
						if (_ApiRanking != request) return;
						_ApiRanking = null;
                    	
         				NoneUser(true);
					}
				);

				break;
			}
			case Mode.contribute_ranking:
			{
				// Same flow as the weapon case, without a subtype argument.
				_ApiRanking.SendRequest(ApiRanking.RankingType.contribute_ranking, _CurPage, aSelf
					, () =>
					{
						if (_ApiRanking != request) return;
						_NewScrollController.gameObject.SetActive(true);
		                
                    	for (int i = 0; i < UserDataManager.instance.rankingDataArr.Length; i++)
                    	{
                    	    _NewScrollControllerDic["scr_ranking_user_plate"].CreateNewScrollElement(UserDataManager.instance.rankingDataArr[i], _Reposition);
                    	}

                    	_ApiRanking = null;
                    	_Reposition = false;

                    	//自分以外のランキングの場合、自分のランキングを取得してくる
                    	if(aSelf == false){
                    		parts_ranking_my_record.instance.SetMyRank(UserDataManager.instance.rankingDataPersonal);
                    		//ランキング情報をセットしたら後は勝手に表示する
                    		if(!parts_ranking_my_record.instance.gameObject.activeSelf){
                    			parts_ranking_my_record.instance.SetActiveTransition(true);
                    		}
                    	}else{
                    		//自分のランキングを取得している場合は、何位から開始するか配列が知っているので、そこまで送る
                    		int centerPosition = FindMyElement();
                    		if(centerPosition != -1){
                    			_NewScrollControllerDic["scr_ranking_user_plate"].SetCenter(FindMyElement());
                    		}
                    	}
                    	NoneUser(false);
					}, () =>
					{
						if (_ApiRanking != request) return;
						_ApiRanking = null;
						NoneUser(true);
					}
				);

				break;
			}
			case Mode.event_ranking:
			{
				// Uses the current event id in place of a subtype; the callbacks follow the weapon
				// case.
				_ApiRanking.SendRequest(ApiRanking.RankingType.event_ranking, UserDataManager.gEventId, _CurPage, aSelf
					, () =>
					{
						if (_ApiRanking != request) return;
						_NewScrollController.gameObject.SetActive(true);
		                
                    	for (int i = 0; i < UserDataManager.instance.rankingDataArr.Length; i++)
                    	{
                    	    _NewScrollControllerDic["scr_ranking_user_plate"].CreateNewScrollElement(UserDataManager.instance.rankingDataArr[i], _Reposition);
                    	}

                    	_ApiRanking = null;
                    	_Reposition = false;

                    	//自分以外のランキングの場合、自分のランキングを取得してくる
                    	if(aSelf == false){
                    		parts_ranking_my_record.instance.SetMyRank(UserDataManager.instance.rankingDataPersonal);
                    		//ランキング情報をセットしたら後は勝手に表示する
                    		if(!parts_ranking_my_record.instance.gameObject.activeSelf){
                    			parts_ranking_my_record.instance.SetActiveTransition(true);
                    		}
                    	}else{
                    		//自分のランキングを取得している場合は、何位から開始するか配列が知っているので、そこまで送る
                    		int centerPosition = FindMyElement();
                    		if(centerPosition != -1){
                    			_NewScrollControllerDic["scr_ranking_user_plate"].SetCenter(FindMyElement());
                    		}
                    	}
                    	NoneUser(false);
					}, () =>
					{
						if (_ApiRanking != request) return;
						_ApiRanking = null;
						NoneUser(true);
					}
				);

				break;
			}
		}
	}

	/// <summary>
	/// Linear search of the last received page for the signed-in user's id; returns the first
	/// matching index, or -1 when the user is absent or the page is empty.
	/// </summary>
	private int FindMyElement(){

		for(int i=0;i<UserDataManager.instance.rankingDataArr.Length;i++){
			if(UserDataManager.instance._UserDataCur.t_user.id == UserDataManager.instance.rankingDataArr[i].user_id){
				return i;
			}
		}

		return -1;
	}

    /// <summary>
    /// Left empty because the list is filled from the request callbacks rather than through
    /// UpdateListSub.
    /// </summary>
    public override void UpdateListSub()
    {
        
    }
}
