/*
 * Flies an enemy projectile that can wait, search or home toward _target. On landing or hitting
 * the player it may hand its position and settings to a chained Next bullet before deactivating.
 * Update first handles the ended state, then applies search and homing, and rebuilds the direction
 * vectors with Shooting in the cases its conditions select. It then moves, bends angle by gravity
 * and deactivates off-screen. Explosion spawns the explosion prefab after 8 units of horizontal
 * travel. The ending paths clear the search and stay counters, and OnDisable also clears the
 * homing counter.
 */
using UnityEngine;

[RequireComponent(typeof(HitCollider))]
public class OrochiBullet : MonoBehaviour
{
	public float angle;
	public float speed;
	public float gravity;
	public Vector3 origin;
	public int direction;
	public GameObject explosion;

	public StageEffect effect;

	private float timeDistance;

	private float distance = 8f;

	private float decisionInterval = 0.075f;

	public bool homing;
	public float startHoming;
	public float endHoming;
	private float Homing_waitCount;

	public Vector3 homing_end_distance;

	public bool Search;
	public float Search_wait;
	private float Search_waitCount;

	public GameObject _target;

	public bool Rise;
	public float _height;
	public float curve;
	private Vector3 curve_vec3;

	public float _stay_time;
	public bool _NextStayTime;
	private float _stay_time_Count;

	public OrochiBullet Next;
	public EnemyAtk _atkhit_playercheck;		
	public bool atkHit_Check;
	public bool Hit_vanish;

	private PlayerCharacter _player;
	private EnemyCharacter _enemy;

	protected Vector3 vec3;

	private Transform _parent;

	private bool _finishing;

	private Animator _Animator;

	// Use this for initialization
	private void Awake ()
	{
		_parent = transform.parent;
 	}

	private void Start()
	{
	}

    private void OnEnable()
    {
		// atkHit_Check is not cleared on enable, so a hit copied into Next before it is activated
		// survives into Next's first Update.
		transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
		if (effect != null)
		{
			effect.gameObject.SetActive(true);
			effect.enabled = true;
			effect.GetComponent<Animator>().enabled = true;
			effect.Reset();
		}
		Search_waitCount = 0;
		Homing_waitCount = 0;
		_stay_time_Count = 0;
		_NextStayTime = false;
		distance = 8f;
		if (_atkhit_playercheck == null)
		{
			_atkhit_playercheck = new EnemyAtk();
		}
		_finishing = false;
    }

	private void OnDisable()
	{
		Search_waitCount = 0;
		Homing_waitCount = 0;
		_stay_time_Count = 0;
		atkHit_Check = false;
		_NextStayTime = false;
	}

    public void Initialize()
    {
		Search_waitCount = 0;
		Homing_waitCount = 0;
		_stay_time_Count = 0;
		atkHit_Check = false;
		_NextStayTime = false;
    }

	// Update is called once per frame
	public virtual void Update ()
	{
		if (_atkhit_playercheck._BodyCollGroupHitList.Count != 0)
		{
			atkHit_Check = true;
		}

		// The shot counts as landed when its height minus depth (y - z) falls below the origin's;
		// a latched hit also counts as ended.
		if (transform.localPosition.y - transform.localPosition.z < origin.y - origin.z || atkHit_Check)
		{
			_stay_time_Count += Time.deltaTime;
			// The hand-off happens once per shot, because the check below deactivates this shot on
			// the same frame that _stay_time has passed.
			if (Next != null && _stay_time < _stay_time_Count)
			{
				Next.transform.position = this.transform.position;
				Next.transform.rotation = this.transform.rotation;
				// The heading carries over only when the shot ended by a hit in the air; after a
				// landing, Next keeps its own angle.
				if (!(transform.localPosition.y - transform.localPosition.z < origin.y - origin.z))
				{
					Next.angle = angle;
				}
				Next.speed = 0f;
				Next.gravity = this.gravity;
				Next.origin = this.origin;
				Next.direction = this.direction;
				Next.explosion = this.explosion;
				Next.effect = this.effect;
				Next.Hit_vanish = this.Hit_vanish;

				// Next inherits this _stay_time only when _NextStayTime is set.
				if (_NextStayTime)
				{
					Next._stay_time = this._stay_time;
				}
				Next._NextStayTime = this._NextStayTime;

				if (atkHit_Check)
				{
					Next.Hit_vanish = this.Hit_vanish;
					Next.atkHit_Check = this.atkHit_Check;
				}

				// When Next ends, it goes back to this shot's original parent.
				Next._parent = this._parent;
				Next.gameObject.SetActive(true);
			}
			speed = 0;
			angle = 0;

			// Without Hit_vanish, a hit still waits out _stay_time before the shot ends.
			if (_stay_time < _stay_time_Count || (Hit_vanish && atkHit_Check))
			{
				Search_waitCount = 0;
				Homing_waitCount = 0;
				_stay_time_Count = 0;
				atkHit_Check = false;
				_NextStayTime = false;
				transform.parent = _parent;
				gameObject.SetActive(false);
			}
		}

		// && binds before ||, so this fires when the search wait has passed while searching, or
		// the homing start has passed while homing. Search turns off after one TargetHoming call,
		// but homing keeps steering every frame until Homing_waitCount passes endHoming.
		if(Search_wait < Search_waitCount && Search || startHoming < Homing_waitCount && homing)
		{
			// Gravity is set to 0, so the heading stops bending once steering begins.
			gravity = 0;
			TargetHoming();
			Search = false;
			if (endHoming < Homing_waitCount)
			{
				homing = false;
			}
		}

		// Shooting rebuilds both vectors from angle and curve, discarding any steering. Example:
		// Search on, Search_wait 0.5, homing off, startHoming 0. At 0.2 s the first clause
		// rebuilds the vectors. At 0.6 s the search fires and Search turns off, and from then on
		// neither clause matches, so the homed curve_vec3 is kept.
		if(Search_wait >= Search_waitCount && Search_wait != 0 && Search || startHoming >= Homing_waitCount && Homing_waitCount != 0 && homing)
		{
			Shooting();

		}
		else if(Search_wait >= Search_waitCount && !Search || startHoming < Homing_waitCount && !homing)
		{
			Shooting();
		}

		// While searching the factor is 1 - (elapsed + 1/6), clamped at 0. At 0.3 s it is 0.533,
		// and at 5/6 s the shot stops.
		timeDistance = Search ? 1 - (Search_waitCount + 1f / 6f) < 0 ? 0 : 1 - (Search_waitCount + 1f / 6f) : 1;
		float posX = Time.deltaTime * speed * vec3.x * direction * timeDistance;
		// The budget is spent by the unscaled posX, before curve_vec3.x scales the actual x step.
		if (explosion != null)
		{
			distance -= Mathf.Abs(posX);
			if (distance < 0f)
			{
				Search_waitCount = 0;
				_stay_time_Count = 0;
				atkHit_Check = false;
				_NextStayTime = false;
				Explosion();
				return;
			}
		}

		transform.AddLocalPositionX(posX * curve_vec3.x);
		// Local y combines the vertical heading with a third of the depth motion, so curving
		// toward depth also raises local y.
		transform.AddLocalPositionY((Time.deltaTime * speed * vec3.y + Time.deltaTime * speed * curve_vec3.z / 3) * timeDistance);
		transform.AddLocalPositionZ(Time.deltaTime * speed * curve_vec3.z / 3 * timeDistance);

		// Once gravity is 0, this angle stays at vec3's own heading.
		angle = (Mathf.Atan2((vec3.y - gravity/1000), vec3.x) * 180) / Mathf.PI;
		transform.SetEulerAnglesZ(angle);

		if (Search)
		{
			Search_waitCount += Time.deltaTime;
		}
		if (homing)
		{
			Homing_waitCount += Time.deltaTime;
		}

		Vector3 apos = Camera.main.WorldToViewportPoint(transform.position);

		// Homing_waitCount is not cleared on this path; OnDisable clears it when the object
		// deactivates.
		if (apos.x < -0.5f || apos.x > 1.5f || apos.y < -0.5f)
		{
			Search_waitCount = 0;
			_stay_time_Count = 0;
			atkHit_Check = false;
			_NextStayTime = false;
			transform.parent = _parent;
			gameObject.SetActive(false);
		}
	}

	private void Shooting()
	{
		float rad = angle * Mathf.PI / 180;
		float nect = curve * Mathf.PI / 180;
		vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
		curve_vec3 = new Vector3(Mathf.Cos(nect), 0, Mathf.Sin(nect));
	}

	private void TargetHoming()
	{
		// This local hides the distance field; it is the offset from this shot to _target.
		Vector3 distance = _target.transform.position - this.transform.position;

		if (distance.x < 1f)
		{
			if(distance.y < 1f)
			{
				if (distance.x > -1f)
				{
					// Within 1 unit of the target on both x and y, homing stops, unless this call
					// came from a search.
					if (distance.y > -1f && !Search)
					{
						homing = false;
						return;
					}
				}
			}
		}

		// Aims the ground motion at the target: y is zeroed, x is cut to a third, and direction
		// becomes 1 because x already carries the sign. Example: offset (6, 0, 8) normalizes to
		// (0.6, 0, 0.8), giving (0.2, 0, 0.8).
		curve_vec3 = (_target.transform.position - this.transform.position).normalized;
		curve_vec3.y = 0;
		curve_vec3.x /=3;
		direction = 1;
	}

	void Explosion()
	{
		if (explosion != null)
		{
			GameObject secondBall = Instantiate(explosion) as GameObject;
			secondBall.transform.parent = this.transform.parent;
			secondBall.transform.position = this.transform.position;
			// The explosion is offset by 2 * direction in world x, and the shot is not moved back
			// under _parent on this path.
			secondBall.transform.AddPositionX(2 * direction);
			Search_waitCount = 0;
			_stay_time_Count = 0;
			atkHit_Check = false;
			_NextStayTime = false;
			gameObject.SetActive(false);
		}
	}

	public void BreakEffect()
    {
		// Both branches below reset the same counters and deactivate, so the Animator lookup only
		// caches it in _Animator.
		_Animator = gameObject.GetComponent<Animator>();

		if(_Animator != null)
        {
			Search_waitCount = 0;
			_stay_time_Count = 0;
			atkHit_Check = false;
			gameObject.SetActive(false);
			_NextStayTime = false;
		}
        else
        {
			Search_waitCount = 0;
			_stay_time_Count = 0;
			atkHit_Check = false;
			_NextStayTime = false;
			gameObject.SetActive(false);
		}
	}
}
