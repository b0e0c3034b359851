/*
 * Buttons on the event ranking's left panel. btn_total_pt reloads the shared user-plate list.
 * btn_goto_reward_pt opens UIReward in event reward mode; its back button reopens UIRanking in
 * event mode and reinstalls gOnclickBack, the action that parts_body_ranking's Top stores through
 * SetBackButton.
 */
using System;

using UnityEngine;

public class parts_ranking_l_event : UIParts2
{
	/// <summary>
	/// Static, so it outlives this screen and can be reapplied after the reward screen. It is null
	/// until SetBackButton is called.
	/// </summary>
	public	static	System.Action	gOnclickBack;
	
	public	static	void	SetBackButton(System.Action aOnClickBack)
	{
		gOnclickBack = aOnClickBack;
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		//累計Pt報酬を見るボタン
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_total_pt"], () =>
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5, 0f, false, -1, 0.05f);

			// Reload runs with whatever mode and weapon the list already holds.
			parts_body_ranking.instance._parts_ranking_user_plate_list.Reload();
		}, false);

		//報酬一覧を見るボタン
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_goto_reward_pt"], () =>
		{
		    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5, 0f, false, -1, 0.5f);

            parts_body_reward.gMode = parts_body_reward.Mode.event_ranking_reward;
            SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIReward", null, () =>
            {
                SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(() =>
                {
                    parts_body_ranking.gMode = parts_body_ranking.Mode.event_ranking;
                    SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIRanking", null, () =>
                    {
                        SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(gOnclickBack);
                    });
                });
            });
		}, false);
	}
}
