/*
 * Moves a simple projectile each frame along angle at speed, bending it down by gravity. It is
 * hidden when it explodes, drops below its origin height or leaves the screen. OnEnable detaches
 * it to the scene root and resets its travel distance, and the origin and off-screen exits restore
 * the parent saved in Awake. ActiveFalse is the shared hide path and, with removeSelf, also
 * removes this component.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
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

    /// <summary>
    /// 出たり消えたりするエフェクト系の場合は、エフェクトの方にスクリプトをアタッチしてください
    /// </summary>
    public StageEffect effect;

	public bool removeSelf;
	private PlayerCharacter _player;
	private EnemyCharacter _enemy;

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
        transform.parent = null;
        if (this.effect != null)
        {
			this.effect.gameObject.SetActive( true );
			this.effect.enabled = true;
			this.effect.GetComponent<Animator>().enabled = true;
            this.effect.Reset();
        }

        this._finishing = false;
        this.distance = 8f;
    }

    void OnDisable()
    {
    }

    //==========================================================================
    public virtual void Update()
    {
		// While finishing, the bullet waits for the Animator's layer 0 state to complete, with
		// normalizedTime reaching 1, before hiding; _Animator must be assigned by then.
		if ( this._finishing )
		{
            // アニメーショー
            AnimatorStateInfo stateInfo = this._Animator.GetCurrentAnimatorStateInfo( 0 );
            if ( stateInfo.normalizedTime >= 1f )
            {
				this.ActiveFalse();
            }
		}
		else
		{
			float theta = angle * Mathf.Deg2Rad;
			vec3 = new Vector3( Mathf.Cos( theta ), Mathf.Sin( theta ), 0f);

			float offset = Time.deltaTime * speed * vec3.x * direction;

			if ( this.explosion != null )
			{
				// With an explosion prefab, the bullet bursts after 8 units of horizontal travel,
				// counted fresh on each activation.
				distance -= Mathf.Abs( offset );
				if ( distance < 0 )
				{
					Explosion();
					return;
				}
			}

			transform.AddLocalPositionX( offset );
			transform.AddLocalPositionY(Time.deltaTime * speed * vec3.y );
			// Local z is set from world y each frame, so depth follows height.
			transform.SetLocalPositionZ(transform.position.y);

			angle = Mathf.Atan2(vec3.y - gravity/1000, vec3.x) * Mathf.Rad2Deg;
			transform.SetEulerAnglesZ(angle);

			// 画面外に行ったら消す
			if ( transform.position.y < origin.y )
			{
				// Dropping below origin.y ends the bullet before the viewport check is reached.
				transform.parent = this._parent;
				this.ActiveFalse();
			}
			else
			{
				Vector3 pos = Camera.main.WorldToViewportPoint( transform.position );
				if ( pos.x < -0.5f || pos.x > 1.5f || pos.y < -0.5f )
				{
					transform.parent = this._parent;
					this.ActiveFalse();
				}
			}
		}
    }

	private void Explosion()
	{
        if (this.explosion != null)
        {
			GameObject go = (GameObject)Instantiate( this.explosion );
			go.transform.parent = transform.parent;
			go.transform.position = transform.position;
			go.transform.AddPositionX( 2 * direction );
			
			this.ActiveFalse();
		}
    }

    public void BreakEffect()
    {
        this._Animator = gameObject.GetComponent<Animator>();
        if ( this._Animator != null )
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

	public void ActiveFalse()
    {
        gameObject.SetActive(false);
		if ( this.removeSelf )
		{
			// Destroy(this) removes only this Bullet component; the GameObject stays, inactive.
			Destroy( this );
		}
    }
}
