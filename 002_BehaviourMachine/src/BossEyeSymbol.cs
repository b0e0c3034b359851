/*
 * Enables the first Animator found in this object or its children, and plays the boss eye
 * encounter animation when asked.
 */
using UnityEngine;

public class BossEyeSymbol : MonoBehaviour {
	public Animator _Animator;
	// Use this for initialization
	void Start () {
		_Animator = GetComponentInChildren<Animator>();
		_Animator.enabled = true;
	}

	public void PlayEncountAnimation(){
		_Animator.Play ("boss_eye_Encount");
	}
}
