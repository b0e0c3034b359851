/*
 * Makes the attached camera render a depth texture at start, leaving any depth mode already chosen
 * untouched.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Set();
	}
	
	void Set()
	{
		//デプス有効化
		if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None){
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
