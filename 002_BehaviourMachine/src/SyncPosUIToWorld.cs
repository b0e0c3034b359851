/*
 * Each frame this moves the widget over _SyncTarget. The target point, raised _OffsetY world
 * units, is projected to the screen through the main camera, then back to world space through
 * NGUI's current camera, with z zeroed.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class SyncPosUIToWorld : MonoBehaviour
{
	public Transform _SyncTarget;
	public float _OffsetY;

	Camera _MainCamera;
	Camera _UICamera;

	Vector3 UIToWorld(Vector3 point, Camera camera=null)
	{
		_MainCamera = Camera.main;
		_UICamera = UICamera.currentCamera;


		// カメラから見たワールド座標
		Vector3 worldPoint = _MainCamera.WorldToScreenPoint(point);

		// NGUIのワールド座標
		Vector3 pos;

		if(camera!=null)
		{
			pos = camera.ScreenToWorldPoint(worldPoint);
		}
		else
		{
			pos = _UICamera.ScreenToWorldPoint(worldPoint);
		}

		pos.z = 0;

		return pos;
	}

	void Update()
	{
		if(_SyncTarget==null)
		{
			return;
		}
		
		transform.position = UIToWorld(_SyncTarget.position + Vector3.up*_OffsetY);
	}
}
