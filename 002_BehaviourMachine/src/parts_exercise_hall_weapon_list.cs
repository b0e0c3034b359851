/*
 * Builds the exercise-hall weapon list. For each of the user's weapon skills it shows the level,
 * the progress within the current level band, the stat bonus at the current level, and the level
 * against the highest reward level for that weapon type. Each of the five plates opens the reward
 * list for its weapon: it sets static fields on parts_exercise_hall_reward_list and then swaps the
 * two views. The back button is rebound on each swap to undo it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class parts_exercise_hall_weapon_list : UIParts2
{
	public parts_exercise_hall_reward_list _PartsExerciseHallRewardList;

	/// <summary>
	/// AwakeRun appends the labels named with suffixes 1 to 5 to these lists in order, and the
	/// skill loop reads them by the same index as t_user_weapon_skill.
	/// </summary>
	public List<UILabel> lvNum = new List<UILabel>();

	public List<UILabel> prog_num = new List<UILabel>();

	private float[] progressBar;

	public List<UISlider> uiSlider = new List<UISlider>();

	public List<UILabel> directMagicLabel = new List<UILabel>();

	public List<UILabel> directMagicNumLabel = new List<UILabel>();

	public List<UILabel> titleNum = new List<UILabel>();

	public List<UILabel> titleMomNum = new List<UILabel>();

	public parts_exercise_hall_top exerciseTop;

	protected override void AwakeRun()
	{
		base.AwakeRun();

		// Suffixes run from 1 to 5, while list indexes start at 0, so slot n ends up at index n-1.
		for (int i = 1; i < 6; i++) {
			lvNum.Add (this._UILabelDic ["Label_lv" + i.ToString ()]);
			prog_num.Add (this._UILabelDic ["Label_WPexp" + i.ToString ()]);
			uiSlider.Add (this._UISliderDic ["meter_slider" + i.ToString ()]);
			this.directMagicLabel.Add (this._UILabelDic ["lbl_Status" + i.ToString ()]);
			this.directMagicNumLabel.Add (this._UILabelDic ["lbl_BonusVal" + i.ToString ()]);
			this.titleNum.Add (this._UILabelDic ["lbl_Reward_Val" + i.ToString ()]);
			this.titleMomNum.Add (this._UILabelDic ["lbl_Reward_ValMother" + i.ToString ()]);
		}

		// Plate n is bound to the handler that reads t_user_weapon_skill[n-1], so the plate order
		// must match the order of the skill array.
		this._UIButtonDic["Container_WeaponListPlate1"].SetOnClick(new System.Action(this.PushSword), false, false);
		this._UIButtonDic["Container_WeaponListPlate2"].SetOnClick(new System.Action(this.PushSpear), false, false);
		this._UIButtonDic["Container_WeaponListPlate3"].SetOnClick(new System.Action(this.PushKnuckle), false, false);
		this._UIButtonDic["Container_WeaponListPlate4"].SetOnClick(new System.Action(this.PushHammer), false, false);
		this._UIButtonDic["Container_WeaponListPlate5"].SetOnClick(new System.Action(this.PushStaff), false, false);
		IList<MWeaponPerformance> mWeaponPerformanceAll =DatabaseHelper.GetMWeaponPerformanceAll();
		IList<MWeaponSkillReward> weaponSkillReward = DatabaseHelper.GetWeaponSkillReward();
		for (int i = 0; i < UserDataManagerBase.t_user_weapon_skill.Length; i++) {
			this.progressBar = new float[UserDataManagerBase.t_user_weapon_skill.Length];
			UILabel lvLabel = this.lvNum[i];
			int level;
			level = UserDataManagerBase.t_user_weapon_skill [i].level;
			lvLabel.text = level.ToString() + "/" + UserDataManagerBase.t_user_weapon_skill[i].max_lv.ToString();

			UILabel progLabel = this.prog_num[i];
			// Point text is relative to the current level band. For example, with min_point 100,
			// max_point 199 and point 150, the label reads "50/100".
			string currentPoint = (UserDataManagerBase.t_user_weapon_skill[i].point - UserDataManagerBase.t_user_weapon_skill[i].min_point).ToString();
			string separator = "/";
			// The +1 counts both ends of the band as part of it.
			int pointRange = UserDataManagerBase.t_user_weapon_skill[i].max_point - UserDataManagerBase.t_user_weapon_skill[i].min_point + 1;
			progLabel.text = currentPoint + separator + pointRange.ToString();

			// Uses the same band as the label, as a fraction. In the example above, 50 / 100 gives
			// 0.5. At point == max_point the value is just under 1.
			this.progressBar[i] = (float)(UserDataManagerBase.t_user_weapon_skill[i].point - UserDataManagerBase.t_user_weapon_skill[i].min_point) / (UserDataManagerBase.t_user_weapon_skill[i].max_point + 1 - UserDataManagerBase.t_user_weapon_skill[i].min_point);
			this.uiSlider[i].value = this.progressBar[i];
			// Scans every performance row. Each row whose type and level match this skill
			// overwrites the bonus labels, so the last match wins. With no match, the labels keep
			// their earlier text.
			using (IEnumerator<MWeaponPerformance> enumerator = mWeaponPerformanceAll.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MWeaponPerformance wp = enumerator.Current;

					if (wp.type == UserDataManagerBase.t_user_weapon_skill[i].type && wp.lv == UserDataManagerBase.t_user_weapon_skill[i].level) {
						int up_param_type = wp.up_param_type;
						// The value picks which attack stat name is shown. Any other value leaves
						// the stat label unchanged, but the bonus number below is still written.
						switch(up_param_type)
						{
						case 1:
							this.directMagicLabel[i].text = "物理・魔法攻撃力";
							break;
						case 2:
							this.directMagicLabel[i].text = "物理攻撃力";
							break;
						case 3:
							this.directMagicLabel[i].text = "魔法攻撃力";
							break;
						default:
							break;

						}
						// A correction of 1150 shows as (1150 - 1000) / 10 = 15, and a correction
						// of 1000 shows as 0.
						this.directMagicNumLabel[i].text = ((wp.correction - 1000f) / 10f).ToString ();
					}
				}
			}

			// Holds the highest reward lv for this weapon type. It stays 0 if no reward row has
			// that type.
			int maxTitleLV =0;

			using (IEnumerator<MWeaponSkillReward> enumerator2 = weaponSkillReward.GetEnumerator())
			{

				while (enumerator2.MoveNext())
				{
					MWeaponSkillReward current = enumerator2.Current;
					if (current.type == UserDataManagerBase.t_user_weapon_skill[i].type && current.lv >= maxTitleLV) {
						maxTitleLV = current.lv;
					}
				}
			}

			UILabel titleLabel = titleNum[i];
			int levelTitle;
			// The title numerator is the skill level itself, so the two labels together read
			// "level/maxTitleLV".
			levelTitle = UserDataManagerBase.t_user_weapon_skill [i].level;
			titleLabel.text = levelTitle.ToString();

			titleMomNum[i].text = "/"+maxTitleLV.ToString();


		}
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		// Going back from this list hides it and shows exerciseTop again.
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(delegate
		{
			base.SetActiveTransition(false, false);
			this.exerciseTop.SetActiveTransition(true, false);
		});
	}

	private void SelectWeaponSub()
	{
		// Plays a sound, shows the reward list and hides this list. It then points the back button
		// at the reverse swap.
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		this._PartsExerciseHallRewardList.SetActiveTransition(true, false);
		base.SetActiveTransition(false, false);
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(delegate
		{
			this._PartsExerciseHallRewardList.SetActiveTransition(false, false);
			base.SetActiveTransition(true, false);
		});
	}

	public void PushSword()
	{
		// Each Push handler sets WEAPON_ID and WEAPON_SKILL_NOW_LV before SelectWeaponSub, so both
		// are in place before the reward list is activated.
		parts_exercise_hall_reward_list.WEAPON_ID = 11;
		parts_exercise_hall_reward_list.WEAPON_SKILL_NOW_LV = UserDataManagerBase.t_user_weapon_skill[0].level;
		//パーツ呼ぶ
		this.SelectWeaponSub();
	}

	public void PushSpear()
	{
		parts_exercise_hall_reward_list.WEAPON_ID = 12;
		parts_exercise_hall_reward_list.WEAPON_SKILL_NOW_LV = UserDataManagerBase.t_user_weapon_skill[1].level;
		this.SelectWeaponSub();
	}

	public void PushKnuckle()
	{
		parts_exercise_hall_reward_list.WEAPON_ID = 13;
		parts_exercise_hall_reward_list.WEAPON_SKILL_NOW_LV = UserDataManagerBase.t_user_weapon_skill[2].level;
		this.SelectWeaponSub();
	}

	public void PushHammer()
	{
		parts_exercise_hall_reward_list.WEAPON_ID = 14;
		parts_exercise_hall_reward_list.WEAPON_SKILL_NOW_LV = UserDataManagerBase.t_user_weapon_skill[3].level;
		this.SelectWeaponSub();
	}

	public void PushStaff()
	{
		parts_exercise_hall_reward_list.WEAPON_ID = 15;
		parts_exercise_hall_reward_list.WEAPON_SKILL_NOW_LV = UserDataManagerBase.t_user_weapon_skill[4].level;
		this.SelectWeaponSub();
	}
}
