/*
 * Fills a result panel with the current quest's title, epilogue and reward icons. The panel starts
 * fully transparent. LoadTownScene exits the quest and then loads the login bonus check.
 */
using UnityEngine;

public class Panel_QuestResult : MonoBehaviour {

	public UILabel _TxTitle;
	public UILabel _TxAbout;

	public UITexture[] rewardTexture;

	void Awake() {
		GetComponent<UIPanel>().alpha = 0f;

	}

	void Start () {
		MQuest data = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);
		_TxTitle.text = data.name;
		_TxAbout.text = data.epilogue;

		var rewardList = DatabaseHelper.GetQuestRewardList(UserDataManager._QuestId.ToString());
		
		if(rewardList.Count == 0) {
			return;
		}
		// Each reward needs its own texture slot. If rewardTexture has fewer entries than
		// rewardList, the index goes past the array and throws.
		for(int i = 0; i < rewardList.Count; i++) {
			rewardTexture[i].mainTexture = GetIconAndName.GetIcon(rewardList[i].commodity_type,
			                                                             rewardList[i].commodity_id, false);
			rewardTexture[i].gameObject.SetActive(true);
		}
	}

	public void LoadTownScene() {
		UserDataManager.instance.ExitQuest();
		SceneManager.LoadLoginBonusCheck(null);
	}
}
