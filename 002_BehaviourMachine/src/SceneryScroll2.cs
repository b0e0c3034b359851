/*
 * Each frame, moves this object horizontally from its start position by the camera's x offset from
 * the controller's _CenterX, multiplied by _Ratio.
 */
using UnityEngine;

public class SceneryScroll2 : MonoBehaviour {

	CameraController _CameraController;
	public float _Ratio;

	Vector3 _V3DefPos;
	
	// Use this for initialization
	void Start () {
		_V3DefPos = transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (!Camera.main) {
			return;
		}
		if (_CameraController == null) {
			_CameraController = Camera.main.GetComponent<CameraController>();
		}
		if (!_CameraController) {
			return;
		}

		float _Dif = _CameraController.transform.position.x - _CameraController._CenterX;

		// For example, with _Ratio 0.5 and the camera 4 units right of centre, the object sits 2
		// units right of its start.
		transform.position = _V3DefPos + Vector3.right * _Dif * _Ratio;
	}
}
