/*
 * Drives a bar with up to two filter buttons, a sort button and a sort-direction toggle. Callers
 * set filter1Type, filter2Type, sortType and the stored values, then call InitSortFilter.
 * InitSortFilter picks a layout mode from which types are not None, moves the matching buttons to
 * inspector anchors, shows them, and fills their labels. A click opens the dialog for that type,
 * seeds it with the stored value and registers a confirm handler. On confirm the handler copies
 * the dialog's value back, fires onValueChanged, updates the label, and then runs the confirm
 * callback. currentDialog is the one slot shared between a click and its confirm handler.
 */
using UnityEngine;
using System;

/**
	parts_filter_sort

    ソート・フィルタのモード

        ■フィルタ01側をボタンにする
            ◎ボタン表示
                ・ソート無しで、フィルタ01側をボタンにする
                ・ソート有りで、フィルタ01側をボタンにする

        ■フィルタ02側をボタンにする
            ◎ボタン表示
                ・ソート無しで、フィルタ02側をボタンにする
                ・ソート有りで、フィルタ02側をボタンにする

        ■ソート側をボタンにする
            ◎ボタン表示
                ・ソート有りで、フィルタ無し

    各モードの変更要素

        ■フィルタ01側をボタンにする

            ・外部から設定されているフィルタ種別で初期化
            ・フィルタ01ダイアログを表示し、選択
            ・ソート02側に、選択のフィルタを表示
            ・フィルタ01側の変更に伴う変更要素は、無い

        ■フィルタ02側をボタンにする
            ・外部から設定されているフィルタ種別で初期化
            ・フィルタ02ダイアログを表示し、選択
            ・ソート02側に、選択のフィルタを表示
            ・フィルタ01側の変更に伴う変更要素は、無い

        ■ソート側をボタンにする
            ・外部から設定されているソート種別で初期化
            ・ソートダイアログを表示し、選択
            ・ソート表示に、選択のソートを表示
            ・フィルタ01フィルタ02側の変更に伴う変更要素は、無い

*/

public class parts_filter_sort
	: UIParts2 {



	/// <summary>
	/// Written by InitSortFilter from GetSortFilterMode; until then it holds the enum default,
	/// error.
	/// </summary>
	[NonSerialized] public FilterSortMode _FilterSortMode;   // ソート・フィルタのモード


	//  フィルタ01ダイアログで使用するPanel_FilterDialog_（各機能）をインスペクターから設定する
	//
    //   ◎フィルタ01は、ダイアログ選択後のボタンを押した場合のみ、最初に開くダイアログの変更の必要有り
    //   （フィルタ01側ボタンを、弓、大剣、クリティカルで連続で押していった場合、　テンプレートを切り換えないと
    //       個数を７つ合わせたものから、３つのフィルタを掛けて行くので、弓、大剣、クリティカルの順序が乱れる） 
    //   従って、最初は変更がありうるため、別メソッドを使い、初期表示設定時に設定しなおす
	//
	//   設定方法：
    //      コード：public parts_filter_sort.FilterDialogType filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Weapon;
    //      エディターで初期値が「Panel_FilterDialog_EquipChange_Weapon」に設定されている
    //
    public FilterDialogType filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Weapon;

	//  フィルタ02ダイアログで使用するPanel_FilterDialog_（各機能）をコードから設定する
	//
	//   設定方法
    //      初期値　None
    //      コード：      [NonSerialized] public parts_filter_sort.FilterDialogType filter2Type;
    //
    //      初期化時に、個別に各機能表示が可能
    //
    [NonSerialized] public FilterDialogType filter2Type;

	//  ソートダイアログで使用するPanel_SortDialog_（各機能）をコードから設定する
	//
	//   設定方法：
	//      コード：public SortDialogType sortType = SortDialogType.Panel_SortDialog_Common;
	//      初期値は「Panel_SortDialog_Common」
	//
    //      初期化時に、個別に各機能表示が可能
    //
    [NonSerialized] public SortDialogType sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_Common;

	//  各ソート・フィルタボタンの表示位置
    //  ◎となっている位置に、フィルタ01・フィルタ02・ソート表示が固定表示される
    //      ★よりインスペクターで位置を指定
	//
	//      filter_only_1_button 　           ◎　「　」
	//
	//      filter_only_2_button 　           ◎　　　◎　
	//
	//      sort_only　                       　　　　　　◎　　●
	//
	//      filter_sort_1_button 　           ◎　　　　　◎　　◎
	//
	//      filter_sort_2_button 　　         ◎　　　◎　　◎　　●
	//
    //
	//  指定方法
    //
    //      コード :      Transform       	_TraPosFilterWithSort2;
	//
    //              ★                　エディターで位置情報を指定（初期設定時に、適切な位置のみを使用する)
	//
    //                  コメント
    //                      F1、F2、Sはフィルタ１、フィルタ２、ソート
    //                      WS、WoSはWithSort と　WithoutSort
    //                      
	//
	public	Transform		_TraPosSortDirection;
	/// <summary>
	/// Inspector anchors whose world positions InitSortFilter copies onto the buttons. Only the
	/// anchors that the chosen layout mode uses are read. A single filter always takes a "2"
	/// anchor: WithoutSort2 without sort, WithSort2 with sort.
	/// </summary>
	public	Transform		_TraPosSort;
	public	Transform		_TraPosFilterWithSort2;
	public	Transform		_TraPosFilterWithSort1;
	public	Transform		_TraPosFilterWithoutSort2;
	public	Transform		_TraPosFilterWithoutSort1;

	/// <summary>
	/// These values flow both ways. InitSortFilter reads them to pick label text, each click seeds
	/// the dialog with them, and each confirm overwrites them with the dialog's choice.
	/// </summary>
	[NonSerialized] public int filter1Value;        // デフォルト（インスペクターで指定したダイアログ）を表示中のとき、最初の列挙値
	[NonSerialized] public int filter2Value;        //　最初の列挙値
	[NonSerialized] public int sortValue;           //　最初の列挙値
	/// <summary>
	/// Flipped by the direction button. InitSortFilter draws true as an unflipped arrow and false
	/// as a vertically flipped one.
	/// </summary>
	[NonSerialized] public bool sortDescending = false;       // ソート方向状態


	/// <summary>
	/// Every callback here is checked for null before it is invoked, so any of them may be left
	/// unset.
	/// </summary>
	private System.Action onValueChanged;        // ソート・フィルタの値が変わったことを通知
	private System.Action onFilter1Action;       // フィルタ01操作-プレイログ送信
	private System.Action onSortAction;          // ソート操作-プレイログ送信

	private System.Action onConfirmFilter1Action;   //　フィルタ01遷移後、確定の場合、フィルタ01確定-プレイログ送信
	private System.Action onConfirmFilter2Action;   //　フィルタ02
	private System.Action onConfirmSortAction;	    // ソート

	/// <summary>
	/// Set by OpenFilterDialog or OpenSortDialog and set back to null after a confirm. The click
	/// handlers write to it right after opening, so each type they pass needs a matching case.
	/// </summary>
	private Panel_FilterSortDialogBase currentDialog;   // 表示中のダイアログ

	/** コンストラクタ */
	public parts_filter_sort(){}


	/** Dialogのenum値 */

	//  フィルタ種別  
    //
    //  他機能で利用する場合は、この中から「FilterDialogType」「SortDialogType」の
    //  どちらかから対象を指定する。
    //
    //      FilterDialogTypeの値は、「Panel_FilterDialog_」＋「使用機能名」で指定する
    //
    //      「Panel_FilterDialog_EquipChange_Weapon」　＝　装備変更（フィルタ）
    //
    public enum FilterDialogType {

        /// <summary>
        /// None marks the slot as absent; GetSortFilterMode and InitSortFilter test against it.
        /// </summary>
        None,

        /// <summary>
        /// Each member name is also passed through ToString() to DialogManager.instance.GetPrefab
        /// in InitSortFilter, so the name must match a dialog prefab name.
        /// </summary>
        Panel_FilterDialog_EquipChange_Weapon,              // 装備変更
        Panel_FilterDialog_EquipPowerUp_Material,           // 装備強化 素材
        Panel_FilterDialog_EquipPowerUp_Weapon,             // 装備強化 上書武器
        Panel_FilterDialog_EquipChange_Head,                // 防具変更 頭合成
        Panel_FilterDialog_EquipChange_Body,                // 防具変更 身体合成
        Panel_FilterDialog_Sell_Material,                   // 売却
        Panel_FilterDialog_SkillPowerUp_Material,           // 精鋭化 素材
        Panel_FilterDialog_SkillSetPowerUp_Weapon,          // スキルセット強化 上書武器         
    }


    /// <summary>
    /// As with filter types, member names double as prefab lookup keys, and None means no sort
    /// button.
    /// </summary>
    public enum SortDialogType {

        None,

        Panel_SortDialog_Common,                            // 通常ソートを使用
        Panel_SortDialog_EquipPowerUpSell_Material,         // 装備強化・売却 素材
        Panel_SortDialog_SkillPowerUp_Material,             // スキル強化 素材
        Panel_SortDialog_SkillSet_Material,                 // スキルセット 素材
    }


    public enum FilterSortMode {

        /// <summary>
        /// error is value 0, the enum default, and is returned only when all three types are None.
        /// </summary>
        error       =   0,

        filter_only_1_button  ,                                   // フィルタ01側のみボタン化・ソード無し     
        filter_only_2_button ,                                    // フィルタ両方のボタン化・ソード無し 

        sort_only,                                                // ソードのみボタン化    
        filter_sort_1_button,                                     // フィルタ01側のみボタン化・ソード有り  
        filter_sort_2_button,                                     //　フィルタ両方のボタン化・ソード有り

    }




    //  フィルタボタンを押した場合に、表示するダイアログを作成
	private void OpenFilterDialog(FilterDialogType filterType) {

		// Maps each filter type to its dialog class through DialogManager.OpenSimpleDialog<T>;
		// None or an unlisted value leaves currentDialog null.
		switch (filterType) {

		        case FilterDialogType.Panel_FilterDialog_EquipChange_Weapon :       // 装備変更

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_EquipChange_Weapon>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_EquipPowerUp_Material :     // 装備強化

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_EquipPowerUp_Material>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_EquipPowerUp_Weapon :       // 上書武器

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_EquipPowerUp_Weapon>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_EquipChange_Head :               // 防具変更 頭合成

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_EquipChange_Head>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_EquipChange_Body :               // 防具変更 身体合成

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_EquipChange_Body>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_Sell_Material :                  // 売却

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_Sell_Material>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_SkillPowerUp_Material :          // 精鋭化 素材

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_SkillPowerUp_Material>();
			        break;

		        case FilterDialogType.Panel_FilterDialog_SkillSetPowerUp_Weapon :         // スキルセット上書武器

			        currentDialog = DialogManager.OpenSimpleDialog<Panel_FilterDialog_SkillSetPowerUp_Weapon>();
			        break;

			default :       // 例外（未記載）

				currentDialog = null;

				break;
		}
	}
    // フィルタ02ボタンを押した場合も、上記処理（OpenFilterDialog（FilterDialogType filterType））を使用する




	//  ソートダイアログを表示
	private void OpenSortDialog() {

		// Reads the sortType field rather than a parameter, so sortType must hold the wanted
		// dialog before the sort button is pressed.
		switch (sortType) {

			case SortDialogType.Panel_SortDialog_Common :               // 設定済み全て表示

				currentDialog = DialogManager.OpenSimpleDialog<Panel_SortDialog_Common>();
				break;

			case SortDialogType.Panel_SortDialog_EquipPowerUpSell_Material :  // 素材の装備強化・売却

				currentDialog = DialogManager.OpenSimpleDialog<Panel_SortDialog_EquipPowerUpSell_Material>();
				break;

			case SortDialogType.Panel_SortDialog_SkillPowerUp_Material :      // 素材のスキル強化

				currentDialog = DialogManager.OpenSimpleDialog<Panel_SortDialog_SkillPowerUp_Material>();
				break;

			case SortDialogType.Panel_SortDialog_SkillSet_Material :          // 素材のスキルセット

				currentDialog = DialogManager.OpenSimpleDialog<Panel_SortDialog_SkillSet_Material>();
				break;

			default :                                                   // 例外（ダイアログが無い場合）

				currentDialog = null;

				break;
		}
	}


	//  フィルタ01を実行した結果が帰ってきた
	private void OnConfirmedFilter1()
	{
		// 最新のフィルタ値を取得
		filter1Value = currentDialog.value;
		//　ソート・フィルタ値を変更を通知
		if ( onValueChanged != null ) { onValueChanged(); }

		// フィルタ表示を更新
		_UILabelDic[ "lbl_filter_1_txt" ].text = currentDialog.chosen.text;
		// The value and the chosen text are read before the dialog reference is dropped.
		// onValueChanged runs before the label update, so listeners see the new filter1Value while
		// the label still shows the old text.
		currentDialog = null;

		// The confirm callback runs last, after currentDialog is already null.
		if ( onConfirmFilter1Action != null ) { onConfirmFilter1Action(); }
	}

    //  フィルタ02を実行した結果が帰ってきた
    private void OnConfirmedFilter2()
    {
        // 最新のフィルタ値を取得
        filter2Value = currentDialog.value;
        //　ソート・フィルタ値を変更を通知
        if ( onValueChanged != null ) { onValueChanged(); }

        // フィルタ表示を更新
        _UILabelDic[ "lbl_filter_2_txt" ].text = currentDialog.chosen.text;
        // Same order as filter 1: value, change notice, label, clear, confirm callback.
        currentDialog = null;

        if ( onConfirmFilter2Action != null ) { onConfirmFilter2Action(); }
    }

    //  ソードを実行した結果が帰ってきた
    private void OnConfirmedSort()
	{
		// 最新のソート値を取得
		sortValue = currentDialog.value;
		//　ソート・フィルタ値を変更を通知
		if ( onValueChanged != null ) { onValueChanged(); }

		// ソート表示を更新
		_UILabelDic[ "lbl_sort_txt" ].text = currentDialog.chosen.text;
		// Same order again for sort, using sortValue and lbl_sort_txt.
		currentDialog = null;

		if ( onConfirmSortAction != null ) { onConfirmSortAction(); }
	}

	/** ソート値が変わったときのアクションを設定する */
	public void SetOnValueChanged ( System.Action aOnValueChanged ) {
		// Replaces any earlier listener rather than adding to it. This one listener fires on every
		// confirm and on each direction toggle.
		onValueChanged = aOnValueChanged;
	}

	/** override Awake */
	protected override void AwakeRun () {

		// The handlers are wired once here, but they read the types and stored values at click
		// time, so later changes to those fields still take effect.
		base.AwakeRun();

		// ソート・フィルタボタン
		_UIButtonDic["btn_filter_1"].SetOnClick(() => {

			// Order for each click: sound, open the dialog, seed it with the stored value,
			// register the confirm handler, then notify onFilter1Action.
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1); // フィルタ01ボタンクリック音

			OpenFilterDialog( filter1Type );     // 　フィルタ01(ソート左側)ボタンを押した場合に、表示するダイアログを作成

			// 現在のフィルタ値を表示
			currentDialog.value = filter1Value;
			// 確定後、OnConfirmedFilter1() を実行させるようにイベントリスナーを設定
			currentDialog.SetOnFinished(OnConfirmedFilter1);

			// フィルタ01の通知を行う
			if ( onFilter1Action != null ) { onFilter1Action(); }
		});

        // Same flow as filter 1, but with filter2Type, filter2Value and OnConfirmedFilter2; there
        // is no click callback for this button.
        _UIButtonDic["btn_filter_2"].SetOnClick(() => {

            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1); // フィルタ02ボタンクリック音

            OpenFilterDialog( filter2Type );     //　フィルタ02(ソート右側)ボタンを押した場合に、表示するダイアログを作成

            // 現在のフィルタ値を表示
            currentDialog.value = filter2Value;
            // 確定後、OnConfirmedFilter2() を実行させるようにイベントリスナーを設定
            currentDialog.SetOnFinished(OnConfirmedFilter2);

            //  フィルタ２の通知を行う(処理無し)
            
        });

		// Uses OpenSortDialog, which takes its type from the sortType field, and notifies
		// onSortAction after registering OnConfirmedSort.
		_UIButtonDic["btn_sort"].SetOnClick(() => {

			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1); // ソートボタンクリック音

			OpenSortDialog();     // ソートダイアログを表示

			// 現在のソート値を表示
			currentDialog.value = sortValue;
			//　ソート実行後、OnConfirmedSort() を実行させるようにイベントリスナーを設定
			currentDialog.SetOnFinished(OnConfirmedSort);

			// ソートの通知を行う
			if ( onSortAction != null ) { onSortAction(); }
		});


		// ソート方向ボタン
		_UIButtonDic["btn_sort_direction"].SetOnClick(() => {

			// No dialog is involved: the toggle flips sortDescending and the arrow, then asks
			// listeners to re-sort. The arrow is flipped from its current state, not from
			// sortDescending, so the two match because InitSortFilter set the arrow first. For
			// example, false with a vertical flip becomes true with no flip.
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);  // ソート向変更ボタンクリック音

			// ソート方向を変更
			sortDescending = !sortDescending;

			// 表示を反転
			if ( _UISpriteDic[ "spr_direction" ].flip == UIBasicSprite.Flip.Vertically ) {
	    		_UISpriteDic[ "spr_direction" ].flip = UIBasicSprite.Flip.Nothing;
			}else {
				_UISpriteDic[ "spr_direction" ].flip = UIBasicSprite.Flip.Vertically;
			}

			// ソートを実行するため、値が変更されたことを通知
			if ( onValueChanged != null ) { onValueChanged(); }
		});
	}


	//  ソート・フィルタをボタン表示モードに応じて、選択肢が出るように調節
    //      パターンは、上部に記載
	private FilterSortMode GetSortFilterMode () {

   		// F1 and F2 with sort gives filter_sort_2_button, and without sort gives
   		// filter_only_2_button. Exactly one filter with sort gives filter_sort_1_button, and
   		// without sort gives filter_only_1_button. No filter but sort gives sort_only, and nothing
   		// at all gives error.
   		if ( filter1Type != FilterDialogType.None ) {
    
            //  フィルタ01あり
    
			if ( filter2Type != FilterDialogType.None ) {           //  フィルタ02あり

                //  フィルタ01あり      フィルタ02あり
    
			    if ( sortType != SortDialogType.None ) {
                    return FilterSortMode.filter_sort_2_button;          // フィルタ両方をボタンにする ソード有り
                }

                //  フィルタ01あり      フィルタ02あり      ソードなし
			    return FilterSortMode.filter_only_2_button;         　　　 // フィルタ01側・フィルタ02側をボタンにする ソード無し

			} else {                                                //  フィルタ02無し
    
                //  フィルタ01あり      フィルタ02無し


                if ( sortType != SortDialogType.None ) {
                    return FilterSortMode.filter_sort_1_button;          // フィルタ01側をボタンにする ソード有り
                }

                //  フィルタ01あり      フィルタ02無し      ソードなし

                return FilterSortMode.filter_only_1_button;               　　　 // フィルタ01側をボタンにする ソード無し

			}
		}
        //  フィルタ01無し


        if ( filter2Type != FilterDialogType.None ) {       //  フィルタ01無し  フィルタ02あり

            // When only filter2 is set, the mode reports one filter button, and the layout in
            // InitSortFilter shows and places btn_filter_2 in that slot, so the mode name
            // reflects the count of filters, not which one.
            if ( sortType != SortDialogType.None ) {
			    return FilterSortMode.filter_sort_1_button;              // フィルタ01側をボタンにする ソード有り
            }


            return FilterSortMode.filter_only_1_button;               　　　 // フィルタ01側をボタンにする ソード無し

		}
        //  フィルタ01無し  フィルタ02無し

        if ( sortType != SortDialogType.None ) {

            return FilterSortMode.sort_only;

		}


        // Reached only when filter1Type, filter2Type and sortType are all None.
        return FilterSortMode.error;


	}



    //  上記の選択肢になるようにボタンの表示を変更する
    //  （初期設定・切り替え時の初期化）
	public void InitSortFilter ()  {


        //  選択肢を選ぶ
        _FilterSortMode = GetSortFilterMode();


        //  フィルタが1つの場合に表示するボタン
        string oneFilter = ( filter1Type != FilterDialogType.None ) ? "btn_filter_1" : "btn_filter_2";
        // These names let the one-filter layouts serve whichever filter is set. With filter1Type
        // None they are btn_filter_2 and btn_filter_1. When both filters are None the mode is
        // sort_only or error, neither of which uses these names.
        string otherFilter = ( filter1Type != FilterDialogType.None ) ? "btn_filter_2" : "btn_filter_1";

        //  呼び出し元より指定された、表示状態を選択
        switch ( _FilterSortMode ) {


            //  フィルタ01のみ表示
            case FilterSortMode.filter_only_1_button :              

                    //  ★　Transform　エディターで位置情報を指定
                    _UIButtonDic[ oneFilter ].transform.position = _TraPosFilterWithoutSort2.position;   //  エディター作成位置に変更
                    // The single filter has just been moved to the WithoutSort2 anchor, the same
                    // spot btn_filter_2 uses when both filters show. The other filter and both
                    // sort controls are then hidden.
                    _UIButtonDic[ oneFilter ].gameObject.SetActive(true);              // フィルタ01表示

                    _UIButtonDic[ otherFilter ].gameObject.SetActive(false);             // フィルタ02非表示
                    _UIButtonDic[ "btn_sort" ].gameObject.SetActive(false);             // ソート非表示
                    _UIButtonDic[ "btn_sort_direction" ].gameObject.SetActive(false);


            break;


            //  フィルタ両方表示
            case FilterSortMode.filter_only_2_button  :              

                    //  ★　Transform　エディターで位置情報を指定
                    _UIButtonDic[ "btn_filter_1" ].transform.position = _TraPosFilterWithoutSort1.position;       //  エディター作成位置に変更
                    // Filter 1 sits at WithoutSort1 and filter 2 at WithoutSort2, with no sort
                    // controls.
                    _UIButtonDic[ "btn_filter_2" ].transform.position = _TraPosFilterWithoutSort2.position;       //  エディター作成位置に変更
                    _UIButtonDic[ "btn_filter_1" ].gameObject.SetActive(true);               // フィルタ01表示
                    _UIButtonDic[ "btn_filter_2" ].gameObject.SetActive(true);               // フィルタ02表示

                    _UIButtonDic[ "btn_sort" ].gameObject.SetActive(false);             // ソート非表示
                    _UIButtonDic[ "btn_sort_direction" ].gameObject.SetActive(false);

            break;


            //  ソート表示のみ
            case FilterSortMode.sort_only:                 

                    //  ★　Transform　エディターで位置情報を指定
                    _UIButtonDic[ "btn_sort" ].transform.position = _TraPosSort.position;             //  エディター作成位置に変更
                    // In this mode both filter types are None, so the label refresh below sets
                    // only the sort text.
                    _UIButtonDic[ "btn_sort_direction" ].transform.position = _TraPosSortDirection.position;

                    _UIButtonDic[ "btn_filter_1" ].gameObject.SetActive(false);              // フィルタ01非表示
                    _UIButtonDic[ "btn_filter_2" ].gameObject.SetActive(false);              // フィルタ02非表示
                    _UIButtonDic[ "btn_sort" ].gameObject.SetActive(true);              // ソート表示
                    _UIButtonDic[ "btn_sort_direction" ].gameObject.SetActive(true);

            break;

            //  フィルタ01とソート表示
            case FilterSortMode.filter_sort_1_button :

                    //  ★　Transform　エディターで位置情報を指定
                    _UIButtonDic[ oneFilter ].transform.position = _TraPosFilterWithSort2.position;
                    // The single filter has been moved to WithSort2, beside the sort and direction
                    // anchors.
                    _UIButtonDic[ "btn_sort" ].transform.position = _TraPosSort.position;             //  エディター作成位置に変更
                    _UIButtonDic[ "btn_sort_direction" ].transform.position = _TraPosSortDirection.position;

                    _UIButtonDic[ oneFilter ].gameObject.SetActive(true);              // フィルタ01表示
                    _UIButtonDic[ otherFilter ].gameObject.SetActive(false);              // フィルタ02非表示
                    _UIButtonDic[ "btn_sort" ].gameObject.SetActive(true);              // ソート表示
                    _UIButtonDic[ "btn_sort_direction" ].gameObject.SetActive(true);

            break;

            //  フィルター両方とソート表示
            case FilterSortMode.filter_sort_2_button :

                    //  ★　Transform　エディターで位置情報を指定
                    _UIButtonDic[ "btn_filter_1" ].transform.position = _TraPosFilterWithSort1.position;       //  エディター作成位置に変更
                    // Both filters plus sort use WithSort1, WithSort2, Sort and SortDirection, and
                    // all four controls are shown.
                    _UIButtonDic[ "btn_filter_2" ].transform.position = _TraPosFilterWithSort2.position;       //  エディター作成位置に変更
                    _UIButtonDic[ "btn_sort" ].transform.position = _TraPosSort.position;             //  エディター作成位置に変更
                    _UIButtonDic[ "btn_sort_direction" ].transform.position = _TraPosSortDirection.position;

                    _UIButtonDic[ "btn_filter_1" ].gameObject.SetActive(true);              // フィルタ01表示
                    _UIButtonDic[ "btn_filter_2" ].gameObject.SetActive(true);              // フィルタ02表示
                    _UIButtonDic[ "btn_sort" ].gameObject.SetActive(true);                  // ソート表示
                    _UIButtonDic[ "btn_sort_direction" ].gameObject.SetActive(true);


            break;

            // error changes no button. After the switch, each type that is not None gets its label
            // from the prefab named by the type, without opening a dialog. GetByValue(stored
            // value) finds the option, and the text is taken from the UILabel on that option's
            // first child.
            default :

            break;

        }




        //  フィルタ01表示
        if (filter1Type != FilterDialogType.None) {

            //「Panel_FilterDialog_EquipChange_Weapon」などのダイアログを、
            //DialogManager.instance.GetPrefab(filter1Type.ToString());で取得する
            GameObject dialogObject = DialogManager.instance.GetPrefab(filter1Type.ToString());

        // 選択肢ボタンの取得方法
            Panel_FilterSortDialogBase filterDialog = dialogObject.GetComponent<Panel_FilterSortDialogBase>();


            //  新規表示 フィルタ値で初期化
            _UILabelDic[ "lbl_filter_1_txt" ].text = filterDialog.GetByValue(filter1Value).transform.GetChild(0).gameObject.GetComponent<UILabel>().text;

        }
        //  フィルタ02表示
        if (filter2Type != FilterDialogType.None) {

            //「Panel_FilterDialog_EquipChange_Weapon」などのダイアログを、
            //DialogManager.instance.GetPrefab(filter2Type.ToString());で取得する
            GameObject dialogObject = DialogManager.instance.GetPrefab(filter2Type.ToString());

        // 選択肢ボタンの取得方法
            Panel_FilterSortDialogBase filterDialog = dialogObject.GetComponent<Panel_FilterSortDialogBase>();


            //  新規表示 フィルタ値で初期化
            _UILabelDic[ "lbl_filter_2_txt" ].text = filterDialog.GetByValue(filter2Value).transform.GetChild(0).gameObject.GetComponent<UILabel>().text;
        }




        //  ソート表示
        if (sortType != SortDialogType.None) {


            //「Panel_SortDialog_Common」などのダイアログを、
            //DialogManager.instance.GetPrefab(sortType.ToString());で取得する
            GameObject dialogObject = DialogManager.instance.GetPrefab(sortType.ToString());

        // 選択肢ボタンの取得方法
            Panel_FilterSortDialogBase filterDialog = dialogObject.GetComponent<Panel_FilterSortDialogBase>();


            //  新規表示 ソート値で初期化
            _UILabelDic[ "lbl_sort_txt" ].text = filterDialog.GetByValue(sortValue).transform.GetChild(0).gameObject.GetComponent<UILabel>().text;


        }


		// ソート方向表示
		if ( sortDescending ) {
    		// true shows the arrow unflipped and false flips it vertically; the direction button
    		// then toggles from this state.
    		_UISpriteDic[ "spr_direction" ].flip = UIBasicSprite.Flip.Nothing;
		}else {
			_UISpriteDic[ "spr_direction" ].flip = UIBasicSprite.Flip.Vertically;
		}
	}

	/** フィルタ01ボタンアクションを設定 */
	public void SetFilter1Action ( System.Action act ) {
		// Replaces the previous callback. It runs on each filter 1 click, after the dialog has
		// been opened and seeded.
		onFilter1Action = act;
	}

	/** ソートボタンアクションを設定 */
	public void SetSortAction ( System.Action act ) {
		// Runs on each sort click, after the sort dialog has been opened and seeded.
		onSortAction = act;
	}

	/** フィルタ確定アクションを設定 */
	public void SetConfirmFilter1Action ( System.Action act ) {
		// Runs last in OnConfirmedFilter1, after onValueChanged and the label update.
		onConfirmFilter1Action = act;
	}

    /** フィルタ２確定アクションを設定 */
    public void SetConfirmFilter2Action ( System.Action act ) {
    // Runs last in OnConfirmedFilter2.
    onConfirmFilter2Action = act;
    }

    /** ソート確定アクションを設定 */
	public void SetConfirmSortAction ( System.Action act ) {
		// Runs last in OnConfirmedSort.
		onConfirmSortAction = act;
	}
}
