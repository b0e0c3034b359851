/*
 * While enabled, keeps the parent's Animation rewound and switched off. It turns that Animation
 * back on once more than _Wait frames have passed and this object's local y has dropped to
 * _ActivateY or below.
 */
using UnityEngine;

public class HanmmerEffect : MonoBehaviour {
	public float _ActivateY;
	
	int _Cnt;
	public int _Wait = 4;
	
	void OnEnable () {
		transform.parent.GetComponent<Animation>().Rewind();
		transform.parent.GetComponent<Animation>().enabled = false;
		
		_Cnt = 0;
	}//oe

	void Update () {
		// _Cnt counts Update calls since OnEnable, starting at 0. With _Wait 4, the height check
		// first runs on the sixth Update.
		if ( _Cnt > _Wait ) {
			if ( transform.localPosition.y <= _ActivateY ) {
				transform.parent.GetComponent<Animation>().enabled = true;
			}
		}
		
		_Cnt ++;
	}//update

	void OnDisable () {
		transform.parent.GetComponent<Animation>().Rewind();
		transform.parent.GetComponent<Animation>().enabled = false;
	}//od
}
