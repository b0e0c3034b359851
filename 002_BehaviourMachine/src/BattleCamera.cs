/*
 * Drives the main orthographic camera between three scene markers. In play mode it copies the
 * player's XY each Update; then each LateUpdate blends an auto-zoom size from the
 * AlwaysInBattleCamera list, caps the size so the view fits between the left and right markers,
 * and shifts the camera so the view stays inside them with its bottom edge on the bottom marker.
 * The PlayerCamera on the same object is disabled in play mode but still receives the movable
 * rectangle built from the markers, which the gizmo draws.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs in the editor too, so LateUpdate resizes and clamps the camera and rebuilds the movable
/// rectangle while markers are moved outside play mode.
/// </summary>
[ExecuteInEditMode]
public class BattleCamera : SingletonMonoBehaviour<BattleCamera>
{
	public float _CameraSize;
	public float _CameraSize2;
	public float _CameraMaxSize;

	public Transform _CameraBottom;
	public Transform _CameraRight;
	public Transform _CameraLeft;

    public float _MovableOffsetLeft;
    public float _MovableOffsetRight;
    public float _MovableOffsetBottom;
    public float _MovableTop;

    public float _CenterX;

    PlayerCamera _PlayerCamera;
    GameObject _Player;

	public float _Aspect;
	public float _Left;
	public float _Right;
	public float _Bottom;
	public float _Top;

	/// <summary>
	/// Exponentially smoothed largest _Diff; half of it becomes _CameraSize2.
	/// </summary>
	private float _AlwaysInBattleCameraAccumDiff;

	public float _GridSize;
	public int _GridCntX;
	public int _GridCntY;

	public float _CameraSizeDef = 5.0f;

	protected override void Awake() {
		base.Awake();

        if (Application.isPlaying) {
            // Midpoint x of the left and right markers, taken once at startup, so later marker
            // moves do not change it.
            _CenterX = Vector3.Lerp(_CameraRight.position, _CameraLeft.position, 0.5f).x;

            _PlayerCamera = GetComponent<PlayerCamera>();
            // Disabled so it does not also move the camera; this component positions the camera
            // and only fills in the PlayerCamera's movableRect.
            _PlayerCamera.enabled = false;
        }

		// Both sizes start at the default in edit mode too; SetCamera later uses whichever is
		// larger.
		_CameraSize = _CameraSizeDef;
		_CameraSize2 = _CameraSizeDef;
	}

	void Start ()
	{
        if (Application.isPlaying) {
            SetMovableRect();
        }
	}
	
	void Update ()
	{
        if (Application.isPlaying) {
            if (_Player == null) {
                // Looked up by tag until a Player exists, then cached; if that object is destroyed
                // the lookup starts again.
                _Player = GameObject.FindWithTag("Player");
            }
            if (_Player != null) {
                // Only XY is copied so the camera keeps its depth; SetCamera in LateUpdate then
                // corrects this position.
                transform.SetPositionXY(_Player.transform.position);
            }
        }
	}
	
	public List<AlwaysInBattleCamera> _AlwaysInBattleCameraList = new List<AlwaysInBattleCamera>();

	public float _AccumRatio = 0.1f;

	void AlwaysInBattleCameraProc()
	{
		// Starts at -1, so with an empty list the average drifts toward -1 and _CameraSize2 goes
		// negative, leaving _CameraSize in charge in SetCamera.
		float max = -1.0f;
		for (int i = 0; i < _AlwaysInBattleCameraList.Count; i++) {
			if (max < _AlwaysInBattleCameraList[i]._Diff) {
				max = _AlwaysInBattleCameraList[i]._Diff;
			}
		}

		// Moving average weighted by _AccumRatio: with ratio 0.1, accum 0 and max 10, accum
		// becomes 1 and _CameraSize2 0.5; the next frame gives 1.9 and 0.95.
		_AlwaysInBattleCameraAccumDiff = max * _AccumRatio + _AlwaysInBattleCameraAccumDiff * (1 - _AccumRatio);
		_CameraSize2 = _AlwaysInBattleCameraAccumDiff / 2.0f;
	}
	

	void LateUpdate ()
	{
		// The zoom target must be updated before SetCamera reads _CameraSize2.
		AlwaysInBattleCameraProc();
		SetCamera();

        if (!Application.isPlaying) {
            // In play mode the rectangle is set once in Start; in the editor it follows marker
            // edits every frame.
            SetMovableRect();
        }
	}

	private void SetMovableRect() {
		if (_PlayerCamera == null) {
			_PlayerCamera = GetComponent<PlayerCamera>();
		}

		// xMin, xMax and yMin come from marker positions plus offsets, while yMax is the absolute
		// _MovableTop value.
		_PlayerCamera.movableRect = new Rect ();
        _PlayerCamera.movableRect.xMin = _CameraLeft.position.x + _MovableOffsetLeft;
		_PlayerCamera.movableRect.xMax = _CameraRight.position.x + _MovableOffsetRight;
		_PlayerCamera.movableRect.yMin = _CameraBottom.position.y + _MovableOffsetBottom;
        _PlayerCamera.movableRect.yMax = _MovableTop;
    }

	private void SetCamera() {
        if (_CameraBottom != null && _CameraLeft != null && _CameraRight != null) {
            // Markers at the same x would give a zero maximum size, so nothing is changed.
            if (_CameraLeft.position.x - _CameraRight.position.x == 0.0f) {
                return;
            }

            _Aspect = (float)Screen.height / Screen.width;

            // 一番狭い箇所タテ幅
            _CameraMaxSize = (_CameraRight.position.x - _CameraLeft.position.x) / 2.0f;
            // Half the marker span times height/width is the orthographic size whose view exactly
            // spans the markers: markers 20 apart on a 1920x1080 screen give 10 * 0.5625 = 5.625.
            _CameraMaxSize *= _Aspect;

            if (_CameraSize > _CameraMaxSize) {
                _CameraSize = _CameraMaxSize;
            }

			if (_CameraSize2 > _CameraMaxSize) {
				_CameraSize2 = _CameraMaxSize;
			}

			// The larger of the manual and auto-zoom sizes wins, both already capped.
			if (_CameraSize > _CameraSize2) {
				Camera.main.orthographicSize = _CameraSize;
			} else {
				Camera.main.orthographicSize = _CameraSize2;
			}

            // NGUI returns corners bottom-left, top-left, top-right, bottom-right, so index 0
            // holds the minimum and index 2 the maximum.
            Vector3[] out_worldCorners = NGUITools.GetWorldCorners(Camera.main);
            _Bottom = (out_worldCorners[0]).y;
            _Left = (out_worldCorners[0]).x;
            _Top = (out_worldCorners[2]).y;
            _Right = (out_worldCorners[2]).x;

            // はみ出たらリペア

            Vector3 pos = transform.position;
            // Overshoot past a marker is moved back; the size cap keeps the view no wider than the
            // marker span, so both edges cannot overshoot at once.
            if (_Right > _CameraRight.position.x) {
                pos.x -= (_Right - _CameraRight.position.x);
            }
            if (_Left < _CameraLeft.position.x) {
                pos.x += (_CameraLeft.position.x - _Left);
            }
            // The bottom edge is pinned to the bottom marker every frame: the camera sits half a
            // view height above it, whatever y the player has.
            pos.y = _CameraBottom.position.y + (transform.position.y - _Bottom);

            transform.position = pos;

            // Corners are read again so the public edge fields describe the corrected position.
            out_worldCorners = NGUITools.GetWorldCorners(Camera.main);
            _Bottom = (out_worldCorners[0]).y;
            _Left = (out_worldCorners[0]).x;
            _Top = (out_worldCorners[2]).y;
            _Right = (out_worldCorners[2]).x;
        }
	}

	void OnDrawGizmos() {
        if (_CameraBottom != null && _CameraLeft != null && _CameraRight != null) {
            if (_CameraLeft.position.x - _CameraRight.position.x == 0.0f) {
                return;
            }

            Gizmos.DrawWireSphere(_CameraBottom.position, 0.2f);
            Gizmos.DrawWireSphere(_CameraRight.position, 0.2f);
            Gizmos.DrawWireSphere(_CameraLeft.position, 0.2f);
            // The sphere at the marker midpoint marks the point _CenterX is taken from.
            Gizmos.DrawWireSphere(Vector3.Lerp(_CameraRight.position, _CameraLeft.position, 0.5f), 0.2f);

            if (_PlayerCamera == null) {
                _PlayerCamera = GetComponent<PlayerCamera>();
            }
            // Draws the PlayerCamera's movable rectangle as a closed outline at z 0.
            Rect rect = _PlayerCamera.movableRect;
            Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMin, 0.0f), new Vector3(rect.xMax, rect.yMin, 0.0f));
            Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMin, 0.0f), new Vector3(rect.xMax, rect.yMax, 0.0f));
            Gizmos.DrawLine(new Vector3(rect.xMax, rect.yMax, 0.0f), new Vector3(rect.xMin, rect.yMax, 0.0f));
            Gizmos.DrawLine(new Vector3(rect.xMin, rect.yMax, 0.0f), new Vector3(rect.xMin, rect.yMin, 0.0f));
        }
	}
}
