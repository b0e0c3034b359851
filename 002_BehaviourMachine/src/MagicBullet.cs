/*
 * A player magic projectile. A start effect plays for the length of its Animator state, then the
 * loop effect takes over. Each frame the projectile moves along its angle, which is bent down by
 * gravity/1000. With an explosion prefab, it travels 8 units horizontally, then instantiates the
 * explosion 2 units ahead and deactivates. It also deactivates when it leaves the camera view by a
 * margin. When useScript is false, it only shows the loop effect.
 */
using UnityEngine;

public class MagicBullet : MonoBehaviour {
    public float angle;
    public float speed;
    public float gravity;
    public Vector3 origin;
    public int direction;

    public GameObject startEffect;
    public GameObject roopEffect;
    public GameObject endEffect;
    float startEffectTime;
    float endEffectTime;
    public GameObject explosion;

    /// <summary>
    /// The horizontal travel left before exploding. OnEnable refills it, while time and isDamege
    /// are cleared only in Start.
    /// </summary>
    float distance = 8;
    float decisionInterval = 0.075f;
    bool isDamege;
    bool isStartEffectTime;
    bool isEndEffectTime;

    float time;

    public PlayerCharacter _player;
    protected Vector3 vec3;

	public bool useScript = true;

    void Awake()
    {
        if (_player == null)
        {
			_player = transform.GetComponentFromParent<PlayerCharacter>();
        }
    }

    void OnEnable()
    {
        // Only distance is refreshed on each activation.
        distance = 8;
    }

    void Start()
    {
        // A negative direction resets angle to 0 before the first frame.
        if (direction < 0)
        {
            angle = 0;
        }
        time = 0;
        isDamege = false;
    }
    public virtual void Update()
    {

		// In this mode the projectile neither moves nor runs timers; UseScript switches full
		// behaviour back on.
		if (useScript == false)
		{
			roopEffect.SetActive(true);
			return;
		}

        if (!isDamege)
        {
            if (!isStartEffectTime)
            {
                if (startEffect != null)
                {
                    startEffect.SetActive(true);
                    startEffectTime = SearchEffectTime(startEffect);
                    // The flag is set only for a nonzero length, so the length is read again each
                    // frame until the Animator reports one.
                    if (startEffectTime != 0)
                    {
                        isStartEffectTime = true;
                    }
                }
                else
                {
                    startEffectTime = 0;
                    isStartEffectTime = true;
                }

            }

            // A null startEffect gives a 0 threshold here.
            if (isStartEffectTime && time > startEffectTime)
            {
                // Once the start clip length has passed, the start effect is hidden and the loop
                // effect is shown.
                if (startEffect != null)
                {
                    startEffect.SetActive(false);
                }
                roopEffect.SetActive(true);
            }

            float rad = angle * Mathf.Deg2Rad;
            vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);

            float addX = Time.deltaTime * speed * vec3.x;
            if (explosion != null)
            {
                // Only horizontal distance counts. For example, speed 10 at angle 0 uses up the 8
                // units in 0.8 s.
                distance -= Mathf.Abs(addX);
                if (distance < 0)
                {
                    Explosion();
                    return;
                }
            }
            transform.AddLocalPositionX(addX);
            transform.AddLocalPositionY(Time.deltaTime * speed * vec3.y);
			// Depth is pinned to the parent's local z every frame.
			transform.SetLocalPositionZ( transform.parent.localPosition.z );
            // Lowers the direction's sine component by gravity/1000 each frame (not scaled by
            // deltaTime), then re-derives the angle, so the path curves downward.
            angle = Mathf.Atan2(vec3.y - gravity / 1000, vec3.x) * Mathf.Rad2Deg;     //角度取得
            transform.SetEulerAnglesZ(angle);

			// The view margin is half a screen to the sides and below; there is no upper bound.
			Vector3 pos = Camera.main.WorldToViewportPoint(this.transform.position);
			if( pos.x < -0.5f || pos.x > 1.5f || pos.y < -0.5f )
			{
				this.gameObject.SetActive(false);
			}


            time += Time.deltaTime;
        }
        else
        {
            // In this branch the projectile waits for the end effect's Animator length and then
            // deactivates.
            if (!isEndEffectTime)
            {
                endEffectTime = SearchEffectTime(endEffect);
                if (endEffectTime != 0)
                {
                    isEndEffectTime = true;
                }
            }

            if (time > endEffectTime)
            {
                this.gameObject.SetActive(false);
            }
            time += Time.deltaTime;
        }
    }

	/// <summary>
	/// Game効果を出さずにシーン効果だけ出すパターン
	/// </summary>
	public void UseScript()
	{
		// Restarts the effect timer so the start-effect timing counts from this call.
		time = 0;
		this.useScript = true;
	}
    
    void Explosion()
    {
        if(explosion != null)
        {
            // A new explosion object is instantiated for each explosion. It goes under the
            // bullet's parent and is shifted 2 units along direction.
            GameObject build = (GameObject)Instantiate(explosion);
            build.transform.parent = this.transform.parent;
            build.transform.position = this.transform.position;
            build.transform.AddPositionX(2 * direction);
            this.gameObject.SetActive(false);
        }
    }
    float SearchEffectTime(GameObject effect)
    {
        // Returns the length of the current state on layer 0, or 0 when the object has no
        // Animator.
        Animator animData = effect.GetComponent<Animator>();
        if (animData != null)
        {
            return animData.GetCurrentAnimatorStateInfo(0).length;
        }
        return 0;
    }
}
