/*
 * Drives a pooled enemy projectile. On enable it moves under BattleStage and resets its state.
 * Update splits each frame into fixed frame_time steps, and each step runs TimeCount,
 * AttackHitCheck, and then GroundHit or the ballistic move. The root transform carries horizontal
 * and depth movement, while bulletBody's local y carries the height above the ground. EndBullet
 * shows the end effect, returns the object under its original parent and deactivates it.
 * NextBullet can launch one chained follow-up bullet per activation.
 */
using UnityEngine;


/// <summary>
/// 攻撃判定オブジェクト追加後の飛び道具スクリプト
/// </summary>
public class EnemyBullet : MonoBehaviour
{
    public float LocalY;
	public float angle;
	public float effangle;
    public float speed;
    public float gravity;
    public float Addgravity;
	public Vector3 origin;
	public int direction;

	/// <summary>
	/// Flight time counted toward _time. Move scales horizontal speed by (1 - timeDistance/_time),
	/// so x movement fades to zero once this reaches _time.
	/// </summary>
	private float timeDistance = 0;

    /// <summary>
    /// CourseTime is the part of the frame's deltaTime not yet consumed. _courseTime is the length
    /// of the current step.
    /// </summary>
    private float CourseTime;
    private float _courseTime;

    public float curve;
    public Vector3 curve_vec3;
	/// <summary>
	/// Initialize forces this to 1 when NonSlowDown is set. In that case timeDistance never grows,
	/// so the horizontal factor stays at 1.
	/// </summary>
	public float _time = 3;
    public float _stay_time;
    public float _stay_time_Count = 0;
	public bool NonSlowDown = true;

    public EnemyAtk _atkhit_playercheck;
	public bool atkHit_Check=false;

    public GameObject endEffect;
    private ParticleSystem endParticle;
	public GameObject bulletBody;
    public HitCollider _collider;
	public GameObject[] VanishEffect;
	public GameObject Attack_call;

	public Vector3 vec3;
	public Transform _parent;
    private EnemyCharacter parentEnemy;

    // 攻撃判定オブジェクトをONにするタイミングを指定する変数
    public float frame_time = 0.017f;

    // 攻撃判定オブジェクトのonタイミング
    public float _hitStartTime;
    // 攻撃判定オブジェクトのオフタイミング　0以下なら無視
    public float _hitEndTime;
	/// <summary>
	/// Time since Initialize, summed step by step and compared with _hitStartTime and _hitEndTime.
	/// </summary>
	private float _hitStartTimer;

    // 対象物に命中したらすぐ消えるか
    public bool Hit_vanish = true;
    // 対象物に命中したら次の飛び道具を出現させるか
    public EnemyBullet Next;
    public Vector3 nextOffset;
    public bool isNextWhenAtkHit;
    public bool isNextWhenGroundHit;
    public float isNextWhenGHitElapsed;
    /// <summary>
    /// Limits NextBullet to one spawn until Initialize clears the flag.
    /// </summary>
    internal bool alreadyNextBullet = false;

	// 画面外扱いになる外縁距離
	public float outsideFieldOffset = 6f;

	// 飛び道具を消えないようにするフラグ
	public bool stopBullet;

	// エフェクトの角度を直す
	public bool fixEffectRotation;

	// どの攻撃を適用するか
	[Tooltip("適用する攻撃ファクター")]
	public string setFacor = string.Empty;

	/// <summary>
	/// The movable area's x bounds are cached once in Awake. Update ends the bullet when it goes
	/// past them by more than outsideFieldOffset.
	/// </summary>
	private float movableArea_xMin;
	private float movableArea_xMax;

    /// <summary>
    /// When _atkhit_playercheck is not assigned, Attack_call must carry an EnemyAtk. The owning
    /// enemy is read through it, and Update ends the bullet once that reference is gone.
    /// </summary>
    void Awake()
    {
        _parent = transform.parent;

        if (_atkhit_playercheck == null)
        {
            _atkhit_playercheck = Attack_call.GetComponent<EnemyAtk>();
        }
        parentEnemy = _atkhit_playercheck._EnemyCharacter;

		if( endEffect != null ){
			endParticle = endEffect.GetComponent<ParticleSystem>();
		}

		movableArea_xMax = BackgroundInfo._CurMovableArea.max.x;
		movableArea_xMin = BackgroundInfo._CurMovableArea.min.x;
    }

    protected virtual void OnEnable()
    {
        if( bulletBody == null )return;

		// エフェクトのセット
		if (this.setFacor != string.Empty)
		{
			// Looks up setFacor as a key in the owning enemy's _ActionFactorSet and applies that
			// factor to the attack check.
			_atkhit_playercheck.SetFactor = parentEnemy._ActionFactorSet[this.setFacor];
		}
        // 死んだPrefabを置いとくObjectの子から外す　消えちゃうので
        this.transform.parent = BattleStage.instance.transform;
        Initialize();
    }
    protected virtual void OnDisable()
    {
        _stay_time_Count = 0;
        atkHit_Check = false;
    }
    // 初期化
    public virtual void Initialize()
    {
        // Gravity, timers and the hit and next flags all restart here. Both OnEnable and
        // NextBullet call this before a flight.
        Addgravity = 0;
		timeDistance = 0;

        _stay_time_Count = 0;
        atkHit_Check = false;
        alreadyNextBullet = false;

		// The hit objects start off; TimeCount switches them on inside the hit window.
		Attack_call.SetActive(false);

		if (NonSlowDown)
		{
			_time = 1;
		}

		if (_collider != null)
			_collider.gameObject.SetActive(false);

        _courseTime = 0;

		_hitStartTimer = 0;
    }
    // 攻撃判定リストにはいったらヒットとする
    protected virtual void AttackHitCheck()
    {
        // Any entry in the EnemyAtk hit list marks the bullet as having hit. The flag stays set
        // until it is reset.
        if (_atkhit_playercheck._BodyCollGroupHitList.Count != 0)
        {
            atkHit_Check = true;
        }
    }
    /// <summary>
    /// The end effect is reparented before this object is deactivated, so the effect keeps playing
    /// after the bullet is gone.
    /// </summary>
    protected virtual void EndBullet()
    {
        _stay_time_Count = 0;
        atkHit_Check = false;
		Attack_call.SetActive(false);
		if (_collider != null)
			_collider.gameObject.SetActive(true);

        ShowEndEffect();

		if (_parent != null)
		{
			transform.parent = _parent;                      //常駐用Objectの子に戻す
		}
        this.gameObject.SetActive(false);
    }
    // 命中してた時の処理
    protected virtual void AtkHit()
    {
        // 命中したら次の弾を出現させる
        if (this.isNextWhenAtkHit)
        {
            NextBullet();
        }

        // 攻撃を消す
        EndBullet();
    }
    // グランドヒットしてたときの処理
    protected virtual void GroundHit()
    {
        // Called for each step on the ground, or in the air when stopBullet is set. Stay time
        // accumulates, speed drops to 0 and the vanish effects stay hidden until the final step.
        _stay_time_Count += _courseTime;
        for (int i = 0; i < VanishEffect.Length; i++)
        {
            VanishEffect[i].SetActive(false);

        }
        speed = 0;

        // 指定時間を超えて命中していなかったら次の弾を出現させる
        if (_stay_time_Count > isNextWhenGHitElapsed && !alreadyNextBullet)
        {
            // With isNextWhenGroundHit, the follow-up appears once the stay passes
            // isNextWhenGHitElapsed. It appears only once, because alreadyNextBullet blocks
            // repeats.
            if (isNextWhenGroundHit )
            {
                NextBullet();
            }
        }

        // After _stay_time on the ground, the vanish effects are shown, NextBullet is tried again
        // (it does nothing if the follow-up already spawned) and the bullet ends.
        if (_stay_time < _stay_time_Count)
        {
            for (int i = 0; i < VanishEffect.Length; i++)
            {
                VanishEffect[i].SetActive(true);
            }
            NextBullet();
            EndBullet();
        }
    }
    // タイムカウント
    protected virtual void TimeCount()
    {
        // Flight time counts only while the body is at or above ground level and NonSlowDown is
        // off. It is clamped to _time.
        if (bulletBody.transform.localPosition.y >= 0 && !NonSlowDown)
        {
            timeDistance += _courseTime;
        }

        if (_time < timeDistance)
        {
            timeDistance = _time;
        }

		// _hitStartTimeからon
        _hitStartTimer += _courseTime;
        // リセットからすぐならタイミング気にする
		if( _hitStartTimer > _hitStartTime && ( _hitStartTimer < _hitEndTime || _hitEndTime <= _hitStartTime ) )
		{
            // This branch runs when the step timer is past _hitStartTime and either still below
            // _hitEndTime or _hitEndTime is at or below the start. With start 0.1 and end 0, the
            // hit objects stay on from 0.1 s onward; with start 0.1 and end 0.5, they are on only
            // in between.
            if (!this.Attack_call.activeSelf || (_collider != null && !(this._collider.gameObject.activeSelf)))
            {
                this.Attack_call.SetActive(true);
                if (_collider != null)
                    this._collider.gameObject.SetActive(true);
            }
        }
        else// それ以外
        {
            if (this.Attack_call.activeSelf || (_collider != null && this._collider.gameObject.activeSelf) )
            {
                this.Attack_call.SetActive(false);
                if (_collider != null)
                    this._collider.gameObject.SetActive(false);
            }
        }
    }
    protected virtual void Move()
    {

        // x uses the launch direction, the curve's cosine and the slowdown factor. y subtracts the
        // accumulated gravity from the upward speed. z is the curve's sine component.
        float addX = _courseTime * speed * vec3.x * direction *curve_vec3.x * (1f - timeDistance / _time);
        float addY = _courseTime * (speed * vec3.y - Addgravity);
        float addZ = _courseTime * speed * curve_vec3.z;

        transform.AddLocalPositionX(addX);
        // The depth movement is split into thirds added to both local y and local z. The same
        // z-into-y-and-z convention is used for nextOffset in NextBullet.
        transform.AddLocalPositionY(addZ/3);
        transform.AddLocalPositionZ(addZ/3);

        bulletBody.transform.AddLocalPositionY(addY);

		if( _collider != null )
			_collider.transform.position = bulletBody.transform.position;

        if (bulletBody.transform.localPosition.y > 0)
        {
			if( ! fixEffectRotation )
			{
            	effangle = Mathf.Atan2(addY, addX * direction) * Mathf.Rad2Deg;     //角度取得
			}
            bulletBody.transform.SetLocalEulerAnglesZ(effangle);

            // Gravity accumulates only while airborne, adding gravity × step each time. The
            // growing value is subtracted from the vertical speed, which bends the path down.
            Addgravity += gravity * _courseTime;    // 重力加算 落下速度がこれでたまっていく
        }
    }
    // カメラ場外
    protected virtual void CameraOut()
    {
        EndBullet();
    }
    // 弾道の計算
    protected virtual void SetBallistic()
    {
        // Recomputed every step from angle and curve. For example, angle 30° gives (0.866, 0.5,
        // 0), and curve 0 gives (1, 0, 0), which means no depth drift.
        float rad = angle * Mathf.Deg2Rad;
        float curveRad = curve * Mathf.Deg2Rad;
        vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
        curve_vec3 = new Vector3(Mathf.Cos(curveRad), 0, Mathf.Sin(curveRad));
    }
    // 次の弾丸を出現させる処理
    protected virtual void NextBullet()
    {
        // Next is deactivated first so that SetActive(true) below runs its OnEnable again. It
        // starts at this bullet's position and rotation, shifted by nextOffset.
        if (Next != null && !alreadyNextBullet)
        {
            alreadyNextBullet = true;
            // falseの子を出現させると値が変わらない
            if (Next.gameObject.activeSelf)
            {
                Next.gameObject.SetActive(false);
            }
            Next.Initialize();
            Next.transform.position = this.transform.position;
            Next.transform.rotation = this.transform.rotation;
            Next.bulletBody.transform.localPosition = this.bulletBody.transform.localPosition;

			if (! Next.fixEffectRotation)
			{
				Next.bulletBody.transform.localRotation = this.bulletBody.transform.localRotation;
			}

            // オフセット
            float x = nextOffset.x;
            float z = nextOffset.z;
            // Offset x goes to local x, and offset z goes to both local y and z, following the
            // depth convention used in Move.
            Next.transform.AddLocalPosition(x, z, z);
            // 子のほうのYを変更
            Next.bulletBody.transform.AddLocalPositionY(nextOffset.y);


            // 変更した結果もし落ちてたら0にする
            if (Next.bulletBody.transform.localPosition.y < 0)
            {
                Next.bulletBody.transform.SetLocalPositionY(0);
            }

            // The follow-up starts with no speed but inherits gravity and direction.
            Next.speed = 0;
            Next.gravity = this.gravity;
            Next.direction = this.direction;
            Next.LocalY =  this.LocalY + nextOffset.y;

            // Its OnEnable moves it under BattleStage. It is then put under this bullet's current
            // parent.
            Next.gameObject.SetActive(true);
            // 永続オブジェクトに入れてからスタート
            Next.transform.parent = this.transform.parent;
        }
    }
    /// <summary>
    /// Returns false when there is no end effect. Otherwise the effect is placed at the bullet's
    /// x/z, at the body's height, and its particle system is restarted from time 0.
    /// </summary>
    private bool ShowEndEffect()
    {
        if (endEffect == null)
            return false;

        // 永続オブジェクトに入れる
        endEffect.transform.parent = this.transform.parent;
        endEffect.transform.position = gameObject.transform.position;
        endEffect.transform.SetPositionY(bulletBody.transform.position.y);

        // パーティクルリセット
        endEffect.SetActive(true);
        endParticle.time = 0;
        endParticle.Stop();
        endParticle.Play();

        return true;
    }

    // アップデート
    public virtual void Update()
    {
		// プレイヤー参照が死んでたら、エフェクコールとバレットObjも消す
        // 画面外いったら
        if ((parentEnemy == null)
			||
			( this.transform.position.x < movableArea_xMin - outsideFieldOffset || this.transform.position.x > movableArea_xMax + outsideFieldOffset )
			)
        {
            // The bullet ends when the owning enemy is gone or when its x is outside the movable
            // area plus the margin.
            EndBullet();
            return;
        }

        // とにかく一回は呼ぶ
        CourseTime = Time.deltaTime;

        // 設定したフレームごとにカウントして値を利用する
        while ((CourseTime) > 0)
        {
            // EndBullet can deactivate the object in the middle of a frame; the loop then stops
            // consuming steps.
            if (this.gameObject.activeSelf == false)
                break;

            // With deltaTime 0.04 and frame_time 0.017, the steps are 0.017, 0.017 and then 0.006,
            // because -0.011 + 0.017 = 0.006. Together they total the 0.04 frame.
            CourseTime -= frame_time;
            if (CourseTime > 0)
            {
                _courseTime = frame_time;
            }
            else
            {
                _courseTime = CourseTime + frame_time;
            }

            TimeCount();
            AttackHitCheck();

            // 高さ位置が左右を分岐点命中判定が取れたら
            if (bulletBody.transform.localPosition.y <= 0)
            {
                // A body at or below the ground is snapped to height 0 before the ground handling
                // runs.
                bulletBody.transform.SetLocalPositionY(0);
                GroundHit();
            }
            else// 命中していなかったら動く
            {
				// 飛び道具が命中していたら攻撃を消す
				if( atkHit_Check && Hit_vanish)
				{
					AtkHit();
				}


                // stopBullet takes the ground branch even in the air, so the bullet stays put and
                // times out through _stay_time.
                if( stopBullet )
				{
					GroundHit();
				}
				else
				{
	                SetBallistic();
	                Move();
	                LocalY = bulletBody.transform.localPosition.y;
				}
            }
        }
    }
	/// <summary>
	/// Puts the bullet back under the parent captured in Awake; it does nothing when there was
	/// none.
	/// </summary>
	public void ReturnOriginParent()
	{
		if(_parent == null)return;
		transform.parent = _parent;
	}
}
