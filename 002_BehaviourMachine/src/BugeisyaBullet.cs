/*
 * Moves a reusable projectile. It can bend into depth, home on a target after a delay, and pause
 * on landing or on a hit before handing its position and settings to a follow-up Next bullet. Each
 * Update handles landing and hits first, then search and homing timers, then rebuilds direction
 * vectors in Shooting and moves by speed, angle, curve and a search slowdown factor. OnEnable
 * places the bullet under the BattleStage, and OnDisable clears its timers on any deactivation.
 * The stay and off-screen exits restore the parent saved in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(HitCollider))]
public class BugeisyaBullet : MonoBehaviour
{
	public float angle;
	public float speed;
	public float gravity;
	public Vector3 origin;

	public int direction;
	protected Vector3 vec3;
    private Transform _parent;
	public GameObject explosion;

	private float distance = 8f;
	private float decisionInterval = 0.075f;
    public bool homing = false;
    public float startHoming = 0f;
    public float endHoming;
    private float Homing_waitCount = 0f;
    public Vector3 homing_end_distance;
    public StageEffect effect;
    private float timeDistance;


    public bool Search = false;
    public float Search_wait;
    private float Search_waitCount =0;
    //ターゲット設定用
    public GameObject _target;

    public bool Rise;
    
    //上昇度
    public float _height;

    public float curve;
    private Vector3 curve_vec3;

    public float _stay_time;

    public bool _NextStayTime;
    private float _stay_time_Count = 0f;

    public BugeisyaBullet Next;
    public EnemyAtk _atkhit_playercheck;

    public bool atkHit_Check = false;

    public bool Hit_vanish;

	private PlayerCharacter _player;

	private bool _finishing;

	private Animator _Animator;

    //==========================================================================
	void Awake()
    {
        this._parent = transform.parent;
    }
    //==========================================================================
    void Start ()
    {
	}
    //==========================================================================
    void OnEnable()
    {
        // Reparents under the BattleStage so the bullet no longer follows its spawner's transform.
        transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
        if (this.effect != null)
        {
			this.effect.gameObject.SetActive( true );
			this.effect.enabled = true;
			this.effect.GetComponent<Animator>().enabled = true;
            this.effect.Reset();
        }

        Search_waitCount = 0f;
        Homing_waitCount = 0f;
        _stay_time_Count = 0f;
        _NextStayTime = false;

        // A bullet without an assigned checker gets one here, since Update reads its hit list
        // every frame.
        if (_atkhit_playercheck == null)
        {
            _atkhit_playercheck = new EnemyAtk();
        }
        this._finishing = false;
        distance = 8f;
    }

    void OnDisable()
    {
        Search_waitCount = 0f;
        Homing_waitCount = 0f;
        _stay_time_Count = 0f;
        atkHit_Check = false;
        _NextStayTime = false;
    }

    public void Initialize()
    {
        // Clears the same timers and flags as OnDisable without changing the active state.
        Search_waitCount = 0f;
        Homing_waitCount = 0f;
        _stay_time_Count = 0f;
        atkHit_Check = false;
        _NextStayTime = false;
    }
    //==========================================================================
    public virtual void Update()
    {
        if (this._atkhit_playercheck._BodyCollGroupHitList.Count != 0)
        {
            // Once set, the hit flag stays true until a reset path clears it.
            atkHit_Check = true;
        }
        // The bullet counts as landed when its y minus z drops below the origin's. Landing or a
        // hit halts it, with speed and angle set to 0, while the stay timer runs.
        if (transform.localPosition.y - transform.localPosition.z < this.origin.y - this.origin.z || atkHit_Check == true)
        {
            _stay_time_Count += Time.deltaTime;
            
            if(Next != null &&  _stay_time < _stay_time_Count)
            {
                Next.transform.position = transform.position;
                Next.transform.rotation = transform.rotation ;
                 
                // The angle is passed on only when the stop came from a hit; after a landing, Next
                // keeps its own angle.
                if (!(transform.localPosition.y - transform.localPosition.z < this.origin.y - this.origin.z))
                {
                    Next.angle = angle;
                }
                Next.speed = 0f;
                Next.gravity = gravity;
                Next.origin = origin;
                Next.direction = direction;
                Next.explosion = explosion;
                Next.effect = effect;
                Next.Hit_vanish = Hit_vanish;
                if (_NextStayTime == true)
                {
                    Next._stay_time = _stay_time;
                }
                Next._NextStayTime = _NextStayTime;
                if (atkHit_Check == true)
                {
                    Next.Hit_vanish = Hit_vanish;
                    Next.atkHit_Check = atkHit_Check;
                }
                Next._parent = this._parent;
                Next.gameObject.SetActive(true);
            }
            speed = 0f;
            angle = 0f;
            // With _stay_time 0.5, the bullet sits for 0.5 seconds after stopping, spawns Next in
            // that same frame, and hides. With Hit_vanish, a hit hides it at once, before any
            // hand-off unless the stay time has already passed.
            if (this._stay_time < _stay_time_Count || Hit_vanish==true && atkHit_Check == true)
            {
                Search_waitCount = 0f;
                Homing_waitCount = 0f;
                _stay_time_Count = 0f;  
                atkHit_Check = false;
                _NextStayTime = false;

                transform.parent = this._parent;
               
                gameObject.SetActive(false);
            }
            
            
        }
        // Search fires once after Search_wait seconds and then clears Search; homing keeps
        // steering each frame from startHoming until endHoming. Both set gravity to 0.
        if ((Search_wait < Search_waitCount && Search == true) || (startHoming < Homing_waitCount && homing == true))
        {
            gravity = 0;
            TargetHoming();
            Search = false;
            if (endHoming < Homing_waitCount)
            {
                homing = false;
            }
        }
        // For a plain bullet, with Search and homing off and counters at 0, the second branch
        // holds every frame, so direction follows angle. Once a search has fired, Search is false
        // and its counter stays above Search_wait, so neither search clause calls Shooting again
        // and the curve from TargetHoming is kept.
        if ((Search_wait >= Search_waitCount && Search_wait != 0 && Search == true) || (startHoming >= Homing_waitCount && Homing_waitCount != 0 && homing == true))
        {
            
            Shooting();
        }
        else if ((Search_wait >= Search_waitCount && Search == false) || (startHoming < Homing_waitCount && homing == false))
        {
            
            Shooting();
        }


        // While searching, speed is scaled by 1 minus (elapsed + 1/6), floored at 0. That gives
        // 0.83 at the start, 0.33 at half a second, and a full stop from 5/6 of a second;
        // otherwise the factor is 1.
        timeDistance = (Search == true) ? (1 - (Search_waitCount + 1f / 6f)) < 0 ? 0 : 1 - (Search_waitCount + 1f / 6f) : 1;

		float offset = Time.deltaTime * speed * vec3.x * direction * timeDistance;

        if (this.explosion != null)
		{
			// With an explosion set, the bullet bursts after 8 units of horizontal travel;
			// distance is reset on each activation.
			distance -= Mathf.Abs( offset );
			if ( distance < 0 )
			{
                Search_waitCount = 0f;
                _stay_time_Count = 0f;
                atkHit_Check = false;
                _NextStayTime = false;
                Explosion();
				return;
			}
		}

        // With curve 0, the curve vector is (1,0,0) and motion stays in x and y. With curve 90, x
        // motion drops out and the bullet moves into z at a third of its speed, adding the same
        // amount to y.
        transform.AddLocalPositionX( offset *curve_vec3.x );
        transform.AddLocalPositionY((Time.deltaTime * speed * vec3.y + Time.deltaTime * speed * curve_vec3.z / 3) * timeDistance);
        transform.AddLocalPositionZ(Time.deltaTime * speed * curve_vec3.z / 3 * timeDistance);

        // Gravity tilts the heading down on each Update. From angle 0 with gravity 100, the next
        // angle is atan2(-0.1, 1), about -5.7 degrees, and the tilt keeps adding up while Shooting
        // rebuilds vec3 from it.
        angle = Mathf.Atan2(vec3.y - gravity/1000, vec3.x) * Mathf.Rad2Deg;
        transform.SetEulerAnglesZ(angle);

        if(Search==true)
          Search_waitCount += Time.deltaTime;
        if (homing == true)
            Homing_waitCount += Time.deltaTime;
		// 画面外に行ったら消す
		Vector3 pos = Camera.main.WorldToViewportPoint( transform.position );
		// Only leaving sideways, or downward, by more than half a viewport removes the bullet.
		if ( pos.x < -0.5f || pos.x > 1.5f || pos.y < -0.5f )
		{
            Search_waitCount = 0f;
            _stay_time_Count = 0f;
            atkHit_Check = false;
            _NextStayTime = false;
            transform.parent = this._parent;
            gameObject.SetActive( false );
		}
    }

	private void Shooting()
	{
        float theta = angle * Mathf.Deg2Rad;
        float theta2 = curve * Mathf.Deg2Rad;
	    vec3 = new Vector3( Mathf.Cos( theta ), Mathf.Sin( theta ), 0f);

        curve_vec3 = new Vector3(Mathf.Cos(theta2), 0f, Mathf.Sin(theta2));
	}

    private void TargetHoming()
    {


        Vector3 dis = _target.transform.position - transform.position;
        // Within one unit of the target in both x and y, a bullet that is not searching stops
        // homing and keeps its previous curve.
        if (dis.x < 1)
        {
            if (dis.y < 1)
            {
                if (dis.x > -1)
                {
                    if (dis.y > -1)
                    {
                        if (Search == false)
                        {
                            homing = false;
                            return;
                        }
                    }
                }
            }
        }

        // Steers toward the target in the x-z plane only, with x cut to a third. direction becomes
        // 1 because the sign now lives in curve_vec3.x.
        curve_vec3 = (_target.transform.position - transform.position).normalized;
        curve_vec3.y = 0;
        curve_vec3.x /= 3f;
		direction = 1;
    }

	private void Explosion()
	{
        if (this.explosion != null)
        {
			// The explosion is spawned as a sibling, 2 units ahead along direction.
			GameObject go = (GameObject)Instantiate( this.explosion );
			go.transform.parent = transform.parent;
			go.transform.position = transform.position;
			go.transform.AddPositionX( 2 * direction );
            Search_waitCount = 0f;
            _stay_time_Count = 0f;
            atkHit_Check = false;
            _NextStayTime = false;
            gameObject.SetActive( false );
		}
    }

    public void BreakEffect()
    {
        // Clears the search, stay and hit state and hides the bullet; the Animator found here is
        // cached in _Animator.
        this._Animator = gameObject.GetComponent<Animator>();
        if ( this._Animator != null )
        {
            Search_waitCount = 0f;
            _stay_time_Count = 0f;
            atkHit_Check = false;
            gameObject.SetActive(false);
            _NextStayTime = false;
        }
        else
        {
            Search_waitCount = 0f;
            _stay_time_Count = 0f;
            atkHit_Check = false;
            _NextStayTime = false;
            gameObject.SetActive(false);
        }
    }
}
