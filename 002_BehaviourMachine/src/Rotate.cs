using UnityEngine;

public class Rotate : MonoBehaviour {
	
	//回転軸
	private Vector3 angle;

	void Start()
	{
		angle = this.transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 100 degrees per second about Y, whatever the frame rate.
		angle.y = angle.y + Time.deltaTime * 100f;
		transform.eulerAngles = angle;
	}
}
