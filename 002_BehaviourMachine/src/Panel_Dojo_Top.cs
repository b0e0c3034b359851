/*
 * Shows one level label, one point label and one slider per entry of
 * UserDataManagerBase.t_user_weapon_skill, filled once in Awake; Show and Hide open and close the
 * panel through UIWindow.
 */
using UnityEngine;

public class Panel_Dojo_Top : BaseViewController
{
	public UILabel[] num;
	public UILabel[] prog_num;
	float[] progressBar;
	public UISlider[] uiSlider;
	
	protected override void Awake()
	{
		base.Awake();
		// num, prog_num and uiSlider must each have at least as many entries as the skill array.
		for (int i = 0; i < UserDataManagerBase.t_user_weapon_skill.Length; i++) {
			progressBar = new float[UserDataManagerBase.t_user_weapon_skill.Length];
			num[i].text = UserDataManagerBase.t_user_weapon_skill [i].level + "/" + UserDataManagerBase.t_user_weapon_skill [i].max_lv;	
			// Points are counted from min_point, and the span includes max_point itself: min_point
			// 100, max_point 199, point 150 gives "50/100".
			prog_num[i].text = (UserDataManagerBase.t_user_weapon_skill[i].point - UserDataManagerBase.t_user_weapon_skill[i].min_point) 
				+ "/" +(UserDataManagerBase.t_user_weapon_skill[i].max_point + 1 - UserDataManagerBase.t_user_weapon_skill[i].min_point);
			
			progressBar[i] = (UserDataManagerBase.t_user_weapon_skill[i].point - UserDataManagerBase.t_user_weapon_skill[i].min_point)
				/ (UserDataManagerBase.t_user_weapon_skill[i].max_point + 1 - UserDataManagerBase.t_user_weapon_skill[i].min_point);
			uiSlider[i].value = progressBar[i];
		}
	}
	
	private void Success(object success)
	{
	}

	private void Error(string error)
	{
	}
	
	public void Show()
	{
		this.Reset ();
		// UIWindow.Show is skipped when the panel is already active.
		if ( ! this.gameObject.activeSelf )
			UIWindow.Show(this.GetComponent<UIPanel>());
	}

	private void Reset()
	{
		
	}
	
	public void Hide()
	{
		UIWindow.Close();
	}
}
