/*
 * Wires the two reward toggle buttons to the caller's callbacks, each combined with a click sound
 * that plays after the callback.
 */
using UnityEngine;

public class parts_reward_l_contribute_check_button : UIParts2 {

	public parts_reward_l_contribute_check_button() {
	}

	public void SetButton( System.Action aOnClickRank, System.Action aOnClickAchieve )
	{
		// += builds a new delegate local to this method; the caller's delegate is unchanged.
		aOnClickRank += () =>
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false, -1, 0.05f);
		};
		aOnClickAchieve += () =>
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false, -1, 0.05f);
		};

		_UIButtonDic["btn_lank"].SetOnClick(aOnClickRank);
		_UIButtonDic["btn_point"].SetOnClick(aOnClickAchieve);
	}
}
