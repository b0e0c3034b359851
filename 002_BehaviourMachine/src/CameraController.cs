/*
 * Places and sizes the main orthographic camera in the base class's UpdateRun hook. It follows the
 * target with offsets and a shake offset, or after battle end slides toward the origin, then
 * applies auto-zoom from the AlwaysInBattleCamera list, caps the size to the width of
 * BackgroundInfo's current movable area, and clamps the view inside the current movable rectangle.
 * The final view corners are published in static fields, and movableRect and AdjustmentPoint offer
 * a copy of that rectangle narrowed in x for clamping points.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲームの状態にてカメラの挙動を定義する
/// </summary>
public class CameraController : SingletonExecInEditNoLateUpdate<CameraController> {
	
	// プレイヤーを捉えるなど
	[SerializeField]
	[ReadOnly]
	private GameObject _target = null;
	
	private GameObject _background = null;

	public bool _ScenarioBlock = true;
	
	public float _OffsetY = 1.5f;
	public float _OffsetX = 0f;
	
	// シェイクするオブジェクトへの参照
	public CameraShaker _CameraShaker = null;
	
	// NarrowXLimitをかけた移動可能Rect
	private Rect _MovableRectWithNarrowXLimit;

	// Y軸もフォローする
	public bool _FollowYAxis = false;

	// BGの上限でカメラをブロック
	public bool _BlockByTop = false;
	
	public float _CameraSize;
	public float _CameraSizeAutoZoom;
	public float _CameraSizeDef = 5.0f;
	public float _CameraMaxSize;

	public float _MovableOffsetLeft;
	public float _MovableOffsetRight;
	public float _MovableOffsetBottom;
	public float _MovableTop;
	
	public float _CenterX;
	
	public float _Aspect;
	public float _Left;
	public float _Right;
	public float _Bottom;
	public float _Top;

	// X軸方向に詰まってるバックでシェイクさせた時にRemuRemuになる事を防ぐために使用
	// X軸方向の移動範囲を指定した分狭める
	public float _NarrowXLimit = 2.0f;

	public List<AlwaysInBattleCamera> _AlwaysInBattleCameraList = new List<AlwaysInBattleCamera>();

	/// <summary>
	/// -1 marks that no list entry raised it, which sends auto-zoom back toward the manual size.
	/// </summary>
	private float _MaxDiff = -1.0f;

	public float _AccumRatio = 0.1f;

	public float _CameraSizeGoBackSpeed = 0.1f;

	private float _AlwaysInBattleCameraAccumDiff;

	public float _GridSize;
	public int _GridCntX;
	public int _GridCntY;

	[HideInInspector]
	public float _ShakerRatio = 1.0f;
	
	public bool battleEndFlag = false;

    public static bool ignoreMoveArea = false;

	public bool _IsCameraSet = false;

    /// <summary>
    /// Written near the end of each UpdateRun so other code can read the view edges without a
    /// camera reference.
    /// </summary>
    public static float gWorldCornerTop;
	public static float gWorldCornerBottom;
	public static float gWorldCornerLeft;
	public static float gWorldCornerRight;
	public Vector3 _svec;

	public bool allowInterpolation = false;

	/// <summary>
	///  staticで一定とか、ローカルでアニメーションは追加&でなく、
	/// シェイクのローカル座標を加算すればシンプルになるだろうと思いましたのでシェイクを実装しました。
	/// </summary>
	public Vector3 _shakeOffset {
        get { return _svec; }
        set { _svec = value; }
    }

    public GameObject target {
        get { return _target; }
        set { _target = value; }
    }
    private Rect MovableRect {
        get { return BackgroundInfo._CurMovableRect; }
    }
    public Rect movableRect {
        get {
            // Copied from BackgroundInfo on each read and narrowed around its center: x -10, width
            // 20 with the default limit 2 becomes x -9, width 18, spanning -9 to 9.
            _MovableRectWithNarrowXLimit = new Rect(MovableRect);
            _MovableRectWithNarrowXLimit.width -= _NarrowXLimit;
            _MovableRectWithNarrowXLimit.x += _NarrowXLimit / 2.0f;
            return _MovableRectWithNarrowXLimit;
        }
    }
    public Bounds MovableArea { 
		get { 
			return BackgroundInfo._CurMovableArea;
		}
	}
			
	protected override void AwakeRun() {
        base.AwakeRun();

		if (_CameraShaker == null) {
			_CameraShaker = GetComponent<CameraShaker>();
		}
		
		_IsCameraSet = false;
		_shakeOffset = new Vector3(0.0f, 0.0f, 0.0f);
	}

	protected override void StartRun() {
        base.StartRun();

        _CenterX = this.MovableArea.center.x;

		_CameraSize = _CameraSizeDef;
		_CameraSizeAutoZoom = _CameraSizeDef;
	}

    protected override void UpdateRun() {
        // Start-of-frame position, the starting point of the optional interpolation at the end.
        Vector3 pos = transform.position;

        if (battleEndFlag == false) {
            // Without a target the whole update is skipped, including zoom and clamping.
            if (!_target) {				
                return;
            }

            transform.SetPositionXY(_target.transform.position + Vector3.up * _OffsetY + Vector3.right * _OffsetX + _shakeOffset);
        } else if(cameraMoveTime <= 1.0f){
            Vector2 a = _target ? (Vector2)_target.transform.position : (Vector2)transform.position;
            Vector2 b = new Vector2(0.0f, 0.0f);
            transform.SetPositionXY(Vector2.Lerp(a, b, cameraMoveTime)+ new Vector2(_shakeOffset.x, _shakeOffset.y));
            cameraMoveTime += Time.deltaTime;
        }

		// The zoom target is updated before SetCamera so the size used this frame is current.
		AlwaysInBattleCameraProc();
        // カメラの高さ、幅を取る
        SetCamera();
		Vector3[] v = NGUITools.GetWorldCorners(Camera.main);
		float worldCornerLeft	= v[0].x;
		float worldCornerRight	= v[2].x;
		float worldCornerBottom	= v[0].y;
		float worldCornerTop	= v[2].y;

		float width = Mathf.Abs(worldCornerLeft - worldCornerRight);
        float height = Mathf.Abs(worldCornerBottom - worldCornerTop);
		// 念のためshake分も
        if (width < MovableRect.width) {
			if (worldCornerLeft < MovableRect.xMin) {
				transform.SetPositionX(width / 2.0f + MovableRect.xMin + _shakeOffset.x);
			} else if (worldCornerRight > MovableRect.xMax) {
				transform.SetPositionX(MovableRect.xMax - width / 2.0f + _shakeOffset.x);
			}
		} else {
			transform.SetPositionX(0.0f + _shakeOffset.x);
		}

        if (height < MovableRect.height) {
            // Vertical limits apply only while _ScenarioBlock is set; only the bottom edge is
            // lifted to yMin here, and a view taller than the rectangle is centred on y 0.
            if (_ScenarioBlock) {
                if (worldCornerBottom < MovableRect.yMin) {
                    transform.SetPositionY(height / 2.0f + MovableRect.yMin + _shakeOffset.y);
                }
            }
        } else {
            if (_ScenarioBlock) {
                transform.SetPositionY(0.0f + _shakeOffset.y);
            }
        }

		// シナリオNGのものの対応
		if (_questFinished) {
            // Once OnQuestFinished has run, every update shifts x by 4.5 plus the shake offset's y
            // component.
            transform.AddPositionX(4.5f + _shakeOffset.y);
		}
        
		// Corners are read again because the steps above may have moved the camera.
		v = NGUITools.GetWorldCorners(Camera.main);
		worldCornerLeft = v[0].x;
		worldCornerRight = v[2].x;
		worldCornerBottom = v[0].y;
		worldCornerTop = v[2].y;
        if (_BlockByTop) {
            // The top is clamped before the bottom, so when the view cannot satisfy both, the
            // bottom clamp below wins.
            if (worldCornerTop > MovableRect.yMax) {
                transform.SetPositionY(MovableRect.yMax - (worldCornerTop - worldCornerBottom) / 2.0f + _shakeOffset.y);
                v = NGUITools.GetWorldCorners(Camera.main);
                worldCornerLeft = v[0].x;
                worldCornerRight = v[2].x;
                worldCornerBottom = v[0].y;
                worldCornerTop = v[2].y;
            }
        }


        if (_ScenarioBlock) {
            if (worldCornerBottom < MovableRect.yMin) {
                transform.SetPositionY(MovableRect.yMin + (worldCornerTop - worldCornerBottom) / 2.0f + _shakeOffset.y);
                v = NGUITools.GetWorldCorners(Camera.main);
                worldCornerLeft = v[0].x;
                worldCornerRight = v[2].x;
                worldCornerBottom = v[0].y;
                worldCornerTop = v[2].y;
            }
        }
		
		// Published before the optional interpolation, so with allowInterpolation these describe
		// the clamped view rather than the blended final one.
		gWorldCornerLeft = worldCornerLeft;
		gWorldCornerRight = worldCornerRight;
		gWorldCornerBottom = worldCornerBottom;
		gWorldCornerTop = worldCornerTop;

		// 補完処理
		if(allowInterpolation) transform.position = Vector3.Lerp(pos, transform.position, 0.5f);
    }
	
	private void AlwaysInBattleCameraProc()
	{
		_MaxDiff = -1.0f;
		for (int i = 0; i < _AlwaysInBattleCameraList.Count; i++) {
			if (_MaxDiff < _AlwaysInBattleCameraList[i]._Diff) {
				_MaxDiff = _AlwaysInBattleCameraList[i]._Diff;
			}
		}
		
		// Any _Diff above -1 feeds the moving average; half the average becomes the auto-zoom
		// size.
		if (_MaxDiff != -1.0f) {
			_AlwaysInBattleCameraAccumDiff = _MaxDiff * _AccumRatio + _AlwaysInBattleCameraAccumDiff * (1 - _AccumRatio);
			_CameraSizeAutoZoom = _AlwaysInBattleCameraAccumDiff / 2.0f;
		} else {
			// Shrinks by a fixed step per update; SetCamera raises it back to _CameraSize, so
			// after SetCamera it is never below the manual size.
			_CameraSizeAutoZoom -= _CameraSizeGoBackSpeed;
			// Kept at twice the zoom so a later entry continues smoothly from the current size.
			_AlwaysInBattleCameraAccumDiff = _CameraSizeAutoZoom * 2.0f;
		}
	}

	private void SetCamera()
	{
        // An empty or zero-width area leaves size and position untouched and _IsCameraSet
        // unchanged.
        if (MovableArea == new Bounds() || MovableArea.size.x == 0.0f) {
            return;
        }

		_Aspect = (float)Screen.height / Screen.width;
		
		// 一番狭い箇所横半径
		_CameraMaxSize = (MovableArea.max.x - MovableArea.min.x) / 2.0f;
		// The cap makes the view exactly as wide as the area: an area 16 wide on a 1920x1080
		// screen gives 8 * 0.5625 = 4.5.
		_CameraMaxSize *= _Aspect;
		
		if (_CameraSize > _CameraMaxSize) {
			_CameraSize = _CameraMaxSize;
		}
		
		if (_CameraSizeAutoZoom > _CameraMaxSize) {
			_CameraSizeAutoZoom = _CameraMaxSize;
		}
		// Copying _CameraSize into the auto-zoom keeps the shrinking auto-zoom from going under
		// the manual size.
		if (_CameraSize > _CameraSizeAutoZoom) {
			Camera.main.orthographicSize = _CameraSize * _ShakerRatio;
			_CameraSizeAutoZoom = _CameraSize;
		} else {
			Camera.main.orthographicSize = _CameraSizeAutoZoom * _ShakerRatio;
		}
		
		Vector3[] out_worldCorners = NGUITools.GetWorldCorners(Camera.main);
		_Bottom = (out_worldCorners[0]).y;
		_Left = (out_worldCorners[0]).x;
		_Top = (out_worldCorners[2]).y;
		_Right = (out_worldCorners[2]).x;
		
		// はみ出たらリペア
		Vector3 pos = transform.position;
		// Overshoot past either side of the area is removed from the x position.
		if (_Right > MovableArea.max.x) {
			pos.x -= (_Right - MovableArea.max.x);
		}
		if (_Left < MovableArea.min.x) {
			pos.x += (MovableArea.min.x - _Left);
		}

		// The position, including these x fixes, is written only when Y following is off; the
		// bottom edge is then pinned to the area's bottom, half a view height below the camera.
		if (!_FollowYAxis) {
			pos.y = MovableArea.min.y + (transform.position.y - _Bottom);
			transform.position = pos;
		}

		out_worldCorners = NGUITools.GetWorldCorners(Camera.main);
		_Bottom = (out_worldCorners[0]).y;
		_Left = (out_worldCorners[0]).x;
		_Top = (out_worldCorners[2]).y;
		_Right = (out_worldCorners[2]).x;

		// Set after the first run with a valid area; AwakeRun clears it.
		_IsCameraSet = true;
    }
	
	// デフォルトのサイズに対する比率で設定する
	public void SetCameraZoomRatio(float ratio)
	{
		// Ratio 2 with the default 5 gives size 2.5, a closer view; ratio 0 gives infinity, which
		// SetCamera caps to the maximum size.
		_CameraSize = _CameraSizeDef / ratio;
	}

		/// <summary>
		/// Seconds since the battle-end slide started; UpdateRun compares it with 1.
		/// </summary>
		float cameraMoveTime = 0.0f;
		public void OnQuestFinished() {
			_questFinished = true;			
		}

		public bool _questFinished = false;
		
		// 不都合のない座標かチェック
		public Vector3 AdjustmentPoint(Vector3 point)
		{
			// タテヨコ決められてる
			Rect movableRect = CameraController.instance.movableRect;
			// Clamps against the singleton's narrowed rectangle; points already inside are
			// returned unchanged.
			if (point.x < movableRect.xMin) {
				point.x = movableRect.xMin;
			} else if (point.x > movableRect.xMax) {
				point.x = movableRect.xMax;
			}
			
			if (point.y < movableRect.yMin) {
				// A clamped y is also written to z; an unclamped y leaves z as given.
				point.y = point.z = movableRect.yMin;
			} else if (point.y > movableRect.yMax) {
				point.y = point.z = movableRect.yMax;
			}
			
			return point;
		}
}
