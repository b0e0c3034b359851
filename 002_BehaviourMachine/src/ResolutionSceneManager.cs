/*
 * Runs the equipment breakdown scene. Once user equipment data is present, one cell is built per
 * owned item in the main grid, and equipped items are marked. AddSelectedList keeps up to 10
 * selected cells in order, numbers them, and passes their breakdown materials to
 * ResolutionSelectInfoManager; the breakdown button's collider is enabled only while something is
 * selected. Confirming sends the ids stored in the cell names to ApiEquipResolution. On success,
 * the selection, both grids and the summary are cleared and the list is rebuilt, and the result
 * dialog follows a 4 second animation.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

// # ResolutionSceneManager
// 分解シーンのマネージャークラス
// # 依存クラス
// - ApiEquipResolution
// - UserDataManager
// - UIGrid
// - ResolutionSelectInfoManager
// - ResolutionEquipCell
#region ResolutionSceneManager
public class ResolutionSceneManager : SingletonMonoBehaviour<ResolutionSceneManager>
{
	/* アタッチ項目 */
	public UIButton _backBtn;				//< 戻るボタン
	public UIButton _backTownBtn;			//< 戻るボタン
	public UIButton _resolutionBtn;		//< 分解する
	public UIButton _resolutionDoneBtn;	//< 分解を実行する
	public UIButton _resolutionNoBtn;		//< 分解をキャンセルする

	public GameObject _equipObject;			//< equip_cell20_safe.prefab
	public GameObject _resolutionDialog;	//< 分解するダイアログ
	public GameObject _resultDialog;		//< 分解結果ダイアログ
	public GameObject _noResolutionDialog;	//< 分解装備ないダイアログ
	public GameObject _selectInfoObjct;		//< 選択アイテム結果ダイアログ 
	public GameObject _resolutionAnim;		//< 分解アニメーション

	public GameObject _mainScrollGrid;		//>メインのスクロールビューのグリッド
	public GameObject _confirmScrollGrid;	//>確認画面のスクロールビューのグリッド

	public GameObject _beforeLabel;		//< 素材一つ選択する時に表示されるがラベル

	/* 非アタッチ項目 */
	[HideInInspector]
	public UserDataManager			_userData;	//< プレイヤーデータ

	public UILabel _selectLabel;	//< 選択した装備アイテム数を示すラベル
	public UILabel _itemCountLabel;	//< アイテム数のラベル

	public PanelTransition _listInfoEff;

	/// <summary>
	/// This flag makes Update build the list only once, on the first frame where equipment data is
	/// non-empty.
	/// </summary>
	bool _isEquipLoad;	//< 装備アイテムを読み込んだ

	private static Action cmv;

	/* scのメンバ変数 */
	private List<GameObject> _selectEquipList = new List<GameObject>();	//< 分解に使う装備リスト
	
	#region UnityEvent
	/// - 初期化
	//--------------------------------------
	protected override void Awake()
	{
		base.Awake();

		AddBtnDelegate(this._backBtn, OnBackBtn);				//< 戻る
		AddBtnDelegate(this._backTownBtn, OnBackTownBtn);		//< 戻る
		AddBtnDelegate(this._resolutionBtn, OnResolutionBtn);	//< 分解する
		AddBtnDelegate(this._resolutionDoneBtn, OnResolutionDoneBtn);	//< はい
		AddBtnDelegate(this._resolutionNoBtn, OnResolutionNoBtn);		//< いいえ
	}
	
	/// - 初期値
	//--------------------------------------
	void Start()
	{
		// The count starts at 0, and the breakdown button ignores clicks until something is
		// selected.
		this._selectLabel.text = " 0/10";

        ((BoxCollider)_resolutionBtn.gameObject.GetComponent<BoxCollider>()).enabled = false;
	}

	/// - シーンスタート
	//--------------------------------------
	void Update()
	{
		// Polls each frame until at least one equipment item exists, then loads the list a single
		// time.
		if (!_isEquipLoad && UserDataManagerBase.t_user_equip.Length > 0)
		{
			_isEquipLoad = true;
			LoadEquipContent();
		}
	}


	#endregion

	#region BtnEvent
	/// - ソート
	//--------------------------------------
	void OnSort()
	{
	}
	
	/// - フィルター
	//--------------------------------------
	void OnFilter()
	{
	}
	
	/// - 戻る
	//--------------------------------------
	void OnBackBtn()
	{
		Application.LoadLevel("TownScene");
	}

	/// - 戻る
	//--------------------------------------
	void OnBackTownBtn()
	{
		Application.LoadLevel("TownScene");
	}
	
	/// - 分解する装備
	//--------------------------------------
	void OnResolutionBtn()
	{
		this._resolutionDialog.SetActive(true);

		LoadConfirmContent();
	}
	
	/// - はい
	//--------------------------------------
	void OnResolutionDoneBtn()
	{
		// initEquipObj named each cell with its equipment id, so parsing the names gives the ids
		// to send.
		var toDetachIds = new long[_selectEquipList.Count];
		for(var i=0; i<_selectEquipList.Count; i++)
		{
			toDetachIds[i] = long.Parse(_selectEquipList[i].name);
		}
		
		var api = new ApiEquipResolution();
		api.SendRequest(
			      toDetachIds
			,() =>
		{
			// Resets the selection state to match Start, then empties both grids before
			// LoadEquipContent adds fresh cells from the current data.
			this._selectEquipList = new List<GameObject>();
			this._selectLabel.text = " 0/10";
			((BoxCollider)_resolutionBtn.gameObject.GetComponent<BoxCollider>()).enabled = false;
			this._resolutionDialog.SetActive(false);
			this._resolutionAnim.SetActive(true);
			StartCoroutine("ShowResult");
			DestroyChildlens(this._confirmScrollGrid);
			DestroyChildlens(this._mainScrollGrid);
			LoadEquipContent();
			SingletonMonoBehaviour<ResolutionSelectInfoManager>.instance.DestroyChildlens();
			HideSelectInfo();
		}
		,() =>
		{
			Debug.LogError("apiResolution err.");
		}
		);
	}
	/// <summary>
	/// Runs alongside the rebuild; the 4 second wait lets the breakdown animation play before the
	/// result dialog replaces it.
	/// </summary>
	private IEnumerator ShowResult()
	{
		yield return new WaitForSeconds(4.0f);
		this._resolutionAnim.SetActive(false);
		this._resultDialog.SetActive(true);
	}
	
	/// - いいえ
	//--------------------------------------
	void OnResolutionNoBtn()
	{
		// Cancel only empties the confirm grid; the selection and the summary stay, so opening the
		// dialog again rebuilds the same list.
		DestroyChildlens(this._confirmScrollGrid);
		this._resolutionDialog.SetActive(false);
	}
	#endregion

	#region ScrollView
	/// - 子要素を削除する
	//--------------------------------------
	void DestroyChildlens(GameObject go)
	{
		// Destroy takes effect at the end of the frame, so children keep their indices during the
		// loop, and the count read up front covers all of them.
		var childCount = go.transform.childCount;
		for (int i = 0; i < childCount; ++i) 
		{
			GameObject _child = go.transform.GetChild(i).gameObject;
			UnityEngine.Object.Destroy(_child);
		}
	}
	#endregion
	
	/*-------------------------------------------------------
	 * publicメソッド群
	 *-------------------------------------------------------*/
	#region publicMethod
	/// - 分解する装備アイテムの追加
	//--------------------------------------
	public void AddSelectedList(GameObject cell)
	{
		//最大10個を超える装備品を分解リストに追加しない
		if(_selectEquipList.Count < 10)
		{
			//分解リストに追加する
			_selectEquipList.Add(cell);

			//装備品を選択中にする
			ChangeSelectState(cell);

			//分解素材を取得
			TUserEquip t_user_equip	= cell.GetComponent<ResolutionEquipCell>()._tUserEquip;
			// The flag is passed on so the summary can double the material counts; initEquipObj
			// sets it to false on every cell it creates.
			bool isMaxPowerUp = cell.GetComponent<ResolutionEquipCell>()._isMaxPowerUp;
			var materials = t_user_equip.GetEquipResolution();

			//選択情報を取得
			SingletonMonoBehaviour<ResolutionSelectInfoManager>.instance.AddMatelial(materials, isMaxPowerUp);

			//一つ以上選択したら表示する
			if(_selectEquipList.Count == 1)
			{
				// The info panel and the button are switched on only on the change from 0 to 1
				// selections.
				ShowSelcetInfo();
				((BoxCollider)_resolutionBtn.gameObject.GetComponent<BoxCollider>()).enabled = true;
			}
		}
	}
	
	/// - 分解する装備アイテムの削除
	//--------------------------------------
	public void DeleteSelectedList(GameObject cell)
	{
		//分解リストをforで回す
		for(int i=0;i<_selectEquipList.Count;i++)
		{
			//分解リストから一致したものを削除
			if(_selectEquipList[i] == cell)
			{
				//分解素材を取得
				TUserEquip t_user_equip = cell.GetComponent<ResolutionEquipCell>()._tUserEquip;
				var materials = t_user_equip.GetEquipResolution();
				bool isMaxPowerUp = false;

				//選択情報を削除
				SingletonMonoBehaviour<ResolutionSelectInfoManager>.instance.DeleteMatelial(materials, isMaxPowerUp);

				//分解リストを削除
				_selectEquipList.Remove(_selectEquipList[i]);

				//装備品を選択から外す
				ChangeSelectState(cell);

				//０だったら表示しない
				if(_selectEquipList.Count == 0)
				{
					// Going back to zero selections undoes what the first selection did: the panel
					// moves out, the prompt label returns, and the button is disabled.
					HideSelectInfo();
					((BoxCollider)_resolutionBtn.gameObject.GetComponent<BoxCollider>()).enabled = false;
				}
			}
		}
	}
	
	/// - 選択状態を切り替える
	//--------------------------------------
	private void ChangeSelectState(GameObject icon)
	{
		//選択画像と選択数の表示を更新する
		icon.GetComponent<ResolutionEquipCell>().ChangeSelectImage();
		ChangeSelectedNum();
		// Counts below 10 get a leading space so the label keeps its width: 3 gives " 3/10" and 10
		// gives "10/10".
		this._selectLabel.text = (_selectEquipList.Count == 10) ? _selectEquipList.Count.ToString() + "/10": " " + _selectEquipList.Count.ToString() + "/10";
	}

	/// - 選択した装備の何番目かを表示する番号を変更する
	//--------------------------------------
	private void ChangeSelectedNum()
	{
		var count = 0;
		foreach(GameObject element in _selectEquipList)
		{
			// Numbers are 1-based in list order, so removing the first of three cells renumbers
			// the other two to 1 and 2.
			element.GetComponent<ResolutionEquipCell>().SetSelectedNum(count+1);
			count++;
		}
	}

	/// - 装備項目を読み込む
	//--------------------------------------
	private void LoadEquipContent()
	{
		// Stays true unless at least one unequipped item gets a cell, and while true the
		// no-breakdown dialog is shown.
		bool allNotEquip = true; // 分解可能な装備が無い場合はダイアログを表示する
		foreach (var iter in UserDataManager.t_user_equip)
		{
			// 空IDは除外
			if (!TUserEquip.IsEmptyId(iter.Equip.id))
			{
				for (int j = 0; j < UserDataManager.equipList.Count; j++)
				{
					TUserEquip eq = UserDataManager.equipList[j]; // 読み込んだ装備アイテム
					// An id found in equipList means the item is equipped, so its cell is added
					// with the equipped image.
					if (eq != null && eq.id == iter.id)
					{
						initEquipObj(iter, _mainScrollGrid, true, true);
						break;
					}
					// Reaching the last index without a match means the item is not equipped. If
					// equipList is empty, the inner loop never runs and the item gets no cell.
					if (j == UserDataManager.equipList.Count-1) // 一致したものが無い場合
					{
						initEquipObj(iter, _mainScrollGrid, true, false);
						allNotEquip = false;
					}
				}
			}
		}

		_noResolutionDialog.SetActive(allNotEquip); 

		this._mainScrollGrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	/// - 分解装備確認項目を表示する
	//--------------------------------------
	private void LoadConfirmContent()
	{
		foreach (GameObject iter in this._selectEquipList)
		{
			// 選択した装備のパラメータを取得
			TUserEquip eq = iter.GetComponent<ResolutionEquipCell>()._tUserEquip;
			// Confirm cells are created with their collider off, so they cannot be clicked.
			initEquipObj(eq, _confirmScrollGrid, false);
		}

		this._confirmScrollGrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	/// - 分解装備アイテムを表示する
	//--------------------------------------
	private void initEquipObj(TUserEquip eq, GameObject grid, bool collider, bool equipped=false)
	{
		GameObject cell	= Instantiate(_equipObject) as GameObject;
		// The id in the name is what OnResolutionDoneBtn later reads back with long.Parse.
		cell.name	= eq.id.ToString();				//装備の時との区別としてIDを入れている
		((BoxCollider)cell.GetComponent<BoxCollider>()).enabled = collider;
		cell.transform.parent			= grid.transform;
		cell.transform.localScale		= new Vector3(1f, 1f, 1f);
		ResolutionEquipCell _equipCell	= cell.GetComponent<ResolutionEquipCell>();

		_equipCell._isMaxPowerUp	= false;
		_equipCell._tUserEquip		= eq;

		// 装備したものは差分表示
		if (equipped)
		{
			_equipCell.SetEquippedImage(false);
		}
	}

	/// - 装備品情報を見える化
	//--------------------------------------
	private void ShowSelcetInfo()
	{
		this._beforeLabel.SetActive(false);
		this._listInfoEff.MoveIn(null);
	}

	/// - 装備品情報を見えなくする
	//--------------------------------------
	private void HideSelectInfo()
	{
		
		this._listInfoEff.MoveOut(null);
		this._beforeLabel.SetActive(true);
    }

    //OnClickデリゲート
    //--------------------------------------
	private void AddBtnDelegate(UIWidgetContainer wiget, EventDelegate.Callback callback)
	{
		// Null and non-UIButton widgets are ignored, so they get no handler.
		if (wiget != null)
		{
			if (wiget is UIButton)
			{
				UIButton btn			= (UIButton)wiget;
				EventDelegate.Add(btn.onClick, callback);
			}
		}
	}

	#endregion

}
#endregion
