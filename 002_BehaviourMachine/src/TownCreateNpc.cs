/*
 * Spawns town NPCs from quest counter records. NpcInstantiate clones each template whose name
 * matches the record's prefab and positions it. It adds a name plate and, optionally, a
 * speech-bubble button, both parented under TownScene's fukidashiRoot and tied to the NPC through
 * LinkUIToWorld. SetNpcFukidashiButton picks the bubble's click handler from the record's
 * quest_type, and the bubble and NpcCharacter are registered in fukidashiRoot's lists. Spawned
 * NPCs are kept in npcCharacters for GetNpcByName.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownCreateNpc : SingletonMonoBehaviour<TownCreateNpc>
{
	
	/// <summary>
	/// Templates, matched by exact GameObject name against MQuestCounter.prefab.
	/// </summary>
	public GameObject[] projectNpcCharacters;
	public List<GameObject> npcCharacters;
	
	public GameObject _PartsNameNpcLabel;			// ネームプレート
	public GameObject _FukidasiSurpriseRoot;	// ふきだしボタン
	public GameObject parts_To_Quest;

	public void NpcInstantiate( MQuestCounter mQuestCounter)
	{
		
		foreach (GameObject npc in projectNpcCharacters) {
			if(npc.name == mQuestCounter.prefab)
			{
				GameObject instantiateNpc = Instantiate(npc) as GameObject;
				instantiateNpc.transform.parent = this.transform;
				instantiateNpc.transform.localScale= Vector3.one;
				// Removing "(Clone)" makes the spawned name equal the template's, so lookups by
				// prefab name find it.
				instantiateNpc.name = instantiateNpc.name.Replace("(Clone)", string.Empty);
				npcCharacters.Add(instantiateNpc);

				GameObject instantiateNpcName = Instantiate(_PartsNameNpcLabel.gameObject) as GameObject;
				instantiateNpcName.transform.parent = 	SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.transform;
				instantiateNpcName.transform.localScale = Vector3.one;
				// Suffixing the prefab name keeps each NPC's plate distinguishable under the
				// shared root.
				instantiateNpcName.name = instantiateNpcName.name + mQuestCounter.prefab;
				instantiateNpcName.GetComponent<parts_name_npc_label>().SetNpc(instantiateNpc, mQuestCounter.name);
				// display_at 0 deactivates the plate, 2 raises its offset to (0, 1.3), and 1 or
				// any other value keeps the prefab's setup.
				switch (mQuestCounter.display_at) {	//発見済み
				case 0:	//すべて表示
					instantiateNpcName.gameObject.SetActive(false);
					break;
				case 1:	//受信者のみ表示
					break;
				case 2:	//受注のみ表示
					instantiateNpcName.gameObject.GetComponent<LinkUIToWorld>()._V2WorldOffset = new Vector2(0,1.3f);
					break;
				default:
					break;
				}
				
				SetNpcPosition(instantiateNpc, mQuestCounter);

				// Tutorial
				if(mQuestCounter.prefab == "npc001") {
					Panel_TownMenu.instance._TraNpcAreaSelect	= instantiateNpc.transform;
				} else if(mQuestCounter.prefab == "npc007") {
					Panel_TownMenu.instance._TraNpcDojo	= instantiateNpc.transform;
				}

				// A record with fukidashi 0 gets no bubble; this returns from the whole method, so
				// no later template is checked.
				if(mQuestCounter.fukidashi == 0)
					return;
			
				GameObject instantiateFukidasi = Instantiate(_FukidasiSurpriseRoot) as GameObject;
				instantiateFukidasi.transform.parent = SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.transform;
				instantiateFukidasi.transform.localScale= Vector3.one;
				instantiateFukidasi.name = instantiateFukidasi.name + mQuestCounter.prefab;
				LinkUIToWorld linkUIWorld = instantiateFukidasi.GetComponent<LinkUIToWorld>();
				linkUIWorld._TraLinkWorldTarget = instantiateNpc.transform;
				// fukidashi_pos picks the bubble's world offset and click box. Positions 2 to 4
				// share the same box and differ only in offset, and the default keeps the prefab's
				// collider.
				switch(mQuestCounter.fukidashi_pos)
				{
				case 1:
					linkUIWorld._V2WorldOffset = new Vector2(-0.78f,1.5f);
					BoxCollider boxfukidashi1 = instantiateFukidasi.GetComponent<BoxCollider>();
					boxfukidashi1.center = new Vector3(36.6f,-50,0);
					boxfukidashi1.size = new Vector3(176,181.7f,0);
					break;
				case 2:
					linkUIWorld._V2WorldOffset = new Vector2(-0.78f,2.1f);
					BoxCollider boxfukidashi2 = instantiateFukidasi.GetComponent<BoxCollider>();
					boxfukidashi2.center = new Vector3(25,-80,0);
					boxfukidashi2.size = new Vector3(145,300,0);
					break;
				case 3:
					linkUIWorld._V2WorldOffset = new Vector2(-0.78f,3f);
					BoxCollider boxfukidashi3 = instantiateFukidasi.GetComponent<BoxCollider>();
					boxfukidashi3.center = new Vector3(25,-80,0);
					boxfukidashi3.size = new Vector3(145,300,0);
					break;
				case 4:
					linkUIWorld._V2WorldOffset = new Vector2(-1.4f,3.4f);
					BoxCollider boxfukidashi4 = instantiateFukidasi.GetComponent<BoxCollider>();
					boxfukidashi4.center = new Vector3(25,-80,0);
					boxfukidashi4.size = new Vector3(145,300,0);
					break;
				default:
					linkUIWorld._V2WorldOffset = new Vector2(-0.78f,2.8f);
					break;
				}
				UIButton fukidashiButton = instantiateFukidasi.GetComponent<UIButton>();
				// quest_type is cast straight to TownNpcType to pick the click handler.
				SetNpcFukidashiButton(fukidashiButton, (TownNpcType)mQuestCounter.quest_type);
				
				NpcCharacter npcCharacter = instantiateNpc.GetComponent<NpcCharacter>();

				npcCharacter._TraFukidashi = instantiateFukidasi.transform;
				npcCharacter.townNpcType = (TownNpcType)mQuestCounter.quest_type;

				// Adds the bubble's SwitcherRoot and the NpcCharacter to fukidashiRoot's lists
				// alongside the earlier NPCs.
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot._SurpriseSwitcherRootList.Add(instantiateFukidasi.GetComponent<SwitcherRoot>());

				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.townNpcCharacterList.Add(npcCharacter);
			}
		}
	}
	
	
	
	/// <summary>
	/// When _ExclusivePassword equals string.Empty, every NPC goes to (pos_x, pos_y) with z set to
	/// pos_y. Otherwise NPCs with a nonzero exclusive_town_flag are placed at 9999 on each axis
	/// instead.
	/// </summary>
	private void SetNpcPosition(GameObject npcName, MQuestCounter mQuestCounter)
	{
		if(UserDataManager._ExclusivePassword == string.Empty)
		{
			npcName.transform.localPosition = new Vector3(mQuestCounter.pos_x, mQuestCounter.pos_y, mQuestCounter.pos_y);
			return;
		}
		if(mQuestCounter.exclusive_town_flag == 0)
		{
			npcName.transform.localPosition = new Vector3(mQuestCounter.pos_x, mQuestCounter.pos_y, mQuestCounter.pos_y);
		}
		else
		{
			npcName.transform.localPosition = new Vector3(9999, 9999, 9999);
		}
	}
	/// <summary>
	/// Each type gets a click handler that calls the matching fukidashiRoot Open method with the
	/// type; none and unlisted types get no handler. The TownScene instance is looked up at click
	/// time, not when the handler is set.
	/// </summary>
	private void SetNpcFukidashiButton(UIButton fukidashiButton, TownNpcType npcType)
	{
		switch (npcType) {
		case TownNpcType.none:
			break;
		case TownNpcType.normal:	//シナリオクエスト
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenScenarioQuest(npcType);
			});
			// With no user quest records yet, a parts_To_Quest marker is added under the bubble.
			// Its local position is the bubble's world position offset by +50.17, -261.11 and
			// -261.11.
			if( UserDataManager.instance._UserDataCur.t_user_quest.Length == 0)
			{
				GameObject instantiateToQuest = Instantiate(parts_To_Quest) as GameObject;
				instantiateToQuest.transform.parent = fukidashiButton.gameObject.transform;
				instantiateToQuest.transform.localScale = new Vector3(1,1,1);
				instantiateToQuest.transform.localPosition = new Vector3(fukidashiButton.gameObject.transform.position.x + 50.17f ,fukidashiButton.gameObject.transform.position.y - 261.11f,fukidashiButton.gameObject.transform.position.z - 261.11f);
			}
			break;
		case TownNpcType.weekly:	//期間イベントクエスト
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenLimitedQuest(npcType);
			});
			break;
		case TownNpcType.special:	//夢幻の間
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenSpecialQuest(npcType);
			});
			break;
		case TownNpcType.eventQuest:	//イベントクエスト
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenEventQuest(npcType);
			});
			break;
		case TownNpcType.mission:	//ミッション
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenMissionQuest(npcType);
			});
			break;
		case TownNpcType.townLock:	//タウンのカギ
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenRoomChange(npcType);
			});
			break;
		case TownNpcType.dojo:	//道場
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenExerciseHall(npcType);
			});
			break;
		case TownNpcType.gloria:	//グロリア
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenGloria(npcType);
			});
			break;
		case TownNpcType.ranking:	//ランキング
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenRanking(npcType);
			});
			break;
		case TownNpcType.panelMission:	//パネルミッション
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenPanelMission(npcType);
			});
			break;
		case TownNpcType.arena:	//協力アリーナ
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenArenaQuest(npcType);
			});
			break;
		case TownNpcType.medalChange:	//メダル変換
			fukidashiButton.SetOnClick( () => {
				SingletonPhotonMonoBehaviour<TownScene>.instance.fukidashiRoot.OpenMedalChange(npcType);
			});
			break;
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// Returns the first spawned NPC whose name contains the given text, in spawn order, so
	/// "npc001" would also match "npc0010"; when none match it logs an error and returns null.
	/// </summary>
	public GameObject GetNpcByName(string name)
	{
		foreach(var npc in npcCharacters)
		{
			if(npc.name.Contains(name))
			{
				return npc;
			}
		}
		Debug.LogError("TownCreateNpc.GetNpcByName : Can't get npc " + name); 
		return null;
	}
}
