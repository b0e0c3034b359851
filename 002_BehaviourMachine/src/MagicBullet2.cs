/*
 * Moves a projectile along a gravity-bent arc and switches its effects from start to loop. It
 * deactivates the shot once it leaves the camera view, or, when an explosion prefab is set, spawns
 * that prefab after 8 units of horizontal travel. Each frame Update turns angle into a unit
 * direction, moves along it, then tilts angle downward by gravity. The time counter drives both
 * the start-to-loop hand-off and the end-effect wait, and UseScript resets it. OnEnable detaches
 * the object to the root, and the ending paths put it back under the parent captured in Awake.
 */
using UnityEngine;

public class MagicBullet2 : MonoBehaviour
{
    public float angle;
    public float speed;
    public float gravity;
    public Vector3 origin;
    public int direction;
    public GameObject startEffect;
    public GameObject roopEffect;
    public GameObject endEffect;

    public GameObject explosion;

    public bool useScript = true;
    public bool homing;
    public bool rise;

    private Transform _parent;
    private float _height;
    /// <summary>
    /// Horizontal budget before exploding. OnEnable resets it to 8, and Update spends only the
    /// absolute x step, so vertical motion never uses it up.
    /// </summary>
    private float distance = 8f;
    private float decisionInterval = 0.075f;
    private float startEffectTime;
    private float endEffectTime;
    private bool isDamege;
    private bool isStartEffectTime;
    private bool isEndEffectTime;
    private float time;

    public PlayerCharacter _player;

    protected Vector3 vec3;

    private void Awake()
    {
        if (_player == null)
        {
            _player = transform.GetComponentFromParent<PlayerCharacter>();
        }
        _parent = transform.parent;

    }

    // Use this for initialization
    void Start()
    {

        if (direction < 0)
        {
            angle = 0.0f;
        }
        time = 0.0f;
        isDamege = false;
    }

    private void OnEnable()
    {
        // With no parent, the local-position steps in Update are world-space steps.
        transform.parent = null;
        distance = 8f;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // With useScript off, the loop effect is shown but nothing moves or expires.
        if (!useScript)
        {
            roopEffect.SetActive(true);
            return;
        }

        if (isDamege == false)
        {
            if (isStartEffectTime == false)
            {
                if(startEffect != null)
                {
                    startEffect.SetActive(true);
                    startEffectTime = SearchEffectTime(startEffect);
                    // A missing Animator or a zero-length state leaves the flag false, so the
                    // lookup runs again next frame with the start effect still active.
                    if (startEffectTime != 0.0f)
                        isStartEffectTime = true;
                }
                else
                {
                    startEffectTime = 0.0f;
                    isStartEffectTime = true;
                }
            }


            // Example: a 0.4 s start animation keeps the loop effect hidden until time passes 0.4.
            if (isStartEffectTime == true && time > startEffectTime)
            {
                if (startEffect != null)
                    startEffect.SetActive(false);
                roopEffect.SetActive(true);
            }


            float rad = angle * Mathf.PI / 180;
            vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
            float posX = Time.deltaTime * speed * vec3.x;
            if (explosion != null)
            {
                distance -= Mathf.Abs(posX);
                if (distance < 0.0f)
                {
                    Explosion();
                    return;
                }
            }
            transform.AddLocalPositionX(posX);
            transform.AddLocalPositionY(Time.deltaTime * speed * vec3.y);
            // Local z follows world y on every frame.
            transform.SetLocalPositionZ(transform.position.y);

            // Gravity bends the heading per frame, not per second. From angle 0 with gravity 10,
            // atan2(-0.01, 1) gives about -0.57 degrees after one frame, and the drop compounds as
            // angle falls.
            angle = (Mathf.Atan2((vec3.y - gravity / 1000), vec3.x) * 180) / Mathf.PI;

            transform.SetEulerAnglesZ(angle);

            Vector3 apos = Camera.main.WorldToViewportPoint(transform.position);

            // The margins are half a screen on the left, right and bottom; there is no upper
            // bound, so a rising shot is not ended by this check.
            if (apos.x < -0.5f || apos.x > 1.5f || apos.y < -0.5f)
            {
                transform.parent = _parent;
                gameObject.SetActive(false);
            }
            time += Time.deltaTime;
        }
        else
        {
            // This branch runs only when isDamege is set. The shot then stays until time passes
            // the end animation length.
            if (isEndEffectTime == false)
            {
            endEffectTime = SearchEffectTime(endEffect);
                if (endEffectTime != 0.0f)
                    isEndEffectTime = true;
            }

            if (time > endEffectTime)
            {
                transform.parent = _parent;
                gameObject.SetActive(false);
            }

            time += Time.deltaTime;
        }

    }

    /// <summary>
    /// Clears time, so the start-to-loop hand-off and the end wait are measured from this call.
    /// </summary>
    public void UseScript()
    {
        time = 0.0f;
        useScript = true;
    }

    void Explosion()
    {
        if (explosion != null)
        {
            GameObject secondBall = Instantiate(explosion) as GameObject;
            secondBall.transform.parent = transform.parent;
            secondBall.transform.position = this.transform.position;
            // The explosion is offset by 2 * direction in world x, e.g. x + 2 for direction 1 and
            // x - 2 for -1.
            secondBall.transform.AddPositionX(2 * direction);
            // Unlike the off-screen path, this one does not move the shot back under _parent.
            gameObject.SetActive(false);
        }
    }

    float SearchEffectTime(GameObject effect)
    {
        Animator animator = effect.GetComponent<Animator>();

        if (animator != null)
        {
            // Returns the length of layer 0's current state, in seconds, or 0 when the effect has
            // no Animator.
            return animator.GetCurrentAnimatorStateInfo(0).length;
        }
        return 0.0f;
    }
}
