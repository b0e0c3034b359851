/*
 * Implements a floating on-screen joystick. A press away from the screen edges and outside the
 * attack-button area moves the pad to the touch, and dragging moves the stick, which is pulled in
 * logarithmically beyond a dead radius. Only the touch that started the press is followed. A
 * release or regained focus goes through ResetParameter, which hides and recenters the pad and
 * stops the shared Pointer. GetSpeed turns the drag offset into a unit direction. While
 * _UIHideMethodFlag is set, every NGUI widget under the UIRoot is hidden during a press.
 */
using UnityEngine;

public class VirtualPad : SingletonMonoBehaviour<VirtualPad> 
{
    [SerializeField]
    [ReadOnly]
    private Pointer pointer;			// プレイヤー操作に必要なステータスが入っています。

    [SerializeField]
    private Transform stick;

    [HideInInspector]
    public float angle;

    [SerializeField]
    private UISprite padSprite;

    private UISprite stickSprite;

    private UICamera.MouseOrTouch touch;
    private int touchID;

    /// <summary>
    /// pos1 is only ever reset to zero, so in GetSpeed pos2 - pos1 is simply the drag offset from
    /// the touch start.
    /// </summary>
    [SerializeField]
    private Vector3 pos1;
    [SerializeField]
    private Vector3 pos2;

    /// <summary>
    /// Drag distance, in screen pixels, inside which the stick follows the finger exactly.
    /// stopRadiusOffset widens that area, and logBaseNum sets how strongly the stick is pulled in
    /// beyond it.
    /// </summary>
    [SerializeField]
    private float stopPadRadius = 20;
    [SerializeField]
    private float stopRadiusOffset = 1;

    [SerializeField]
    private float logBaseNum = 1.05f;

    private Vector2 touchStartPos = Vector2.zero;
    private Vector2 padInitPos = Vector2.zero;

    public static bool _UIHideMethodFlag = false;

    private UIRoot _UIRoot;
    private UISprite[] _UISpArr;
    private UITexture[] _UITextArr;
    private UILabel[] _UILblArr;

    private UIWidget buttonRoot;

    protected override void Awake()
    {
        base.Awake();
        padSprite = GetComponent<UISprite>();
        stickSprite = stick.GetComponent<UISprite>();
        padInitPos = padSprite.transform.localPosition;
    }

    private void Start()
    {
        _UIRoot = GameObject.FindObjectOfType<UIRoot>();
        // Widget lists are gathered once here, so SetUIEnabled only toggles the widgets that
        // existed at Start.
        _UISpArr = _UIRoot.GetComponentsInChildren<UISprite>();
        _UITextArr = _UIRoot.GetComponentsInChildren<UITexture>();
        _UILblArr = _UIRoot.GetComponentsInChildren<UILabel>();

        buttonRoot = null;
        // The attack-button area is looked up at two possible paths. If neither exists, buttonRoot
        // stays null and no press is excluded.
        var _buttonRootTransform = _UIRoot.transform.Find("Panel_Battle/Battle_Atk_Btn_Root_Panel/Battle_Atk_Btn_Root");
        if (!_buttonRootTransform)
            _buttonRootTransform = _UIRoot.transform.Find("Panel_Battle/Battle_Atk_Btn_Root");

        if (_buttonRootTransform)
            buttonRoot = _buttonRootTransform.GetComponent<UIWidget>();

        pointer = SingletonMonoBehaviour<Pointer>.instance;
    }

    private void OnEnable()
    {
        // Unhandled touches fall through to the pad, and the Pointer's own renderer is hidden
        // while the pad is in use.
        UICamera.fallThrough = gameObject;

        if(pointer != null)
        {
            pointer.GetComponent<Renderer>().enabled = false;
        }
    }
    #region OnMethods
    public void SetPadActive(bool objectActive, bool imgActive = false)
    {
        this.gameObject.SetActive(objectActive);
        SpriteSetActive(imgActive);
        // Hiding the image also recenters the pad and stick. The Pointer is stopped whenever
        // either the object or the image is off.
        if(!imgActive && padSprite && stick)
        {
            padSprite.transform.localPosition = padInitPos;
            stick.localPosition = Vector3.zero;
        }
        if(pointer != null)
        {
            if (!objectActive || !imgActive)
            {
                pointer._speed = Vector2.zero;
                pointer._pressed = false;
            }
        }
    }

    public void OnPress(bool pressed)
    {
        // Presses and releases from a second finger are ignored, except that outside town they
        // hide the pad sprites.
        if (touch != null && touchID != UICamera.currentTouchID)
        {
            if(!SceneManager._isTownScene)  SpriteSetActive(false);
            return;
        }
        pos1 = Vector3.zero;
        pos2 = Vector3.zero;

        if (pressed)
        {
            // Touches within 2% of any screen edge start nothing. On a 1920-pixel-wide screen,
            // that means x below 38.4 or above 1881.6.
            if (UICamera.currentTouch == null 
                || UICamera.currentCamera == null
                || UICamera.currentTouch.pos.x < Screen.width * 0.02f
                || UICamera.currentTouch.pos.x > Screen.width * 0.98f
                || UICamera.currentTouch.pos.y < Screen.height * 0.02f
                || UICamera.currentTouch.pos.y > Screen.height * 0.98f)
                return;

            var _touchedPoint = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);

            if (buttonRoot)
            {
                var _corners = buttonRoot.worldCorners;
                // worldCorners[0] is bottom-left and [2] is top-right, so this rejects presses
                // inside the attack-button rectangle.
                if (_corners[0].x <= _touchedPoint.x && _touchedPoint.x <= _corners[2].x
                    && _corners[0].y <= _touchedPoint.y && _touchedPoint.y <= _corners[2].y)
                {
                    return;
                }
            }

            SpriteSetActive(true);
            if (_UIHideMethodFlag)
                SetUIEnabled(false);

            PlayerSeed.isPlayerRunning = true;
            touchID = UICamera.currentTouchID;
            touch = UICamera.currentTouch;

            // The whole pad jumps to the touch, so the stick offset is measured from where the
            // finger landed.
            this.transform.position = _touchedPoint;
            touchStartPos = touch.pos;

        }
        else
        {
            ResetParameter();
        }

        if (pointer != null && !pressed)
        {
            pointer._speed = Vector2.zero;
            pointer._pressed = false;
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (touch == null)
            return;

        if (touch != null && touchID != UICamera.currentTouchID)
            return;

        pos2 = touch.pos - touchStartPos;
        float _magnitude = pos2.magnitude;

        // Beyond the dead zone the stick sits at log base 1.05 of the overshoot plus 20. A
        // 200-pixel drag places it at about 126.4, while a 60-pixel drag gives about 95.6, which
        // exceeds 60, so the stick follows exactly. Below 21 the first test wins, so the NaN from
        // a negative log argument is never used.
        float _steepNum = Mathf.Log(_magnitude - stopPadRadius, logBaseNum) + stopPadRadius;

        // 制限円域にいるか、ベクトルが制限円域のベクトルより短ければ
        if(_magnitude <= stopPadRadius + stopRadiusOffset || _steepNum > _magnitude)
            stick.localPosition = pos2;
        else
            stick.localPosition = pos2.normalized * _steepNum;

        float _angle = Mathf.Atan2(pos2.y, pos2.x);
        this.angle = _angle * Mathf.Rad2Deg;

        if (pointer != null)
        {
            pointer._pressed = true;
        }
    }
    #endregion

    public Vector2 GetSpeed()
    {
        if (!InputManager.instance.isInput)
            return Vector2.zero;

        // Returns a unit vector along the drag, or zero when input is off or there is no drag.
        // Example: an offset of (30,40) becomes (0.6,0.8).
        Vector2 _speed = pos2 - pos1;
        if(_speed.magnitude != 0)
            _speed *= 1 / _speed.magnitude;

        return _speed;
    }

    private void SpriteSetActive(bool active)
    {
        if (padSprite != null)
            padSprite.enabled = active;
        if (stickSprite != null)
            stickSprite.enabled = active;

        // The player's direction arrow is shown and hidden together with the pad.
        var _player = PlayerCharacter.LocalPlayer;
        if (_player != null && _player._Arrow != null)
            _player._Arrow.SetActive(active);
    }

    private void SetUIEnabled(bool active)
    {
        for (int _i = 0; _i < _UISpArr.Length; ++_i)
            _UISpArr[_i].enabled = active;

        for (int _i = 0; _i < _UITextArr.Length; ++_i)
            _UITextArr[_i].enabled = active;

        for (int _i = 0; _i < _UILblArr.Length; ++_i)
            _UILblArr[_i].enabled = active;
    }

    public void ResetParameter()
    {
        // Clears the tracked touch first, so later events from any finger can start a new press.
        // The pad and stick are then recentered, and the Pointer is stopped.
        touch = null;
        touchID = 0;
        SpriteSetActive(false);
        if (_UIHideMethodFlag)
            SetUIEnabled(true);
        PlayerSeed.isPlayerRunning = false;

        padSprite.transform.localPosition = padInitPos;
        stick.localPosition = Vector3.zero;

        if (pointer != null)
        {
            pointer._pressed = false;
            pointer._speed = Vector2.zero;
        }

        touch = null;
        touchStartPos = Vector2.zero;
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Regaining focus resets the pad, so a press that was active before focus was lost does
        // not carry over.
        if(focusStatus)
        {
            ResetParameter();
        }
    }
}
