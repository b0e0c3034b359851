/*
 * Assembles the exercise hall screen from four child parts. On awake it looks each part up by name
 * and gives them references to one another: the top part gets the title-change list and the weapon
 * list, and the weapon list gets the top part and the reward list. Every time the screen is
 * enabled, the top part is shown with a transition and the other three are hidden, so the hall
 * opens on its top view.
 */
using UnityEngine;

public class parts_body_exercise_hall : UIParts2 {
	public parts_exercise_hall_top _PartsExerciseHallTop;
	public parts_exercise_hall_change_title _PartsExerciseHallChangeTitle;
	public parts_exercise_hall_weapon_list _PartsExerciseHallWeaponList;
	public parts_exercise_hall_reward_list _PartsExerciseHallRewardList;

	protected override void AwakeRun() {
		base.AwakeRun ();
		_PartsExerciseHallTop = GetParts<parts_exercise_hall_top> ("parts_exercise_hall_top");
		_PartsExerciseHallChangeTitle = GetParts<parts_exercise_hall_change_title> ("parts_exercise_hall_change_title");
		_PartsExerciseHallWeaponList = GetParts<parts_exercise_hall_weapon_list> ("parts_exercise_hall_weapon_list");
		_PartsExerciseHallRewardList = GetParts<parts_exercise_hall_reward_list> ("parts_exercise_hall_reward_list");
	
		//変数をあらかじめpartsに渡す		
		_PartsExerciseHallTop._PartsExerciseHallChangeTitle = _PartsExerciseHallChangeTitle; 
		_PartsExerciseHallTop._PartsExerciseHallWeaponList = _PartsExerciseHallWeaponList; 
		_PartsExerciseHallWeaponList.exerciseTop = _PartsExerciseHallTop;
		_PartsExerciseHallWeaponList._PartsExerciseHallRewardList = _PartsExerciseHallRewardList;
	}

	protected override void OnEnableRun ()
	{
		base.OnEnableRun ();
		_PartsExerciseHallTop.SetActiveTransition (true, false);
		_PartsExerciseHallChangeTitle.gameObject.SetActive (false);
		_PartsExerciseHallWeaponList.gameObject.SetActive (false);
		_PartsExerciseHallRewardList.gameObject.SetActive (false);
	}
}
