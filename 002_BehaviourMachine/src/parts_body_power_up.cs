/*
 * Runs the equipment power-up screen in two steps: the player picks a base equipment from one icon
 * list, then picks one material and a count from a second list. Each count change recomputes
 * gained exp, gold cost and refining-jewel use and shows them in the left panel. The count is
 * clamped by stock, by remaining jewel slots and by the player's gold. Confirming sends the
 * request, plays a result effect and, once that effect is dismissed, restores the screen and opens
 * a before/after stat dialog. The selected base and material are held as boxed icon data in two
 * object fields that all the handlers read, and a tutorial mode disables most input and exposes
 * chosen buttons to the tutorial scene manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 装備パワーアップ
public class parts_body_power_up : UIParts2
{
	public parts_equip_icon_list		_PartsEquipIconList;
	public parts_material_icon_list		_PartsMaterialIconList;
	public parts_select_icon			_PartsSelectIconEquip;
	public parts_select_icon			_PartsSelectIconMaterial;
	public parts_equip_power_up_left	_PartsEquipPowerUpLeft;
	public parts_material_small_description	_PartsMaterialSmallDescription;
	public	parts_equip_small_description	_PartsEquipSmallDescription;
	/// <summary>
	/// Boxed EquipIconData of the chosen base; set in OnClickEquip and cast back by the
	/// material-side handlers, which assume a base was chosen first.
	/// </summary>
	public object						_ObjEquipIconSelected;
	/// <summary>
	/// Boxed MaterialIconData of the chosen material, or null when none is selected; only one
	/// material can be selected at a time.
	/// </summary>
	public object						_ObjMaterialIconSelected;
	/// <summary>
	/// These three totals are written by UpdateLeftPanel for the current material and count, and
	/// read again by BlockByGold and the confirm dialog.
	/// </summary>
	public int							_GetExp;
	public int							_UseGold;
	public int							_UseJewel;
	/// <summary>
	/// Filled by SetExcludeExpJewel from GetJewelLeftCnt and used by OnClickPlusMinus as the upper
	/// bound for jewel counts.
	/// </summary>
	public int							_JewelLeftCnt;	//精錬宝珠をあと何回使えるか
	public bool							_Exp;			//強化済み合成ボタンを有効にするフラグ
	public bool							_Jewel;			//精錬合成ボタンを有効にするフラグ
	public bool							_IsLevelMax;	//レベルMAXになっているか
	public MEquipPowerupTerm			_MEquipPowerupTerm;

	#region パーツ/東京ウォーカー風フィルタソート条件
	/// <summary>
	/// Static, so the chosen filter and sort modes outlive this instance and are applied again the
	/// next time the screen opens.
	/// </summary>
	private static FilterSortAlgorithms.EquipFilterMode equipFilterMode;//装備のフィルタ条件
	private static FilterSortAlgorithms.EquipSortMode equipSortMode;//装備のソート条件
	private static bool equipSortDescending = true;//装備のソート順の昇降

	private static FilterSortAlgorithms.MaterialFilterMode materialFilterMode = FilterSortAlgorithms.MaterialFilterMode.COMB_ALL;//素材のフィルタ条件
	private static FilterSortAlgorithms.MaterialSkillSortMode materialSortMode;//素材のソート条件
	private static bool materialSortDescending = true;//素材のソート順の昇降
	#endregion

	private const	string		hideEquipExecButtonName = "決定";
	private const	string		hideMaterialExecButtonName = "素材決定";

	private PanelCompositionFx2	panelCompositionFx2;
	private Coroutine			panelComposition_soundCoroutine;

	/// <summary>
	/// Runs once before the first update: it resolves child parts, hides everything except the
	/// equipment list, and wires click and filter callbacks. The tutorial setup has to come after
	/// UpdateList, because it walks the icons already active in the list.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		
		// Each part is looked up by name only when it was not already assigned as a serialized
		// field.
		if( !_PartsEquipIconList ) _PartsEquipIconList = GetParts<parts_equip_icon_list>( "parts_equip_icon_list" );
		
		if( !_PartsMaterialIconList ) _PartsMaterialIconList = GetParts<parts_material_icon_list>( "parts_material_icon_list" );
		
		if( !_PartsSelectIconEquip ) _PartsSelectIconEquip = GetParts<parts_select_icon>( "parts_select_icon_equip" );

		if( !_PartsSelectIconMaterial ) _PartsSelectIconMaterial = GetParts<parts_select_icon>( "parts_select_icon_material" );

		if( !_PartsEquipPowerUpLeft ) _PartsEquipPowerUpLeft = GetParts<parts_equip_power_up_left>( "parts_equip_power_up_left" );
		if( !_PartsMaterialSmallDescription ) _PartsMaterialSmallDescription = GetParts<parts_material_small_description>( "parts_material_small_description" );
		if( !_PartsEquipSmallDescription ) _PartsEquipSmallDescription = GetParts<parts_equip_small_description>( "parts_equip_small_description" );

		_MEquipPowerupTerm = DatabaseHelper.GetMEquipPowerupTerm();

		_PartsMaterialSmallDescription.SetActiveTransition( false , false );
		_PartsEquipSmallDescription.SetActiveTransition( false , false );

		_ObjEquipIconSelected = null;
		_ObjMaterialIconSelected = null;

		_PartsSelectIconEquip.SetActiveTransition( false , false );
		_PartsSelectIconMaterial.SetActiveTransition( false , false );

		// The click handlers are registered statically for the icon type, so they act on every
		// equipment and material icon and not on a single instance.
		parts_icon<parts_equip_icon>.SetOnClick( OnClickEquip );
		parts_icon<parts_equip_icon>.SetOnLongClick( OnLongClickEquip );
		parts_icon<parts_material_icon>.SetOnClick( OnClickMaterial );

		//装備画面ここから
		_PartsEquipPowerUpLeft.SetActiveTransition( false , false );

		// Any rebuild of the equipment list drops the selection highlight, because the highlighted
		// icon may no longer be on screen.
		_PartsEquipIconList.SetOnUpdateList( () => {
			_PartsSelectIconEquip.Dispose();
		} );
		// Filter and sort for equipment
		_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipPowerUp_Weapon;
		_PartsEquipIconList._PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_Common;

		// Equipment filter and sort parameters
		_PartsEquipIconList._PartsFilterSort.filter1Value = equipFilterMode.GetHashCode();
		// Modes are stored as ints through GetHashCode and cast back to the enum types in the
		// change callback below.
		_PartsEquipIconList._PartsFilterSort.sortValue = equipSortMode.GetHashCode();
		_PartsEquipIconList._PartsFilterSort.sortDescending = equipSortDescending;
		// A filter or sort change on the equipment list clears the chosen base, greys the decide
		// button and resets the left panel, because the selected icon may be filtered out.
		_PartsEquipIconList.SetOnChangeFilterSort( () => {
			equipFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
			equipSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
			equipSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending;
			_PartsSelectIconEquip.Dispose();
			_ObjEquipIconSelected = null;
			TownUIManager.instance.HalfAlphaExecButton( hideEquipExecButtonName );
			_PartsEquipPowerUpLeft.Reset();
		} );
		//装備画面ここまで

		//素材画面ここから
		_PartsMaterialIconList.SetOnUpdateList( () => {
			_PartsSelectIconMaterial.Dispose();
		} );
		// Material filter and sort options
		_PartsMaterialIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipPowerUp_Material;
		_PartsMaterialIconList._PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_EquipPowerUpSell_Material;

		// By adding the following initial value, it set the filter / sort options to be stored also to the next time
		_PartsMaterialIconList._PartsFilterSort.filter1Value = materialFilterMode.GetHashCode();
		_PartsMaterialIconList._PartsFilterSort.sortValue = materialSortMode.GetHashCode();
		_PartsMaterialIconList._PartsFilterSort.sortDescending = materialSortDescending;
		// A filter or sort change on the material list keeps the base but drops the material
		// selection. It shows the base again with zero exp, gold and jewels and hides the plus and
		// minus buttons.
		_PartsMaterialIconList.SetOnChangeFilterSort( () => {
			materialFilterMode = (FilterSortAlgorithms.MaterialFilterMode)_PartsMaterialIconList._PartsFilterSort.filter1Value;
			materialSortMode = (FilterSortAlgorithms.MaterialSkillSortMode)_PartsMaterialIconList._PartsFilterSort.sortValue;
			materialSortDescending = _PartsMaterialIconList._PartsFilterSort.sortDescending;
			_PartsSelectIconMaterial.Dispose();
			_ObjMaterialIconSelected = null;
			_PartsEquipPowerUpLeft.SetActiveTransition( true , false );
			// This cast needs a base to be selected already, which holds while the material list
			// is visible because it only opens from the base's decide button.
			TUserEquip tUserEquip = ( (EquipIconData)_ObjEquipIconSelected )._TUserEquip;
			_PartsEquipPowerUpLeft.SetTUserEquip( tUserEquip , 0 , 0 , 0 );//念のため初期値をセット
			TownUIManager.instance.ClearMinusButton();
			TownUIManager.instance.ClearPlusButton();
			TownUIManager.instance.HalfAlphaExecButton( hideMaterialExecButtonName );
		} );
		//素材画面ここまで

		_PartsEquipIconList.ResetFilterSort();
		_PartsMaterialIconList.ResetFilterSort();

		// The material list is put into power-up mode and hidden; SetEquipSelectExecButton shows
		// it once a base is confirmed.
		_PartsMaterialIconList.SetListMode( parts_material_icon_list.ListMode.power_up );
		_PartsMaterialIconList.SetActiveTransition( false , false );//素材一覧を非表示に

		_PartsEquipIconList.SetActiveTransition( true , false );
		_PartsEquipIconList.UpdateList();

		// The decide button starts half-transparent and only becomes active when OnClickEquip
		// registers it with an action.
		TownUIManager.instance.HalfAlphaExecButton( hideEquipExecButtonName );

		TownUIManager.instance.SetOnCloseAll( () => {
			TownUIManager.instance.HideExecButton();
		} );

		//チュートリアル用
		if( TutorialManager.CheckTownTutorial( TutorialStep.equipResolve ) )
		{
			// The callback passed here ends the tutorial scenario once the added tutorial scene
			// finishes.
			var tutorialSceneManager = SceneManager.LoadAddTutorialScene( "tutorial_power_up" , ()=>{
				TutorialTownUIManager.instance.UITutorialEndScenario( null );
			} );//チュートリアルシーンを追加

			if (tutorialSceneManager)
			{
				//デフォルトの戻るボタンの監視
				tutorialSceneManager.AddInstanceDistionary( "ExecButton" , TownUIManager.instance._UIButtonExec );

				//装備アイコンリスト
				var tBoxColliderArray = _PartsEquipIconList._PartsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>();
				foreach( var tBoxCollider in tBoxColliderArray )
				{
					tBoxCollider.enabled = false;
					tutorialColliderBuff.Add( tBoxCollider );
				}

				//素材アイコンリスト
				tBoxColliderArray = _PartsMaterialIconList._PartsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>(true);
				foreach( var tBoxCollider in tBoxColliderArray )
				{
					tBoxCollider.enabled = false;
					tutorialColliderBuff.Add( tBoxCollider );
				}

				// Captured by the lambdas below, so MaterialButtonSet resets it before reusing it
				// for the material icons.
				var tFirstButtonSet = false;
				//装備アイコン
				parts_icon<parts_equip_icon>.SetOnLongClick( OnLongClickEquipClear );				//装備アイテムを長押しした際の効果を無効にする
				foreach( parts_equip_icon tPartsEquipIcon in _PartsEquipIconList._NewScrollController._ActiveList )
				{
					// Only the first sword icon stays clickable and is exposed to the tutorial;
					// every other equipment icon's button is disabled.
					if( !tFirstButtonSet && tPartsEquipIcon._MEquip.GetEquipType() == EquipType.SWORD )
					{
						tutorialSceneManager.AddInstanceDistionary( "SelectEquip" , tPartsEquipIcon );		//装備アイテムの位置を追加
						tutorialSceneManager.AddInstanceDistionary( "SelectEquipButton" , tPartsEquipIcon._UIButtonDic["btn_coll"] );	//装備ボタンの監視
						tFirstButtonSet = true;
					}
					else
					{
						tPartsEquipIcon._UIButtonDic["btn_coll"].isEnabled = false;
					}
				}

				// Deferred actions the tutorial scene invokes by key; disabled buttons go into
				// tutorialUIButtonBuff so they can be re-enabled on disable.
				tutorialSceneManager.AddActionDistionary( "AllEquipButtonOff" , ()=>{
					foreach( var tPartsEquipIcon in _PartsEquipIconList._NewScrollController._ActiveList )
					{
						tPartsEquipIcon._UIButtonDic["btn_coll"].isEnabled = false;
						tutorialUIButtonBuff.Add( tPartsEquipIcon._UIButtonDic["btn_coll"] );
					}
				} );

				//素材アイコン
				tutorialSceneManager.AddActionDistionary( "MaterialButtonSet" , ()=>{
					tFirstButtonSet = false;
					foreach( var tPartsMaterialIcon in _PartsMaterialIconList._NewScrollController._ActiveList )
					{
						if( !tFirstButtonSet )
						{
							tutorialSceneManager.AddInstanceDistionary( "SelectMaterial" , tPartsMaterialIcon );		//素材アイテムの位置を追加
							tutorialSceneManager.AddInstanceDistionary( "SelectMaterialButton" , tPartsMaterialIcon._UIButtonDic["btn_coll"] );	//素材ボタンの監視
							tFirstButtonSet = true;
						}
						else
						{
							tPartsMaterialIcon._UIButtonDic["btn_coll"].isEnabled = false;
						}
					}
				} );

				tutorialSceneManager.AddActionDistionary( "AllMaterialButtonOff" , ()=>{
					foreach( var tPartsMaterialIcon in _PartsMaterialIconList._NewScrollController._ActiveList )
					{
						tPartsMaterialIcon._UIButtonDic["btn_coll"].isEnabled = false;
						tutorialUIButtonBuff.Add( tPartsMaterialIcon._UIButtonDic["btn_coll"] );
					}
				} );
			}
		}

		TownUIManager.instance.ClearPlusButton();		//+- ボタンを非表示
		TownUIManager.instance.ClearMinusButton();
	}
	
	/// <summary>
	/// Collect colliders and buttons disabled for the tutorial; they are only restored in
	/// OnDisableRun, and only for tutorial users.
	/// </summary>
	private List<UnityEngine.BoxCollider> tutorialColliderBuff = new List<UnityEngine.BoxCollider>();
	private List<UIButton> tutorialUIButtonBuff = new List<UIButton>();
	public void OnLongClickEquip( parts_equip_icon aPartsEquipIcon )
	{
		DialogManager.OpenEquipDetail( aPartsEquipIcon._TUserEquip );
	}

	/// <summary>
	/// Swapped in for OnLongClickEquip during the tutorial, so a long press on an equipment icon
	/// does nothing; OnDisableRun puts the detail dialog back.
	/// </summary>
	public void OnLongClickEquipClear( parts_equip_icon aPartsEquipIcon )
	{
		//無効化
	}

	//ここの処理は、素材選択画面と素材を選択した後で呼ぶので分けた
	//素材選択画面で決定した時の処理
	//追加では、チュートリアル時には素材一覧を表示の待ち
	private void SetEquipSelectExecButton()
	{
		// Turns the decide button into the move from base selection to material selection. The
		// closure captures the base chosen at this moment for the back button to use.
		TownUIManager.instance.SetExecButton( hideEquipExecButtonName , () => {
			TownUIManager.instance.ClearPlusButton();	//+- ボタンを非表示
			TownUIManager.instance.ClearMinusButton();
			_PartsEquipIconList.SetActiveTransition( false , false );
			_PartsMaterialIconList.SetActiveTransition( true , false );
			TUserEquip tUserEquip = ( (EquipIconData)_ObjEquipIconSelected )._TUserEquip;
			// Marks which materials get the exp multiplier for this equipment type before the list
			// is rebuilt; UpdateLeftPanel reads the result through _ExpUp.
			_PartsMaterialIconList.SetExpUp( tUserEquip.Equip.GetEquipType() );//Expの強化倍率が有効になっている素材があるかチェック
			_PartsMaterialIconList.UpdateList();
			// For tutorial users the tutorial is told the list is ready only once at least one
			// material icon is active.
			if( UserDataManagerBase.t_user.isTutorialUser )
			{
				this.WaitThenCallbackRoutine( ()=>{
					return _PartsMaterialIconList._NewScrollController._ActiveList.Count != 0;
				} , ()=>{
					SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary( "SetWaitMaterialList" , ()=>{
						//何もしない
					} );
				} );
			}
			TownUIManager.instance.HalfAlphaExecButton( hideMaterialExecButtonName );
			// Back returns to the equipment list and clears the material choice, then calls this
			// method again to re-register the decide button. Without that call, pressing decide
			// again would keep the material-screen action.
			TownUIManager.instance.SetBackButton( () => {
				_PartsEquipIconList.SetActiveTransition( true , false );
				_PartsMaterialIconList.SetActiveTransition( false , false );
				_PartsEquipPowerUpLeft.SetTUserEquip( tUserEquip , 0 , 0 , 0 );//念のため初期値をセット
				TownUIManager.instance.ClearPlusButton();	//+- ボタンを非表示
				TownUIManager.instance.ClearMinusButton();
				if( _ObjMaterialIconSelected != null )
				{
					_ObjMaterialIconSelected = null;
				}
				SetEquipSelectExecButton();
			} );
		} );
	}


	protected override void UpdateRun()
	{
		base.UpdateRun();
		// Applied every frame, so the material list always hides exp materials while the base is
		// at max level and jewels while no jewel slots are left, as set by SetExcludeExpJewel.
		_PartsMaterialIconList.SetExcludeExp( !_Exp );
		_PartsMaterialIconList.SetExcludeJewel( !_Jewel );
	}

	//現状の精錬宝珠の個数を返す
	private int GetJewelLeftCnt( TUserEquip aTUserEquip )
	{
		// Reads the current user-equip record by id rather than the passed instance, so counts
		// changed by a completed power-up are used.
		TUserEquip tUserEquipTemp = UserDataManager.GetTUserEquipByTransactionId( aTUserEquip.id );
		// Remaining jewel uses are the master limit minus the uses already spent; for example a
		// limit of 5 with 2 spent gives 3.
		return tUserEquipTemp.Equip.powerup_count - tUserEquipTemp.powerup_count;
	}

	//通常強化済みは選択させない
	//aTUserEquipには無理やりベースの装備を渡しています。
	private void SetExcludeExpJewel( TUserEquip aTUserEquip )
	{
		int aLvTemp = aTUserEquip.EquipLv.lv;
		int aMaxLvTemp = aTUserEquip.Equip.max_lv;
		_JewelLeftCnt = GetJewelLeftCnt( aTUserEquip );
		if( aLvTemp == aMaxLvTemp )
		{
			_IsLevelMax = true;
			if( _JewelLeftCnt == 0 )
			{
				_Exp = false;
				_Jewel = false;
			}
			else
			{
				_Exp = false;
				_Jewel = true;
			}
		}
		else
		{
			_IsLevelMax = false;
			if( _JewelLeftCnt == 0 )
			{
				_Exp = true;
				_Jewel = false;
			}
			else
			{
				_Exp = true;
				_Jewel = true;
			}
		}
	}

	/// <summary>
	/// Every click toggles the small description popup. A click on an icon other than the one in
	/// the left panel also makes it the base, recomputes the material flags and arms the decide
	/// button.
	/// </summary>
	public void OnClickEquip( parts_equip_icon aPartsEquipIcon )
	{
		aPartsEquipIcon.TogglePopUp( _PartsEquipSmallDescription );

		// Clicking the icon already shown in the left panel only toggles the popup and leaves the
		// selection as it is.
		if( aPartsEquipIcon == _PartsEquipPowerUpLeft._PartsEquipIcon ) return;

		_ObjEquipIconSelected = aPartsEquipIcon._Obj;
		_PartsSelectIconEquip.SetSelect( aPartsEquipIcon );                     // 装備強化のベースを選択した際のフォーカス
		_PartsEquipPowerUpLeft.SetActiveTransition( true , false );
		_PartsEquipPowerUpLeft.SetTUserEquip( aPartsEquipIcon._TUserEquip , 0 , 0 , 0 );//念のため初期値をセット

		SetExcludeExpJewel( aPartsEquipIcon._TUserEquip );

		SetEquipSelectExecButton();
	}

	/// <summary>
	/// Shared tail of every count change: it clamps jewel counts to the remaining slots, refreshes
	/// the icon and left panel, then lowers the count if the gold cost is too high.
	/// </summary>
	private void OnClickPlusMinus( MaterialIconData aMaterialIconData )
	{
		if( aMaterialIconData._TUserMaterial.Material.GetMaterialType() == MaterialType.jewel )
		{
			//所持数よりは必ず少なくなるようにする
			if( _JewelLeftCnt < aMaterialIconData.selectCnt ) aMaterialIconData.selectCnt = _JewelLeftCnt;
		}
		aMaterialIconData.Update();
		UpdateLeftPanel( aMaterialIconData );
		BlockByGold( aMaterialIconData );
	}


	/// <summary>
	/// Recursively lowers the count by one and recomputes until the cost fits the player's gold or
	/// the count reaches 1. For example, at 50 gold per unit, a count of 5 and 120 gold, it steps
	/// 5, 4, 3 and stops at 2 (100 gold). A count of 1 is never lowered, so the cost can still
	/// exceed gold, which SetMaterialRunButton checks again.
	/// </summary>
	private void BlockByGold( MaterialIconData aMaterialIconData )
	{
		if( _UseGold > UserDataManagerBase.t_user.gold )
		{
			if( aMaterialIconData.selectCnt != 1 )
			{
				aMaterialIconData.selectCnt--;
				aMaterialIconData.Update();
				UpdateLeftPanel( aMaterialIconData );
				BlockByGold( aMaterialIconData );

			    return;

			}
		}
	}


    /// <summary>
    /// Recomputes exp, gold and jewel use for the current material count against the freshly read
    /// base record, and pushes them to the left panel.
    /// </summary>
    private void UpdateLeftPanel( MaterialIconData aMaterialIconData )
    {
        TUserEquip aTUserEquip = ( (EquipIconData)_ObjEquipIconSelected ) ._TUserEquip;
		aTUserEquip = UserDataManager.GetTUserEquipByTransactionId( aTUserEquip.id );

		MMaterial aMMaterial = aMaterialIconData._TUserMaterial.Material;
		// Example: a material worth 100 exp at count 3 gives 300; with the exp-up flag and
		// stone_coefficient 150 that becomes (int)(300 × 1.5) = 450.
		_GetExp = aMMaterial.exp * aMaterialIconData.selectCnt;
		//経験値アップが入っている素材だとexp上乗せ
		if( aMaterialIconData._ExpUp ){
			float borderMultiplier = this._MEquipPowerupTerm.stone_coefficient / 100f;
            _GetExp = (int)( _GetExp* borderMultiplier ); 
		}

		if( aMMaterial.GetMaterialType() == MaterialType.jewel )
		{
			_UseJewel = aMaterialIconData.selectCnt;
			_UseGold = 0;
			// Jewel gold is summed per upgrade step, starting after the uses already spent. With 2
			// spent and a count of 3, the loop adds the costs for steps 3, 4 and 5.
			for( int powerUpNum = aTUserEquip.powerup_count + 1 ; powerUpNum < aTUserEquip.powerup_count + _UseJewel + 1 ; powerUpNum++ )
			{
				_UseGold += DatabaseHelper.GetPowerupJewelCost( powerUpNum );
			}
		}
		else
		{
			_UseJewel = 0;
			// Other materials cost equipment cost × material gold factor × count; for example 10 ×
			// 5 × 3 = 150.
			_UseGold = aTUserEquip.Equip.cost * aMaterialIconData._TUserMaterial.Material.gold_powerup * aMaterialIconData.selectCnt;
		}
        _PartsEquipPowerUpLeft.SetTUserEquip( aTUserEquip , _GetExp , _UseGold , _UseJewel );
    }

	private void OnClickPlus( MaterialIconData aMaterialIconData )
	{
		// Once the left panel reports max level, plus does nothing, so no more material can be
		// added.
		if( _PartsEquipPowerUpLeft._PartsEquipPowerUpPanel._PartsLvJewel.isLevelMax )
		{
			return;
		}

		aMaterialIconData.selectCnt++;
		// The count is capped at the owned quantity, and the sound plays only when the count
		// really went up.
		if( aMaterialIconData.selectCnt > aMaterialIconData._TUserMaterial.num ) aMaterialIconData.selectCnt = aMaterialIconData._TUserMaterial.num;
		else SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1 , 6 );
        
        OnClickPlusMinus( aMaterialIconData );
    }

	private void OnClickMinus( MaterialIconData aMaterialIconData )
	{
		aMaterialIconData.selectCnt--;
		// The count never drops below 1 through this button; the sound plays only when it actually
		// went down.
		if( aMaterialIconData.selectCnt < 1 ) aMaterialIconData.selectCnt = 1;
		else SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1 , 6 );

        OnClickPlusMinus( aMaterialIconData );
    }

	private void ShowPlusMinusButton( MaterialIconData aMaterialIconData )
	{
		TownUIManager.instance.SetPlusButton( () => {
			OnClickPlus( aMaterialIconData );
		} , ( System.Int32 cnt ) => {
			for( int i = 0 ; i < cnt ; i++ )
			{
				OnClickPlus( aMaterialIconData );
				OnClickPlusMinus( aMaterialIconData );
			}
		} );

		TownUIManager.instance.SetMinusButton( () => {
			OnClickMinus( aMaterialIconData );
		} , ( System.Int32 cnt ) => {
			// The minus step count is subtracted in one go and then clamped to 1 before the shared
			// recompute.
			aMaterialIconData.selectCnt -= cnt;
			if( aMaterialIconData.selectCnt < 1 ) aMaterialIconData.selectCnt = 1;
            OnClickPlusMinus( aMaterialIconData );
        } );
	}

	private void HidePlusMinusButton()
	{
		TownUIManager.instance.ClearPlusButton();
		TownUIManager.instance.ClearMinusButton();
	}

	/// <summary>
	/// Handles three cases: a half-transparent icon clears any current selection, a first pick
	/// selects with count 1, and picking a different icon moves the selection to it with count 1.
	/// </summary>
	public void OnClickMaterial( parts_material_icon aPartsMaterialIcon )
	{
		aPartsMaterialIcon.TogglePopUp( _PartsMaterialSmallDescription );

		// Reaching a half-transparent icon deselects the current material, resets the panel
		// figures, hides plus and minus and greys the decide button.
		if( aPartsMaterialIcon._Alpha == 0.5f )
		{
			if( _ObjMaterialIconSelected != null )
			{
				MaterialIconData tMaterialIconData = (MaterialIconData)_ObjMaterialIconSelected;
				tMaterialIconData.selectCnt = -1;
				tMaterialIconData.Update();
				UpdateLeftPanel( tMaterialIconData );
				_ObjMaterialIconSelected = null;
                _PartsSelectIconMaterial.Dispose();
				HidePlusMinusButton();
				TownUIManager.instance.HalfAlphaExecButton( hideMaterialExecButtonName );
			}
			return;
		}

		if( _ObjMaterialIconSelected == null )
		{
			_ObjMaterialIconSelected = aPartsMaterialIcon._Obj;
			MaterialIconData tMaterialIconData = (MaterialIconData)_ObjMaterialIconSelected;
			tMaterialIconData.selectCnt = 1;
			tMaterialIconData.Update();
			UpdateLeftPanel( tMaterialIconData );
			_PartsSelectIconMaterial.SetSelect( tMaterialIconData._PartsMaterialIcon );
			//ボタンを表示
			ShowPlusMinusButton( tMaterialIconData );
			// The decide button is armed only on the first selection; switching materials keeps
			// the same handler, which reads the selection field when it is pressed.
			TownUIManager.instance.SetExecButton( hideMaterialExecButtonName , SetMaterialRunButton );
		}
		else
		{
			if( _ObjMaterialIconSelected != aPartsMaterialIcon._Obj )
			{
				MaterialIconData tMaterialIconData = (MaterialIconData)_ObjMaterialIconSelected;
				// The previous material's count is set to -1 before the new material gets count 1.
				tMaterialIconData.selectCnt = -1;
				tMaterialIconData.Update();

				_ObjMaterialIconSelected = aPartsMaterialIcon._Obj;
				tMaterialIconData = (MaterialIconData)_ObjMaterialIconSelected;
				tMaterialIconData.selectCnt = 1;
				tMaterialIconData.Update();
				UpdateLeftPanel( tMaterialIconData );
				_PartsSelectIconMaterial.SetSelect( tMaterialIconData._PartsMaterialIcon );
				//ボタンを表示
				ShowPlusMinusButton( tMaterialIconData );
			}
		}

		// During the equipResolve tutorial the plus and minus buttons are made non-clickable.
		if( TutorialManager.CheckTownTutorial( TutorialStep.equipResolve ) )
		{
			TownUIManager.instance.SetPlusMinusButtonCollider( false );
		}
	}

	/// <summary>
	/// Kept as fields because the confirm, success and effect-dismiss callbacks run later and need
	/// the base and its stats from before the merge.
	/// </summary>
	private TUserEquip tUserEquip;
	private BattleParam battleParamBefore;
	private BattleParam battleParamBeforeJewel;
	private void SetMaterialRunButton()
	{
		tUserEquip = ( (EquipIconData)_ObjEquipIconSelected )._TUserEquip;
		MaterialIconData tMaterialIconData = (MaterialIconData)_ObjMaterialIconSelected;
		MMaterial aMMaterial = tMaterialIconData._TUserMaterial.Material;

		// Stats are cloned before the request so the result dialog in PanelCompositionFxOnClick
		// can show the difference.
		battleParamBefore = tUserEquip.GetEquipParams(0).Clone();	//混ぜる前にbattleParamを保存しておく
		battleParamBeforeJewel = tUserEquip.GetEquipParamsJewel().Clone();	//混ぜる前にbattleParamを保存しておく

		// A final gold check, since BlockByGold stops at a count of 1 even when that still costs
		// too much.
		if( _UseGold > UserDataManagerBase.t_user.gold )
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1 , 4 );
			DialogManager.OpenDialogOneButton( "強化合成できません" , "ゴールドが不足しています。" , "OK" ,  () => {
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1 , 2 );
			} , null );
		}
		else
		{
			var tDialog = DialogManager.OpenEquipPowerUpConfirm(tUserEquip, aMMaterial, tMaterialIconData.selectCnt, _GetExp, _UseGold, _UseJewel, () =>
			{
				SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState( AndroidBackButtonState.none );
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1 , 1 );
	
				TUserEquip tEquip = this.tUserEquip;        // 強化する装備（ベース）
				// Finds the equipment's record in the user list by id before the request; tEquip
				// is passed to the effect with the refreshed record.
				for( int i = 0; i < UserDataManagerBase.t_user_equip.Length; i++)
				{
					if( UserDataManagerBase.t_user_equip[i].id == tEquip.id)
					{
						tEquip = UserDataManagerBase.t_user_equip[i];
						break;
					}
				}
				var apiEquipPowerUp = new ApiEquipPowerUp();

				// 合成素材
				Dictionary<int, int> usrMaterials = new Dictionary<int, int>();
				usrMaterials.Add(aMMaterial.id, tMaterialIconData.selectCnt);

				// The request sends the base id and a map of material id to count, here with a
				// single entry.
				apiEquipPowerUp.SendRequest(tUserEquip.id, usrMaterials
				, ()=>{//成功した時
					{//ここから成功時の処理

						//衝突判定を消す
						_PartsEquipPowerUpLeft.GetComponent<UIWidget>().alpha = 0f;

						// Both the Android back button and a click on the effect lead to
						// PanelCompositionFxOnClick.
						SingletonMonoBehaviour<InputManager>.instance.AddAndroidBackButtonDelegate( PanelCompositionFxOnClick );

						// Re-reads the record by id so the effect, the panel and the stored
						// selection all show the upgraded state.
						tUserEquip = UserDataManager.GetTUserEquipByTransactionId( tUserEquip.id );

						var tWeaponComposition = (GameObject)GameObject.Instantiate( Resources.Load( "LocalData/PowerUp/Panel_Composition_fx_02" ) );
						tWeaponComposition.transform.parent = TownUIManager.instance.transform;
						tWeaponComposition.transform.localPosition = Vector3.zero;
						tWeaponComposition.transform.localScale = new Vector3( 320f, 320f, 320f );

						//音を1秒後に鳴らす
						Action tAction = () => SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 3 , 11 );
						// The coroutine is kept so dismissing the effect within the one-second
						// delay can stop the sound.
						panelComposition_soundCoroutine = this.WaitThenCallbackRoutine(1f, tAction );

						panelCompositionFx2 = tWeaponComposition.GetComponent<PanelCompositionFx2>();
						panelCompositionFx2._OnClick = PanelCompositionFxOnClick;
						panelCompositionFx2.SetInitResult();
						panelCompositionFx2.SetWeaponMaterialIcon( tEquip , tUserEquip ,  tMaterialIconData._TUserMaterial , tMaterialIconData.selectCnt , UserDataManager.instance._EquipPowerUpType );

						_PartsMaterialIconList.SetActiveTransition( false , false );
						//以下2行を素材に波紋が広がる前までにやると、素材一覧の戻るを押して以前の画面に戻る事ができるが、精錬が成功した画面が待機中に戻るの右矢印が表示される
						TownUIManager.instance._GoHeader.SetActive( false );
						TownUIManager.instance._GoFooter.SetActive( false );
						TownUIManager.instance._HeaderStatus.SetActive( false );

						_PartsMaterialIconList.UpdateList();
						_PartsEquipPowerUpLeft.SetTUserEquip( tUserEquip , 0 , 0 , 0 );//念のため初期値をセット

						DialogManager.Close();
						HidePlusMinusButton();
						TownUIManager.instance.HideExecButton();
		
						((EquipIconData)_ObjEquipIconSelected)._TUserEquip = tUserEquip;
					}	//ここまで成功時の処理
				}

				// エラーが返却された場合の実行メソッド
				, ()=>
				{
					// On any error the back button is re-enabled; only the one error code checked
					// below also shows the gold dialog.
					SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState( AndroidBackButtonState.all );

					if( GameApiManager.ERROR_CODE == "4120304" )						
					{
						DialogManager.Close();
						DialogManager.OpenDialogOneButton( "強化合成できません", "ゴールドが不足しています。", "OK", null, null );
					}
				});

			});

			//チュートリアル処理
			if( SingletonMonoBehaviour<TutorialSceneManager>.hasInstance )
			{
				// In the tutorial, cancel on the confirm dialog is disabled and the yes button is
				// exposed to the tutorial scene.
				var tPartsDialogBase = tDialog.GetComponentInParent<parts_dialog_base>();
				tPartsDialogBase._UIButtonDic["btn_no"].isEnabled = false;
				
				//決定ボタンを押して、ワイプが終わるまで
				SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary( "SetWaitConfirmDialog" , ()=>{
					//何もしない
				} );
				
				SingletonMonoBehaviour<TutorialSceneManager>.instance.AddInstanceDistionary( "ConfirmButton" , tPartsDialogBase._UIButtonDic["btn_yes"] );
			}

		}

	}

	/// <summary>
	/// Dismisses the result effect and returns to material selection with the flags recomputed for
	/// the upgraded base, then opens the detail dialog with the before and after stats.
	/// </summary>
	void PanelCompositionFxOnClick()
	{
		Destroy( panelCompositionFx2.gameObject );			//花火のアニメーションを止める
		if( panelComposition_soundCoroutine != null ) StopCoroutine( panelComposition_soundCoroutine );

		// Recomputed after the power-up, since the level or jewel slots may have hit their limits
		// and that changes which materials are allowed.
		SetExcludeExpJewel( tUserEquip );	//除くexp等の設定
		_PartsEquipPowerUpLeft.SetTUserEquip( tUserEquip , 0 , 0 , 0 );		//中央描画
		_PartsMaterialIconList.SetActiveTransition( true , false );
		_PartsMaterialIconList.UpdateList();
		HidePlusMinusButton();
		TownUIManager.instance.HalfAlphaExecButton( hideMaterialExecButtonName );

		TownUIManager.instance._GoHeader.SetActive( true );
		TownUIManager.instance._GoFooter.SetActive( true );
		TownUIManager.instance._HeaderStatus.SetActive( true );

		//衝突判定を戻す
		_PartsEquipPowerUpLeft.GetComponent<UIWidget>().alpha = 1f;

		//すでに選択した状態を解除
		_ObjMaterialIconSelected = null;

		Action tAction = () => {
			DialogManager.Close();
			SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState( AndroidBackButtonState.all );
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1 , 1 );
			
			if( SingletonMonoBehaviour<TutorialSceneManager>.hasInstance )
			{
				SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary( "PowerUpFinish" , ()=>{
					//何もしない
				} );
			}
		};
		
		// tAction runs when the detail dialog closes; it re-enables back handling and, in a
		// tutorial, signals the tutorial scene.
		DialogManager.OpenEquipDetailWithDiff( tUserEquip, battleParamBefore, battleParamBeforeJewel, tAction );
	}

	/// <summary>
	/// Restores back-button state and drops both selection highlights whenever the screen is
	/// disabled. Tutorial users also get every disabled collider and button re-enabled, and the
	/// normal long-press handler put back.
	/// </summary>
	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackState( AndroidBackButtonState.all );
		
		if( _PartsSelectIconEquip ) _PartsSelectIconEquip.Dispose();
		if( _PartsSelectIconMaterial ) _PartsSelectIconMaterial.Dispose();

		if( UserDataManagerBase.t_user.isTutorialUser )
		{
			//停止を戻す
			foreach( var tBoxCollider in tutorialColliderBuff )
			{
				tBoxCollider.enabled = true;
			}
			foreach( var tUIButton in tutorialUIButtonBuff )
			{
				tUIButton.isEnabled = true;
			}
			TownUIManager.instance.SetPlusMinusButtonCollider( true );
			//長押しで素材を長押しで詳細を見れるように戻す
			parts_icon<parts_equip_icon>.SetOnLongClick( OnLongClickEquip );
		}
	}
}
