/*
 * Evolution confirmation dialog body. It fills in the current and evolved equipment icons, names
 * and gold cost. During the matching town tutorial step it adjusts the dialog's buttons.
 */
using UnityEngine;

public class dialog_body_evolution : UIParts2 {
	public UILabel _GoldLabel;
	
	public UILabel _EquipNameLabel;
	public UILabel _EvoEquipNameLabel;
	public parts_equip_icon _EquipIcon;
	public parts_equip_icon _EvoEquipIcon;
	private Panel_Evolution _panelEvo;

	protected override void OnEnableRun ()
	{
		base.OnEnableRun ();
		
		// At this tutorial step, the panel's tutorial done button is pointed at the last created
		// dialog's yes button, and its no button is hidden.
		if(TutorialManager.CheckTownTutorial(TutorialStep.afterQuest3)){
			if(_panelEvo != null){
				_panelEvo.tuDialogDoneButton = DialogManager.gLastCreatedDialog._UIButtonDic["btn_yes"];
			}
			DialogManager.gLastCreatedDialog._UIButtonDic["btn_no"].gameObject.SetActive(false);
		}
	}

	public void SetBody(Panel_Evolution panelEvo,TUserEquip equip, TUserEquip evoEquip, string gold){
		_panelEvo = panelEvo;
		// The filling is deferred through Util.WaitFrame on GameCoreRoot. Icons not set in the
		// Inspector are looked up by child path, and the icon setup is skipped if either is still
		// missing.
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(()=>{
			if(_EquipIcon == null || _EvoEquipIcon == null){
				_EquipIcon = transform.FindChild("Original_Equip/parts_equip_icon").GetComponent<parts_equip_icon>();
				_EvoEquipIcon = transform.FindChild("Evolution_Equip/parts_equip_icon_evo").GetComponent<parts_equip_icon>();
			}
			if(_EquipIcon != null && _EvoEquipIcon != null){
				_EquipIcon.SetTUserEquip(equip,false);
				_EvoEquipIcon.SetTUserEquip(evoEquip,false);
				
				_EquipIcon.SetLabel(string.Empty);	// レベルラベル消す
				_EvoEquipIcon.SetLabel(string.Empty);

				_EquipIcon.SetShowLabel(false);
				_EvoEquipIcon.SetShowLabel(false);
			}
			
			_EquipNameLabel.text = equip.Equip.name;
			// The evolved name is read through equip's EquipEvolution, not from evoEquip.
			_EvoEquipNameLabel.text = equip.Equip.EquipEvolution.Equip.name;
			
			_GoldLabel.text = gold;
		}));
	}
}
