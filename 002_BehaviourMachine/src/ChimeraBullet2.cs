/*
 * Moves a pooled enemy shot along a parabola. This transform carries x and depth, the child
 * bulletBody carries height, and vertical speed shrinks each frame by accumulated gravity. Angles
 * become direction vectors at the start of every Update, so changes to angle or curve apply next
 * frame. After landing, a player hit, or at once when set to stay only, the shot waits out its
 * stay time and may pass its state to a chained Next. It then returns to its captured parent and
 * deactivates, and an optional one-time warp can move it relative to the movable area with new
 * flight settings.
 */
using UnityEngine;

public class ChimeraBullet2 : MonoBehaviour
{
	public float angle;	//弾の角度
	public float effangle;	//演出用
	public float speed;	//弾の速度
	public float gravity;	//弾が飛んでいる間の重力
	public int direction;	//弾の飛んでいる方向

	public GameObject _target;

	//放物線運動
	public float Addgravity;

	//そのほか
	public float curve;        //曲線
	/// <summary>
	/// Public, but rebuilt from curve every frame, so direct edits do not last.
	/// </summary>
	public Vector3 curve_vec3; //曲線

	public float _stay_time;	//滞在時間
	public bool _NextStayTime;	//次の弾に滞在時間を渡しに行くか
	private float _stay_time_Count;	//滞在カウント
	public ChimeraBullet2 Next;		//残留するもの

	// 滞在時間にいたら、その場にその弾がたつっていうもの
	public bool usedStayTimeOnly;

	// ワープ用
	public bool willWarp = false;
	public Vector3 warp_vec;
	public float warpStartTime;
	private float warpTimeCount = 0f;
	public float warpAfter_angle;
	public float warpAfter_curve;
	public float warpAfter_speed;
	public float warpAfter_gravity;
	public int  warpAfter_direction;
	public bool groundHit_TrimPos = true;

	// weapon
	public EnemyAtk _atkhit_playercheck;	//プレイヤーと当たり判定を取りたいとき（続で行くものなど）
	public bool atkHit_Check;	//プレイヤーに当たったか

	public bool Hit_vanish;		//着弾したら消えるか

	public HitCollider _collider;
	public GameObject bulletBody;	//弾の本体
	
	protected Vector3 vec3;

	private Transform _parent;//親を参照する用

	private void Awake ()
	{
		_parent = this.transform.parent;
	}

	private void OnEnable ()
	{
		// 弾の本体が無ければ何もしない
		if( bulletBody == null ) return;

		this.transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;

		Addgravity = 0;

		_stay_time_Count = 0;
		warpTimeCount = 0;
		_NextStayTime = false;

		if( _atkhit_playercheck == null )
		{
			_atkhit_playercheck = new EnemyAtk( );
		}
	}

	private void OnDisable ()
	{
		Addgravity = 0;

		_stay_time_Count = 0;
		atkHit_Check = false;
		_NextStayTime = false;
	}

	public void Initialize()
	{


		Addgravity = 0;

		_stay_time_Count = 0;
		warpTimeCount = 0;
		atkHit_Check = false;
		_NextStayTime = false;
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		// compornentから特色
		SetBallistic ();

		// 座標移動
		// ワープ前
		float vx = Time.deltaTime * speed * vec3.x * direction;
		// Vertical speed is (speed - Addgravity) times sin(angle). Speed 10, angle 90 and gravity
		// 50 add 0.5 per frame, so the shot peaks after 20 frames and then falls; at angle 0
		// gravity has no effect.
		float vy = Time.deltaTime * ( speed - Addgravity ) * vec3.y;


		this.transform.AddLocalPositionX( vx * curve_vec3.x );
		this.transform.AddLocalPositionY( Time.deltaTime * speed * curve_vec3.z / 3f );
		this.transform.AddLocalPositionZ( Time.deltaTime * speed * curve_vec3.z / 3f );
		
		bulletBody.transform.AddLocalPositionY( vy );
        
        //弾を着地した様にみせる、ここでの初速度はdirectionも考えないと重力がへんになる
        effangle = Mathf.Atan2( vy , vx * direction ) * Mathf.Rad2Deg ;
        // vx already contains direction, so multiplying again cancels its sign for direction ±1,
        // and the tilt is computed as if the shot were moving right.
        bulletBody.transform.SetLocalEulerAnglesZ( effangle );

		
		Addgravity += gravity/100f;

		


		if ( _atkhit_playercheck._BodyCollGroupHitList.Count != 0 )
		{//プレイヤーに当たったら
			atkHit_Check = true;	
		}

        // 当たったか着地したら、次に飛んでく炎をだしたり、状態を変えたり
		if( ( bulletBody.transform.localPosition.y - _collider._V3Size.y <= 0 ) || atkHit_Check || usedStayTimeOnly )
		{//地面やプレイヤーに当たっていたら

			// Snapping the body to _V3Size.y keeps it from sinking below ground; with
			// groundHit_TrimPos off it keeps its overshoot.
			if( bulletBody.transform.localPosition.y - _collider._V3Size.y <= 0 && groundHit_TrimPos )
            {
                bulletBody.transform.SetLocalPositionY(0 + _collider._V3Size.y);
            }

			// With usedStayTimeOnly this runs from the first frame, so the shot moves one frame,
			// has its speed zeroed, then stands for its stay time.
			_stay_time_Count += Time.deltaTime;

			// Next uses the same condition as the despawn below, so it is activated in the frame
			// this shot deactivates.
			if( Next != null )
			{
				// 滞在時間後に飛んでく炎
				if( _stay_time < _stay_time_Count || ( Hit_vanish && atkHit_Check ) )//滞在時間が長かったら次のやつに飛んでく
				{
					Next.transform.position = this.transform.position;
					Next.transform.rotation = this.transform.rotation;

					// This is true only when the body is above the root's local y, meaning it did
					// not arrive here by landing; only then is the angle passed on.
					if( ( bulletBody.transform.localPosition.y - _collider._V3Size.y > this.transform.localPosition.y ) )
					{//地面に当たってたら角度いらんやろ
						Next.angle = this.angle;
					}
					Next.speed = 0;
					Next.gravity = gravity;
					Next.direction = this.direction;
					Next.Hit_vanish = this.Hit_vanish;

					Next.bulletBody.transform.SetLocalPositionY( bulletBody.transform.localPosition.y );

					if( _NextStayTime ) Next._stay_time = this._stay_time;

					if(	atkHit_Check )
					{//プレイヤーに当たっていたら次のやつにもプレイヤーに当たったか渡す
						Next.Hit_vanish = Hit_vanish;
						Next.atkHit_Check = atkHit_Check;
					}
					
					Next._parent = _parent;

					Next.gameObject.SetActive( true );
				}
			}
			if( _stay_time < _stay_time_Count || ( Hit_vanish && atkHit_Check ) )//滞在時間が長かったら次のやつに飛んでく
			{
				_stay_time_Count = 0;
				atkHit_Check = false;
				_NextStayTime = false;

				this.transform.parent = _parent;

				this.gameObject.SetActive( false );
			}

			//滞在時間が経ったら消滅する
			speed = 0;
			angle = 0;
		}
		

		//画面の範囲外に出たら親の場所に戻して、弾を非アクティブ化
		Vector3 temp = Camera.main.WorldToViewportPoint(transform.position);

		if(-0.5f > temp.x || 1.5f < temp.x || -0.5f > temp.y )
		{

			_stay_time_Count = 0;
			atkHit_Check = false;
			_NextStayTime = false;
			
			this.transform.parent = _parent;
			
			this.gameObject.SetActive( false );
		}

        // The warp timer runs only while warpStartTime is nonzero; 0 means no warp.
        if( warpStartTime != 0 )
		{
			warpTimeCount += Time.deltaTime;
		}
		
		if(willWarp && warpStartTime < warpTimeCount && warpStartTime != 0)
		{//　放物線を変化させて、ワープさせる
			
			// The root is placed from the movable area's centre: the x offset follows direction,
			// warp_vec.z sets y, and local z is copied from local y.
			this.transform.SetPositionX( BackgroundInfo._CurMovableArea.center.x + warp_vec.x * direction );
			this.transform.SetPositionY( BackgroundInfo._CurMovableArea.center.y + warp_vec.z );
			this.transform.SetLocalPositionZ( this.transform.localPosition.y );

			bulletBody.transform.AddPositionY( warp_vec.y ); 
			
			angle = warpAfter_angle;
			curve = warpAfter_curve;
			speed = warpAfter_speed;
			gravity = warpAfter_gravity;

			// A warpAfter_direction of 0 keeps the current direction.
			if( warpAfter_direction != 0 )
			{
				direction = warpAfter_direction;
			}
			
			// Addgravity is not reset, so the new speed is still reduced by gravity built up
			// before the warp.
			SetBallistic (); 
			
			// Zeroing warpStartTime makes the warp happen once; OnEnable does not restore it, so a
			// reused shot warps again only if it is set anew.
			warpStartTime = 0;
		}
	}

	// コンポーネントで変更する操作
	private void SetBallistic()
	{
		SetAngle();
		SetCurve();
	}

	// 角度から進行方向を求める
	private void SetAngle()
	{
		float radian = angle * Mathf.Deg2Rad;
		vec3 = new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0.0f);
	}

	//Zで移動できるように。
	private void SetCurve()
	{
		float radian = curve * Mathf.Deg2Rad;
		curve_vec3 = new Vector3(Mathf.Cos(radian), 0f,Mathf.Sin(radian));
	}

}
