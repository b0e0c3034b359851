/*
 * Moves a mist projectile whose speed fades linearly to zero over each _stay_time window. The
 * window repeats until the count passes _continue, and then the object deactivates. The root moves
 * across the ground plane using curve_vec3, while bulletSkeleton carries the vertical part of the
 * motion and the tilt. OnEnable moves the object under the BattleStage singleton, and
 * ReturnOriginParent puts it back under the parent captured in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(HitCollider))]
public class MandoragoraMist : MonoBehaviour
{
	public float speed;
    public float gravity;
	public Vector3 origin;
	public int direction;
	public float angle;
	public float curve;
	private Vector3 curve_vec3;
	private float timeDistance;

	public float _stay_time;
    private float _stay_time_Count;

	public int _continue;
	private int _continue_Count;

	public GameObject bulletSkeleton;

	public GameObject attack_call;

	protected Vector3 vec3;

	private Transform _parent;

	private bool _finishing;

	// Use this for initialization
	private void Awake ()
    {
        _parent = transform.parent;
	}

    private void OnEnable()
    {
		transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
		_stay_time_Count = 0;
		_continue_Count = 0;
    }

    private void OnDisable()
    {
        _stay_time_Count = 0;
        _continue_Count = 0;
    }

	public void Initialize()
    {
        _stay_time_Count = 0;
        _continue_Count = 0;
    }

	public virtual void Update ()
	{
		_stay_time_Count += Time.deltaTime;

		// Slowdown factor: with _stay_time 2 it is 0.75 at 0.5 s and 0 at 2 s. The reset comes
		// after movement, so on the frame that passes _stay_time the factor is slightly negative
		// and the step runs briefly backwards.
		timeDistance = 1f - _stay_time_Count / _stay_time;
		float posX = Time.deltaTime * speed * vec3.x * direction * timeDistance;
		transform.AddLocalPositionX(posX * curve_vec3.x);
		transform.AddLocalPositionY(Time.deltaTime * speed * curve_vec3.z * timeDistance);
		// Depth motion raises local y by the same amount it adds to z.
		transform.AddLocalPositionZ(Time.deltaTime * speed * curve_vec3.z * timeDistance);

		bulletSkeleton.transform.AddLocalPositionY(Time.deltaTime * speed * vec3.y * timeDistance);
		// Update never changes vec3, so while gravity stays the same this angle is the same on
		// every frame.
		angle = (Mathf.Atan2((vec3.y - gravity / 1000), vec3.x) * 180) / Mathf.PI;
		bulletSkeleton.transform.SetLocalEulerAnglesZ(angle);

		if (_stay_time < _stay_time_Count)
		{
			_stay_time_Count = 0;
			_continue_Count++;

			// Example: with _continue 0 the first window ends the shot; with 2 the shot ends after
			// three windows.
			if (_continue < _continue_Count)
			{
				BulletDestroy();
			}
		}
	}

	private void Shooting()
	{
		float rad = angle * Mathf.PI / 180;
		// The curve splits the ground motion: cos goes to x, and sin goes to the depth axis that
		// moves y and z.
		float nect = curve * Mathf.PI / 180;
		vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
		curve_vec3 = new Vector3(Mathf.Cos(nect), 0, Mathf.Sin(nect));
	}

	private void BulletDestroy()
    {
        _stay_time_Count = 0;
        _continue_Count = 0;
        gameObject.SetActive(false);
    }

    public void ReturnOriginParent()
    {
        if (_parent == null)
        {
            return;
        }
        transform.parent = _parent;
    }
}
