/*
 * Freezes one Animation state for _PauseTime seconds by zeroing its speed, then restores the saved
 * speed. The state is looked up by the Spine animation name held in CharacterComponent. PauseStart
 * arms the timer, and Update counts it and restores the speed when it expires.
 */
using UnityEngine;


public class AnimationPause : MonoBehaviour {

	public float _PauseTime = 0.0f;

	private float _CurTime = 0.0f;

	private bool _Enabled;

	//================================================
	// @param
	//================================================
	private CharacterComponent _CharacterComponent;

	private float _SpeedSav;
	//================================================
	// @const
	//================================================
	// init
	void Awake(){
		_Enabled = false;

		_CharacterComponent = GetComponent<CharacterComponent>();
	}
	// アニメーションポーズスタート
	private void PauseStart(){

		_CurTime = 0.0f;
		_Enabled = true;


		// The current speed is saved before zeroing, so Update can restore exactly the previous
		// value.
		_SpeedSav =  GetComponent<Animation>()[_CharacterComponent.skeletonAnimation.AnimationName].speed;

		GetComponent<Animation>()[_CharacterComponent.skeletonAnimation.AnimationName].speed = 0.0f;

	}

	//================================================
	// update
	//================================================
	void Update () {
		if (_Enabled) {
			// The check comes before the time is added, so the restore lands on the first frame
			// after the elapsed time exceeds _PauseTime.
			if (_CurTime > _PauseTime) {

				_Enabled = false;

				GetComponent<Animation>()[_CharacterComponent.skeletonAnimation.AnimationName].speed = _SpeedSav;
			}
			_CurTime += Time.deltaTime;
		}
	}
}
