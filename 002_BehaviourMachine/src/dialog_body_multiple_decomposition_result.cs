/*
 * Builds the multi-decompose result list. After a deferred callback it creates one icon with a
 * count label for each material, then for each active skill and each passive skill, with skills
 * ordered by rarity through OrderByNum. All icons go under one grid. A second deferred callback
 * strips UIButtonScale from each icon's collider object, repositions the grid and resets the
 * scroll view, so layout happens once every icon exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*==========================================
* 施設:宝物庫:複数分解ダイアログ:結果表示用ボディ
*=========================================*/
public class dialog_body_multiple_decomposition_result : UIParts2
{
	/*================================
	 * Variable
	 *================================*/
	public GameObject	partsAllIcon;	// アイコンを作る為のプレハブ
	
	public UIGrid		uiGrid;
	public UIScrollView	uiScrollView;
	
	/*================================
	 * Methods
	 *================================*/
	public void SetBody(Dictionary<MMaterial, int> mMaterialDic, Dictionary<MSkill, int> mSkillDic)
	{
		var Skill_Active_Dic = new Dictionary<MSkill, int>();
		var Skill_Passive_Dic = new Dictionary<MSkill, int>();
		// Inspector references take precedence; when they are left unset, the grid and scroll view
		// are taken from the named UI dictionaries.
		if(!uiGrid){
			uiGrid = _UIGridDic[ "W_GetEquip_Grid" ];
		}
		if(!uiScrollView){
			uiScrollView = _UIScrollViewDic[ "scrollview" ];
		}
		

		System.Action align = delegate {
			var allIconList = new List<parts_all_icon>();
			foreach(var m in mMaterialDic)
			{
				var icon = UnityEngine.GameObject.Instantiate(partsAllIcon).GetComponent<parts_all_icon>();
				icon.SetMMaterial(m.Key);
				icon.SetWaitLabel("x" + m.Value);
				
				icon.transform.parent	= uiGrid.transform;
				icon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				// Toggling the icon off and on after reparenting makes Unity run its disable and
				// enable handlers again under the new parent.
				icon.gameObject.SetActive(false);
				icon.gameObject.SetActive(true);
				
				allIconList.Add(icon);
			}
			
			// stockをsplit.
			foreach (var itr in mSkillDic){
				if(itr.Key.isActive){
					Skill_Active_Dic.Add(itr.Key, itr.Value);
				}
				else{
					Skill_Passive_Dic.Add(itr.Key, itr.Value);
				}
			}
			
			// skillをrarity順で並び替え.
			IEnumerable<KeyValuePair<MSkill,int>> activeOrder	= Skill_Active_Dic.OrderByNum(arg=>arg.Key.rarity);
			IEnumerable<KeyValuePair<MSkill,int>> passiveOrder	= Skill_Passive_Dic.OrderByNum(arg=>arg.Key.rarity);
			
			foreach(var m in activeOrder)
			{
				var icon = UnityEngine.GameObject.Instantiate(partsAllIcon).GetComponent<parts_all_icon>();
				icon.SetMSkill(m.Key);
				icon.SetWaitLabel("x" + m.Value);

				icon.transform.parent	= uiGrid.transform;
				icon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				icon.gameObject.SetActive(false);
				icon.gameObject.SetActive(true);
				
				allIconList.Add(icon);
			}
			
			foreach(var m in passiveOrder)
			{
				var icon = UnityEngine.GameObject.Instantiate(partsAllIcon).GetComponent<parts_all_icon>();
				icon.SetMSkill(m.Key);
				icon.SetWaitLabel("x" + m.Value);
				
				icon.transform.parent	= uiGrid.transform;
				icon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				icon.gameObject.SetActive(false);
				icon.gameObject.SetActive(true);
				
				allIconList.Add(icon);
			}

			
			
			// Removing UIButtonScale keeps the icons from scaling on press. This happens one more
			// deferred step after the icons are created.
			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, () => 
			{
				var boxList = new List<BoxCollider>();
				foreach (parts_all_icon itr in allIconList) 
				{
					boxList.Add(itr.GetComponentInChildren<BoxCollider>());
				}
				foreach(BoxCollider box in boxList)
				{
					box.gameObject.RemoveComponent<UIButtonScale>();
				}
				
				uiGrid.repositionNow		= true;
				uiGrid.Reposition();
				uiScrollView.ResetPosition();
			});
		};
		
		
		
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, align);
	}
}
