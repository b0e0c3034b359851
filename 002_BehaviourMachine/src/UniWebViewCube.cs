/*
 * Records the start time and, on each collision with an object named "Target", reports the elapsed
 * seconds and a first-hit flag to the web view demo.
 */
using UnityEngine;

public class UniWebViewCube : MonoBehaviour {
	#region Member Variables
	
	public UniWebDemo 		webViewDemo;
	
	private float 			startTime;
	private bool 			firstHit = true;
	#endregion
	#region MonoBehavior Lifecycle
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	#endregion
	#region Cube Collision Handler
	void OnCollisionEnter(Collision col) {
		if (col.gameObject.name == "Target") {
			webViewDemo.ShowAlertInWebview(Time.time - startTime, firstHit);
			// Only the first Target collision passes true.
			firstHit = false;
		}
	}
	#endregion
}
