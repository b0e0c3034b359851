/*
 * Fills the tutorial gacha panel with fixed content: title, description, a cost of 5, the currency
 * icon and a status line. StartRun and OnUpdateFirstRun both call Init, which runs ApplyUserData,
 * so the labels are rewritten at start and again on each first update run. UpdateStatusPoint shows
 * the fixed cost of 5 instead of a value read from user data.
 */
using UnityEngine;

/*--------------------------------------------------------------------------------
 @brief ガシャパネルクラス
--------------------------------------------------------------------------------*/
public class Tutorial_Panel_Gacha : UIParts2 {
    #region define
	//------------------------------
    // ガシャボタン
    //------------------------------
    public GameObject _FreeGachaInfoObj;    // 無料ガシャボタン
    public GameObject _ChargeGachaInfoObj;  // 超常ガシャボタン

    //------------------------------
    // コアストーン
    //------------------------------
    public UILabel _GachaPointLbl;          // プレイヤーの所持コアストーン
    public UILabel _DiaNumLbl;				// 所持ストーンラベル
    
    //------------------------------
    // ガシャの情報
    //------------------------------
    public GachaConfirmDialog _GachaConfirmDialog;
    public UIGrid _InfoGrid;
    public Gacha_InfoSet[] _InfoSet;
    public UILabel _InfoTitle;
    public UILabel _InfoText;
    public UILabel _InfoValue;
    public UISprite _InfoIcon;

	public GachaWeaponInfoUI infoUI;

	#endregion // define


	#region variable

    public Gacha_InfoSet _NowSelectInfoSet;
    public bool IsChargeGacha;

	[HideInInspector]
	public static int _Times = 0;

    // Widget
    public UIWidget gachaInfoRoot;

	#endregion // variable


	#region function

	//=================================================================================
	// 開始実行関数
	//=================================================================================
	protected override void StartRun()
    {
		Init();
	}
	//=================================================================================
	// 初回実行関数
	//=================================================================================
	private void Init() {
		
        // ユーザーデータの適用
		ApplyUserData();
	}
	//=================================================================================
	// 更新時、初回実行関数
	//=================================================================================
	protected override void OnUpdateFirstRun()
    {
		Init();
    }
	//=================================================================================
	// ユーザーデータの適用
	//=================================================================================
	void ApplyUserData()
    {
	    TUser user = UserDataManagerBase.t_user;

        // Labels are looked up by key in _UILabelDic, so each key used here must exist on the
        // panel.
        _UILabelDic["lbl_GacyaTitle_txt"].text = "始まりのガチャ";
        _UILabelDic["lbl_GacyaInfo_txt"].text = "コアストーンを使って強力な武器や防具を\n入手することができるぞ！";

        UpdateStatusPoint();

        // ノーマルガシャの必要コアストーンのセット
        _UILabelDic["commodity_use_1"].text = "5";
        _UITextureDic["commodity_icon_1"].gameObject.SetActive(true);
    }

    // ステータスポイントの更新
    public void UpdateStatusPoint() {
        // Copies the texture from commodity_icon_1, so the status icon shows the same currency as
        // the cost icon.
        _UITextureDic["status_point_icon"].mainTexture = _UITextureDic["commodity_icon_1"].mainTexture;

        // コアストーン無料ガシャ用
        int gachaCost = 5;
        string nameStr = "現在の";
        // The label reads "現在の" followed by the name of commodity type 3; when that lookup returns
        // null, only the prefix is shown.
        MCommodityType type = DatabaseHelper.GetCommodityType( 3 );
        if (type != null) {
            nameStr += type.name;
        }

        _UILabelDic["status_point_label"].text = nameStr;
        // "#,0" groups thousands: 5 prints as "5", and 1200 would print as "1,200".
        _UILabelDic["status_point_value"].text = gachaCost.ToString("#,0");
    }

	#endregion // function
}
