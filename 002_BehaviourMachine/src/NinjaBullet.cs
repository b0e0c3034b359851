/*
 * Flies a thrown projectile whose root slides across the ground plane while the bulletBody child
 * carries its height. The shot ends on landing, on hitting the player, or on leaving the view.
 * Each frame SetBallistic rebuilds the direction vectors from angle and curve, and the shot moves.
 * While the body is above zero, angle is bent downward by gravity. The hit list of
 * _atkhit_playercheck is what sets atkHit_Check.
 */
using UnityEngine;

public class NinjaBullet : MonoBehaviour
{
	public float angle;
	public float speed;
	public float gravity;
	public Vector3 origin;
	public int direction;

	public float Keep_Power_Time;
	private float timeDistance;

	public bool Rise;
	public float _height;
	public float curve;
	private Vector3 curve_vec3;

	public float _stay_time;
	private float _stay_time_Count;

	public EnemyAtk _atkhit_playercheck;
	public bool atkHit_Check;
	public bool Hit_vanish;

	public GameObject bulletBody;
	public GameObject[] VanishEffect;
	public GameObject Attack_call;

	protected Vector3 vec3;

	private Transform _parent;
	// Use this for initialization
	private void Awake ()
    {
		_parent = transform.parent;
	}

	private void OnEnable()
    {
		// Without a body, the shot keeps its current parent and skips the reset.
		if (bulletBody == null)
			{
				return;
			}
		transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
		_stay_time_Count = 0;
		atkHit_Check = false;
		Attack_call.SetActive(true);
		if (_atkhit_playercheck == null)
        {
            _atkhit_playercheck = new EnemyAtk();
        }
    }

    private void OnDisable()
    {
		_stay_time_Count = 0;
		atkHit_Check = false;
	}

    public void Initialize()
    {
        _stay_time_Count = 0;
        atkHit_Check = false;
    }

	// Update is called once per frame
	public virtual void Update ()
	{
		// Any entry in the hit list latches atkHit_Check until the shot ends.
		if (_atkhit_playercheck._BodyCollGroupHitList.Count != 0)
		{
			atkHit_Check = true;
		}

		// Landing (body below local 0) or a hit freezes the shot: speed drops to 0, and the attack
		// trigger and vanish effects are hidden.
		if (bulletBody.transform.localPosition.y < 0f || atkHit_Check)
		{
			_stay_time_Count += Time.deltaTime;
			Attack_call.SetActive(false);
			foreach (var eff in VanishEffect)
			{
				eff.SetActive(false);
			}
			speed = 0f;

			// A hit ends the shot on this frame, while a landing waits out _stay_time. No return
			// follows, so the rest of Update still runs this frame.
			if (_stay_time < _stay_time_Count || atkHit_Check)
			{
				_stay_time_Count = 0;
				atkHit_Check = false;
				transform.parent = _parent;
				foreach (var eff in VanishEffect)
				{
					// The vanish effects are turned back on before deactivation, so a reused shot
					// starts with them visible.
					eff.SetActive(true);
				}
				gameObject.SetActive(false);
			}
		}
		SetBallistic();
		Keep_Power_Time += Time.deltaTime;
		timeDistance = 0.9902f;
		float posX = Time.deltaTime * speed * vec3.x * direction * timeDistance;
		transform.AddLocalPositionX(posX * curve_vec3.x);
		transform.AddLocalPositionY(Time.deltaTime * speed * curve_vec3.z / 3 * timeDistance);
		// Depth motion runs at a third of the speed and moves y and z together.
		transform.AddLocalPositionZ(Time.deltaTime * speed * curve_vec3.z / 3 * timeDistance);

		bulletBody.transform.AddLocalPositionY(Time.deltaTime * speed * vec3.y * timeDistance);

		if (bulletBody.transform.localPosition.y > 0)
		{
			// Example: angle 45 and gravity 100 give atan2(0.607, 0.707), about 40.7 degrees, so
			// the heading drops about 4.3 degrees that frame. After landing, angle stays frozen.
			angle = (Mathf.Atan2((vec3.y - gravity / 1000), vec3.x) * 180) / Mathf.PI;
		}

		bulletBody.transform.SetLocalEulerAnglesZ(angle);

		Vector3 apos = Camera.main.WorldToViewportPoint(transform.position);
		if (apos.x < -0.5f || apos.x > 1.5f || apos.y < -0.5f)
		{
			_stay_time_Count = 0;
			atkHit_Check = false;
			transform.parent = _parent;
			gameObject.SetActive(false);
		}
	}

	private void SetBallistic()
	{
		float rad = angle * Mathf.PI / 180;
		float nect = curve * Mathf.PI / 180;
		vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
		curve_vec3 = new Vector3(Mathf.Cos(nect), 0, Mathf.Sin(nect));
	}
}
