/*
 * Prepares the tutorial gacha on the first Update. It fills LastGachaResult with one entry per
 * equipment item, using newly added items when there are any and otherwise every currently owned
 * item. It also sets TutorialSceneManager.finishAction to advance the saved tutorial step and load
 * the scenario scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialGachaManager : MonoBehaviour
{
	public bool inited = false;

	void Update()
	{
		// inited makes the setup run once; after it, Update does nothing.
		if (!inited)
		{
			List<TGachaResult> results = new List<TGachaResult>();
			TUserEquip[] lasts = null;
			if (UserDataManager.instance._UserDataAdd != null
				&& UserDataManager.instance._UserDataAdd.t_user_equip != null
				&& UserDataManager.instance._UserDataAdd.t_user_equip.Length > 0)
			{
				lasts = UserDataManager.instance._UserDataAdd.t_user_equip;
			}
			else
			{
				lasts = UserDataManager.instance._UserDataCur.t_user_equip;
			}
			foreach (TUserEquip equip in lasts)
			{
				// Each entry gets type 14, the equipment id, and present_box as the string
				// "false", not a boolean.
				results.Add(new TGachaResult
				{
					type = 14,
					id = equip.equip_id,
					present_box = "false"
				});
			}
			UserDataManager.LastGachaResult = results.ToArray();
			TutorialSceneManager.finishAction = delegate
			{
				// The step defaults to 0 when no step is saved, so the first finish stores 1. Save
				// writes it out before the scene load.
				int step = PlayerPrefs.GetInt("tutorial_step", 0);
				step++;
				PlayerPrefs.SetInt("tutorial_step", step);
				PlayerPrefs.Save();
				Application.LoadLevel("TutorialScenarioScene");
			};
			this.inited = true;
		}
	}
}
