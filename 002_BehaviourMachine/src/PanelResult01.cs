/*
 * Runs a battle-result panel that counts up contribution points, gold and experience, moves a
 * level slider with level-up effects, then reveals each dropped item from its box and shows popups
 * for new equipment. AwakeRun and StartRun prepare the drop icons and starting values from the
 * static oldExp and oldLv. SetGoldExp binds each entry of the static getChests to an icon and then
 * starts StartAnimation. StartAnimation calls SetExpGuage on every count-up frame and starts one
 * PopUpItem per item. It then enables the next button or starts NewEquipButtonWaitRoutine, which
 * drains the queue that PopUpItem fills, one popup per button press.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class PanelResult01 : UIParts2 {

	//表示オブジェクト
	public UILabel koukenPointValue;			//貢献度ポイントラベル
	public UILabel goldValue;           //金額ラベル
	public UILabel expValue;            //EXPラベル
	public UILabel lvValue;             //Lvラベル
	public UISlider lvSlider;          //Lvスライダー
	public  UnityEngine.GameObject  DropCardGrid;       //ドロップアイテムの親
	public  UnityEngine.GameObject levelUpEffect;       //レベルアップエフェクト
	public  UnityEngine.BoxCollider panel01ButtonCollider;//次へボタンのボックスコライダ
	UIButton panel01Button;             //次へボタンの制御クラス

	//class参照
	public PanelNewResult panelNewResult;//次へボタンの表示切り替え用のクラス

	//インスペクッター制御用
	public  UnityEngine.GameObject[]			 dropBoxEffectList; //箱を開けるエフェクトゲームオブジェクトリスト

	public  UnityEngine.GameObject[]			 ticketFxDrop;                   //ゲーム券獲得時のドロップアイテムのエフェクト

	//公開用データ
	public static int oldExp;			//レベルアップ前の経験値
	public static int oldLv;			//レベルアップ前のレベル
	public static  List<StData>		getChests;			//取得したStDataオブジェクト

	//内部保存用データ
	List<parts_all_icon> itemList;				//ドロップしたアイテムのゲームオブジェクトリスト
	List<Parts_swt_DropBoxResult> itemBoxList;	//ドロップしたボックスのゲームオブジェクトリスト
	List<int> newEquipIdList = new List<int>();				//新規装備したアイテムリスト
	parts_all_icon[]                dropItemList;               //ドロップアイテム
	Parts_swt_DropBoxResult[]       partsDropBoxList;           //ドロップアイテム箱
    /// <summary>
    /// Static, so it is shared by every instance; it is emptied whenever this panel is disabled.
    /// </summary>
    public static HashSet<int> checkList = new HashSet<int>();

	//ステータスアップ演出用オブジェクト
	public UnityEngine.GameObject	costUpEffect, hpUpEffect, atkUpEffect, defUpEffect, spellAtkEffect, spellDefEffect, avoidEffect, criticalEffect;
	/// <summary>
	/// Every status-up effect after the first waits this long. Callers always pass a waitSecond of
	/// 0, so these effects share one 1.2 s delay rather than being staggered.
	/// </summary>
	private float waitStatusUpSec = 1.2f;	//ステータスアップ演出待ち秒数
	/// <summary>
	/// Filled by PopUpItem with icons whose equipment carries _NewFlag, and drained one entry per
	/// click by NewEquipButtonWaitRoutine.
	/// </summary>
	private Queue<parts_equip_icon> newEquipIconQueue = new Queue<parts_equip_icon>();
	//ゲーム券演出オブジェクト
	[SerializeField]
    private	UnityEngine.GameObject	goldUpEffect_gamelibTicket;         //　ゲーム券獲得時のCoostの演出エフェクト
	[SerializeField]
    private	UnityEngine.GameObject	koukenPointUpEffect_gamelibTicket;  //　ゲーム券獲得時の貢献度ポイントの演出エフェクト
	[SerializeField]
    private	UnityEngine.GameObject	expUpEffect_gamelibTicket;          //　ゲーム券獲得時のEXPの演出エフェクト

	//レベルアップで利用
	public UnityEngine.Camera  		mainCamera;
	public UICamera            		uiCamera;
	MUserLvParams oldMUserLvParams;		//古いユーザステータス用
	public bool                		isLevelUpRun;	//レベルアップ実行中かどうか

	//装備説明画面
	parts_battleresult_equip_description partsBattleResultEquipDescription;	//装備説明窓クラス

	public UnityEngine.GameObject kakuhenEffect;	//箱開封演出オブジェクト

	/// <summary>
	/// Handle for the looping sound started during the experience count-up; the null check there
	/// keeps a second loop from starting, and the loop is stopped after the count and again in
	/// OnDestroyRun.
	/// </summary>
	SoundManager.PlayHandle loopSESource;

	private bool itemNoGetFlag;			//アイテム取得がなかったことを示すフラグ
	MUserLv mUserLv;					//ユーザレベルDBを持ってくるためのクラスオブジェクト
	/// <summary>
	/// This class never adds to newEquipIdList itself; the list is only handed to SetDropObject, so
	/// the flag depends on what that call puts in it.
	/// </summary>
	bool newEquipFlag	{					//新規装備フラグ
		get{
			if( newEquipIdList.Count != 0 ){
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Set by the first StatusUpEffect and never reset, so only that first effect skips the wait.
	/// </summary>
	bool firstStatusUpFlag;				//ステータスアップ演出発生フラグ
	/// <summary>
	/// Set once the experience passes the level table and never cleared; from then on the slider
	/// stays at 0.
	/// </summary>
	bool counterStopFlag;				//カウントストップ中かどうかのフラグ
	/// <summary>
	/// True while a new-equipment popup is showing; the temporary click handler clears it so the
	/// routine can show the next one.
	/// </summary>
	bool waitFlag;						//ボタン操作のフラグ

	protected override void OnDisableRun(){
		base.OnDisableRun();
		checkList.Clear();
	}

	protected override void AwakeRun(){
		base.AwakeRun();
        //チュートリアル中にドロップで宝箱が開くとこに、かくへんエフェクトが表示してくる場合防止処理
	    if ( !UserDataManagerBase.t_user.isTutorialUser )kakuhenEffect.SetActive(false); //宝箱にかくへん効果つけるときは、分岐処理が必要になる

	    //ドロップされたオブジェクトをチェックしカードの状態で持ってくる
		dropItemList = DropCardGrid.GetComponentsInChildren<parts_all_icon>();

		//ドロップアイテムのコライダーを無効化
		StartCoroutine(Util.Wait2Frame(()=>{
			foreach (parts_all_icon pai in dropItemList) {
				BoxCollider bold = pai.gameObject.GetComponentInChildren<BoxCollider>();
				if(bold != null){
					bold.enabled = false;
				}
			}
		}));

		//装備品ならば装備品画面を持ってくる
		if(!partsBattleResultEquipDescription && !SceneManager._isTutorialScene){
			// Fetched once and only outside the tutorial scene; in the tutorial it stays null, and
			// NewEquipButtonWaitRoutine, its only user, is not started there.
			partsBattleResultEquipDescription = GetParts<parts_battleresult_equip_description>("parts_battleresult_equip_description");
			partsBattleResultEquipDescription.SetActive(false);
		}

		//ボタンシステムコンポーネント
		if (panel01Button == null) {
			panel01Button = _UIButtonDic["Result_Battle01_root"];
		}
        // The next button stays unclickable until the result animation, or the first equipment
        // popup, turns its collider back on.
        panel01ButtonCollider.enabled = false;
		panel01Button.SetOnClick(panelNewResult.PushResult1Button);
	    
	}

	protected override void StartRun(){
		base.StartRun();
		// Everything below is deferred through Util.WaitFrame, so SetGoldExp has to run after this
		// block or itemList and itemBoxList are still null.
		StartCoroutine(Util.WaitFrame(()=>{
			//チュートリアルの時にメインカメラが機能しないため
			if (mainCamera == null) {
				mainCamera = Camera.main;
			}

			itemList = new List<parts_all_icon>();
			itemBoxList = new List<Parts_swt_DropBoxResult>();
			partsDropBoxList = DropCardGrid.GetComponentsInChildren<Parts_swt_DropBoxResult>();

			//アイテム全部関連をオフに
			foreach (parts_all_icon d in dropItemList) {
				// All drop icons start hidden; SetGoldExp reactivates only those whose name index
				// matches a drop.
				d.gameObject.SetActive(false);
			}

			goldValue.text = "0";
			expValue.text = "0";

			//条件次第で実行　＞　レベルの　テキスト表示
			lvValue.text = oldLv.ToString();
			
			//経験値ラベル用スライダー値算出
			MUserLv uLv = DatabaseHelper.GetUserLvByPoint(oldExp); //現在のレベル
			float sValue;
			if (uLv==null) sValue = 0;
			else sValue = (float)(oldExp-uLv.min_exp) / (uLv.max_exp+1-uLv.min_exp);
			lvSlider.value = sValue;
			//経験値ラベル用の更新前パラメータ取得
			oldMUserLvParams = DatabaseHelper.GetUserParamsByLevel(oldLv);
		}));
	}

	/**
	 * GoldとExpを操作するメソッド
	 */
	public void SetGoldExp(){

        // With no drops, or in the tutorial, no icons are bound and itemList stays empty, so the
        // item part of StartAnimation is skipped and its wait is 0 s.
        if (SceneManager._isTutorialScene || getChests.Count == 0)
        {
            itemNoGetFlag = true;
            StartCoroutine(StartAnimation());
            return;
        }

        // Each chest is matched to a replacement by stage number and report key. break only leaves
        // the innermost loop, so a later matching list for the same stage overwrites the earlier
        // match.
        if (UserDataManager.instance._Relot.relot_changed_flag)
        {
            foreach (var st in getChests)
            {
                foreach (var cdl in UserDataManager.instance._Relot.changed_drop_list)
                {
                    if (cdl.stage_no == st.stage)
                    {
                        foreach (var d in cdl.drop_list)
                        {
                            if (st.key == d.report_key)
                            {
                                StData changed = new StData(st.stage, d.commodity_type, d.commodity_id, d.commodity_num, d.commodity_param);
                                st.changedStData = changed;
                                st.changedFlag = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

		//取得したStDataをボックスに格納する
        List<object> stDatas = new List<object>();
        // Index i of stDatas follows getChests order and is paired with the icon named with suffix
        // i and with partsDropBoxList[i], so there must be at least as many boxes as drops.
        foreach (var d in getChests)
        {
            stDatas.Add(d.stDataObject);
        }

		//プレビュー用オブジェクトの表示
		for ( int i = 0; i < stDatas.Count; i++ ) {
			foreach (parts_all_icon partsIcon in dropItemList) {
				if ( partsIcon.gameObject.name == "parts_all_icon_" + i.ToString() ) {
					partsIcon.gameObject.SetActive( true );

					//押した時の挙動と、表示されるアイテム指定
					partsIcon.SetDropObject( stDatas[i],
						newEquipIdList, partsDropBoxList[i] );

                    //ゲーム券演出表示
                    partsIcon.CheckGameLibTicketEffect();
                    
                    //ライブラリチケットの使用
                    partsIcon.ProcGameLibTicketEffect(stDatas[i]);
				}
			}
		}
		//非アクティブ状態のオブジェクトがあった場合は追加しない
		foreach (parts_all_icon partsIcon in dropItemList) {
			// itemList keeps only the icons activated above, in dropItemList order.
			if (partsIcon.gameObject.activeSelf) {
				itemList.Add( partsIcon );
			}
		}
		// Every box is added, whether or not a drop uses it.
		foreach ( var d in partsDropBoxList ) {
			itemBoxList.Add( d );
		}
		StartCoroutine( StartAnimation() );
	}

	IEnumerator StartAnimation(){
		
		yield return null;

		int multiBattlePoint = 0;
		// Contribution points sum the first entry of both the Up and the Add arrays, e.g. 30 + 12
		// shows 42; a null or empty array adds nothing.
		if (UserDataManager.instance._UserDataUp.t_user_multi_battle_points != null && UserDataManager.instance._UserDataUp.t_user_multi_battle_points.Length > 0) {
			multiBattlePoint += UserDataManager.instance._UserDataUp.t_user_multi_battle_points [0].points;
		}
		if (UserDataManager.instance._UserDataAdd.t_user_multi_battle_points != null && UserDataManager.instance._UserDataAdd.t_user_multi_battle_points.Length > 0) {
			multiBattlePoint += UserDataManager.instance._UserDataAdd.t_user_multi_battle_points [0].points;
		}

		if (koukenPointValue != null) {
			koukenPointValue.text = multiBattlePoint.ToString ();
			if (UserDataManager.instance._BattleEndActivatedTicketEffect != null && UserDataManager.instance._BattleEndActivatedTicketEffect.battlep != null) {
				//ゲーム券獲得時のCoostエフェクト処理
				ShowTicketEffect ("koukenPoint");
				// Each ticket marker is nulled after its effect is shown, so a second run does not
				// show it again.
				UserDataManager.instance._BattleEndActivatedTicketEffect.battlep = null;
			}
		}

		if( UserDataManager.instance._UserDataUp.t_user != null && UserDataManager.instance._UserDataUp.t_user.gold > 0 ){

			if (UserDataManager.instance._BattleEndActivatedTicketEffect != null && UserDataManager.instance._BattleEndActivatedTicketEffect.gold != null) {
				//ゲーム券獲得時のGoldエフェクト処理
				ShowTicketEffect ("gold");
				UserDataManager.instance._BattleEndActivatedTicketEffect.gold = null;
			}

			int goldNum = 0;
			// The step is ceil(gold/40), so the count takes about 40 frames, e.g. gold 1000 steps
			// by 25 and gold 7 steps by 1. The label is set before each step, so the last shown
			// value falls short and is corrected after the loop.
			while (goldNum < UserDataManager.instance._UserDataUp.t_user.gold) {
				goldValue.text = goldNum.ToString();
				yield return null;
				goldNum += (int)Math.Ceiling(UserDataManager.instance._UserDataUp.t_user.gold / 40.0);
			}
			//差額修正
			goldValue.text = UserDataManager.instance._UserDataUp.t_user.gold.ToString();
		}

		if( UserDataManager.instance._UserDataUp.t_user != null && UserDataManager.instance._UserDataUp.t_user.exp > 0 ){

			if (UserDataManager.instance._BattleEndActivatedTicketEffect != null && UserDataManager.instance._BattleEndActivatedTicketEffect.exp != null) {
				//ゲーム券獲得時のExpエフェクト処理
				ShowTicketEffect ("exp");
				UserDataManager.instance._BattleEndActivatedTicketEffect.exp = null;
			}

			int expNum = 0;
			// Experience counts up the same way, and each frame feeds oldExp plus the running
			// amount to SetExpGuage, so level-ups fire partway through the count.
			while (expNum < UserDataManager.instance._UserDataUp.t_user.exp) {
				expValue.text = expNum.ToString ();
				int tmpExp = oldExp+expNum;
				SetExpGuage(tmpExp);

				//レベルアップ音が鳴りやまないのを防止
				if(loopSESource == null){
					loopSESource = SoundManager.instance.PlaySE(1, 6, 0.0f, true, -1, 0.05f);
				}

				yield return null;
				expNum += (int)Math.Ceiling(UserDataManager.instance._UserDataUp.t_user.exp / 40.0);
				
			}
			//差額修正
			expValue.text = UserDataManager.instance._UserDataUp.t_user.exp.ToString ();
			// The final gauge uses the total in UserDataManagerBase.t_user.exp rather than oldExp
			// plus the running amount.
			SetExpGuage( UserDataManagerBase.t_user.exp );

			if(loopSESource!=null){
				loopSESource.Stop();
			}
		}

        //ドロップが書き換わった場合、箱がかくへんして開くようにする
        if (UserDataManager.instance._Relot.relot_changed_flag)
        {
            //exp,gold終了時に装飾を開始する
            kakuhenEffect.SetActive(true);
            // After the count-ups, the effect shows for 2 s, every box plays its animation, and a
            // further 2 s pass before the items appear.
            yield return new WaitForSeconds(2f);

            foreach (var i in itemBoxList)
            {
                i.PlayKakuhenAnimation();
            }

            yield return new WaitForSeconds(2f);
        }

        //アイテム取得がある場合、ドロップアイテム表示
		if (!itemNoGetFlag) {
			// Icons are looked up by the suffix i, so names must run from 0 without gaps; item i
			// also takes box i and effect i, and one frame passes between starts.
			for (int i = 0; i < itemList.Count; i++) {
				foreach (parts_all_icon partsIcon in itemList) {
					if ( partsIcon.gameObject.name == "parts_all_icon_" + i.ToString() ) {
						//アイテム出現処理
						StartCoroutine( PopUpItem( partsIcon, i, itemBoxList[i], dropBoxEffectList[i] ) );
					}
				}
				yield return null;
			}
		}
		// The wait is 0.7 s per item, e.g. 2.1 s for three items, against PopUpItem's own 0.5 s
		// stagger per index.
		yield return new WaitForSeconds(itemList.Count*0.7f);

		//装備ドロップ時のバトル終了処理　新規装備はない状態
		if (!newEquipFlag) {
			// Without new equipment the button is enabled here; otherwise
			// NewEquipButtonWaitRoutine enables it after the first popup.
			panel01ButtonCollider.enabled = true;
		}

		//チュートリアル中は音をカットしてポップアップを通常通りサイズ反映する
		if ((!SceneManager._isTutorialScene && newEquipIconQueue.Count >= 1)) {
			StartCoroutine(NewEquipButtonWaitRoutine());
		}
		panelNewResult.StartActiveTimer(1);

		yield return null;
	}

	void SetExpGuage ( int exp ) {
		// A null row means the experience lies beyond the table, so a row for max_lv is built with
		// max_exp set to that level's min_exp.
		mUserLv = DatabaseHelper.GetUserLvByPoint( exp );
		if( mUserLv == null ) {
			mUserLv = new MUserLv();
			mUserLv.lv = UserDataManagerBase.t_user.max_lv;
			mUserLv.max_exp = DatabaseHelper.GetUserLvByLv( UserDataManagerBase.t_user.max_lv ).min_exp;
			counterStopFlag = true;
		} 

		//　レベルアップ発動
		if( oldLv != mUserLv.lv ) {
			oldLv = mUserLv.lv;
			lvValue.text = mUserLv.lv.ToString();

			//レベルアップジングルを再生
			if (!isLevelUpRun) {
				SoundManager.instance.PlayJingle (16);
				isLevelUpRun = true;
			}
			//レベルアップSE を再生
			SoundManager.instance.PlaySE(1, 20, 0.0f, false, -1, 0.05f);
			//レベルアップエフェクト発生
			GameObject levelUpEffectObj = Instantiate( levelUpEffect ) as GameObject;
			levelUpEffectObj.transform.parent = this.transform;
			levelUpEffectObj.transform.localPosition = new Vector3( -225f, 356f, 0 );
			levelUpEffectObj.transform.localScale = Vector3.one;

			//プレイヤーキャラレベルアップ演出
			CallLvUpEffect ( PlayerCharacter.LocalPlayer );

			//ユーザステータスの上昇差分演出方法等
			MUserLvParams param = DatabaseHelper.GetUserParamsByLevel( oldLv );
			float waitSecond = 0f;
			//UI上の絶対位置を算出して、それを基に演出したいため変換
			Vector3 uiPos = mainCamera.WorldToScreenPoint( PlayerCharacter.LocalPlayer.gameObject.transform.position );
			uiPos = new Vector3( uiPos.x - (Screen.width/2) - 40f, uiPos.y - (Screen.height/2) );
			// Each stat that differs from the starting level's values starts its own effect.
			if( oldMUserLvParams.cost != param.cost ) {
				StartCoroutine( StatusUpEffect( costUpEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.hp != param.hp ) {
				StartCoroutine( StatusUpEffect( hpUpEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.atk != param.atk ) {
				StartCoroutine( StatusUpEffect( atkUpEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.def != param.def ) {
				StartCoroutine( StatusUpEffect( defUpEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.spell_atk != param.spell_atk ) {
				StartCoroutine( StatusUpEffect( spellAtkEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.spell_def != param.spell_def ) {
				StartCoroutine( StatusUpEffect( spellDefEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.avoid != param.avoid ) {
				StartCoroutine( StatusUpEffect( avoidEffect, waitSecond, uiPos ) );
			}
			if( oldMUserLvParams.critical != param.critical ) {
				StartCoroutine( StatusUpEffect( criticalEffect, waitSecond, uiPos ) );
			}
		}

		if( counterStopFlag ) {
			// At the level cap the slider is shown empty instead of using the fraction formula.
			lvSlider.value = 0;
		} else {
			float sValue = (float)(exp-mUserLv.min_exp) / (mUserLv.max_exp+1-mUserLv.min_exp);
			lvSlider.value = sValue;
		}
	}

	//箱を閉じているときに、アイテムを飛び出させて、下に落とす用の演出
	IEnumerator PopUpItem ( parts_all_icon allIcon, int itemCount, Parts_swt_DropBoxResult dropBox, GameObject effect ) {

		// Items are staggered by index: item 0 starts at once, item 2 after 1 s.
		yield return new WaitForSeconds(itemCount*0.5f);

		//ゲーム券獲得時のドロップアイテムのエフェクト表示
		if (allIcon.gamelibTicketEffectFlg) {
			ticketFxDrop [itemCount].SetActive (true);
		}
		//箱系の演出を行う
		dropBox.gameObject.SetActive(false);

		effect.SetActive( true );
		//出現SE再生
		SoundManager.instance.PlaySE(2, 17, 0.0f, false, -1, 0.05f);

		//実際の演出発生
		float scale = 0;
		// The scale grows 0.1 per frame and stops at about 1.0, after ten frames.
		while( scale < 0.95f ) {
			scale += 0.1f;
			allIcon.gameObject.transform.localScale = new Vector3( scale ,scale, 1f );
			yield return null;
		}

		// チュートリアル中でも音をカットして、ポップアップを通常通りのサイズ反映する
		if ( allIcon._PartsEquipIcon != null && allIcon._PartsEquipIcon._Obj is TUserEquip ) {
			TUserEquip tUserEquip = (TUserEquip)allIcon._PartsEquipIcon._Obj;
			if ( tUserEquip._NewFlag) {
				newEquipIconQueue.Enqueue(allIcon._PartsEquipIcon);
			}
		}

		yield return null;
	}

	//装備品を入手した場合に流す用(ボタン制御)
	IEnumerator NewEquipButtonWaitRoutine() {
		// The loop polls once per frame for as long as the coroutine runs, and Unity stops it when
		// this object is disabled or destroyed.
		while (true){
			if (newEquipIconQueue.Count != 0 && waitFlag == false ) {
				waitFlag = true;
				parts_equip_icon equipIcon = newEquipIconQueue.Dequeue();
				//周りかけた部分ストップと装備の獲得ポップアップと効果音
				equipIcon.TogglePopUpBattleResultEquip(partsBattleResultEquipDescription);
				//たまに見えずらいのでウェイト入れて
				yield return new WaitForSeconds(0.5f);

				//次へボタンのコライダーオン
				panel01ButtonCollider.enabled = true;

				//次に装備画面を表示したとき、非表示にするボタンの変更
				if (newEquipIconQueue.Count == 0) {
					// Once the queue is empty, the button goes back to the normal handler; while
					// more remain, a click only clears waitFlag so that the next popup shows.
					panel01Button.SetOnClick(panelNewResult.PushResult1Button);
				} else {
					panel01Button.SetOnClick(() => {
						waitFlag = false;
					});
				}

			}
			yield return null;
		}
	}

	//ステータスアップ演出用
	IEnumerator StatusUpEffect ( GameObject effect, float waitSecond, Vector3 uiPos ) {
		// The first effect appears at once; later ones wait waitSecond plus waitStatusUpSec.
		if (firstStatusUpFlag) {
			waitSecond += waitStatusUpSec;
			yield return new WaitForSeconds( waitSecond );
		} else {
			firstStatusUpFlag = true;
		}
		//生成
		GameObject statusUpEffect = Instantiate( effect ) as GameObject;
		statusUpEffect.transform.parent = panelNewResult.gameObject.transform;
		// The effect is placed by FukidashiButton.WorldToUI from the player's world position,
		// under panelNewResult's transform.
		statusUpEffect.transform.position = FukidashiButton.WorldToUI(PlayerCharacter.LocalPlayer.transform.position);
		statusUpEffect.transform.localScale = Vector3.one;	

		statusUpEffect.SetActive(true);

		// The effect moves to local Y -30 over 0.3 s with quadratic ease-in.
		LeanTween.moveLocalY(statusUpEffect ,-30f,0.3f).setEase(LeanTweenType.easeInQuad);
		yield return null;
	}

	void CallLvUpEffect( PlayerCharacter character ) {
		//レベルアップエフェクト呼び出し
		character.photonView.RPC( "OnLvUpEffect", PhotonTargets.All );
	}

	//ドロップアイテムを比較用のアルゴリズム
	public static int CompareDropItem( object from, object to ) {

		// Rarity comes from an equipment or material object; any other type counts as 0.
		int fromRare = 0;
		if( from is TUserEquip ) {
			fromRare = ((TUserEquip)from).Equip.rare;
		} else if( from is TUserMaterial ) {
			fromRare = ((TUserMaterial)from).Material.rare;
		}
		int toRare = 0;
		if( to is TUserEquip ) {
			toRare = ((TUserEquip)to).Equip.rare;
		} else if( to is TUserMaterial ) {
			toRare = ((TUserMaterial)to).Material.rare;
		}

		//降順でソート
		return toRare - fromRare;
	}

	//次へボタンの制御設定
	void SetNextButton() {
		//新規装備ありならボタンを有効化
		if (newEquipFlag) {
			// The collider is enabled only when new equipment exists, the reverse of the check in
			// StartAnimation.
			panel01ButtonCollider.enabled = true;
		}
	}

	protected override void OnDestroyRun ()
	{
		base.OnDestroyRun ();
		if(loopSESource!=null){
			// Stops the looping sound if the panel is destroyed while it is still playing.
			loopSESource.Stop();
		}
	}

	private void ShowTicketEffect(string type){
		//ゲーム券獲得時のエフェクト効果を表示する
		switch(type){
		case "gold":
			//ゲームライブラリチケットの使用時（ドロップ品とは別れているため）
			goldUpEffect_gamelibTicket.SetActive(true);
			break;
		case "exp":
			//ゲームライブラリチケットの使用時（ドロップ品とは別れているため）
			expUpEffect_gamelibTicket.SetActive(true);
			break;
		case "koukenPoint":
			//ゲームライブラリチケットの使用時（ドロップ品とは別れているため）
			koukenPointUpEffect_gamelibTicket.SetActive(true);
			break;
		default:
			break;
		}
	}
}
