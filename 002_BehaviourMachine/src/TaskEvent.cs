/*
 * Runs a callback once, in the first frame at or after a Unix time that Init sets to now plus sec
 * seconds. Cancel drops the callback before it runs.
 */
using UnityEngine;

public class TaskEvent : MonoBehaviour {

	private long exec_time;
	private System.Action callback;
	
	public void Init(long sec,System.Action a){
		exec_time = UnixTime.Now() + sec;
		callback = a;
	}

	void Update () {

		if(callback == null){
			return;
		}

		if (exec_time <= UnixTime.Now())
		{
			callback();

			callback = null;
		}



	}

	public void Cancel(){
		callback = null;
	}

}
