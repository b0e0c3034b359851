/*
 * Moves one pooled enemy shot each frame along an angle, with an optional sideways curve into
 * depth, a gravity tilt and delayed aiming at a target. It measures height as local y minus local
 * z and compares that with the same value at the launch point. On enable it is moved under the
 * battle stage's transform. Every exit clears its stay and hit state and deactivates it: stay time
 * passed after landing or a player hit, leaving the screen, exploding, or BreakEffect. The stay
 * and off-screen exits first put back the parent captured in Awake, and a landed shot can hand its
 * position and settings to a chained Next shot and activate it.
 */
using UnityEngine;

[RequireComponent(typeof(HitCollider))]
public class Bullet2 : MonoBehaviour
{
	public float angle;	//弾の角度
	public float speed;	//弾の速度
	public float gravity;	//弾が飛んでいる間の重力
	public Vector3 origin;	//弾の発射点
	public int direction;	//弾の飛んでいる方向
	public GameObject explosion;	//弾の爆発エフェクト
	public StageEffect effect;	//着弾時のエフェクト

	private float timeDistance;

	//ホーミング弾用
	public bool homing;			//ホーミングするか
	public float startHoming;	//ホーミング開始時間（生成された瞬間から）
	public float endHoming;		//ホーミング終了時間（生成された瞬間から）
	private float Homing_waitCount;	//追尾開始用カウント
	public Vector3 homing_end_distance;				//最後に飛んでく方向

	//カーブ弾用
	public bool Search;		//ホーミングするか
	public float Search_wait;	//ホーミング開始時間（生成された瞬間から）
	private float Search_waitCount;	//追尾開始用カウント
	public GameObject _target;

	//上に上がって戻ってくる弾用
	public bool Rise;	//上に+Y軸に進むか
	//弾発射地点からどのくらい高度をとるか
	public float _height;

	//そのほか
	public float curve;	//曲線
	private Vector3 curve_vec3;	//曲線
	public float _stay_time;	//滞在時間
	public bool _NextStayTime;	//次の弾に滞在時間を渡しに行くか
	private float _stay_time_Count;	//滞在カウント
	public Bullet2 Next;		//残留するもの
	public EnemyAtk _atkhit_playercheck;	//プレイヤーと当たり判定を取りたいとき（続で行くものなど）

	public bool atkHit_Check;	//プレイヤーに当たったか

	public bool Hit_vanish;		//着弾したら消えるか

	private PlayerCharacter _player;
	private EnemyCharacter _enemy;
	protected Vector3 vec3;
	
	//残留する弾は親をなくす
	private Transform _parent;//親を参照する用
	private bool _finishing;	//すでに親にの場所から取ったかフラグ

	private Animator _Animator;
	private float distance = 8f;
	private float decisionInterval = 0.075f;

	private void Awake ()
	{
		// Captured before OnEnable reparents the shot, so a finished shot can be put back under
		// the object that spawned it.
		_parent = this.transform.parent;
	}

	private void Start ()
	{
	}

	private void OnEnable ()
	{
		this.transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;

		if ( effect != null )
		{
			effect.gameObject.SetActive( true );
			effect.enabled = true;
			effect.GetComponent<Animator>().enabled = true;
			effect.Reset();
		}

		Search_waitCount = 0;
		Homing_waitCount = 0;
		distance = 8f;

		_stay_time_Count = 0;
		_NextStayTime = false;

		if( _atkhit_playercheck == null )
		{
			_atkhit_playercheck = new EnemyAtk( );
		}

		_finishing = false;
	}

	private void OnDisable ()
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
		// Any entry in the hit list latches atkHit_Check until the shot finishes, is disabled or
		// Initialize runs.
		if ( _atkhit_playercheck._BodyCollGroupHitList.Count != 0 )
		{//プレイヤーに当たったら
			atkHit_Check = true;	
		}

		// With origin (0, 2, 1) the ground line is 1, so a shot at y 1.5, z 0.6 (1.5 - 0.6 = 0.9)
		// counts as landed.
		if( this.transform.localPosition.y - this.transform.localPosition.z < origin.y - origin.z || atkHit_Check)
		{//地面やプレイヤーに当たっていたら

			_stay_time_Count += Time.deltaTime;

			// This shares its condition with the despawn block below, which deactivates this shot
			// in the same frame, so Next is handed over once per landing.
			if( Next != null && _stay_time < _stay_time_Count )//滞在時間が長かったら次のやつに飛んでく
			{
				Next.transform.position = this.transform.position;
				Next.transform.rotation = this.transform.rotation;
			
				// This is true only when the branch was entered by a player hit above the ground
				// line, so only then does Next inherit the flight angle.
				if( ( this.transform.localPosition.y - this.transform.localPosition.z >= origin.y - origin.z))
				{//地面に当たってたら角度いらんやろ
					Next.angle = this.angle;
				}
				Next.speed = 0;
				Next.gravity = gravity;
				Next.origin = this.origin;
				Next.direction = this.direction;
				Next.explosion = this.explosion;
				Next.effect = this.effect;
				Next.Hit_vanish = this.Hit_vanish;

				if( _NextStayTime ) Next._stay_time = this._stay_time;
				Next._NextStayTime = _NextStayTime;

				if(	atkHit_Check)
				{//プレイヤーに当たっていたら次のやつにもプレイヤーに当たったか渡す
					Next.Hit_vanish = Hit_vanish;
					Next.atkHit_Check = atkHit_Check;
				}

				// Next will return to this shot's original parent when it finishes, not to its
				// own.
				Next._parent = _parent;
				
				Next.gameObject.SetActive( true );
			}

			// Speed and angle are zeroed on every landed frame, which holds the shot still for the
			// rest of its stay.
			speed = 0;
			angle = 0;

			//滞在時間が経つか、着弾したらすぐ消える設定だったら消滅する
			if( _stay_time < _stay_time_Count || ( Hit_vanish && atkHit_Check ) )
			{
				Search_waitCount = 0;
				Homing_waitCount = 0;

				_stay_time_Count = 0;
				atkHit_Check = false;
				_NextStayTime = false;

				this.transform.parent = _parent;

				this.gameObject.SetActive( false );
			}

		}


		//ターゲットホーミング処理
		//startHoming終わったら、endHomingが終わるまでエネミーを感知し、追尾する
		//endHominfgが終わったら、又は追尾し終わったら、その場で等速直線運動、又はそのまま行く（直線）
		//=================追従処理=========================
		if( ( Search_wait < Search_waitCount && Search ) || ( startHoming < Homing_waitCount && homing ) )
		{
			gravity = 0;

			TargetHoming();
			// Search acts once. Clearing it freezes Search_waitCount, so a Search-only shot with
			// default homing values enters neither Shooting branch again, and the single aim set
			// by TargetHoming is kept.
			Search = false;

			// homing is cleared once the count passes endHoming, so tracking runs until the end
			// time.
			if( endHoming < Homing_waitCount)
			{
				homing = false;
			}
		}

		if( ( Search_wait >= Search_waitCount && Search_wait != 0 && Search ) || ( startHoming >= Homing_waitCount && Homing_waitCount != 0 && homing ) )
		{
			Shooting(); //ホーミング中に等速直進運動させる
		}else{
			// A plain shot (Search off, Search_wait 0, counter 0) passes 0 >= 0 and rebuilds its
			// vectors every frame, so changes to angle or curve apply at once.
			if( ( Search_wait >= Search_waitCount && !Search ) || ( startHoming < Homing_waitCount && !homing ) )
			{
				Shooting();
			}
		}
		
		// With Search set, the factor is 1 - (count + 1/6) clamped at 0, e.g. 5/6 at start and 0
		// from about 0.83 s. This slows the shot to a stop before tracking begins.
		timeDistance = Search ? ( 1f-(Search_waitCount + 1f / 6f))<0f?0f : ( 1f-(Search_waitCount + 1f / 6f)) : 1f;
		
		float vx = Time.deltaTime*speed*vec3.x *direction*timeDistance;
		
		//ビームみたいに爆発する処理	
		if( explosion != null )
		{
			// Beam-type shots explode after 8 units of horizontal travel; the budget is reset
			// on re-enable.
			distance -= Mathf.Abs(vx);
			if( distance < 0.0f)
			{
				Search_waitCount = 0;
				_stay_time_Count = 0;
				atkHit_Check = false;
				_NextStayTime = false;

				Explosion();
				return;
			}
		}
		
		// 座標移動
		this.transform.AddLocalPositionX(vx * curve_vec3.x);
		// The depth step curve_vec3.z / 3 goes to both y and z, so y - z and the ground test are
		// unchanged. For example, curve 90, speed 6 and a 0.5 s frame move y and z by 1 each and x
		// by about 0.
		this.transform.AddLocalPositionY((Time.deltaTime*speed*vec3.y + Time.deltaTime* speed * curve_vec3.z / 3f) * timeDistance);
		this.transform.AddLocalPositionZ(Time.deltaTime*speed*curve_vec3.z/3f * timeDistance);

		// Gravity bends the path only through this angle, because Shooting rebuilds vec3 from it.
		// For example, angle 0 with gravity 100 gives about -5.7 degrees after one Update, about
		// -11.3 after the next, and so on.
		angle = Mathf.Atan2( vec3.y - gravity/1000f  , vec3.x ) * Mathf.Rad2Deg;

		//rotate it in a direction
		this.transform.SetEulerAnglesZ(angle);


		// 一定時間たったら動き出すってこと。
		//* もしターゲットを追跡してほしかったら
		if ( Search )
		{
			Search_waitCount += Time.deltaTime;
		}

		// 一定時間たったら動きだす
		//player追尾し始める
		if ( homing )
		{
			Homing_waitCount += Time.deltaTime;
		}



		//画面の範囲外に出たら親の場所に戻して、弾を非アクティブ化
		Vector3 viewportPos = Camera.main.WorldToViewportPoint(transform.position);
		
		// The limits are half a viewport past the left, right and bottom edges; the top is not
		// checked.
		if(-0.5f > viewportPos.x || 1.5f < viewportPos.x || -0.5f > viewportPos.y ){
			
			Search_waitCount = 0;
			_stay_time_Count = 0;
			atkHit_Check = false;
			_NextStayTime = false;
			
			this.transform.parent = _parent;
			
			this.gameObject.SetActive( false );
			
			return;
		}
	}

	// ホーミング中に等速直進運動させる
	private void Shooting()
	{
		// curve 0 gives curve_vec3 (1, 0, 0), which is all horizontal travel; curve 90 gives (0,
		// 0, 1), which is all depth.
		float radian = angle * Mathf.Deg2Rad;
		float radian_curve = curve * Mathf.Deg2Rad;
		
		vec3 = new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0.0f);
		curve_vec3 = new Vector3(Mathf.Cos(radian_curve), 0.0f, Mathf.Sin(radian_curve));
	}
	
	private void TargetHoming()
	{
		Vector3 toTarget = _target.transform.position - this.transform.position;
		
		// Needs _target to be set. A homing shot stops tracking inside a 2 by 2 square around the
		// target in x and y, ignoring depth, while a Search shot always re-aims.
		if(toTarget.x < 1f &&
		   toTarget.y < 1f &&
		   toTarget.x > -1f &&
		   toTarget.y > -1f && !Search)
		{//追尾し終わったら直進させる。
			homing = false;
			
			return;
		}
		
		// For example, a target offset of (3, 0, 4) normalizes to (0.6, 0, 0.8) and ends as (0.2,
		// 0, 0.8).
		curve_vec3 = ( _target.transform.position - this.transform.position ).normalized;
		
		curve_vec3.y = 0;
		curve_vec3.x /= 3;
		
		// The target's side is already in the sign of curve_vec3.x, so direction is set to 1 so
		// that vx does not flip it again.
		direction = 1;

	}
	
	// 爆発
	private void Explosion()
	{
		if( explosion != null )
		{
			// The explosion goes under the shot's current parent, offset 2 units ahead along
			// direction.
			GameObject tempExplosion = Instantiate( explosion );
			tempExplosion.transform.parent = this.transform.parent;
			tempExplosion.transform.position = this.transform.position;
			tempExplosion.transform.AddPositionX( 2f*direction );
			
			Search_waitCount = 0;
			_stay_time_Count = 0;
			atkHit_Check = false;
			_NextStayTime = false;
			
			this.gameObject.SetActive( false );
			
			return;
		}
	}


    // 破壊エフェクトの開始
    public void BreakEffect()
    {
        // The shot ends the same way with or without an Animator: its counters are cleared and the
        // object is deactivated.
        _Animator = this.gameObject.GetComponent<Animator>();

        if ( _Animator != null )
        {
            // 速度を0にし、コンポーネントを停止する
            Search_waitCount = 0;
            _stay_time_Count = 0;
            atkHit_Check = false;

            this.gameObject.SetActive( false );
            _NextStayTime = false;
        }
        else
        {
            Search_waitCount = 0;
            _stay_time_Count = 0;
            atkHit_Check = false;
            _NextStayTime = false;

            this.gameObject.SetActive( false );
        }
    }
}
