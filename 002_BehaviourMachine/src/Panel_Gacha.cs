/*
 * Drives the gacha screen. Init reads gacha rows and their terms from the local database and
 * builds one tab per tab number. Each tab is backed by a Gacha_InfoSet that holds its gacha, its
 * single and multi-draw terms, and the properties of its draw buttons. ApplyGachaInfo and
 * ApplyUserData then fill the shared labels, buttons and icons for the selected set. The draw
 * buttons lead to the static OnGachaExecute, which checks limits and balance, may ask for
 * confirmation, and then calls OnGachaRun to send the draw request. Several static fields carry
 * state between panel instances and the static helpers: the selection, the draw count and the
 * instance.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using System.Linq;

public class Panel_Gacha : UIParts2
{
	// 無料ガチャと通常ガチャの切り替わりオブジェクト
	public GameObject _FreeGachaInfoObj;
	public GameObject _ChargeGachaInfoObj;
	public UILabel _GachaPointLbl;
	public UILabel _DiaNumLbl;

	public GachaConfirmDialog _GachaConfirmDialog;

	public UIGrid _InfoGrid;
	public Gacha_InfoSet[] _InfoSet;
	public UILabel _InfoTitle;
	public UILabel _InfoText;
	public UILabel _InfoValue;
	public UISprite _InfoIcon;

	public GachaWeaponInfoUI infoUI;

	public UIWidget statusGacyaPoint;

	[HideInInspector]
	public static int ViewGachaId = 0;

	/// <summary>
	/// Draw count for the request in flight. OnGachaExecute sets it before calling OnGachaRun,
	/// which reads it for the analytics event and for the effect scene.
	/// </summary>
	[HideInInspector]
	public static int _Times = 0;
	/// <summary>
	/// Static, so the selection outlives the panel. Init and OnUpdateFirstRun use it to restore the
	/// previous tab. Init matches by gacha id, because the old object belongs to an earlier
	/// instance.
	/// </summary>
	public static Gacha_InfoSet _NowSelectInfoSet = null;

	/// <summary>
	/// Result of GetGachableNum: the balance the user holds and the commodity type it was counted
	/// in. The type becomes GACHA_TICKET when the balance falls back to a ticket, so callers divide
	/// by ticket_num instead of commodity_num.
	/// </summary>
	private class GachableNam {
		public int commodity_type;
		public int num;

		public bool change_ticket;

		public GachableNam( int commodity_type,  int num) {
			this.commodity_type = commodity_type;
			this.num = num;
		}
	}

	public bool IsChargeGacha;
	public UIWidget gachaInfoRoot;
	public UIButton shopBtnWebView;

	[SerializeField]
	UIScrollView tabScrollRoot;
	[SerializeField]
	GameObject baseTabBtnSwitcher;
	[SerializeField]
	UILabel limit_label_1, limit_label_2;
	List<GameObject> tabList;

	/// <summary>
	/// Guards Init so it runs only on the first enable. The tutorial scene callback resets it so
	/// the next enable rebuilds the tabs.
	/// </summary>
	public bool _inited = false;

	[SerializeField] List<UIWidget> gachaTopicList;
	[SerializeField] GameObject LowSingular, LowMultiple, HighSingular, HighMultiple;
	/// <summary>
	/// Resting position of the single-draw button, captured once in Init. ApplyUserData restores it
	/// when both buttons show and shifts it by 90 on x when only one shows.
	/// </summary>
	Vector3 DefaultSingularBtnPos;

	/// <summary>
	/// Set in StartRun and cleared in OnDestroyRun. ExecuteButtonEnable checks it for null because
	/// the static draw path can run with no panel alive.
	/// </summary>
	protected static Panel_Gacha _instance = null;
	public static Panel_Gacha instance
	{
		get
		{
			return _instance;
		}
	}

	override protected void StartRun()
	{
		base.StartRun();
		_instance = this;
		Panel_GachaFx.isInGachaScene = true;
	}
	override protected void OnDestroyRun()
	{
		base.OnDestroyRun();
		// Clears the static only if it still points here, so destroying a stale panel cannot wipe
		// a newer one.
		if (_instance == this)
		{
			_instance = null;
		}
		Panel_GachaFx.isInGachaScene = false;
	}

	void Init()
	{
		// Init has to read this before ApplyUserData moves either single button.
		DefaultSingularBtnPos = LowSingular.transform.localPosition;

		bool first = false;

		//解析ストーンでガチャ, チュートリアル中はDEFAULT
		Action LowExecute = () => {
			// These handlers go only to btn_Run_1 and btn_Run_2_10. Besides drawing, they reset
			// the confirm dialog, set its count to 1 or 10, and clear LastGachaTerm.
			Panel_Gacha.instance._GachaConfirmDialog._Reset();
			Panel_Gacha.instance._GachaConfirmDialog._consecutive = 1;
			UserDataManager.LastGachaTerm = null;

			SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);
		};

		Action HighExecute = () => {
			Panel_Gacha.instance._GachaConfirmDialog._Reset();
			Panel_Gacha.instance._GachaConfirmDialog._consecutive = 10;
			UserDataManager.LastGachaTerm = null;

			SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);
		};

		// Appending to the delegate makes the sound and reset run first, then the draw.
		LowExecute += ()=>{
			OnGachaOne();
		};
		HighExecute += () => {
			OnGachaFull();
		};

		IList<MGacha> gacha_list;
		// Tutorial users get the tab_no 0 gachas. If none exist, they get the normal list like
		// everyone else.
		if(UserDataManagerBase.t_user.isTutorialUser) {

			gacha_list = DatabaseManager.ExecuteQuery<MGacha> ( "SELECT * FROM m_gacha WHERE tab_no = 0" );
			if(gacha_list.Count < 1) {
				gacha_list = DatabaseManager.ExecuteQuery<MGacha> ( "SELECT * FROM m_gacha WHERE tab_no != 0" );
			}

		} else {
			gacha_list = DatabaseManager.ExecuteQuery<MGacha> ( "SELECT * FROM m_gacha WHERE tab_no != 0" );
		}

		IList<MGachaTerm> gacha_term_list = DatabaseManager.ExecuteQuery<MGachaTerm>( "select * FROM m_gacha_term" );

		List<MGachaTerm> removeList = new List<MGachaTerm>();

		// Starts at 1, so the array always has at least one slot, even when only tab_no 0 rows
		// exist.
		int maxTab = 1;
		foreach (var gacha in gacha_list) {
			if( maxTab < gacha.tab_no ) {
				maxTab = gacha.tab_no;
			}
		}

		_InfoSet = new Gacha_InfoSet[ maxTab ];

		// Needs _InfoSet already allocated at its final length. It clones one tab object per slot
		// and creates each Gacha_InfoSet.
		InitInfoSet();

		for( int i = 0; i < _InfoSet.Length; i++ )
		{
			_InfoSet[i].SubmitButtonPropList = new List<Gacha_InfoSet.SubmitButtonProp> ();
			// Empty placeholder terms, so the later comparisons on consecutive and gacha_id never
			// hit null before real terms are assigned.
			_InfoSet[i].GachaTerm = new MGachaTerm();
			_InfoSet[i].GachaTerm_Consecutive = new MGachaTerm();

			_InfoSet[i].SwitcherRoot.gameObject.SetActive( false );
		}

		// A gacha with a term window whose from_at and to_at are both set, but which does not
		// contain the current time, loses all its terms. Its tab therefore stays hidden further
		// down.
		foreach (var gacha in gacha_list) {

			if( gacha.term_id > 0 ) {
				MTerms tm = DatabaseHelper.GetMTermsById( gacha.term_id );
				if(!string.IsNullOrEmpty( tm.from_at ) && !string.IsNullOrEmpty( tm.to_at ) && !MTerms.CheckWithinTerm( tm.from_at, tm.to_at ) ) {
					foreach (var gacha_term in gacha_term_list) {
						if(gacha_term.gacha_id != gacha.id ) {
							continue;
						}

						removeList.Add( gacha_term );
					}
				}
			}
		}

		// Removal is done afterwards because the list cannot be changed while it is being
		// enumerated.
		foreach (var gacha_term in removeList) {
			gacha_term_list.Remove(gacha_term);
		}

		_UIButtonDic["btn_Run_1"].SetOnClick ( LowExecute );
		_UIButtonDic["btn_Run_2_10"].SetOnClick ( HighExecute );

		foreach(var gacha in gacha_list)
		{
			foreach( var gacha_term in gacha_term_list ) {
				if(gacha_term.gacha_id != gacha.id ) {
					continue;
				}

				// Tab numbers map in reverse. With maxTab 3, tab_no 3 goes to index 0, tab_no 2 to
				// index 1 and tab_no 1 to index 2. A tab_no of 0 (tutorial) also lands on index 0.
				int tabIndex;
				if( gacha.tab_no == 0) {
					tabIndex = 0;
				}else {
					tabIndex = _InfoSet.Length - gacha.tab_no;
				}

				// A gacha is written into its slot only when at least one of its terms survived
				// the filtering.
				_InfoSet[tabIndex].TabLabel_On.text = gacha.name;
				_InfoSet[tabIndex].TabLabel_Off.text = gacha.name;
				_InfoSet[tabIndex].Gacha = gacha;
			}
		}

		foreach (var gacha_term in gacha_term_list) {
			foreach( var set in _InfoSet ) {
				if( set.Gacha == null || gacha_term.gacha_id != set.Gacha.id ) {
					continue;
				}

				// A term with consecutive 1 always becomes GachaTerm. Any other term becomes
				// GachaTerm_Consecutive, and also becomes GachaTerm while GachaTerm is still empty
				// or has a larger count. For terms of 10 then 1, GachaTerm ends as the 1-draw
				// term. The same holds in reverse order, since 1 is never greater than 10.
				if( gacha_term.consecutive == 1 ) {
					set.GachaTerm = gacha_term;
				} else{
					set.GachaTerm_Consecutive = gacha_term;

					if( set.GachaTerm.consecutive == 0 ) {
						set.GachaTerm = gacha_term;
					} else if( set.GachaTerm.consecutive != 0 && set.GachaTerm.consecutive > gacha_term.consecutive ) {
						set.GachaTerm = gacha_term;
					}
				}

				set.UpdateGachaLv();


				// accounting is used directly as an index into gachaTopicList to pick the info
				// widget for this set.
				set.InfoWidget = gachaTopicList[gacha_term.accounting];
				set.InfoObject = set.InfoWidget.gameObject;
				set.weaponInfoUI = set.InfoWidget.GetComponent<GachaWeaponInfoUI>() as GachaWeaponInfoUI;

				//情報送信用プロパティを確保
				Gacha_InfoSet.SubmitButtonProp prop;
				// Every matching term adds one button property. ApplyGachaInfo and ApplyUserData
				// later sort these by Consecutive and use the first two.
				prop = new Gacha_InfoSet.SubmitButtonProp();
				prop.CommodityNum = gacha_term.commodity_num;
				prop.Consecutive = gacha_term.consecutive;
				prop.userMax = gacha_term.user_max;
				prop.logicId = gacha_term.logic_id;

				set.SubmitButtonPropList.Add( prop );
			}
		}

		for( int i = 0; i < _InfoSet.Length; i++ )
		{
			// A tab is shown only when its GachaTerm has a real commodity type and a gacha is
			// attached.
			if ( _InfoSet[i].GachaTerm.commodity_type != 0 && _InfoSet[i].Gacha != null && _InfoSet[i].Gacha.id != 0) {
				_InfoSet[i].SwitcherRoot.gameObject.SetActive( true );
				// With no earlier selection, the first visible tab is applied. Otherwise the tab
				// whose multi-draw gacha id, or failing that single-draw gacha id, matches the old
				// selection is applied.
				if (_NowSelectInfoSet == null) {
					if (first == false) {
						ApplyGachaInfo( _InfoSet[i] );
						first = true;
					}
				} else {
					if (_NowSelectInfoSet.GachaTerm_Consecutive.gacha_id == _InfoSet[i].GachaTerm_Consecutive.gacha_id && _NowSelectInfoSet.GachaTerm_Consecutive.gacha_id != 0) {
						ApplyGachaInfo (_InfoSet[i]);
						first = true;
					} else if (_NowSelectInfoSet.GachaTerm.gacha_id == _InfoSet[i].GachaTerm.gacha_id && _NowSelectInfoSet.GachaTerm.gacha_id != 0) {
						ApplyGachaInfo (_InfoSet[i]);
						first = true;
					}
				}
			}else{
				_InfoSet[i].SwitcherRoot.gameObject.SetActive( false );
			}
		}

		if( _InfoGrid != null )
		{
			_InfoGrid.RepositionNow();
		}

		// Counts visible tabs. Up to four fit without scrolling, the same limit that
		// SetTabScrollPosition uses.
		int tabNum = 0;
		foreach( var set in _InfoSet )
		{
			if( set.SwitcherRoot.gameObject.GetActive() ){
				tabNum++;
			}
		}

		if( tabNum < 5 ) {
			tabScrollRoot.enabled = false;
			tabScrollRoot.transform.parent.FindChild("Arrow_L").gameObject.SetActive(false);
			tabScrollRoot.transform.parent.FindChild("Arrow_R").gameObject.SetActive(false);
		}

		// The grid reposition needs a short delay to settle before the scroll view reset takes
		// effect.
		this.WaitThenCallbackRoutine(0.1f, () =>
		{
			tabScrollRoot.ResetPosition();
		});

		_UIButtonDic["btn_L"].SetOnClick( this.OnLeftButton );
		_UIButtonDic["btn_R"].SetOnClick( this.OnRightButton );
	}

	override protected void OnEnableRun()
	{
		base.OnEnableRun();

		// Init is deferred to the first enable.
		if (_inited == false)
		{
			_inited = true;
			Init();
		}

		SingletonMonoBehaviour<TownUIManager>.instance.ShowFooterShop();



	}

	override protected void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		// Waits two seconds so the tab layout is final before scrolling to the selected tab.
		this.WaitThenCallbackRoutine( 2, () => {
			SetTabScrollPosition();
		} );


		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

		// During this tutorial step, an additive scene is loaded and given the buttons it points
		// at. The 10-draw button and all tabs are locked, so only the single draw can be pressed.
		if(TutorialManager.CheckTownTutorial(TutorialStep.skillCompose)) {
			var tutorialSceneManager = SceneManager.LoadAddTutorialScene("tutorial_first_gacha", delegate() {
				// Forces Init to run again on the next enable once the tutorial scene finishes.
				_inited = false;

				//新規チュートリアル中はテロップレイヤーを先に作る
				SingletonMonoBehaviour<TutorialTownUIManager>.instance.UITutorialEndScenario( null );

				var res = SingletonMonoBehaviour<ResourceManager>.instance.getResource( "Tutorial", "TutorialParts_Town_Message");
				GameObject obj = Instantiate( res ) as GameObject;
				SingletonMonoBehaviour<TutorialTownUIManager>.instance.tutorialTownMessageUIPanel = obj.GetComponent<UIPanel>();

				SingletonMonoBehaviour<TutorialTownUIManager>.instance.tutorialTownMessageUIPanel.alpha = 0f;
			}
			);

			if(tutorialSceneManager) {
				tutorialSceneManager.AddInstanceDistionary("GachaButton", _UIButtonDic["btn_Charge_1"]);
				tutorialSceneManager.AddInstanceDistionary("GachaButton2", SingletonMonoBehaviour<TownUIManager>.instance._UIButtonExec);
				_UILabelDic[ "lbl_ChargeBtn_10" ].color = _UIButtonDic[ "btn_charge_10" ].disabledColor;
				_UIButtonDic[ "btn_charge_10" ].isEnabled = false;
				AllTabEnabled(false);
			}
		} else {
			// Outside the tutorial, the locks set above are lifted again.
			_UILabelDic[ "lbl_ChargeBtn_10" ].color = _UIButtonDic[ "btn_charge_10" ].defaultColor;
			_UIButtonDic[ "btn_charge_10" ].isEnabled = true;
			AllTabEnabled(true);
		}

		// Re-applies the restored selection and picks the background from its commodity: gacha
		// points get one background and every other type gets the other.
		if( _NowSelectInfoSet != null && _NowSelectInfoSet.GachaTerm != null ) {
			ApplyGachaInfo( _NowSelectInfoSet );

			string bgName = (_NowSelectInfoSet.GachaTerm.commodity_type == (int)GachaCommodityType.GACHA_POINT) ? ("BG_GatyaNormal") : ("BG_GatyaCharge");
			var bg = TownUIManager.GetBackGroundTexture(bgName);
			SingletonMonoBehaviour<TownUIManager>.instance.SetBackGround(bg);
		}
	}

	override protected void OnDisableRun()
	{
		base.OnDisableRun();

		SingletonMonoBehaviour<TownUIManager>.instance.HideFooterShop();
	}

	public void Show()
	{

	}

	/// <summary>
	/// Makes the given set the selection. It switches the tab visuals, shows that set's topic
	/// widget and level meter, calls ApplyUserData for the buttons, fills the remaining-count
	/// labels and configures the shop button.
	/// </summary>
	private void ApplyGachaInfo( Gacha_InfoSet set )
	{
		foreach( var topic in gachaTopicList ) {
			topic.gameObject.SetActive(false);
		}

		// Tabs without a term are not switched, which leaves hidden tabs alone.
		foreach( var info in _InfoSet )
		{
			if( info == set ) {
				info.SwitcherRoot.Activate(info.SwitcherPrefix + "On");
				info.InfoObject.SetActive(true);

			} else {
				if( info.GachaTerm != null && info.GachaTerm.gacha_id != 0 ) {
					info.SwitcherRoot.Activate(info.SwitcherPrefix + "Off");
				}
			}
		}

		// Must be assigned before ApplyUserData, which reads the selection rather than the
		// argument.
		_NowSelectInfoSet = set;
		_NowSelectInfoSet.weaponInfoUI.SetData( _NowSelectInfoSet.Gacha );

		_NowSelectInfoSet.UpdateGachaLv();
		if( Convert.ToBoolean( _NowSelectInfoSet.GachaTerm.level_up )) {
			if( _NowSelectInfoSet.GachaLevel != null ) {
				_UILabelDic["lbl_Lv"].gameObject.SetActive(true);
				_UILabelDic["lbl_Lv"].text = "Lv" + _NowSelectInfoSet.GachaLevel.lv;

				var gacha_lv = _NowSelectInfoSet.GachaLevel;
				_UISliderDic["meter_slider"].transform.parent.parent.gameObject.SetActive(true);
				// Shows progress inside the current level, scaled to at most 0.9. For times 15,
				// min_times 10 and max_times 20, this gives 5 / 10 × 0.9 = 0.45. The cast keeps
				// the division in float.
				_UISliderDic["meter_slider"].value = (float)( _NowSelectInfoSet.times - gacha_lv.min_times) / (gacha_lv.max_times - gacha_lv.min_times) * 0.9f;
			} else {
				_UILabelDic["lbl_Lv"].gameObject.SetActive(true);
				_UILabelDic["lbl_Lv"].text = "Lv1";

				_UISliderDic["meter_slider"].transform.parent.parent.gameObject.SetActive(true);
				_UISliderDic["meter_slider"].value = 0;
			}
		} else {
			_UISliderDic["meter_slider"].transform.parent.parent.gameObject.SetActive(false);
			_UILabelDic["lbl_Lv"].gameObject.SetActive(false);
		}

		ApplyUserData( _NowSelectInfoSet.GachaTerm );

		//ガチャ残り表記載
		int userMax1 = 0;
		int userMax2 = 0;

		int usedCount1 = 0;
		int usedCount2 = 0;

		// Sorts ascending by draw count, so index 0 is the smallest draw and index 1 the next. The
		// limit labels follow that order.
		if( set.SubmitButtonPropList.Count >= 2 )
		{
			set.SubmitButtonPropList.Sort((Gacha_InfoSet.SubmitButtonProp a, Gacha_InfoSet.SubmitButtonProp b) =>{return a.Consecutive - b.Consecutive;});
		}

		if (set.SubmitButtonPropList.Count >= 1) {
			userMax1 = set.SubmitButtonPropList [0].userMax;
			usedCount1 = GetGachaTimes (set.SubmitButtonPropList [0].logicId);
		}

		if (set.SubmitButtonPropList.Count >= 2) {
			userMax2 = set.SubmitButtonPropList [1].userMax;
			usedCount2 = GetGachaTimes (set.SubmitButtonPropList [1].logicId);
		}

		if( set.GachaTerm.gacha_id == 4 ) {
			limit_label_1.text = string.Empty;
			limit_label_2.text = string.Empty;
		} else {
			// A userMax of 0 means no limit. Otherwise the label shows userMax minus the user's
			// count for that logic id: with 3 and 1 used, it shows 2 left.
			limit_label_1.text = userMax1 > 0 ? string.Format("あと{0}回", userMax1-usedCount1) : "回数無制限";
			limit_label_2.text = userMax2 > 0 ? string.Format("あと{0}回", userMax2-usedCount2) : "回数無制限";
		}

		// The shop button opens the probability page for this gacha and logic id only for DIAMOND
		// terms. For those, the point status widget is hidden.
		if( set.GachaTerm.gacha_id == 4 ) {
			statusGacyaPoint.alpha = 1f;
			shopBtnWebView.gameObject.SetActive( false );
		} else if( set.GachaTerm.commodity_type == (int)GachaCommodityType.DIAMOND ) {
			statusGacyaPoint.alpha = 0f;
			shopBtnWebView.gameObject.SetActive( true );
			shopBtnWebView.SetOnClick( ()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);
				SingletonMonoBehaviour<WebView>.instance.OpenPage( "/gacha#probability/" + set.GachaTerm.gacha_id + "/" + set.GachaTerm.logic_id );
			});
		} else {
			statusGacyaPoint.alpha = 1f;
			shopBtnWebView.gameObject.SetActive( false );
		}

		// A requested gacha id is consumed here. It is zeroed before the fade finishes and calls
		// ApplyGachaInfo again, so the request is acted on only once.
		if( ViewGachaId != 0 ) {
			var target = _InfoSet.Where( delegate(Gacha_InfoSet info) {
				return info.GachaTerm.gacha_id == ViewGachaId;
			}).FirstOrDefault();
			FadeGachaInfo( target, 0.125f );
			ViewGachaId = 0;
		}

	}

	public void OnTab( GameObject obj )
	{
		// The tab object name is stripped to its number and reduced by one, so Tab_Btn_03_Off
		// selects _InfoSet[2].
		int index = ( obj.name.Replace("Tab_Btn_", String.Empty).Replace("_Off", String.Empty).ToInt() ) - 1;

		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 3, 0, false );

		FadeGachaInfo( _InfoSet[index], 0.125f );
	}

	public void AllTabEnabled(bool value) {
		for( int i = 0; i < _InfoSet.Length; i++ )
		{
			// Button keys follow the two-digit naming from InitInfoSet, for example Tab_Btn_01_On.
			_UIButtonDic[ "Tab_Btn_" + string.Format("{0:D2}", i + 1) + "_On"].isEnabled = value;
			_UIButtonDic[ "Tab_Btn_" + string.Format("{0:D2}", i + 1) + "_Off"].isEnabled = value;
		}
	}

	/// <summary>
	/// Cross-fades to another set. The info area fades out over time, the new set is applied while
	/// invisible, and then it fades in. The whole change takes twice the time.
	/// </summary>
	public void FadeGachaInfo(Gacha_InfoSet set, float time) {

		// The background is swapped only when the commodity type changes. It is darkened to black,
		// the texture is replaced, and it is brightened back.
		if( _NowSelectInfoSet != null && set.GachaTerm.commodity_type != _NowSelectInfoSet.GachaTerm.commodity_type) {
			string bgName = (set.GachaTerm.commodity_type == (int)GachaCommodityType.GACHA_POINT) ? ("BG_GatyaNormal") : ("BG_GatyaCharge");

			var bg = TownUIManager.GetBackGroundTexture(bgName);
			var bgTexture = SingletonMonoBehaviour<TownUIManager>.instance._UITextureBG;

			if ((bg != null) && (bgTexture != null)) {

				LeanTween.value(gameObject, SetAlphaBG, 1, 0, time).setOnComplete(
					( )=>{
						SingletonMonoBehaviour<TownUIManager>.instance.SetBackGround( bg );
						LeanTween.value(gameObject, SetAlphaBG, 0, 1, time );
					}
				);
			}
		}

		LeanTween.value(gameObject, SetAlphaGachaInfo, 1, 0, time).setOnComplete(
			( )=>{
				ApplyGachaInfo( set );
				// The selection has just changed, so this hides the new set's widget before its
				// fade-in starts.
				SetAlphaGachaInfo( 0.0f, this.gameObject );
				LeanTween.value(gameObject, SetAlphaGachaInfo, 0, 1, time );
			}
		);
	}

	public void SetAlphaBG(float value, System.Object obj) {
		// Scales RGB only and keeps alpha at 1, so the background dims toward black instead of
		// turning transparent.
		SingletonMonoBehaviour<TownUIManager>.instance._UITextureBG.color = new Color(value,value,value, 1);
	}

	public void SetAlphaGachaInfo(float value, System.Object obj) {
		gachaInfoRoot.alpha = value;
		// Works on whichever set is selected at call time: the old one while fading out and the
		// new one after ApplyGachaInfo.
		_NowSelectInfoSet.InfoWidget.color = new Color(1.0f, 1.0f, 1.0f, value);
	}

	/// <summary>
	/// Rebuilds the draw buttons for a term. An accounting value of 2 or more uses the charge
	/// layout and anything lower uses the free layout. Each button is bound to the single or multi
	/// draw according to its Consecutive value, and the layout ends with the buttons enabled.
	/// </summary>
	private void ApplyUserData( MGachaTerm gacha_term )
	{
		TUser user = UserDataManagerBase.t_user;

		// Only DIAMOND terms count as charge.
		IsChargeGacha = gacha_term.commodity_type == (int)GachaCommodityType.DIAMOND;

		bool can_select_times = Convert.ToBoolean( gacha_term.btn_num_variable_flag ); //回数の変更が可能か

		_UILabelDic["lbl_GacyaTitle_txt"].text = gacha_term.name;

		if( !string.IsNullOrEmpty( gacha_term.about_1 ) ) {
			_UILabelDic["lbl_GacyaInfo_txt"].text = gacha_term.about_1.Replace("\\n", "\n");
		}else{
			_UILabelDic["lbl_GacyaInfo_txt"].text = string.Empty;
		}

		//回せるチケットの数
		int gachable_num = 0;
		GachableNam have_num = GetGachableNum( gacha_term );
		//現在所持のポイント欄を書き換え
		UpdateStatusPoint( gacha_term );

		//10連用の切り替え表示があDefaultの為、
		//最大10連まで｛有料・無料共通}
		gachable_num = have_num.num / gacha_term.commodity_num ;
		// Integer division, capped at 10. For 350 points at 30 each, 350 / 30 = 11, which becomes
		// 10.
		if( 10 < gachable_num ) {
			gachable_num = 10;
		}

		//解析ストーンでガチャ, チュートリアル中はDEFAULT
		Action LowExecute = () => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);
		};

		Action HighExecute = () => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);
		};

		// Unlike Init's handlers, these only play the sound before drawing and do not reset the
		// confirm dialog.
		LowExecute += ()=>{
			OnGachaOne();
		};
		HighExecute += () => {
			OnGachaFull();
		};

		if( gacha_term.accounting >= 2 ) {

			_SwitcherRootDic["swt_Btn"].Activate("Charge_Btn_Root");

			// Sorted here as well, because OnGachaOne and OnGachaFull rely on index 0 and the last
			// entry being the smallest and largest draws.
			_NowSelectInfoSet.SubmitButtonPropList.Sort((Gacha_InfoSet.SubmitButtonProp a, Gacha_InfoSet.SubmitButtonProp b) =>{return a.Consecutive - b.Consecutive;});

			if(_NowSelectInfoSet.SubmitButtonPropList.Count >= 1 )
			{
				_UILabelDic["lbl_UseNum1"].text = "%" +_NowSelectInfoSet.SubmitButtonPropList[0].CommodityNum;
				_UILabelDic["lbl_ChargeBtn_1"].text = _NowSelectInfoSet.SubmitButtonPropList[0].Consecutive.ToString() + "回";
				if( _NowSelectInfoSet.SubmitButtonPropList[0].Consecutive == 1 ) {
					_UIButtonDic["btn_Charge_1"].SetOnClick( LowExecute );
				} else {
					_UIButtonDic["btn_Charge_1"].SetOnClick( HighExecute );
				}
			}

			// The second button is shown only when the draw count is fixed. A variable count is
			// handled by the free branch below.
			if(_NowSelectInfoSet.SubmitButtonPropList.Count >= 2 && can_select_times == false)
			{
				HighMultiple.SetActive(true);

				_UILabelDic["lbl_UseNum10"].text = "%" +_NowSelectInfoSet.SubmitButtonPropList[1].CommodityNum;
				_UILabelDic["lbl_ChargeBtn_10"].text = _NowSelectInfoSet.SubmitButtonPropList[1].Consecutive.ToString() + "回";
				HighSingular.transform.localPosition = DefaultSingularBtnPos;

				if( _NowSelectInfoSet.SubmitButtonPropList[1].Consecutive == 1 ) {
					_UIButtonDic["btn_charge_10"].SetOnClick( LowExecute );
				} else {
					_UIButtonDic["btn_charge_10"].SetOnClick( HighExecute );
				}
			}

			if( _NowSelectInfoSet.SubmitButtonPropList.Count == 1 ) {
				HighMultiple.SetActive( false );
				// With a single button, the single-draw button is moved 90 units right of its
				// default position.
				HighSingular.transform.localPosition = DefaultSingularBtnPos + new Vector3(90,0,0);
			}
		}else{

			_SwitcherRootDic["swt_Btn"].Activate("Free_Btn_Root");

			if(_NowSelectInfoSet.SubmitButtonPropList.Count >= 1 )
			{
				_UILabelDic["commodity_use_free1"].text = "x" + _NowSelectInfoSet.SubmitButtonPropList[0].CommodityNum;
				_UILabelDic["lbl_FreeBtn_1"].text = _NowSelectInfoSet.SubmitButtonPropList[0].Consecutive.ToString() + "回";
				if( _NowSelectInfoSet.SubmitButtonPropList[0].Consecutive == 1 ) {
					_UIButtonDic["btn_Free_1"].SetOnClick( LowExecute );
				} else {
					_UIButtonDic["btn_Free_1"].SetOnClick( HighExecute );
				}
			}

			if(_NowSelectInfoSet.SubmitButtonPropList.Count >= 2 && can_select_times == false)
			{
				LowMultiple.SetActive(true);
				_UILabelDic["commodity_use_free10"].text = "x" + _NowSelectInfoSet.SubmitButtonPropList[1].CommodityNum;
				_UILabelDic["lbl_FreeBtn_10"].text = _NowSelectInfoSet.SubmitButtonPropList[1].Consecutive.ToString() + "回";
				LowSingular.transform.localPosition = DefaultSingularBtnPos;
				if( _NowSelectInfoSet.SubmitButtonPropList[1].Consecutive == 1 ) {
					_UIButtonDic["btn_Free_10"].SetOnClick( LowExecute );
				} else {
					_UIButtonDic["btn_Free_10"].SetOnClick( HighExecute );
				}
			}

			if( _NowSelectInfoSet.SubmitButtonPropList.Count == 1 ) {
				LowMultiple.SetActive( false );
				LowSingular.transform.localPosition = DefaultSingularBtnPos + new Vector3(90,0,0);
			}

			//連打ボタンが 005008.023 以降は無いので、
			//Defaultのボタン記載に、可変回数無課金ガシャだったら最大数で回す記載を入れるように変更
			//入手額とゲーム内所持ポイントの乖離は、もういいかと……
			if(can_select_times) {
				// For a variable count, the second button shows how many draws the balance allows.
				// For 75 points at 10 each, it shows 7 draws costing 70. A count of 1 or less
				// falls back to ConsecutiveType.Full.
				LowMultiple.SetActive(true);

				string gachaCount;
				int consecutiveValue;
				if( gachable_num <= 1 ) {
					gachaCount = (int)ConsecutiveType.Full + "回";
					consecutiveValue = (int)ConsecutiveType.Full;
				} else {
					gachaCount = gachable_num + "回";
					consecutiveValue = gachable_num;
				}

				_UILabelDic["lbl_FreeBtn_10"].text = gachaCount;
				_UILabelDic["commodity_use_free10"].text = "x" + (consecutiveValue * gacha_term.commodity_num );

				LowSingular.transform.localPosition = DefaultSingularBtnPos;

				_UIButtonDic["btn_Free_10"].SetOnClick( HighExecute );
			}

			if( gachable_num <= 1 ) {
				gachable_num = 10;
			}
		}

		//ポイントのアイコンを更新
		 DownloadImage icon = _UITextureDic["status_point_icon"].GetComponent<DownloadImage>();
		 // The icon is loaded asynchronously. The callback copies the same texture to both
		 // commodity icons of the active layout.
		 string path = gacha_term.gacha_icon + ".png";
		 icon.SetImagePath( path );
		 icon.LoadStartAndGetTexture ( (Texture tex) => {
			if( gacha_term.accounting >= 2 ) {
				_UITextureDic["commodity_icon_charge1"].mainTexture=tex;
				_UITextureDic["commodity_icon_charge10"].mainTexture=tex;
			}else{
				_UITextureDic["commodity_icon_free1"].mainTexture=tex;
				_UITextureDic["commodity_icon_free10"].mainTexture=tex;
			}
		 } );

		// The point display is refreshed again once the buttons are set, and the buttons are
		// re-enabled.
		UpdateStatusPoint( gacha_term );

		//全体管理へ実行可否を登録する
		ExecuteButtonEnable( true );
	}

	/// <summary>
	/// Returns the user's balance in the term's commodity. DIAMOND and COUPON both read dia_all.
	/// DIVINE_STONE reads the count of the ticket named by the term. Unknown types yield 0.
	/// </summary>
	private static GachableNam GetGachableNum(MGachaTerm gacha_term) {

		var have_num = new GachableNam( gacha_term.commodity_type, 0 );
		have_num.change_ticket = false;

		switch (gacha_term.commodity_type) {
		case (int)GachaCommodityType.GACHA_POINT:
			have_num.num = UserDataManagerBase.t_user.gachap;
			break;

		case (int)GachaCommodityType.EVENT_POINT:
			have_num.num = UserDataManagerBase.t_user.eventp;
			break;

		case (int)GachaCommodityType.DIAMOND:
		case (int)GachaCommodityType.COUPON:
			have_num.num = UserDataManagerBase.t_user.dia_all;
			break;

		case (int)GachaCommodityType.DIVINE_STONE:
			{
				have_num.num = 0;
				if ( UserDataManagerBase.t_user_gacha_ticket != null ){
					foreach ( var gacha_ticket in UserDataManagerBase.t_user_gacha_ticket ){
						if ( gacha_ticket.ticket_id == gacha_term.ticket_id ){
							have_num.num = gacha_ticket.num;
							break;
						}
					}
				}
			}
			break;


		default:
			break;
		}

		//所持のポイントが無い場合は、チケットを調べる
		//デバイスストーン用
		if (have_num.num < 1 && gacha_term.ticket_id != 0){
			// With no balance, a term that names a ticket falls back to that ticket's count and is
			// marked GACHA_TICKET. OnGachaExecute then divides by ticket_num and sends the draw as
			// a ticket draw.
			have_num.num = 0;
			if ( UserDataManagerBase.t_user_gacha_ticket != null ){
				foreach(var gacha_ticket in UserDataManagerBase.t_user_gacha_ticket)	{
					if (gacha_ticket.ticket_id == gacha_term.ticket_id)	{
						have_num.commodity_type = (int)GachaCommodityType.GACHA_TICKET;
						have_num.num = gacha_ticket.num;
						break;
					}
				}
			}
		}

		return have_num;
	}

	/// <summary>
	/// Computes the balance and writes it with thousands separators under the term's item name.
	/// </summary>
	public void UpdateStatusPoint( MGachaTerm gacha_term ) {

		GachableNam have_num = GetGachableNum( gacha_term );

		//現在所持のポイント欄を書き換え
		string text = "現在の" + gacha_term.item_name;
		_UILabelDic["status_point_label"].text = text;
		_UILabelDic["status_point_value"].text = have_num.num.ToString("#,0");
	}

	/// <summary>
	/// Linear search of the user's draw records by logic id. It returns 0 when the user has never
	/// drawn that logic.
	/// </summary>
	public static int GetGachaTimes( int logicId ) {
		var gachaList = UserDataManagerBase.t_user_gacha_logic;

		foreach( var gacha in gachaList ) {
			if( gacha.logic_id == logicId ) {
				return gacha.times;
			}
		}

		return 0;
	}

	/// <summary>
	/// Scrolls the tab strip so the selected tab is visible, using a 210-unit tab spacing and the
	/// rightmost active tab position.
	/// </summary>
	public void SetTabScrollPosition() {
		var interval = 210f;
		var right = 0f;
		var realTabList = new List<GameObject>();
		foreach( var tab in tabList ) {
			if( ! tab.GetActive() )
				continue;

			realTabList.Add( tab );

			if( right < tab.transform.localPosition.x ) {
				right = tab.transform.localPosition.x;
			}
		}

		if( realTabList.Count <= 4 )
			return;

		foreach( var tab in realTabList ) {
			var on = tab.transform.FindChild(tab.name.Replace("_Switcher", "_On")).gameObject;
			if( on.GetActive() ) {
				// Only a selected tab beyond three spacings (630) moves the strip. If it is within
				// 630 of the right end, the view pins to the right edge. Otherwise the strip
				// shifts left so the tab sits one spacing from the start: a tab at 840 shifts the
				// strip by -630.
				if( tab.transform.localPosition.x > interval * 3 ) {
					if( right - tab.transform.localPosition.x <= interval * 3 ) {
						tabScrollRoot.contentPivot = UIWidget.Pivot.TopRight;
						tabScrollRoot.ResetPosition();
					} else {
						tabScrollRoot.transform.AddLocalPositionX( -tab.transform.localPosition.x + interval );
					}
				}
				continue;
			}
		}
	}

	/// <summary>
	/// Slot 0 reuses the base tab object. Every other slot gets a clone under the same parent,
	/// renamed with its two-digit number, and its On and Off buttons are added to _UIButtonDic
	/// under those names.
	/// </summary>
	public void InitInfoSet() {
		tabList = new List<GameObject>();
		for( int i = 0; i < _InfoSet.Length; i++ )
		{
			GameObject tab = baseTabBtnSwitcher;
			if( i != 0 ) {
				tab = (GameObject)Instantiate(baseTabBtnSwitcher);
				tab.transform.parent = baseTabBtnSwitcher.transform.parent;
				tab.name = "Tab_Btn_" + string.Format("{0:D2}", i + 1) + "_Switcher";
			}
			tabList.Add( tab );

			_InfoSet[i] = new Gacha_InfoSet ();

			_InfoSet[i].SwitcherPrefix = "Tab_Btn_" + string.Format("{0:D2}", i + 1) + "_";
			_InfoSet[i].SwitcherRoot = tab.GetComponent<SwitcherRoot>();

			// The children are still found by the base names, because clones keep them until they
			// are renamed below.
			var tabOn = tab.transform.FindChild("Tab_Btn_01_On").GetComponent<UIButton>();
			_InfoSet[i].TabLabel_On = tabOn.transform.FindChild("lbl_Tub01_txt").GetComponent<UILabel>();

			var tabOff = tab.transform.FindChild("Tab_Btn_01_Off").GetComponent<UIButton>();
			_InfoSet[i].TabLabel_Off = tabOff.transform.FindChild("lbl_Tub01_txt").GetComponent<UILabel>();

			if( i != 0 ) {
				tabOn.name = "Tab_Btn_" + string.Format("{0:D2}", i + 1) + "_On";
				tabOff.name = "Tab_Btn_" + string.Format("{0:D2}", i + 1) + "_Off";
				_UIButtonDic.Add( tabOn.name, tabOn );
				_UIButtonDic.Add( tabOff.name, tabOff );
			}
		}
	}

	#region Input External Event

	public void OnLeftButton()
	{
		// The arrow buttons page through the selected set's weapon info.
		_NowSelectInfoSet.weaponInfoUI.OnLeftArrow( );
	}

	public void OnRightButton()
	{
		_NowSelectInfoSet.weaponInfoUI.OnRightArrow( );
	}

	#endregion Input External Event

	#region Gacha Result External Event

	/// <summary>
	/// Sends the draw request with the screen blocked. On success, it records the term for retry,
	/// opens the result panel if it is not current, and switches to the effect scene with the
	/// _Times count. On failure, it unblocks, re-enables the buttons and shows the server error.
	/// </summary>
	public static void OnGachaRun( MGachaTerm tarm, int logic_id, int times, bool by_ticket ) {
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker( SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, true );

		ApiGachaLot apiGachaLot = new ApiGachaLot();
		apiGachaLot.SendRequest ( tarm.gacha_id, logic_id, times, by_ticket, () =>
			{
				TapJoyEvent.GachaStart tapEvent = new TapJoyEvent.GachaStart();
				tapEvent.SetGachaId( tarm.gacha_id );
				tapEvent.SetTimes( _Times );
				tapEvent.SetStart();
				TapJoyManager.StackCustomEvent( tapEvent );
				TapJoyManager.SendAllCustomEvent();

				// Buttons stay disabled while the effect scene takes over.
				ExecuteButtonEnable( false );

				//リトライ用に情報を保持しておく
				UserDataManager.LastGachaId = tarm.gacha_id;
				UserDataManager.LastGachaTerm = tarm;

				if( SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur != SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIGacha")._UIBodyDic["KariUI_Panel_GachaResult"]){
					SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIGacha")._UIBodyDic["KariUI_Panel_GachaResult"].Open ( false );
				}

				Banner.disable = true;
				// True for any commodity other than gacha points. It is passed to the effect
				// scene.
				var isFreeGacha = tarm.commodity_type != (int)GachaCommodityType.GACHA_POINT;

				SingletonMonoBehaviour<PanelSwitcher>.instance.ChangeScenes<Panel_GachaFx>( _Times, isFreeGacha );
			},
			() =>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 4, 0, false);
				SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker( SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false );
				ExecuteButtonEnable( true );

				var errorCode = apiGachaLot.GetErrorCode();
				var errorMessage = SystemStrings.GetApiError(errorCode);

				//所持がないエラー
				if (errorCode == (int)ErrorType.GACHA_COST_NOT_ENOUGH && _NowSelectInfoSet.GachaTerm.item_name != null){
					// For a cost shortage, the placeholder word 所持数 in the message is replaced by
					// the selected term's item name.
					errorMessage = errorMessage.Replace( "所持数", _NowSelectInfoSet.GachaTerm.item_name );
				}

				DialogManager.OpenDialogOneButton(String.Empty, errorMessage, "OK",
					()=>
					{
						DialogManager.Close();
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
					},
					()=>
					{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
						DialogManager.Close();
					}
				);
			}
		);
	}

	public void OnGachaOne() {
		//新規チュートリアルではアディストラッキング
		//確認呼び出す前に押されるので、ここでアディストラック
		if(TutorialManager.CheckTownTutorial(TutorialStep.skillCompose))
		{
			com.adjust.sdk.AdjustEvent evaTutorialGacha = new com.adjust.sdk.AdjustEvent ("ADJUST_EVENT_TOKEN");
			com.adjust.sdk.Adjust.trackEvent(evaTutorialGacha);

			TapJoyEvent.TutorialStep tapEvent = new TapJoyEvent.TutorialStep();
			tapEvent.SetStep( 999 );
			TapJoyManager.StackCustomEvent( tapEvent );
			TapJoyManager.SendAllCustomEvent();
		}

		// Relies on the ascending sort done in ApplyUserData: index 0 is the smallest draw's cost.
		int commodityNum = _NowSelectInfoSet.SubmitButtonPropList [ 0 ].CommodityNum;
		OnGachaExecute ( _NowSelectInfoSet.GachaTerm, true, commodityNum, ()=>ApplyUserData( _NowSelectInfoSet.GachaTerm ), null, null );
	}

	public void OnGachaFull() {

		// Prefers the multi-draw term when one was assigned and falls back to the single term. The
		// cost comes from the last, largest, button property.
		MGachaTerm gachaTerm = _NowSelectInfoSet.GachaTerm_Consecutive.gacha_id != 0 ? _NowSelectInfoSet.GachaTerm_Consecutive : _NowSelectInfoSet.GachaTerm;

		int commodityNum = _NowSelectInfoSet.SubmitButtonPropList.LastOrDefault(it => true).CommodityNum;

		OnGachaExecute ( gachaTerm, false, commodityNum, delegate() {
			ApplyUserData( gachaTerm );
		});
	}

	/// <summary>
	/// ガシャ履歴から、リトライする時に使う.
	/// </summary>
	public static void OnGachaRetry( Action OnExecute = null, Action OnCancel = null ) {
		// Replays the last draw with its stored single or multi flag and cost. It does nothing
		// when LastGachaTerm is null, which Init's run buttons set.
		if( UserDataManager.LastGachaTerm != null ) {
			OnGachaExecute ( UserDataManager.LastGachaTerm, UserDataManager.LastGachaIsOne, UserDataManager.LastGachaCommodityNum, OnExecute, OnCancel, null );
		}
	}

	/// <summary>
	/// Shared draw path. It checks the user's limit for the logic, works out the draw count from
	/// the balance, and then either opens the stone confirmation (DIAMOND) or draws at once.
	/// OnExecute runs after the request is sent, and OnCancel runs on every path that stops.
	/// </summary>
	public static void OnGachaExecute ( MGachaTerm gachaTerm, bool isOne, int commodityNum, Action OnExecute = null, Action OnCancel = null, Action OnShopClose = null ) {
		//ガチャ回数選択
		Action ExecuteUseStone = () => {
			// A user_max of 0 skips the check. Otherwise, hitting the limit shows the max dialog
			// and stops.
			if (gachaTerm.user_max > 0) {
				var leftTimes = gachaTerm.user_max - GetGachaTimes(gachaTerm.logic_id);

				if (leftTimes <= 0) {
					//最大数エラー用のダイアログ発動関数呼だすZE!
					OnErrorMax( gachaTerm );
					ExecuteButtonEnable( true );

					if (OnCancel!=null)
						OnCancel();
					return;
				}
			}

			UserDataManager.LastGachaCommodityNum = commodityNum;

			//何回ガチャるか数える

			int gachable_num;
			GachableNam have_num = GetGachableNum( gachaTerm );

			//回せるガチャ数
			//追加で10,20連できるガチャがある_Bタイプガチャ対応
			if (have_num.num > 0) {
				// Draws affordable: the balance divided by ticket_num for ticket fallbacks, or by
				// commodity_num otherwise. With no balance, a fixed-size term still yields its own
				// count, so the local check does not block it.
				if(have_num.commodity_type == (int)GachaCommodityType.GACHA_TICKET) {
					gachable_num = have_num.num / gachaTerm.ticket_num;

				}else {
					gachable_num = have_num.num / gachaTerm.commodity_num;
				}
			}
			else {
				if ( gachaTerm.consecutive > 1 ){
					gachable_num = gachaTerm.consecutive;
				}
				else {
					gachable_num = 0;
				}
			}


			//1回ガチャか、複数回ガチャかでイチミリグラム
			if( isOne == false ) {
				// A multi draw needs at least 2 affordable. A fixed-size term then becomes one
				// request with _Times set to its size. For example, a 10-draw term sends count 1
				// and _Times 10. Any other multi draw is capped at 10 per request.
				if( gachable_num < 2 ) {
					gachable_num = 0;
				}

				if( gachaTerm.consecutive > 1 ) {
					gachable_num = 1;
					_Times = gachaTerm.consecutive;//連続回数が規定なら回数はそれ
				}else{
					if( gachable_num > 10 )
					{
						gachable_num = 10;
					}
					_Times = gachable_num;
				}
			}else {
				// A single draw always asks for one, whatever the balance, so the shortage dialog
				// below only fires on the multi path.
				gachable_num = 1;
				_Times = gachable_num;
			}

			//ガチャ開始～
			if( have_num.commodity_type == (int)GachaCommodityType.DIAMOND ) {
				//解析ストーンが足りない場合回し数を1にして、ゲーム内ショップにいざなう。
				if(gachable_num < 1) {
					// With too few stones, the count is still set to 1 and the confirmation opens,
					// since that dialog is where the user can go to buy more.
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 4, 0, false);
					gachable_num = 1;
				}

				var useNumStone = commodityNum;
				ExecuteButtonEnable( false );
				DialogManager.Close();
				//解析ストーン使ってガシャ開始
				DialogManager.OpenCoreStoneUseConfirm( useNumStone ,
					( ) =>{//YES
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);

						bool has_ticket = false;
						//eventガチャだったら
						if( have_num.commodity_type == (int)GachaCommodityType.GACHA_TICKET ) {
							has_ticket = true;
						}

						UserDataManager.LastGachaIsOne = isOne;

						OnGachaRun( gachaTerm, gachaTerm.logic_id, gachable_num, has_ticket );
						if (OnExecute != null)
							OnExecute();
					},
					( ) =>{//NO
						// Declining re-enables the buttons. Outside the tutorial, it also plays
						// the cancel sound and closes the confirmation dialog.
						ExecuteButtonEnable( true );

						//明示的にストーンのダイアログを押しちゃダメを利用し、
						//チュートリアル用なら音を止める
						//チュートリアルでこのメソッドを使ってるのはガチャくらいなので。。
						if(!UserDataManagerBase.t_user.isTutorialUser) {
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
							DialogManager.Close("dialog_body_core_stone_use_confirm", false);
						}
						if (OnCancel != null)
							OnCancel();
					},
					( ) =>{//買い直がれるとこ
						ExecuteButtonEnable( true );
						//SucceedMailPurchase()とは違うので、
						//ここで閉じるだけだとまだガチャのボタンが押されてるのでボタンを解除させたいが、
						//ボタン処理が一瞬できないので次に繰り越す
						SingletonMonoBehaviour<ItemShop>.instance.OnClose += ( ) => {
							if (OnShopClose != null){
								OnShopClose();
							}
						};

						if (OnCancel != null)
							OnCancel();
					}
				);
			}else{
				if(gachable_num < 1) {
					OnErrorGacha( gachaTerm );
					ExecuteButtonEnable( true );
					if (OnCancel!=null)
						OnCancel();
				}else{
					//ガチャ開始～
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 1, 0, false);

					bool has_ticket = false;
					//eventガチャだったら
					if( have_num.commodity_type == (int)GachaCommodityType.GACHA_TICKET ) {
						has_ticket = true;
					}

					// Stored so OnGachaRetry can replay the same kind of draw.
					UserDataManager.LastGachaIsOne = isOne;
					ExecuteButtonEnable( false );

					OnGachaRun( gachaTerm, gachaTerm.logic_id, gachable_num, has_ticket );
					if (OnExecute != null)
						OnExecute();
				}
			}
		};

		//ガチャ開始可能なら無条件でガシャ開始
		ExecuteUseStone();
	}

	/// <summary>
	/// Toggles only the colliders of the four draw buttons, so they ignore taps without changing
	/// their look. It also restores the colour of the 10-draw label and the state of the free
	/// 10-draw button. It does nothing when no panel exists.
	/// </summary>
	public static void ExecuteButtonEnable ( bool enable ) {
		if ( _instance != null ) {
			_instance._UIButtonDic["btn_Charge_1"].GetComponent<Collider> ().enabled = enable;
			_instance._UIButtonDic["btn_charge_10"].GetComponent<Collider> ().enabled = enable;

			if( _instance._UIButtonDic[ "btn_charge_10" ].isEnabled ) {
				_instance._UILabelDic[ "lbl_ChargeBtn_10" ].color = _instance._UIButtonDic[ "btn_charge_10" ].defaultColor;
			}

			_instance._UIButtonDic["btn_Free_1"].GetComponent<Collider> ().enabled = enable;
			_instance._UIButtonDic["btn_Free_10"].GetComponent<Collider> ().enabled = enable;
			if( _instance._UIButtonDic[ "btn_Free_10" ].isEnabled ) {
				_instance._UIButtonDic[ "btn_Free_10" ].SetState(UIButtonColor.State.Normal, true);
			}
		}
	}

	public static void OnErrorGacha(MGachaTerm gacha_taem) {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 4, 0, false);

		var text = SystemStrings.GetApiError((int)ErrorType.GACHA_COST_NOT_ENOUGH);

		// The item name comes from the current selection, not from the passed term.
		if (_NowSelectInfoSet.GachaTerm.item_name != null) {
			text = text.Replace ( "所持数", _NowSelectInfoSet.GachaTerm.item_name );
		}

		DialogManager.OpenDialogOneButton(String.Empty, text, "OK",
			()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
				DialogManager.Close();
			},
			()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
				DialogManager.Close();
			}
		);
	}

	/// <summary>
	/// Shown when the user's draws for the logic have reached user_max. OK and close both play the
	/// same sound and close the dialog.
	/// </summary>
	public static void OnErrorMax(MGachaTerm gacha_term) {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 4, 0, false);
		var errorMessage = SystemStrings.GetApiError((int)ErrorType.GACHA_USER_MAX);

		DialogManager.OpenDialogOneButton(String.Empty, errorMessage, "OK",
			()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
				DialogManager.Close();
			},
			()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 2, 0, false);
				DialogManager.Close();
			}
		);
	}

	#endregion Gacha Result External Event
}
