/*
 * Swaps the player's main and sub equipment for dummy equipment during a tutorial, then restores
 * it. OnStartTutorial takes ids from the inspector or, when enabled, from the quest's overwrite
 * table, and saves each slot it replaces. OnEndTutorial puts back only the slots it saved.
 */
using UnityEngine;

public class TutorialObjectParam : MonoBehaviour {

	
	//----チュートリアル中の仮装備！----//
	public string playerMainWeaponId;
	public string playerMainWeaponSkillId;
	
	public string playerSubWeaponId;
	public string  playerSubWeaponSkillId;
		
	public bool _getDatabaseOverride = false;
	
	public TUserEquip _backMainEquip;
	public TUserEquip _backSubEquip;
	
	//チュートリアルで一時的に使う装備データを登録する
	public void OnStartTutorial(){

		if (_getDatabaseOverride == true) {
			var equipOverWrites = DatabaseHelper.GetEquipOverwrite(UserDataManager._QuestId);
			if(equipOverWrites != null){
				
				// Position 1 sets the main id and 2 the sub id; other positions are ignored, and
				// for the same position the last row wins.
				foreach(MEquipOverwrite equipOverWrite in equipOverWrites){
					
					if (equipOverWrite.equip_pos == 1) {
						playerMainWeaponId = equipOverWrite.equip_id.ToString ();
						continue;
					}
					if (equipOverWrite.equip_pos == 2) {
						playerSubWeaponId =  equipOverWrite.equip_id.ToString ();
						continue;
					}
				}
			}
		}

		if(string.IsNullOrEmpty (playerMainWeaponId) == false){
			MEquip MainMEquip = DatabaseHelper.GetMEquipById(playerMainWeaponId);
			
			//MEquipが有ったらダミーとして登録する
			if(MainMEquip != null){
				_backMainEquip = UserDataManager.equipMain;
				UserDataManager.equipMain = MainMEquip.GetDummyTUserEquip(0);
			}
		}else{
			// With no id the backup is cleared, so OnEndTutorial leaves that slot alone.
			_backMainEquip = null;
		}
		
		
		if(string.IsNullOrEmpty (playerSubWeaponId) == false){
			

			MEquip SubMEquip = DatabaseHelper.GetMEquipById(playerSubWeaponId);
			
			//MEquipが有ったらダミーとして登録する
			if(SubMEquip != null){
				_backSubEquip = UserDataManager.equipSub;
				UserDataManager.equipSub = SubMEquip.GetDummyTUserEquip(0);
			}
		}else{
			_backSubEquip = null;
		}
	}
	
	
	//チュートリアルが終わった時に本来の装備データに戻す
	public void OnEndTutorial(){
		if(_backMainEquip != null)
		{
			UserDataManager.equipMain = _backMainEquip;
		}
		if(_backSubEquip != null)
		{
			UserDataManager.equipSub = _backSubEquip;
		}
	}
}
