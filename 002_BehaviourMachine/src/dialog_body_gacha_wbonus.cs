/*
 * Builds the result body for a gacha draw with bonuses. For each result it adds a scaled equipment
 * icon to the equipment grid. When the result carries a substitute of a known type, it also adds a
 * matching icon with its count to the bonus grid.
 */
using UnityEngine;

/*==========================================
* ガチャ施設:ガチャダイアログ:ボーナス表示用ボディ
*=========================================*/
public class dialog_body_gacha_wbonus : UIParts2
{
	/*==========================
	 * member
	 * =========================*/
	public GameObject	equipIcon;	// アイコンプレハブ
	public GameObject	allIcon;	// アイコンプレハブ
	
	/*==========================
	 * method
	 * =========================*/
	public void SetBody(TGachaResult[] result)
	{
		// Icons are appended as new children, so calling SetBody again adds to any icons already
		// shown. Neither grid is repositioned here.
		foreach(TGachaResult r in result)
		{
			// 武器名
			GameObject weaponIcon = NGUITools.AddChild(_UIGridDic["W_GetEquip_Grid"].gameObject, equipIcon);
			parts_equip_icon pi_ei = weaponIcon.GetComponent<parts_equip_icon>();
			
			pi_ei.SetMEquip( r.GetEquip() ,false);
			
			weaponIcon.transform.localScale = Vector3.one * 0.6f;
			
			// 置き換えアイテム
			switch(r.substitute_type)
			{
			case 12:	// 素材
				GameObject materialIcon = NGUITools.AddChild(_UIGridDic["W_GetBonus_Grid"].gameObject, allIcon);
				parts_all_icon pi_ai = materialIcon.GetComponent<parts_all_icon>();
				
				pi_ai.SetMMaterial( DatabaseHelper.GetMaterialById(r.substitute_id), string.Empty);
				pi_ai.SetLabel("x" + r.substitute_num);
				
				materialIcon.transform.localScale = Vector3.one * 0.6f;
				break;
			case 11:
				GameObject itemIcon = NGUITools.AddChild(_UIGridDic["W_GetBonus_Grid"].gameObject, allIcon);
				parts_all_icon pi_ia = itemIcon.GetComponent<parts_all_icon>();
				
				pi_ia.SetMItem( DatabaseHelper.GetMItem(r.substitute_id),string.Empty );
				pi_ia.SetLabel("x" + r.substitute_num);
				
				itemIcon.transform.localScale = Vector3.one * 0.6f;
				break;
			case 21:	// 経験値アイテム
				GameObject expIcon = NGUITools.AddChild(_UIGridDic["W_GetBonus_Grid"].gameObject, allIcon);
				parts_all_icon pi_ai2 = expIcon.GetComponent<parts_all_icon>();
				
				MItem mItem = DatabaseHelper.GetMItem( r.substitute_id );
				pi_ai2.SetMItem( mItem, string.Empty );
				pi_ai2.SetLabel("x" + r.substitute_num);
				
				expIcon.transform.localScale = Vector3.one * 0.6f;
				break;
			}
		}
	}
}
