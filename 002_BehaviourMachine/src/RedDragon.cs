/*
 * Drives the visual effects of a dragon enemy that runs on a BehaviourMachine state machine. Awake
 * caches the bone followers, the breath particle systems, the animation controls and the battle
 * camera. The parameterless methods switch effect objects, particle emission and footprint
 * animators on or off. Each frame, Update fills in the state machine's target, eases the camera
 * zoom back, sends editor debug events, resets bone followers, scales the breath charge object and
 * derives the mode from the current animation name. It then writes the camera size.
 */
using UnityEngine;
using System.Collections.Generic;

public class RedDragon : MonoBehaviour
{
    public GameObject _GoBreathWRoot;
    public GameObject _GoBreathHRoot;

    public AnimatorControl _RedDragonIdleBreath;

    public GameObject _GoBreathCharge;
    public GameObject _GoBrightCircle;
    /// <summary>
    /// Grow and shrink phases of the charge object; both share _CurChargeTime, which BreathCharge
    /// and BreathChargeEnd reset to zero.
    /// </summary>
    bool _BreathChargeStart = false;
    bool _BreathChargeEnd = false;
    public float _BreathChargeTime;
    float _CurChargeTime = 0.0f;
    public string _EventName1;
    public string _EventName2;
    public string _EventName3;
    public string _EventName4;
    public string _EventName5;

    
    public GameObject _GoWindWallRoot;

    AnimationControl _AnimationControllWindWall;
    AnimationControl _AnimationControllRedDragon;

    BehaviourMachine.StateMachine _StateMachine;

    /// <summary>
    /// Added to the default orthographic size every frame; once easing starts, Update lowers it
    /// toward zero at _CameraZoomOffSpeed per second.
    /// </summary>
    public float _CameraZoom = 0.0f;
    public float _CameraZoomDef = 0.0f;
    public float _CameraZoomOffSpeed = 0.0f;
    public bool _CameraZoomOffStart = false;
    bool _CameraZoomOff = false;

    public enum RedDragonMode { 
        idle_ground,
        walk,
        atk_run,
        atk_1_bite,
        atk_2_jump,
        atk_3_ground_fire,
        atk_5_wing_wind,
        atk_6_air_fire,
        idle_air,
        start_fly,
        fly_around,
        land,
    };

    public RedDragonMode _RedDragonMode = RedDragonMode.idle_ground;
    public float _DefModeChangeInter = 3.0f;
    float _CurTime = 0.0f;

    BattleCamera _BattleCamera = null;

    void Awake()
    {
        // The two breath roots and the wind wall root must be assigned, and Camera.main must
        // exist. The particle lookups include inactive children; the bone follower lookup does
        // not.
        _BoneFollowerList.AddRange( gameObject.GetComponentsInChildren<BoneFollower>() );
        _ParticleSystemBreathWList.AddRange( _GoBreathWRoot.GetComponentsInChildren<ParticleSystem>(true) );
        _ParticleSystemBreathHList.AddRange( _GoBreathHRoot.GetComponentsInChildren<ParticleSystem>(true) );
        _AnimationControllWindWall = _GoWindWallRoot.GetComponent<AnimationControl>();
        _StateMachine = GetComponent<BehaviourMachine.StateMachine>();
        _AnimationControllRedDragon = GetComponent<AnimationControl>();
        _BattleCamera = Camera.main.GetComponent<BattleCamera>();
    }

    void OnDisable()
    {
    }

	// Use this for initialization
	void Start ()
    {
        // Baseline size captured before any zoom is added; Update writes this plus _CameraZoom to
        // the battle camera.
        _CameraZoomDef = Camera.main.orthographicSize;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // While the blackboard target is null, the object tagged Player is searched for again
        // every frame.
        if(_StateMachine.blackboard.GetGameObjectVar("target").Value == null)
        {
            _StateMachine.blackboard.GetGameObjectVar("target").Value = GameObject.FindGameObjectWithTag("Player");
        }

        // One-shot trigger: the public flag is turned into internal easing state and cleared at
        // once.
        if(_CameraZoomOffStart)
        {
            _CameraZoomOff = true;
            _CameraZoomOffStart = false;
        }

        if(_CameraZoomOff)
        {
            // Example: zoom 1, speed 2, deltaTime 0.25 gives 0.5, then 0, then -0.5, which clamps
            // to 0 and ends the easing.
            _CameraZoom -= _CameraZoomOffSpeed * Time.deltaTime;
            if(_CameraZoom < 0)
            {
                _CameraZoom = 0;
                _CameraZoomOff = false;
            }
        }


        // In the editor only, digit keys 1 to 5 send the matching configured event names to the
        // state machine.
        if(Application.isEditor) 
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                GetComponent<BehaviourMachine.StateMachine>().SendEvent(_EventName1);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                GetComponent<BehaviourMachine.StateMachine>().SendEvent(_EventName2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                GetComponent<BehaviourMachine.StateMachine>().SendEvent(_EventName3);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                GetComponent<BehaviourMachine.StateMachine>().SendEvent(_EventName4);
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                GetComponent<BehaviourMachine.StateMachine>().SendEvent(_EventName5);
            }
        }

        // Reset runs on every follower every frame.
        for (int i = 0;i < _BoneFollowerList.Count; ++i)
        {
            _BoneFollowerList[i].Reset();
        }

        if(_BreathChargeStart)
        {            
            // Example: charge time 1.0 at 0.25 per frame gives scales 0, 0.25, 0.5, 0.75, then 1
            // on the frame the timer reaches 1.0 and clamps, which clears the flag. Checking
            // before the lerp makes the last frame land on full scale.
            if (_CurChargeTime >= _BreathChargeTime)
            {
                _CurChargeTime = _BreathChargeTime;
                _BreathChargeStart = false;
            }

            _GoBreathCharge.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _CurChargeTime / _BreathChargeTime);

            _CurChargeTime += Time.deltaTime;

        }

        // Same timing as the grow phase, scaling from one down to zero.
        if (_BreathChargeEnd)
        {
            if (_CurChargeTime >= _BreathChargeTime)
            {
                _CurChargeTime = _BreathChargeTime;
                _BreathChargeEnd = false;
            }

            _GoBreathCharge.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero,_CurChargeTime / _BreathChargeTime);

            _CurChargeTime += Time.deltaTime;
            if (_CurChargeTime == _BreathChargeTime)
            {
                _GoBreathCharge.SetActive(true);
            }
        }

        // "idol" maps to idle_ground and "idole_air" to idle_air; any other clip name leaves the
        // mode unchanged.
        if (_AnimationControllRedDragon._CurAni != null)
        {
            if (_AnimationControllRedDragon._CurAni.name == "idol")
            {
                _RedDragonMode = RedDragonMode.idle_ground;
            }

            if (_AnimationControllRedDragon._CurAni.name == "idole_air")
            {
                _RedDragonMode = RedDragonMode.idle_air;
            }
        }

        _BattleCamera._CameraSize = _CameraZoomDef + _CameraZoom;
	}

    void WindWall()
    {
        _GoWindWallRoot.SetActive(true);
        DebFunc.Log();
    }
    void WindWallEnd()
    {
        // Signals the wind wall's AnimationControl to end instead of deactivating the object here.
        _AnimationControllWindWall._End = true;
        DebFunc.Log();
    }

    void BrightCircleW()
    {
        _GoBrightCircle.SetActive(true);
        _GoBrightCircle.GetComponent<Animation>().Play("charge_w");
    }

    void BrightCircleH()
    {
        _GoBrightCircle.SetActive(true);
        _GoBrightCircle.GetComponent<Animation>().Play("charge_h");
    }

    void BreathIdle()
    {
        _RedDragonIdleBreath.gameObject.SetActive(true);
    }

    void BreathIdleStop()
    {
        _RedDragonIdleBreath._End = true;
    }

    /// <summary>
    /// Shows the charge object at zero scale progress and starts the grow phase.
    /// </summary>
    void BreathCharge()
    {
        _GoBreathCharge.SetActive(true);
        _BreathChargeStart = true;
        _CurChargeTime = 0.0f;
    }

    void BreathChargeEnd()
    {
        _BreathChargeEnd = true;
        _CurChargeTime = 0.0f;
    }

    public List<BoneFollower> _BoneFollowerList = new List<BoneFollower>();
    List<ParticleSystem> _ParticleSystemBreathWList = new List<ParticleSystem>();
    List<ParticleSystem> _ParticleSystemBreathHList = new List<ParticleSystem>();

    public List<Animator> _AnimatorFootList = new List<Animator>();
    /// <summary>
    /// Indices 0 to 3 serve FF, FB, BF and BB, so the list needs at least four entries.
    /// </summary>
    void FootPrintFF()
    {
        _AnimatorFootList[0].gameObject.SetActive(true);
    }
    void FootPrintFB()
    {
        _AnimatorFootList[1].gameObject.SetActive(true);
    }
    void FootPrintBF()
    {
        _AnimatorFootList[2].gameObject.SetActive(true);
    }
    void FootPrintBB()
    {
        _AnimatorFootList[3].gameObject.SetActive(true);
    }

    void BreathWStart()
    {
        for (int i = 0; i < _ParticleSystemBreathWList.Count; ++ i)
        {
            _ParticleSystemBreathWList[i].enableEmission = true;
        }
    }

    void BreathWStop()
    {
        for (int i = 0; i < _ParticleSystemBreathWList.Count; ++i)
        {
            _ParticleSystemBreathWList[i].enableEmission = false;
        }
        // Stopping either breath also hides the charge object and the bright circle.
        _GoBreathCharge.SetActive(false);
        _GoBrightCircle.SetActive(false);
    }

    void BreathHStart()
    {
        for (int i = 0; i < _ParticleSystemBreathHList.Count; ++i)
        {
            _ParticleSystemBreathHList[i].enableEmission = true;
        }
    }

    void BreathHStop()
    {
        for (int i = 0; i < _ParticleSystemBreathHList.Count; ++i)
        {
            _ParticleSystemBreathHList[i].enableEmission = false;
        }
        _GoBreathCharge.SetActive(false);
        _GoBrightCircle.SetActive(false);
    }
}
