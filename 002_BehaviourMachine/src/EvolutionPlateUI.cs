/*
 * Fills the evolution dialog for one piece of equipment: before and after icons, the names, the
 * current level, and whether it can evolve. Evolution needs three checks to pass together: max
 * level reached, all materials owned and enough gold. SetData stores the result in IsEvolvable and
 * also returns it. When any check fails, it shows each check's ok or lack marker and the gold
 * cost.
 */
using UnityEngine;

/// ------------------------------------------------------------
/// Note:  Evolution（進化）ダイアログ
///------------------------------------------------------------
public class EvolutionPlateUI : MonoBehaviour {

	/// - 可能ダイアログ
	public GameObject _AvailableObj;

	/// - 不可能ダイアログ
	public GameObject _UnavailableObj;

	/// - Lvをクリアしているか
	public GameObject _LvOkObj;

	/// - Lvをクリアしていないか
	public GameObject _LvLackObj;

	/// - 素材をクリアしているか
	public GameObject _MaterialOkObj;

	/// - 素材をクリアしていないか
	public GameObject _MaterialLackObj;

	/// - Goldをクリアしているか
	public GameObject _GoldOkObj;

	/// - Goldをクリアしていないか
	public GameObject _GoldLackObj;

	// 変化前後の装備のIconObj
	public GameObject[] equipIconParent;

	/// - 不足ゴールドの表示
	public UILabel _GoldLackLbl;
	
	/// - 進化前装備名
	public UILabel _BeforeEquipNameLbl;

	/// - 進化前装備Lv
	public UILabel _BeforeEquipLvLbl;

	/// - 進化後装備名
	public UILabel _AfterEquipNameLbl;

	/// - 進化後装備説明
	public UILabel _AfterEquipDescLbl;

	/// - 当たり判定
	public BoxCollider _Collder;

	// 進化している（しようとしている）装備
	public TUserEquip _UserEquip;

	public bool IsEvolvable = false;
	
	/// - 情報セット
	//--------------------------------------
	public bool SetData(TUserEquip user_equip)
	{
		this._UserEquip = user_equip;
		MEquip       equip       = user_equip.Equip;
		MEquipEvolution equipEvo    = equip.EquipEvolution;
		MEquip           after       = equipEvo.Equip;
		// A missing evolution target is logged with the source equipment's id and name, and
		// execution continues.
		if( after == null )
		{
			Debug.LogError("EvolutionID = " + equip.id );
			Debug.LogError("EvolutionName = " + equip.name );

		}
		
		bool maxLv = user_equip.IsMaxLv();
		bool mat = user_equip.HasAllEvolutionMaterials();
		bool money = user_equip.HasEvolvableGold();

		for( int i =0 ; i < equipIconParent.Length; i++ )
		{
			// Each icon parent needs a child at index 0 that carries parts_equip_icon. Index 0
			// shows the current equipment; every later index shows a dummy of the evolved
			// equipment with all slots set.
			var iconChild = equipIconParent[i].transform.GetChild( 0 );
			parts_equip_icon data = iconChild.GetComponent<parts_equip_icon>();
			data.transform.localScale = new Vector3( 0.8f , 0.8f , 0.8f );
			if ( i == 0 )
			{
				data.SetTUserEquip( this._UserEquip , false );
			}
			else
			{
				TUserEquip dummy = after.GetDummyTUserEquip(0);
				dummy.SetSlotListAll();
				data.SetTUserEquip( dummy , false );
				
			}
			data.SetShowLabel( false );
		}
		
		bool can = false;
		// In the available branch, the per-check ok and lack markers are not touched and keep
		// whatever state they had before.
		if (maxLv && mat && money)
		{
			this.IsEvolvable = true;
			_AvailableObj.SetActive(true);
			_UnavailableObj.SetActive(false);
			can = true;
		}
		else
		{
			this.IsEvolvable = false;
			_AvailableObj.SetActive(false);
			_UnavailableObj.SetActive(true);

			_LvOkObj.SetActive(maxLv);
			_LvLackObj.SetActive(!maxLv);

			_MaterialOkObj.SetActive(mat);
			_MaterialLackObj.SetActive(!mat);
			
			_GoldOkObj.SetActive(money);
			_GoldLackObj.SetActive(!money);
			// Unlike EvolutionDetailUI, this value has no N0 grouping, so 12500 shows as 12500.
			_GoldLackLbl.text = user_equip.GetEvolutionGold().ToString();
		}
		
		_BeforeEquipNameLbl.text = equip.name;
		_BeforeEquipLvLbl.text = "Lv." + user_equip.EquipLv.lv.ToString();
		
		_AfterEquipNameLbl.text            = after.name;
		_AfterEquipDescLbl.text = string.Empty;
		
		return can;
	}
}
