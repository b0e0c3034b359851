/*
 * Shows the equipment chosen for multi-decompose. Each selected item is placed in a grid icon
 * found by name suffix and that icon is shown. After a deferred callback, the collider of every
 * such icon is turned off so the icons cannot be tapped.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/*==========================================
* 施設:宝物庫:複数分解ダイアログ:選択表示用ボディ
*=========================================*/
public class dialog_body_multiple_decomposition : UIParts2
{
	/*=================================
	 * Methods
	 *================================*/
	public void SetBody(List<TUserEquip> selectTUserEquipList)
	{
		// UIGridの中から対象を取得して、
		// 選択された装備データと差し替える。
		parts_equip_icon[]		equipIcons;
		equipIcons = _UIGridDic[ "Equip_Grid"].GetComponentsInChildren<parts_equip_icon>(true);
		
		var activeEquipIconList = new List<parts_equip_icon>();
		for(var i = 0; i < selectTUserEquipList.Count; i++){
			// Takes the first icon, inactive ones included, whose object name ends with the index
			// digits; for example, index 3 matches a name ending in 3. An unmatched index is
			// logged and skipped.
			parts_equip_icon equipIcon = equipIcons.Where(n => n.gameObject.name.EndsWith(i.ToString())).FirstOrDefault();
			
			if(equipIcon != null){
				equipIcon.SetTUserEquip(selectTUserEquipList[i]);
				equipIcon.SetActive(true);
				activeEquipIconList.Add(equipIcon);
			}
			else{
				Debug.LogError("equipIconがNULLだった");
			}
		}
		
		//ここでBoxColliderのっぱらう
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, () =>
		{
			var boxList = new List<BoxCollider>();
			foreach (parts_equip_icon itr in activeEquipIconList) 
			{
				boxList.Add(itr.GetComponentInChildren<BoxCollider>());
			}
			foreach(BoxCollider box in boxList)
			{
				box.enabled = false;
			}
		});
	}
}
