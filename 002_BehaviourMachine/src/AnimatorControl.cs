/*
 * Watches layer 0 of an Animator. While _End is set, it deactivates the GameObject on the frame
 * the current state's normalized time wraps from the upper half of a cycle into the lower half,
 * then clears _End. _Speed is written to the Animator every frame.
 */
using UnityEngine;


public class AnimatorControl : MonoBehaviour{

	// 終了チェック用
	public bool _End = false;

	//================================================
	// @param
	//================================================
	Animator	_Animator;

	float _LastNormalizedTime;

	// スピード調整
	public float _Speed = 1.0f;
	//================================================
	// @const
	//================================================
	// init
	void Awake(){
		_Animator = GetComponent<Animator> ();
	}
	
	//================================================
	// update
	//================================================
	void Update () {
		// 終了判定
		if (_End) {

			// Example: last frame 0.97 and now 1.02 gives fractions 0.97 and 0.02, so one cycle
			// has finished.
			float normalizedTimeFrac 	= (_Animator.GetCurrentAnimatorStateInfo (0).normalizedTime) % 1f;
			float lastNormalizedTimeFrac	= (_LastNormalizedTime) % 1f;

			// ラストフレーム
			if( 0f <= normalizedTimeFrac && normalizedTimeFrac < 0.5f
			 	&& 0.5f <= lastNormalizedTimeFrac && lastNormalizedTimeFrac < 1f){

				gameObject.SetActive ( false ); 
				_End = false;
			}
		}
		_LastNormalizedTime = _Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		// Assigned unconditionally every frame, so any other change to Animator.speed is
		// overwritten by _Speed.
		_Animator.speed = _Speed;
	}
}
