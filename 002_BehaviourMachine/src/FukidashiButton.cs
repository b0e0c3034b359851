/*
 * Shows a clickable balloon over this object while the local player is within _Dist, and hides it
 * otherwise. Start spawns the balloon and hooks its button click, and Update places it on the UI
 * each frame. The static helpers convert positions between the main camera and the UI camera.
 */
using UnityEngine;

public class FukidashiButton : MonoBehaviour {
	public GameObject hukidashi;
	public float _Dist = 6;

	void Start() {
		// Until this line the field holds the prefab; from here on it refers to the spawned copy,
		// which Update moves and toggles.
		hukidashi = (GameObject)Instantiate( hukidashi );
		EventDelegate.Add(hukidashi.GetComponent<UIButton>().onClick, OnClick);
	}
	
	void Update() {
		if( NearPlayer() ) {
			hukidashi.transform.position = WorldToUI(transform.position);
			hukidashi.SetActive(true);
		}
		else {
			hukidashi.SetActive(false);
		}
	}

	void OnClick() {
		if( transform.parent.name == "uketukejo_room" ) {
		}
	}

	public static Vector3 WorldToUI(Vector3 point, Camera camera = null)
	{
		if (Camera.main == null)
		{
			return new Vector3();
		}
		
		var screenPoint = Camera.main.WorldToScreenPoint(point);
		// The main camera's screen point is projected back through the given camera, or the UI
		// manager's camera if none is given. The z value is then flattened onto the UI plane.
		var position = (camera != null) ? camera.ScreenToWorldPoint(screenPoint) : SingletonExecInEdit<UiManager>.instance._UiCamera.ScreenToWorldPoint(screenPoint);
		position.z = 0.0f;
		return position;
	}

	public static Vector3 UIToWorld(Vector3 point)
	{
		var position = SingletonExecInEdit<UiManager>.instance._UiCamera.ScreenToWorldPoint(point);
		// The result is a main-camera screen point with z set to zero, not a world position.
		var screenPoint = Camera.main.WorldToScreenPoint(position);
		screenPoint.z = 0.0f;
		return screenPoint;
	}

	private bool NearPlayer()
	{
		if (!PlayerCharacter.LocalPlayer)
		{
			return false;
		}

		// Vector2.Distance ignores z. A distance exactly equal to _Dist counts as out of range.
		if( Vector2.Distance(transform.position, PlayerCharacter.LocalPlayer.transform.position) < _Dist ) {
			return true;
		}

		return false;
	}
}
