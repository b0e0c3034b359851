/*
 * Shows the detail panel for evolving one piece of equipment: the required materials with owned
 * versus needed counts, the gold cost, and the icon, stats, max level and cost of the equipment it
 * turns into. Awake gathers up to six material cells, the icon and the status plate, and hides
 * both side parts; OnEnable then plays their transitions in. Show and Hide switch the object on or
 * off and run the callback after a 0.2 second delay. SetData fills every widget from one
 * TUserEquip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
/// - 進化の合成素材UIをシーン中に入れ込む（現在一つだけ）
//--------------------------------------
public class EvolutionDetailUI : LordaVik 
{
    public UILabel      _MaxLvLbl;
    public UILabel      _CostLbl;
    public UILabel      _NecessaryGoldLbl;
    
    [SerializeField]
    private parts_equip_icon _Icon;
    
    [SerializeField]
    private parts_equip_status_plate _PartsEquipStatusPlate;

    [SerializeField]
    private UIParts2         _LeftPart;
    [SerializeField]
    private UIParts2         _RightPart;

    [SerializeField]
    private List<parts_material_icon> material_cells = new List<parts_material_icon>(); 
	private void Awake()
    {
        // The serialized list is replaced by a scene-wide search for objects named
        // parts_material_icon_1 through parts_material_icon_6. Names that are not found are
        // skipped, so the list can hold fewer than six cells, and SetData fills only the cells
        // that were found.
        material_cells = new List<parts_material_icon>();
        for(int i = 0; i < 6; i++ )
        {
            GameObject cell = GameObject.Find("parts_material_icon_" + ( i + 1 ).ToString() );
            if ( cell != null )
            {
                material_cells.Add( cell.GetComponent<parts_material_icon>() );
            }
        }    

         // These paths are relative to this object, so the afterDetail hierarchy must exist under
         // it with exactly these names.
         _Icon = this.transform.FindChild("afterDetail/parts_equip_icon").GetComponent<parts_equip_icon>();
         _PartsEquipStatusPlate = this.transform.FindChild("afterDetail/Status/parts_equip_status_plate").GetComponent<parts_equip_status_plate>();   
         _LeftPart.SetActive( false );
         _RightPart.SetActive( false );
    }
    void OnEnable()
    {
        _LeftPart.SetActiveTransition( true, false );
        _RightPart.SetActiveTransition( true, false );
    }
	/// - 表示
	//--------------------------------------
	public void Show(Action callback = null)
    {
        gameObject.SetActive( true );
        LeanTween.delayedCall( gameObject, 0.2f , () => 
        {
            if(callback != null) callback();
        });
    }

	/// - 非表示
	//--------------------------------------
	public void Hide(Action callback = null )
    {
        _LeftPart.SetActiveTransition( false, false );
        _RightPart.SetActiveTransition( false, false );
        // The side-part transitions start first, and the object is deactivated only after 0.2
        // seconds so they have time to play; the callback runs after deactivation.
        LeanTween.delayedCall( gameObject, 0.2f , () => 
        {
            gameObject.SetActive( false );
            if( callback != null ) callback();
        });
    }
	/// - 情報セット
	//--------------------------------------
	public void SetData( Panel_Evolution panelEvo, TUserEquip user_equip , bool is_evolvable )
	{
		MEquip before_equip                       = user_equip.Equip;
		IList<MEquipEvolutionMaterial> evolution_materials   = before_equip.EquipEvolution.GetEquipEvolutionMaterials();
        for( int i = 0; i < material_cells.Count; i++ )
        {
            // Cells past the number of required materials are hidden; for example, with three
            // materials and six cells, the cells at index 3 to 5 are deactivated.
            if ( i < evolution_materials.Count )
            {
               material_cells[ i ].gameObject.SetActive( true );
               material_cells[ i ].SetMMaterial( evolution_materials[ i ].Material );
               TUserMaterial user_material = UserDataManagerBase.t_user_material.Where ( d => d.material_id == evolution_materials[ i ].material_id ).FirstOrDefault();
               // A material the user has never owned has no row, so it counts as 0 owned.
               int haveNum = user_material != null ? user_material.num : 0;
               material_cells[ i ].SetLabel( "[ffbe5a]" + haveNum + "[ffffff] / " + evolution_materials[ i ].num );//必要素材の数
            }
            else
            {
                material_cells[ i ].gameObject.SetActive( false );
            }
        }

        // 必要なゴールド数
		if (user_equip.HasEvolvableGold())
		{
			// N0 adds group separators and drops decimals, so 12500 shows as 12,500 in an en-US
			// culture; when gold is short, the same text gets a color tag in front.
			_NecessaryGoldLbl.text = user_equip.GetEvolutionGold().ToString("N0");
		}
		else
		{
            _NecessaryGoldLbl.text = "[cb3c3d]"+ user_equip.GetEvolutionGold().ToString("N0");
		}

		// 成長後の装備
        MEquip _Equip = before_equip.EquipEvolution.Equip;
        // The evolved equipment has no user record, so a dummy TUserEquip built from its master
        // data supplies the icon, stats, max level and cost.
        TUserEquip dummy = _Equip.GetDummyTUserEquip(0);
        _Icon.SetTUserEquip(dummy , false);
        _Icon.SetShowLabel( false );
        
        BattleParam eqParam = dummy.GetEquipParams(0);
        BattleParam  plusParam = dummy.GetEquipParamsJewel();
        _PartsEquipStatusPlate.SetBattleParam( eqParam , plusParam , false );

		_MaxLvLbl.text = dummy.Equip.max_lv.ToString();
		_CostLbl.text = dummy.Equip.cost.ToString();

        if ( is_evolvable )
        {
            SingletonMonoBehaviour<TownUIManager>.instance.ShowExecButton();
        }
	}
}
