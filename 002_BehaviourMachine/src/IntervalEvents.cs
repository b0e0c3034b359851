/*
 * Calls a callback again each time the frame time it adds up reaches interval_time. Init restarts
 * the count, and SetCancel stops the calls while the timer keeps running.
 */
using UnityEngine;

public class IntervalEvents : MonoBehaviour {

	public float interval_time;
	public System.Action callback;

	

	public float sum_time = 0f;


	public void Init(float sec,System.Action a){
		interval_time = sec;

		sum_time = 0f;

		callback = a;
	}
	
	void Update () {

		sum_time += Time.deltaTime;
		
		
		if (sum_time >= interval_time)
		{
			sum_time = 0f;

			if(callback!=null){
				callback();
			}

		}
	}

	public void SetCancel(){
		callback = null;
	}

}
