/*
 * Holds the settings for one background prefab. On awake it writes its movement mode into a shared
 * static and its camera size into the camera controller. On start it collects every child sprite
 * renderer so they can be recoloured. Its movable area comes from a 2D box collider, and
 * SwitchCurrentMovableArea copies that area into static fields that all instances share. In the
 * editor it keeps the x and y scale equal and can draw a 20 by 4 grid over the area.
 */
using UnityEngine;

public class BackgroundInfo : ExecInEditNoLateUpdate {
	// static.
	public static bool gNewMove;
	/// <summary>
	/// These statics are shared by every instance, so the background that last called
	/// SwitchCurrentMovableArea decides their values.
	/// </summary>
	public static Bounds _CurMovableArea;
	public static Rect _CurMovableRect;

	// bg.
	public BoxCollider2D _MovableAreaCollider;

	// scene-bg.
	public bool _DrawGizmo;
	public bool _NewMove;
	public bool _OverrideCameraSize;
	public float _CameraSize;
	public int _Screen = 2;

	// member.
	private SpriteRenderer[] _BgImages;
	/// <summary>
	/// Holds the cached result of GetMovableRect, and an all-default Rect means it has not been
	/// computed yet.
	/// </summary>
	private Rect _movableRect = new Rect();

	// initialize.
	protected override void AwakeRun () {
		ResetData ();
	}
	// data.
	public void ResetData() {
		// newmove.
		if( _NewMove ){
			gNewMove = true;
		}else{
			gNewMove = false;
		}
		// camerasize.
		if (_OverrideCameraSize) {
			// Both the default and the current camera size are overwritten, so the override also
			// replaces the baseline; without the override both fall back to 5.
			SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraSizeDef = _CameraSize;
			SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraSize = _CameraSize;
		} else {
			SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraSizeDef = 5f;
			SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraSize = 5f;
		}
	}

	protected override void StartRun () {
		base.StartRun ();
		_BgImages = GetComponentsInChildren<SpriteRenderer>(true);
		SetBgColor( Color.white );
	}

	// update.	Edit.
	protected override void UpdateEdit () {
		// Assigning a Vector2 sets z to 0, so the call below is needed to keep the depth scale
		// usable.
		transform.localScale = Vector2.one * transform.localScale.x;
		transform.SetLocalScaleZ (1f);
	}

	public void SetBgColor( Color color ){
		// StartRun must have filled _BgImages before this runs. Setting sharedMaterial changes the
		// shared material asset, so every renderer using it changes too.
		for( int i=0; i<_BgImages.Length; i++ ){
			SpriteRenderer sr = _BgImages[i];
			sr.sharedMaterial.color = color;
		}
	}

	public Color GetBgColorFirst(){
		if (_BgImages.Length > 0 && _BgImages[0].sharedMaterial != null) {
			return _BgImages[0].sharedMaterial.color;
		} else
			return Color.clear;
	}

	// ***

	public void SwitchCurrentMovableArea(){
		_CurMovableArea = GetMovableArea ();
		_CurMovableRect = GetMovableRect ();
	}

	//
	public Bounds GetMovableArea(){
		// For example, bounds centred at (0,0) with size (20,8) give size (10,8) when _Screen is
		// 1, spanning x from -5 to 5; any other value returns the full bounds.
		if (_Screen == 1) {
			Vector3 center = _MovableAreaCollider.bounds.center;
			Vector3 size = _MovableAreaCollider.bounds.size;
			size.x /= 2;
			return new Bounds (center, size);
		}else
			return _MovableAreaCollider.bounds;
	}

	private Rect GetMovableRect(){
		// The rect is computed only once, so later calls return the first result even after
		// _Screen or the collider changes.
		if (_movableRect == new Rect ()) {
			Bounds tBounds = GetMovableArea ();
			// Rect.

			_movableRect = new Rect ();
			_movableRect.xMin = tBounds.min.x;
			_movableRect.xMax = tBounds.max.x;
			_movableRect.yMin = tBounds.min.y;
			_movableRect.yMax = tBounds.max.y;
		}

		return _movableRect;
	}

	// gizmos.
	private void OnDrawGizmos(){
		// no debug draw.
		if (!_DrawGizmo)
			return;

		int MapSizeX = 20;
		int MapSizeY = 4;

		Bounds cur_map_area = GetMovableArea ();

		// 左上の基点.
		float tMax_Y = cur_map_area.center.y + cur_map_area.extents.y;
		float tMin_X = cur_map_area.center.x - cur_map_area.extents.x;
		Vector3 pivotPos = new Vector3 (tMin_X, tMax_Y, 0);
		// サイズ.
		float MapInterval_Width = cur_map_area.extents.x * 2 / ( cur_map_area.extents.x * 2 / MapSizeX);
		float MapInterval_Height = cur_map_area.extents.y * 2 / ( cur_map_area.extents.y * 2 / MapSizeY);
		float MapInterval_Height_h = cur_map_area.extents.y * 2 / MapSizeY;
		float MapInterval_Width_w = cur_map_area.extents.x * 2 / MapSizeX;
		// 基点をそれぞれ半分ずらす.
		pivotPos += Vector3.down * (MapInterval_Height_h / 2);
		pivotPos += Vector3.right * (MapInterval_Width_w / 2);

		for (int i = 0; i < MapInterval_Width; i++) {
			for (int j = 0; j < MapInterval_Height; j++) {
				Vector3 cellPos = pivotPos + Vector3.right * MapInterval_Width_w * i + Vector3.down * MapInterval_Height_h * j;
				Vector3 cellSize = new Vector3 (MapInterval_Width_w, MapInterval_Height_h, 0);
				Gizmos.DrawWireCube(cellPos, cellSize);
			}
		}

		// SceneArea.
		Gizmos.DrawWireCube (cur_map_area.center, cur_map_area.size);
	}
}
