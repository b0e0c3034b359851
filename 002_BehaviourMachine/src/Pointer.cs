/*
 * Provides a movement vector measured from a dragged pointer object to the Player-tagged target,
 * but Speed and angle return the VirtualPad's values instead whenever that pad's object is active.
 * OnPress and OnDrag are called from outside: they move the pointer, clamp it to the main camera's
 * visible corners and record which edge it is pinned to. Update then turns the pointer's offset
 * from the target into _speed, scaled by half the view size, and snaps the pointer back onto the
 * target while it is not pressed. Start loads sensitivity, pointer mode and attack-button mode
 * from PlayerPrefs and wires the slider and toggles so later changes are saved back.
 */
using UnityEngine;
using System;

public class Pointer : SingletonMonoBehaviour<Pointer>
{
    #region 宣言・プロパティ
    /// <summary>
    /// Scales drag deltas in OnDrag; higher values move the pointer further, and OnValueChange
    /// floors it at 0.05.
    /// </summary>
    [SerializeField]
    float sensitivity;

    [SerializeField]
    UISlider slide;

    [SerializeField]
    UIToggle toggle; // ポインタモード
    [SerializeField]
    UIToggle toggle2; // アタックボタンモード

    public VirtualPad _joystick;

    GameObject _pointer;

    [SerializeField]
    GameObject _target;

    [ReadOnlyAttribute]
    [SerializeField]
    float _angle;

    /// <summary>
    /// -1, 0 or 1 for the horizontal edge the pointer is pinned to; while pressed, Update keeps the
    /// pointer on that edge.
    /// </summary>
    [SerializeField]
    [ReadOnlyAttribute]
    int scrollWi;

    [SerializeField]
    [ReadOnlyAttribute]
    int scrollHi;

    /// <summary>
    /// Offset from the target divided by half the view width and height, so a centred target with
    /// the pointer at the right edge gives x about 1.
    /// </summary>
    public Vector2 _speed;

    [SerializeField]
    GameObject atkButton; // アタックボタンオブジェクト
    #region public
    /// <summary>
    /// 移動量取得
    /// </summary>
    /// <returns></returns>
    public Vector2 Speed
    {
        // Without an active pad this is the pointer's own _speed, which is zero while not pressed.
        get
        {
            // ジョイパッド
            if (_joystick != null && _joystick.gameObject.activeSelf)
            {
                return _joystick.GetSpeed();
            }

            return _speed;
        }
    }

    /// <summary>
    /// 角度取得
    /// </summary>
    /// <returns></returns>
    public float angle
    {
        get
        {
            // ジョイパッド
            if (_joystick != null && _joystick.gameObject.activeSelf)
            {
                return _joystick.angle;
            }

            return _angle;
        }
    }

    public bool _pressed;
    public bool Pressed
    {
        get
        {
            return _pressed;
        }
    }

    #endregion

    #endregion

    #region デフォルト処理
    protected override void Awake()
    {
        base.Awake();
    }

    // シーンロード後触り始めるのでタイミングを合わす
    void OnEnable()
    {
        // ジョイパッド所持後、移動モードをジョイパッドにしておく
        gameObject.SetActive(DefConst.usingJoystick);
    }

    void OnDisable()
    {
        // Clears movement so a disabled pointer leaves no stale speed behind.
        _speed = Vector2.zero;
    }

    void Start()
    {
        _pointer = gameObject;

        // A saved sensitivity wins; 0.5 is used only when no key exists.
        if (PlayerPrefs.HasKey("POINTER_SENSITIVITY"))
        {
            sensitivity = PlayerPrefs.GetFloat("POINTER_SENSITIVITY");
        }
        else
        {
            sensitivity = 0.5f; // 起動時のポインタ操作感度
        }

        if (slide != null)
        {
            slide.value = sensitivity;
            EventDelegate.Add(slide.onChange, OnValueChange);
        }


        // ジョイパッドを有効化する（のだが、ジョイパッドのstartよりは先に行っているので、始めは無効で終わる。ジョイパッドの方で無効になってた時はこちらで有効化する処理が必要）
        var mode = false;
        // Any positive saved MODE means pointer mode on; a missing key or 0 means off.
        if (PlayerPrefs.HasKey("MODE") && PlayerPrefs.GetInt("MODE") > 0)
        {
            mode = true;
        }
        else
        {
            mode = false;
        }

        if (toggle != null)
        {
            EventDelegate.Add(toggle.onChange, OnCheckChangePointer);
            // The listener is added before the value is set, so the saved mode reapplies the
            // joystick's active state through OnCheckChangePointer. That call skips the joystick
            // while _joystick is not yet assigned.
            toggle.value = mode;
        }

        _joystick = SingletonMonoBehaviour<VirtualPad>.instance;
        if (_joystick)
        {
            _joystick.gameObject.SetActive(true);
        }

        // とりあえず調整用のトグルボタン
        if (PlayerPrefs.HasKey("ATK_MODE") && PlayerPrefs.GetInt("ATK_MODE") > 0)
        {
            // mode is reused for the attack-button setting, read from ATK_MODE with the same
            // positive-means-on rule.
            mode = true;
        }
        else
        {
            mode = false;
        }
        if (toggle2 != null)
        {
            EventDelegate.Add(toggle2.onChange, OnCheckChangeAtkButton);
            toggle2.value = mode;
        }

        // Attack button visibility follows the saved mode even when toggle2 is absent.
        if (atkButton != null)
            atkButton.gameObject.SetActive(mode);

    }

    void Update()
    {
        // モード再設定用
        if (!_joystick && SingletonMonoBehaviour<VirtualPad>.hasInstance)
        {
            // Picks up a VirtualPad that appears after Start and activates it.
            _joystick = SingletonMonoBehaviour<VirtualPad>.instance;
            if (_joystick)
            {
                _joystick.gameObject.SetActive(true);
            }
        }

        // ターゲットを探す
        if (_target == null)
        {
            // Nothing else runs until a target is found, and the search repeats every frame it is
            // missing.
            _target = GameObject.FindWithTag("Player"); // 自分固定されて動かせる側を探す
            return;
        }

        // Releases the press once InputManager sees no touch; outside the town scene
        // SetPadActive(true, false) is also called on the pad.
        if (Pressed && !SingletonMonoBehaviour<InputManager>.instance.isInput)
        {
            OnPress(false);
            if (_joystick != null)
            {
                _joystick.OnPress(false);

                if (!SceneManager._isTownScene)
                {
                    _joystick.SetPadActive(true, false);
                }
            }
            return;
        }

        // 通常入力
        Vector3 vThis = _pointer.transform.position;
        Vector3 vTarget = _target.transform.position;
        // Corners 0 and 2 are opposite corners of the camera view in world space, so their
        // differences give the visible width and height.
        Vector3[] v = NGUITools.GetWorldCorners(Camera.main);
        float pxWi = Mathf.Abs(v[0].x - v[2].x);
        float pxHi = Mathf.Abs(v[0].y - v[2].y);

        if (_pressed)
        {
            Vector3 vDiff = vThis - vTarget;
            // E.g. a view 4 units wide with the pointer 1 unit right of the target gives x = 1 / 2
            // = 0.5.
            _speed = new Vector3(vDiff.x / (pxWi / 2), vDiff.y / (pxHi / 2), 0);

            // A pinned pointer is put back on its edge every frame while pressed.
            if (scrollWi < 0)
            {
                _pointer.transform.SetPositionX(v[0].x);
            }
            else if (scrollWi > 0)
            {
                _pointer.transform.SetPositionX(v[2].x);
            }

            if (scrollHi < 0)
            {
                _pointer.transform.SetPositionY(v[0].y);
            }
            else if (scrollHi > 0)
            {
                _pointer.transform.SetPositionY(v[2].y);
            }
        }
        else
        {
            // Not pressed: the pointer follows the target, so a new press starts at zero offset.
            _pointer.transform.SetPositionXY(vTarget);
        }
    }
    #endregion

    #region 独自処理
    public void OnPress(bool pressed)
    {
        // Every press or release clears edge pinning.
        scrollWi = 0;
        scrollHi = 0;

        if (_target == null)
        {
            return;
        }

        // An ID of 0 or below snaps the pointer to the target; any positive ID forces pressed to
        // false.
        if (UICamera.currentTouchID <= 0)
        {
            _pointer.transform.SetPositionXY(_target.transform.position);
        }
        else
        {
            pressed = false;
        }

        _pressed = pressed;
        if (!pressed)
        {
            _speed = Vector2.zero;
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (_target == null)
        {
            return;
        }

        Vector3[] v = NGUITools.GetWorldCorners(Camera.main);

        // Vertical moves at half the horizontal rate: with sensitivity 0.5, a 20-unit delta moves
        // x by 1 and y by 0.5.
        _pointer.transform.AddPositionX(delta.x / (10f / sensitivity));
        _pointer.transform.AddPositionY(delta.y / (20f / sensitivity));

        // A drag whose sign is opposite to the pinned edge unpins that axis.
        if (Math.Sign(scrollWi * delta.x) < 0)
        {
            scrollWi = 0;
        }

        if (Math.Sign(scrollHi * delta.y) < 0)
        {
            scrollHi = 0;
        }

        Vector3 vNow = _pointer.transform.position;
        // Past an edge, or still pinned, the pointer is clamped to that edge and the axis is
        // marked pinned.
        if (vNow.x >= v[2].x || scrollWi > 0)
        {
            _pointer.transform.SetPositionX(v[2].x);
            scrollWi = 1;
        }
        else if (vNow.x < v[0].x || scrollWi < 0)
        {
            _pointer.transform.SetPositionX(v[0].x);
            scrollWi = -1;
        }

        if (vNow.y > v[2].y || scrollHi > 0)
        {
            _pointer.transform.SetPositionY(v[2].y);
            scrollHi = 1;
        }
        else if (vNow.y < v[0].y || scrollHi < 0)
        {
            _pointer.transform.SetPositionY(v[0].y);
            scrollHi = -1;
        }
    }

    public void OnValueChange()
    {
        sensitivity = slide.value;
        // A slider value of 0 becomes 0.05, keeping the 10 / sensitivity divisor in OnDrag finite.
        if (sensitivity <= 0)
        {
            sensitivity = 0.05f;
        }

        PlayerPrefs.SetFloat("POINTER_SENSITIVITY", sensitivity);
    }

    /// <summary>
    /// ポインターチェック
    /// </summary>
    public void OnCheckChangePointer()
    {
        // Stores 1 or 0, the form Start reads back.
        PlayerPrefs.SetInt("MODE", toggle.value ? 1 : 0);

        // チェック状態でポインタ操作を有効化
        if (_joystick != null)
        {
            // Pointer mode on shows the pad; off hides it, so Speed and angle fall back to the
            // pointer.
            _joystick.gameObject.SetActive(toggle.value);
        }
    }

    /// <summary>
    /// アタックボタンチェック
    /// </summary>
    public void OnCheckChangeAtkButton()
    {
        // Stored as 1 or 0 for Start to restore the attack button's visibility.
        PlayerPrefs.SetInt("ATK_MODE", toggle2.value ? 1 : 0);

        // チェック状態でアタックボタン表示
        atkButton.gameObject.SetActive(toggle2.value); // トグルのチェック状態を表示設定に同期
    }

    #endregion
}
