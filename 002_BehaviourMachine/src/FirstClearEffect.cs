/*
 * Shows a quest's first-clear rewards as icons on a panel that starts hidden, then reveals them in
 * timed steps. SetFirstQlearReward must run before SetIcon. SetIcon fills the icons and schedules
 * three GameCoreRoot callbacks: one marks newly gained equipment, one raises draw depth and shows
 * the panel, and one ends the result state or waits for equipment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 初回クリア報酬の演出管理クラス.
/// </summary>
public class FirstClearEffect : UIParts2
{
	private UIPanel uiPanel;
	private parts_all_icon[] firstClearIcon;
	private List<MQuestReward> firstClearReward;
	private List<parts_all_icon> allIconBuf;
	private UITexture[] iconTexture;
	private UISprite[] iconSprite;
	private UILabel[] iconLabel;
	public Animator firstClearFlameRootAnim;
	
	public Queue<parts_equip_icon> firstClearRewardEquipQueue = new Queue<parts_equip_icon>();
	/// <summary>
	/// Kept across SetIcon calls, so an equipment id that is already registered is not flagged new
	/// or queued again.
	/// </summary>
	public HashSet<int> checkIdList = new HashSet<int>();//所持判定用のEuipIdList
	private Panel_QuestNewResult2 questNewResult2;

	protected override void AwakeRun()
	{
		base.AwakeRun();		
		firstClearIcon = GetComponentsInChildren<parts_all_icon>();
		uiPanel = this.GetComponent<UIPanel> ();    
		// The second delayed callback in SetIcon sets alpha back to 1.
		uiPanel.alpha = 0;
		firstClearFlameRootAnim = GetComponent<Animator>();
    }	
	
	public void SetIcon(){
		allIconBuf = new List<parts_all_icon>();
			int i = 0;
			// Assumes firstClearReward is set and has no more entries than child icons; i is kept
			// for the hiding loop below.
			for(;i < firstClearReward.Count;i++){
				// アイテム・報酬を表示		
				firstClearIcon[i].SetCommodity (firstClearReward[i].commodity_type, firstClearReward[i].commodity_id, "x" + firstClearReward[i].commodity_num.ToString (), 0, false);
				firstClearIcon[i]._EquipExp = firstClearReward[i].param;//装備経験値のセット
				allIconBuf.Add(firstClearIcon[i]);
				firstClearIcon[i].GetComponentInChildren<BoxCollider>().enabled = false;
			}
			//余りの報酬非アクティブ
			for(; i < 2;i++){
				firstClearIcon[i].gameObject.SetActive(false);
			}
			//所持判定用
			TUserEquipRecord[] tRecords = Panel_QuestNewResult2.TUserEquipRecordAdd;
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1,()=>{
				foreach(parts_all_icon allIcon in allIconBuf){
					if(allIcon._IconMode == parts_all_icon.IconMode.equip){
						foreach(TUserEquipRecord tRecord in tRecords) {
							if(allIcon._PartsEquipIcon._MEquip.id == tRecord.equip_id) {
								MEquip mEquip = DatabaseHelper.GetMEquipById(tRecord.equip_id.ToString());
								TUserEquip equip = mEquip.GetDummyTUserEquip(allIcon._EquipExp);
								int checkId = 0;//所得判定
								foreach(int checkEquipId in checkIdList){
									if(checkEquipId == allIcon._PartsEquipIcon._MEquip.id){//登録済みなら再登録しない
										checkId = checkEquipId;
									}
								}
								// checkId stays 0 when the id is not yet in checkIdList; only then
								// is the icon marked new and queued.
								if(checkId == 0) {
									//装備獲得時の新規フラグを設定
									equip._NewFlag = true;
									checkIdList.Add(allIcon._PartsEquipIcon._MEquip.id);
									firstClearRewardEquipQueue.Enqueue(allIcon._PartsEquipIcon);
								}
								allIcon.SetTUserEquip(equip, allIcon._NumLabel);
								// Stops at the first matching record, so each icon is updated at
								// most once.
								break;
							}
						}
					}
				}
			});
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(2, () => {
				foreach (parts_all_icon a in allIconBuf) {
					iconTexture = a.GetComponentsInChildren<UITexture> ();
					foreach(UITexture t in iconTexture){
						// Adding 600 to every texture, sprite and label depth draws the reward
						// icons above widgets with lower depth.
						t.depth += 600;
					}
					iconSprite = a.GetComponentsInChildren<UISprite> ();
					foreach(UISprite s in iconSprite){
						s.depth += 600;
					}
					iconLabel = a.GetComponentsInChildren<UILabel> ();
					foreach(UILabel l in iconLabel){
						l.depth += 600;
					}
				}
				uiPanel.alpha = 1;
			});
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(2f,()=>{
				//取得したアイテムの所持判定
				if(firstClearRewardEquipQueue.Count == 0){
					firstClearFlameRootAnim.SetTrigger("go_next");
					questNewResult2.SetStateEnd();
		        }else{
					questNewResult2.FirstRewardEquipWait();
				}
			});
	}
	public void SetFirstQlearReward(List<MQuestReward> firstClearReward, Panel_QuestNewResult2 questNewResult2){
		this.firstClearReward = firstClearReward;
		this.questNewResult2 = questNewResult2;
	}
}


public class SpeedClearBonusEffect:MonoBehaviour{
	public UILabel uiLabelBonusMagnification;
	public void SetLabelBonusMagnification(float magnification){
		// float.ToString follows the current culture, so 1.5 may show as "1.5" or "1,5".
		uiLabelBonusMagnification.text = magnification.ToString();
	}
}
