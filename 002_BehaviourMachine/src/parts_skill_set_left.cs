/*
 * Left-hand panel of the skill screen, showing the chosen equipment's icon, its name and its skill
 * plate. The children are found on Awake. Every enable resets the panel to hidden and empty until
 * SetTUserEquip fills it.
 */
using UnityEngine;

/// <summary>
/// スキル調整画面左波パーツ
/// </summary>
public class parts_skill_set_left : UIParts2
{
	//装備アイコンパーツ
	public parts_equip_icon _PartsEquipIcon;
	//スキルプレートパーツ
	public parts_skill_plate _PartsSkillPlate;
	
	//設定するターゲットのTUserEquip
	public TUserEquip _TUserEquip;

	/// <summary>
	/// Awake時の実装ルーチン
	/// </summary>
	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		_PartsEquipIcon = this.GetParts<parts_equip_icon>("parts_equip_icon");
		_PartsSkillPlate = this.GetParts<parts_skill_plate>("parts_skill_plate");
	}

	protected override void OnEnableRun ()
	{
		base.OnEnableRun ();
		// Resetting on each enable means a panel reopened with its GameObject shows no stale
		// equipment.
		Reset();
	}
	
	/// <summary>
	/// リセット
	/// </summary>
	public void Reset(){
		_PartsSkillPlate.SetActiveTransition(false,false);
		_PartsEquipIcon.SetActiveTransition(false,false);
		_PartsEquipIcon.Reset();
		_PartsSkillPlate.Reset();
		_TUserEquip = null;
	}

	/// <summary>
	/// 装備ユーザーデータセット
	/// </summary>
	/// <param name="aTUserEquip"> </param>
	public void SetTUserEquip( TUserEquip aTUserEquip ){
		_TUserEquip = aTUserEquip;
		
		// Icon and plate are shown with the default transition settings, unlike the immediate
		// hides in Reset.
		_PartsEquipIcon.SetActiveTransition(true);
		
		_PartsEquipIcon.SetTUserEquip(aTUserEquip,false);
		_PartsEquipIcon.SetShowLabel(false);
		
		_PartsSkillPlate.SetActiveTransition(true);
		
		_PartsSkillPlate.SetTUserEquip ( aTUserEquip );
		
		// The name label is read through the stored equipment, so aTUserEquip and its Equip must
		// not be null.
		_UILabelDic["lbl_name"].text = _TUserEquip.Equip.name;
	}
	
}
