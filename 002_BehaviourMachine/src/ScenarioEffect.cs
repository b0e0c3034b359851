/*
 * Counts auto_disableTime down each frame once it is positive; when it drops below zero, Finish
 * fires the animator's "finish" trigger, or deactivates the object when there is no animator.
 */
using UnityEngine;

public class ScenarioEffect : MonoBehaviour {
	public Animator animator;
	public float auto_disableTime;
	
	public Vector3 defaultPosition;

	public void Awake(){
		if (animator == null) {
			animator = this.gameObject.GetComponent<Animator>();
		}
	}

	public void LateUpdate(){
		if (auto_disableTime > 0) {
			auto_disableTime -= Time.deltaTime;
			if(auto_disableTime < 0){
				auto_disableTime = -1;
				Finish();
			}
		}
	}

	public void Finish(){
		if (animator != null) {
			animator.ResetTrigger("finish");
			animator.SetTrigger("finish");
		}else {
			this.gameObject.SetActive(false);
		}
	}

	public void Disable(){
		this.gameObject.SetActive (false);
	}
}
