/*
 * Shows event stamina. A label and slider are recomputed every frame from the server time, the
 * stored stamina and that stamina's update time, along with a countdown to full. Another label
 * shows how many of one item the player holds. Stamina gains one point per stamina_recover_rate
 * seconds, capped at max_stamina. SetUpdateFlag stores the flag and turns on a town UI blocker.
 * StartAnimationStamina steps the shown value by one per frame until it equals gStaminaNow, calls
 * endAction, restarts the frame updates and removes the blocker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class parts_stamina_info: UIParts2
{
	bool _UpdateFlag = true;
	long _CurApiServerTime;
	long _DiffApiServerTime;
	int _ElapsedSec;
	/// <summary>
	/// This static is rewritten by every UpdateStamina call, and AnimationGuage counts toward it.
	/// </summary>
	public static int gStaminaNow;
	
	public void SetInfo()
	{
		UserData userData = UserDataManager.instance._UserDataCur;
		_UILabelDic["lbl_heal_title"].text = DatabaseHelper.GetMItem(700016).name;
		// "0" stays on the label when no matching item is held.
		_UILabelDic["lbl_heal"].text = "0";

		TUserItem[] t_user_item = userData.t_user_item;
		for (int i = 0; i < t_user_item.Length; i++) {
			if (t_user_item[i].item_id == 700016) {
				_UILabelDic["lbl_heal"].text = t_user_item[i].num.ToString();
				break;
			}
		}
	}
	
	void UpdateStamina()
	{
		UserData userData = UserDataManager.instance._UserDataCur;
	
		_CurApiServerTime = ApiServerTime.Time;		
		System.DateTime now = System.DateTime.Parse(ApiServerTime.TimeString);
		System.DateTime updated_at;
		// If updated_at cannot be parsed, the method returns and every label keeps its last value.
		if (!System.DateTime.TryParse(userData.t_user_event_stamina.updated_at, out updated_at)) {
			return;
		}
		System.TimeSpan diff = now - updated_at;
		_ElapsedSec = (int)diff.TotalSeconds;

		gStaminaNow = userData.t_user_event_stamina.stamina + _ElapsedSec / UserDataManager.gMEventInfo.stamina_recover_rate;

		bool canRecover;
		if(userData.t_user_event_stamina.stamina < UserDataManager.gMEventInfo.max_stamina) {
			canRecover = true;
		} else {
			canRecover = false;
		}
		
		gStaminaNow = _GetStamina(canRecover, userData);
		
		_UILabelDic["lbl_stamina"].text = gStaminaNow.ToString() + "/" + UserDataManager.gMEventInfo.max_stamina;		
		float stamina_bar = (float)gStaminaNow / UserDataManager.gMEventInfo.max_stamina;
		_UISliderDic["meter_slider"].value = stamina_bar;
			
		//回復までの残り時間
		int recover_time = UserDataManager.gMEventInfo.max_stamina * UserDataManager.gMEventInfo.stamina_recover_rate;
		int elapsed_time = _ElapsedSec + userData.t_user_event_stamina.stamina * UserDataManager.gMEventInfo.stamina_recover_rate;
		if (elapsed_time > recover_time) {
			elapsed_time = recover_time;//サーバーとの時間差調整
		}
		int remain_time = recover_time - elapsed_time;
		int hour = remain_time / 3600;
		int mod = remain_time % 3600;
		int min = mod / 60;

		// After the clamp, equality means stamina is full, so the countdown label is cleared.
		if (elapsed_time == recover_time) {
			_UILabelDic["lbl_time_count"].text = string.Empty;
		}
		else {
			if (hour != 0) {
				_UILabelDic["lbl_time_count"].text = hour.ToString () + "時間" + min.ToString ("D2") + "分で回復";
			}
			else {
				_UILabelDic["lbl_time_count"].text = min.ToString ("D2") + "分で回復";
			}
		}
		
	}
	
	int _GetStamina(bool canRecover, UserData userData)
	{
		// Integer division drops partial intervals. For example, 899 seconds at rate 300 restores
		// 2.
		int restoreAmount = (_ElapsedSec / UserDataManager.gMEventInfo.stamina_recover_rate);
		// When the stored stamina is already at or above max, it is returned unchanged, with no
		// gain and no cap.
		if (canRecover)	return Mathf.Min(userData.t_user_event_stamina.stamina + restoreAmount, UserDataManager.gMEventInfo.max_stamina);
		else 		return userData.t_user_event_stamina.stamina;
	}
	
	protected override void UpdateRun()
	{
		base.UpdateRun();
		if(_UpdateFlag) {
			UpdateStamina();
		}
	}
	
	public void SetUpdateFlag(bool flag)
	{
		_UpdateFlag = flag;
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, true);
	}
	
	public void StartAnimationStamina(int nowStamina, System.Action endAction)
	{
		StartCoroutine(AnimationGuage(nowStamina, endAction));
	}
	
	IEnumerator AnimationGuage(int nowStamina, System.Action endAction)
	{	
		// nowStamina starts as the value on display and moves one point per frame toward
		// gStaminaNow. The label and slider are updated at each step.
		while (gStaminaNow != nowStamina)
		{
			if (nowStamina > gStaminaNow) {
				nowStamina--;
				float staminaBar = (float)nowStamina / UserDataManager.gMEventInfo.max_stamina;
				_UILabelDic["lbl_stamina"].text = nowStamina.ToString() + "/" + UserDataManager.gMEventInfo.max_stamina;
				_UISliderDic["meter_slider"].value = staminaBar;
			} 
			else if (nowStamina < gStaminaNow) {
				nowStamina++;
				float staminaBar = (float)nowStamina / UserDataManager.gMEventInfo.max_stamina;
				_UILabelDic["lbl_stamina"].text = nowStamina.ToString() + "/" + UserDataManager.gMEventInfo.max_stamina;
				_UISliderDic["meter_slider"].value = staminaBar;
			}
			
			yield return 0;
		}
		
		endAction();
		
		_UpdateFlag = true;
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);

		yield return 0;	
	}
}
