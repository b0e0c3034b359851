/*
 * Base behaviour for a Spine-animated character that a BehaviourMachine state machine drives. Each
 * run-time update syncs the skeleton's height offset and honours a pause timer. It then faces the
 * transform according to _direction and calls LowLateUpdate at most about every 66 ms.
 * Motion-start events named like "name@offset" copy speed and looping from the dominant Unity
 * Animation state into the SkeletonAnimation, then jump the motion to the offset. An overwrite
 * atlas reskins the skeleton whenever it differs from the one last applied, and the colour setters
 * forward to a ColorModulation on the skeleton's object.
 */
using BehaviourMachine;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UnityEngine.Animation))]
public class CharacterComponent : DefaultManagedExecInEdit
{
    [HideInInspector]
    public SkeletonAnimation skeletonAnimation;
    [HideInInspector]
    public SkeletonRenderer skeletonRenderer;

    public delegate void DestoryDelegate(CharacterComponent component);

    // 攻撃時の処理
    public static Action<CharacterComponent> OnCallBackAtk;

    public delegate void MotionDelegate(string aAnimationName);
    public event MotionDelegate onMotionStart;
    public event MotionDelegate onMotionEnd;

    public StateMachine _fsm;
    public StateMachine currentChildFsm;
    /// <summary>
    /// Null when there is no child machine or it has no enabled state.
    /// </summary>
    public InternalStateBehaviour currentChildEnabledState
    {
        get
        {
            return (currentChildFsm != null && currentChildFsm.enabledState != null) ? currentChildFsm.enabledState : null;
        }
    }

    public string _ChildFsmEnabledStateName;

    [System.Serializable]
    public class MotionSpeedRatio
    {
        public float Base = 1.0f;
        public float Move = 1.0f;
        public float Attack = 1.0f;
        public float Skill = 1.0f;
    }

    /// <summary>
    /// Negative faces the transform to Y rotation 180; zero or positive faces it to 0. UpdateRun
    /// applies this each frame.
    /// </summary>
    public int _direction;
    public bool _debuff;

    /// <summary>
    /// Applied as the skeleton's local Y when _isHeightSynchro is set; forced to 0 while not
    /// jumping or when NaN.
    /// </summary>
    public float _height;

    public bool _isJump;

    public bool _isHeightSynchro;

    public Transform _flipper;

    [SerializeField]
    private bool _ignoreMovable;
    public bool isMoveOverwritted;

    public Rect movableRect
    {
        get { return BackgroundInfo._CurMovableRect; }
    }
    public bool ignoreMovable
    {
        get { return _ignoreMovable; }
        set { _ignoreMovable = value; }
    }

    [HideInInspector]
    public UnityEngine.AnimationState _currentPlayingAnimState;

    /// <summary>
    /// Seconds left in the pause; while it is above 0, UpdateRun skips facing and LowLateUpdate.
    /// </summary>
    private float pauseTime;
    // camera
    protected CameraController cameraController;

    public MotionSpeedRatio motionSpeedRatio;

    protected bool _IsInCamera;

    public AtlasAsset overwriteAtlas;

    /// <summary>
    /// The atlas last applied, so the skin is rebuilt only on change. It starts null, so a null
    /// overwriteAtlas does nothing at first.
    /// </summary>
    private AtlasAsset currentOverwriteAtlas;

    /// <summary>
    /// If the skeleton or its data isn't ready yet, currentOverwriteAtlas stays unchanged, so the
    /// next StartBoth or OnValidateEdit call tries again.
    /// </summary>
    protected void UpdateOverwriteAtlas()
    {
        if (overwriteAtlas != currentOverwriteAtlas)
        {
            SkeletonAnimation skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();

            if (skeletonAnimation && skeletonAnimation.skeleton != null && skeletonAnimation.skeleton.data != null)
            {
                if (overwriteAtlas)
                {
                    Atlas[] atlas = new[] { overwriteAtlas.GetAtlas()};
                    Skin customSkin = PlayerSkeletonAtlasChanger.NewSkinWithNewAtlas(skeletonAnimation, "DynamicSkin", atlas);

                    skeletonAnimation.skeleton.SetSkin(customSkin);
                }
                else
                {
                    skeletonAnimation.skeleton.SetSkin("default");
                }
                // Resets slot attachments to the setup pose so the new skin's attachments show
                // right away.
                skeletonAnimation.skeleton.SetSlotsToSetupPose();

                currentOverwriteAtlas = overwriteAtlas;
            }
        }
    }

    protected override void OnValidateEdit()
    {
        base.OnValidateEdit();

        UpdateOverwriteAtlas();
    }

    protected override void AwakeEdit()
    {
        _flipper = transform;
    }

    protected override void OnEnableRun()
    {
        base.OnEnableRun();

        // PlayerCharacter instances skip this lookup and keep whatever skeletonAnimation they
        // already hold.
        if (!(this is PlayerCharacter))
        {
            if (skeletonAnimation == null)
            {
                skeletonAnimation = GetComponent<SkeletonAnimation>();
            }

            if (skeletonAnimation == null)
            {
                // Searches this object and its children, inactive ones included; with none at all,
                // indexing [0] throws.
                skeletonAnimation = GetComponentsInChildren<SkeletonAnimation>(true)[0];
            }

            if (skeletonAnimation != null)
            {
                skeletonRenderer = skeletonAnimation.gameObject.GetComponent<SkeletonRenderer>();
            }
        }

        cameraController = SingletonExecInEditNoLateUpdate<CameraController>.instance;
    }

    protected override void StartBoth()
    {
        base.StartBoth();
        UpdateOverwriteAtlas();
    }

    protected virtual void OnInCamera()
    {

    }

    protected virtual void OnOutCamera()
    {

    }

    /// <summary>
    /// Millisecond timestamp of the last LowLateUpdate call; -1 means it hasn't run yet.
    /// </summary>
    private long _UpdateLastTime = -1;

    protected virtual void UpdateHeight()
    {
        if (!_isJump || float.IsNaN(_height))
        {
            _height = 0.0f;
        }

        if (_isHeightSynchro)
        {
            if (skeletonAnimation != null)
            {
                skeletonAnimation.transform.SetLocalPositionY(_height);
            }
        }
    }

    protected virtual void LowLateUpdate()
    {

    }

    protected override void UpdateRun()
    {
        // Runs before the pause check, so the height stays synced even while paused.
        UpdateHeight();

        // 体が硬直している間は動かさない
        if (pauseTime > 0.0f)
        {
            // Example: with 0.05 s left and a 0.033 s frame, 0.017 remains and the frame returns.
            // On the next frame the value goes negative and the update carries on in that same
            // frame.
            pauseTime -= Time.deltaTime;
            if (pauseTime > 0.0f)
            {
                return;
            }
        }

        // 方向設定
        if (_direction < 0)
        {
            if (transform.eulerAngles.y != 180.0f)
            {
                transform.SetEulerAnglesY(180.0f);
            }
        }
        else
        {
            if (transform.eulerAngles.y != 0.0f)
            {
                transform.SetEulerAnglesY(0.0f);
            }
        }

        // Throttles LowLateUpdate. With a last time of 1000 ms, a call at 1050 skips it and a call
        // at 1067 runs it and stores 1067.
        long now = UnixTime.NowMilliSeconds();
        if (_UpdateLastTime < 0)
        {
            _UpdateLastTime = now;

            LowLateUpdate();
        }
        else if (now - _UpdateLastTime > 66)
        {
            _UpdateLastTime = now;

            LowLateUpdate();
        }
    }

    public bool IsPausing()
    {
        return pauseTime > 0;
    }

    /// <summary>
    /// Does nothing if no state has that name.
    /// </summary>
    public void StartState(string name)
    {
        StateBehaviour state = FindState(name);
        if (state != null)
        {
            state.enabled = true;
        }
    }

    /// <summary>
    /// Linear search that returns the first match by stateName; _fsm must be assigned before
    /// calling.
    /// </summary>
    public StateBehaviour FindState(string name)
    {
        foreach (StateBehaviour state in this._fsm.states)
        {
            if (state.stateName == name)
            {
                return state;
            }
        }

        return null;
    }

    public string CurrentStateName()
    {
        if (this._fsm != null && this._fsm.enabledState != null)
        {
            return this._fsm.enabledState.stateName;
        }

        return null;
    }

    protected virtual void OnMotionStart(string aAnimationName)
    {
        if (onMotionStart != null)
        {
            onMotionStart(aAnimationName);
        }

        string motionName = null;
        float startTime = 0;

        string[] param = aAnimationName.Split('@');
        if (param.Length > 0)
        {
            motionName = param[0];
        }

        if (param.Length > 1)
        {
            startTime = float.Parse(param[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        StartMotionWithOffset(motionName, startTime);
    }

    /// <summary>
    /// Takes the first enabled Animation state with weight above 0.5 and copies its speed and loop
    /// mode. If there is none, the previous timeScale and loop settings stay.
    /// </summary>
    protected void StartMotionWithOffset(string aAnimationName, float timeOffset)
    {
        if (skeletonAnimation)
        {
            UnityEngine.AnimationState currentAnim = null;

            // 実行中のAnimationStateの状態から、再生速度を決める
            foreach (UnityEngine.AnimationState state in GetComponent<UnityEngine.Animation>())
            {
                if (state.enabled && state.weight > 0.5f)
                {
                    currentAnim = state;
                    break;
                }
            }

            if (currentAnim)
            {
                skeletonAnimation.timeScale = currentAnim.speed;
                skeletonAnimation.loop = currentAnim.wrapMode == WrapMode.Loop;
            }

            skeletonAnimation.AnimationName = null; // HACK: force animation change
            skeletonAnimation.AnimationName = aAnimationName;

            // The reset stops the previous animation's pose from leaking in; Update then advances
            // by timeOffset seconds.
            skeletonAnimation.Skeleton.SetToSetupPose();
            skeletonAnimation.Update(timeOffset);
        }
    }

    protected virtual void OnMotionEnd(string aAnimationName)
    {
        if (onMotionEnd != null)
        {
            onMotionEnd(aAnimationName);
        }
    }

    /// <summary>
    /// Removes every onMotionEnd subscriber at once.
    /// </summary>
    protected void ClearOnMotionEndEvent()
    {
        onMotionEnd = null;
    }

    public virtual void AdjustMotion(Vector3 correctPlayerPos)
    {

    }

    /// <summary>
    /// true sets _direction to 1 (rotation 0) and false sets -1 (rotation 180); the next UpdateRun
    /// turns the transform.
    /// </summary>
    public void SetFlip(bool value)
    {
        if (value)
        {
            this._direction = 1;
        }
        else
        {
            this._direction = -1;
        }
    }


    /// <summary>
    /// アニメーションで指定した効果音を鳴らす用
    /// </summary>
    private float _endTime = 0.0f;
    private float _lastNormalizedTime = 0.0f;
    /// <summary>
    /// The hundreds give the player number and the rest the sound id. For example, 205 gives player
    /// 2 and sound 5, and 7 gives player 0, which becomes 3.
    /// </summary>
    public void PlaySE(int id)
    {
        int playerNo = id / 100;
        id = id % 100;
        if (playerNo < 1)
        {
            playerNo = 3; // Other
        }
        SoundManager.instance.StackSE(playerNo, id);
    }

    public string _previousAnimClip = string.Empty;

    /// <summary>
    /// マテリアルの色変更
    /// </summary>
    /// <param name="value"></param>
    public Color baseColor
    {
        // Write-only; nothing happens without a skeletonAnimation or a ColorModulation on it.
        set
        {
            if (skeletonAnimation)
            {
                ColorModulation mod = skeletonAnimation.GetComponent<ColorModulation>();
                if (mod)
                {
                    mod.baseColor = value;
                }
            }
        }
    }
    /// <summary>
    /// マテリアルの色変更
    /// </summary>
    /// <param name="value"></param>
    public Color alternateColor
    {
        // Same silent no-op rule as baseColor.
        set
        {
            if (skeletonAnimation)
            {
                ColorModulation mod = skeletonAnimation.GetComponent<ColorModulation>();
                if (mod)
                {
                    mod.alternateColor = value;
                }
            }
        }
    }
    /// <summary>
    /// マテリアルの色変更
    /// </summary>
    /// <param name="value"></param>
    public float colorModulationSpeed
    {
        // Same silent no-op rule as baseColor.
        set
        {
            if (skeletonAnimation)
            {
                ColorModulation mod = skeletonAnimation.GetComponent<ColorModulation>();
                if (mod)
                {
                    mod.colorModulationSpeed = value;
                }
            }
        }
    }
}
