/*
 * On its first update, fills one tutorial button per data entry and points the town back button at
 * the top support NPC panel.
 */
using UnityEngine;

public class parts_support_npc_battle : UIParts2 {
	public SupportNPCBattleTutorial_Data[] _battleTutorialList;

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		// Setup runs after a 0.1 second delay. Each index in _battleTutorialList needs a button
		// keyed battle_tutorial_ plus that index, and buttons without the component are skipped.
		this.WaitThenCallbackRoutine(0.1f,()=> {
			for(int idx=0; idx<_battleTutorialList.Length; idx++){
				var buttonScript = _UIButtonDic["battle_tutorial_" + idx].GetComponent<parts_support_npc_button>();
				if(buttonScript != null){
					buttonScript.data = _battleTutorialList[idx];
					buttonScript.SetData ();
				}
			}
		});

		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(()=>{
			// Reopens the top panel through the same body manager that parts_support_npc_top uses
			// to open this list.
			SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UISupportNPC")._UIBodyDic["panel_body_support_npc_top"].Open();
		});
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();
	}
}
