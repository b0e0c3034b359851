/*
 * Shows a reward screen in one of four layouts, chosen from the static gMode when the part first
 * updates. AwakeRun resolves the child parts and publishes the instance. OnUpdateFirstRun then
 * calls one SetMode method. That method toggles the child frames, fills the two info rows and the
 * description box, and sets parts_reward_plate_list.gMode before it activates the plate list. Both
 * contribute layouts end in SetModeContributeContributeSub, whose check button lets the user
 * switch between them later, so gMode picks only the starting layout.
 */
using UnityEngine;

public class parts_body_reward : UIParts2 
{
	public enum Mode
	{
		event_medal_reward,
		event_ranking_reward,
		contribute_ranking_reward,
		contribute_dailly_reward
	}
	
	public static parts_body_reward instance;
	
	/// <summary>
	/// Read only in OnUpdateFirstRun, so a caller must set it before this part's first update;
	/// changing it afterwards does not rebuild the layout.
	/// </summary>
	public static parts_body_reward.Mode gMode;
	
	public parts_r_frame _parts_r_frame;
	public parts_l_frame _parts_l_frame;
	public parts_box _parts_box;
	public parts_reward_l_contribute_check_button _parts_reward_l_contribute_check_button;
	public parts_reward_l_info _parts_reward_l_info_0;
	public parts_reward_l_info _parts_reward_l_info_1;
	public parts_reward_plate_list _parts_reward_plate_list;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		
		SetParts();
		instance = this;
	}
	
	void SetParts()
	{
		// Each field is looked up by child name only when it is still unassigned, so references
		// assigned beforehand are kept.
		if (!_parts_r_frame) _parts_r_frame = GetParts<parts_r_frame>("parts_r_frame");
		if (!_parts_l_frame) _parts_l_frame = GetParts<parts_l_frame>("parts_l_frame");
		if (!_parts_box) _parts_box = GetParts<parts_box>("parts_box");
		if (!_parts_reward_l_contribute_check_button) _parts_reward_l_contribute_check_button = GetParts<parts_reward_l_contribute_check_button>("parts_reward_l_contribute_check_button");
		if (!_parts_reward_l_info_0) _parts_reward_l_info_0 = GetParts<parts_reward_l_info>("parts_reward_l_info_0");
		if (!_parts_reward_l_info_1) _parts_reward_l_info_1 = GetParts<parts_reward_l_info>("parts_reward_l_info_1");
		if (!_parts_reward_plate_list) _parts_reward_plate_list = GetParts<parts_reward_plate_list>("parts_reward_plate_list");
	}
	
	public void SetModeEventMedalReward()
	{
		_parts_r_frame.SetActiveTransition(true);
		_parts_r_frame.SetLabel("景品一覧");
		
		_parts_l_frame.SetActiveTransition(false);
		_parts_box.SetActiveTransition(true);
		_parts_reward_l_contribute_check_button.SetActiveTransition(false);
		_parts_reward_l_info_0.SetActiveTransition(false);
		_parts_reward_l_info_1.SetActiveTransition(true);
		
		// Both lookups use the current event's medal id; a null holding is shown below as a count
		// of 0.
		var tUserItem = UserDataManager.instance.GetTUserItem(UserDataManager.gMEventInfo.event_medal_id);
		var mItem = DatabaseHelper.GetMItem(UserDataManager.gMEventInfo.event_medal_id);
		// The box text depends only on whether the medal item id equals 600001; every other id
		// gets the second text.
		if (mItem.id == 600001)
			_parts_box.SetInfo("ソウルメダルを集めると景品と交換できます。\nソウルメダルはイベント報酬などで入手可能です。\nイベントに参加してソウルメダルを集めよう！");
		else
			_parts_box.SetInfo("メダルは月に一度行われる討伐作戦\nクエストをクリアする事で獲得でき\nます。メダルを集めると景品と交換\nできます。バトル中、魔物が落とす\n事もありますので、積極的にバトル\nに参加して、どんどんメダルを集め\nていきましょう！");
		
		if (tUserItem != null)
			_parts_reward_l_info_1.SetInfo(mItem.name, tUserItem.displayItenNum, "枚", true);
		else 
			_parts_reward_l_info_1.SetInfo(mItem.name, 0, "枚", true);

		parts_reward_plate_list.gMode = parts_reward_plate_list.Mode.event_medal_reward;
		_parts_reward_plate_list.SetActiveTransition(true);
	}

	void SetModeEventRankingReward()
	{
		_parts_r_frame.SetActiveTransition(true);
		_parts_r_frame.SetLabel("順位報酬");
		
		_parts_l_frame.SetActiveTransition(true);
		_parts_box.SetActiveTransition(true);
		_parts_box.SetInfo("討伐ポイントは月に一度の討伐作戦の\n各クエストをクリアする事で獲得でき\nます。TARGETを倒す時間が短けれ\nば短い程、入手ポイントがアップして\nいくので、強力な装備を整えてイベン\nトに臨みましょう！");
		_parts_reward_l_contribute_check_button.SetActiveTransition(false);
		_parts_reward_l_info_0.SetActiveTransition(true);
		_parts_reward_l_info_1.SetActiveTransition(true);

		UserData userData = UserDataManager.instance._UserDataCur;

		// Without personal ranking data, the rank goes through the string overload as "-".
		if (UserDataManager.instance.rankingDataPersonal == null)
			_parts_reward_l_info_0.SetInfo("累計討伐ポイント順位", "-", "位");
		else
			_parts_reward_l_info_0.SetInfo("累計討伐ポイント順位", UserDataManager.instance.rankingDataPersonal.rank, "位");
		_parts_reward_l_info_1.SetInfo("累計討伐ポイント", userData.t_user_event_points.displaypoints, "pt");

		parts_reward_plate_list.gMode = parts_reward_plate_list.Mode.event_ranking_reward;
		_parts_reward_plate_list.SetActiveTransition(true);
	}

	/// <summary>
	/// Shared tail of both contribute layouts. It shows the contribute parts and rewires the check
	/// button to the two contribute modes. It then runs the plate list's transition, activates the
	/// list and calls UpdateList, so the list rebuilds under the gMode the caller set just before.
	/// </summary>
	void SetModeContributeContributeSub()
	{
		_parts_r_frame.SetActiveTransition(true);
		// The left frame's transition starts only when its GameObject is inactive, so switching
		// between the two contribute modes does not start it again.
		if(!_parts_l_frame.gameObject.activeSelf){
			_parts_l_frame.SetActiveTransition(true);
		}
		_parts_box.SetActiveTransition(true);
		_parts_reward_l_contribute_check_button.SetActiveTransition(true);
		_parts_reward_l_info_0.SetActiveTransition(true);
		_parts_reward_l_info_1.SetActiveTransition(true);
		// Each button press re-enters a contribute mode method, which resets the labels and the
		// list mode and comes back here.
		_parts_reward_l_contribute_check_button.SetButton(SetModeContributeRankingReward, SetModeContributeDaillyReward);
		_parts_reward_plate_list.reward_plate_list_transition();
		_parts_reward_plate_list.SetActiveTransition(true);
		_parts_reward_plate_list.UpdateList();
	}
	
	void SetModeContributeRankingReward()
	{
		// The mode is set first because SetModeContributeContributeSub ends with UpdateList.
		parts_reward_plate_list.gMode = parts_reward_plate_list.Mode.normal_ranking_reward;
		_parts_r_frame.SetLabel("順位報酬");

		if (UserDataManager.instance.rankingDataPersonal == null)
			_parts_reward_l_info_0.SetInfo("貢献度順位", "-", "位");
		else
			_parts_reward_l_info_0.SetInfo("貢献度順位", UserDataManager.instance.rankingDataPersonal.rank, "位");

		// The weekly row and the box text are the same in both contribute modes; only the first
		// row, the frame label and the list mode differ.
		_parts_reward_l_info_1.SetInfo("今週の貢献度", UserDataManager.instance.GetThisWeekMultibattlePoint(), "pt");
		
		_parts_box.SetInfo("貢献度ポイントはバトルをクリアする\n事で獲得できます。他プレイヤーと共\n闘する事で、さらに多くのポイントが\n獲得できます。とにかく積極的に乱入\nして、協力プレイ回数をどんどん重ね\nていきましょう！");

		SetModeContributeContributeSub();
	}
	
	void SetModeContributeDaillyReward()
	{
		parts_reward_plate_list.gMode = parts_reward_plate_list.Mode.normal_achievement_reward;
		_parts_r_frame.SetLabel("達成報酬");
		
		_parts_reward_l_info_0.SetInfo("本日の貢献度", UserDataManager.instance.GetTodayMultibattlePoint(), "pt");
		_parts_reward_l_info_1.SetInfo("今週の貢献度", UserDataManager.instance.GetThisWeekMultibattlePoint(), "pt");
		
		_parts_box.SetInfo("貢献度ポイントはバトルをクリアする\n事で獲得できます。他プレイヤーと共\n闘する事で、さらに多くのポイントが\n獲得できます。とにかく積極的に乱入\nして、協力プレイ回数をどんどん重ね\nていきましょう！");

		SetModeContributeContributeSub();
	}
	
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		switch (gMode)
		{
			case Mode.event_medal_reward:
				SetModeEventMedalReward();
				break;
				
			case Mode.event_ranking_reward:
				SetModeEventRankingReward();
				break;

			// After the ranking layout is built, this case also calls OnClicked on the rank
			// button's toggle component; btn_lank must carry an ObderelUIToggleButtonColorState
			// for this to run.
			case Mode.contribute_ranking_reward:
				SetModeContributeRankingReward();
				
				//常時ランキング報酬モードなので強制的にON
				_parts_reward_l_contribute_check_button._UIButtonDic["btn_lank"].gameObject.GetComponent<ObderelUIToggleButtonColorState>().OnClicked();
				break;
				
			case Mode.contribute_dailly_reward:
				SetModeContributeDaillyReward();
				break;
		}
	}
}
