/*
 * Moves a pooled enemy shot whose ground track and height are split. This transform travels in x,
 * y and depth, while the child bulletBody carries the height and the visible rotation. On enable
 * it is reparented to the battle stage. After landing or a player hit it counts stay time and may
 * pass its state to a chained Next. It returns to the parent captured in Awake and deactivates
 * after its stay or when it leaves the screen. SetBallistic or TargetHoming must first fill vec3
 * and curve_vec3 for it to move.
 */
using UnityEngine;

public class Bullet3 : MonoBehaviour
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
    public Bullet3 Next;		//残留するもの
    public EnemyAtk _atkhit_playercheck;	//プレイヤーと当たり判定を取りたいとき（続で行くものなど）

    public bool atkHit_Check;	//プレイヤーに当たったか
    public bool Hit_vanish;		//着弾したら消えるか
    public GameObject bulletBody;	//弾の本体

    private PlayerCharacter _player;
    private EnemyCharacter _enemy;
    protected Vector3 vec3;

    //残留する弾は親をなくす
    private Transform _parent;//親を参照する用
    private bool _finishing;	//すでに親にの場所から取ったかフラグ

    private Animator _Animator;
    private float distance = 8f;
    private float decisionInterval = 0.075f;

    private void Awake()
    {
        _parent = this.transform.parent;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Without a body nothing is reset or reparented.
        if ( bulletBody == null ) { return; }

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

        _stay_time_Count = 0;
        _NextStayTime = false;

        if ( _atkhit_playercheck == null )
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
    public virtual void Update()
    {
        if ( _atkhit_playercheck._BodyCollGroupHitList.Count != 0 )
        {//プレイヤーに当たったら
            atkHit_Check = true;
        }

        // For example, a root at local y 2 with its body at local y 1.9 counts as landed.
        if ( ( bulletBody.transform.localPosition.y <= this.transform.localPosition.y ) || atkHit_Check )
        {//地面やプレイヤーに当たっていたら

            _stay_time_Count += Time.deltaTime;

            if ( Next != null && _stay_time < _stay_time_Count )//滞在時間が長かったら次のやつに飛んでく
            {
                Next.transform.position = this.transform.position;
                Next.transform.rotation = this.transform.rotation;

                // Only a shot that hit the player while its body was still above that line passes
                // its angle on.
                if ( ( bulletBody.transform.localPosition.y > this.transform.localPosition.y ) )
                {//地面に当たってたら角度いらんやろ
                    Next.angle = this.angle;
                }

                Next.speed = 0;
                Next.gravity = gravity;
                Next.origin = this.origin;
                Next.direction = direction;
                Next.explosion = this.explosion;
                Next.effect = this.effect;
                Next.Hit_vanish = this.Hit_vanish;

                // Both shots sit under the stage with the same world position, so Next's body
                // starts level with its root's local y and passes its own landing test from its
                // first frame.
                Next.bulletBody.transform.SetLocalPositionY( this.transform.localPosition.y );

                if ( _NextStayTime ) Next._stay_time = this._stay_time;
                Next._NextStayTime = _NextStayTime;

                if ( atkHit_Check )
                {//プレイヤーに当たっていたら次のやつにもプレイヤーに当たったか渡す
                    Next.Hit_vanish = Hit_vanish;
                    Next.atkHit_Check = atkHit_Check;
                }

                Next._parent = _parent;

                Next.gameObject.SetActive( true );
            }

            // Zeroed on every landed frame, so neither the root nor the body moves for the rest of
            // the stay.
            speed = 0;
            angle = 0;

            //滞在時間が経つか、着弾したらすぐ消える設定だったら消滅する
            if ( _stay_time < _stay_time_Count || ( Hit_vanish && atkHit_Check ) )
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
        if ( ( Search_wait < Search_waitCount && Search ) || ( startHoming < Homing_waitCount && homing ) )
        {
            gravity = 0;

            TargetHoming();
            // Clearing Search freezes its counter, so a Search-only shot never reaches
            // SetBallistic again and keeps the aim set by TargetHoming.
            Search = false;

            if ( endHoming < Homing_waitCount )
            {
                homing = false;
            }
        }

        if ( ( Search_wait >= Search_waitCount && Search_wait != 0 && Search ) || ( startHoming >= Homing_waitCount && Homing_waitCount != 0 && homing ) )
        {
            SetBallistic(); //ホーミング中に等速直進運動させる
        }
        else
        {
            // A plain shot (Search off, Search_wait 0, counter 0) passes 0 >= 0 and rebuilds its
            // vectors every frame.
            if ( ( Search_wait >= Search_waitCount && !Search ) || ( startHoming < Homing_waitCount && !homing ) )
            {
                SetBallistic();
            }
        }

        // While Search is set the factor shrinks as the wait runs; 0.5 s in, it is 1 - 0.667 =
        // 0.333, and it is 0 from about 0.83 s.
        timeDistance = Search ? ( 1f - ( Search_waitCount + ( 1f / 6f ) ) ) < 0f ? 0f : ( 1f - ( Search_waitCount + ( 1f / 6f ) ) ) : 1f;

        float vx = Time.deltaTime * speed * vec3.x * direction * timeDistance;

        // 座標移動
        this.transform.AddLocalPositionX( vx * curve_vec3.x );
        // The root gets only the depth step, added equally to y and z; height change is applied to
        // the body below.
        this.transform.AddLocalPositionY( Time.deltaTime * speed * curve_vec3.z / 3f * ( timeDistance ) );
        this.transform.AddLocalPositionZ( Time.deltaTime * speed * curve_vec3.z / 3f * timeDistance );

        // The body's local height changes by speed times sin(angle) per second.
        bulletBody.transform.AddLocalPositionY( Time.deltaTime * speed * vec3.y * timeDistance );
        // Gravity acts only through this angle, which SetBallistic turns back into vec3; gravity
        // 100 turns a level shot about 5.7 degrees down per rebuild.
        angle = Mathf.Atan2( vec3.y - gravity / 1000f, vec3.x ) * Mathf.Rad2Deg;

        bulletBody.transform.SetLocalEulerAnglesZ( angle );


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
        Vector3 viewportPos = Camera.main.WorldToViewportPoint( transform.position );

        // The limits are half a viewport past the left, right and bottom edges, with no top limit.
        if ( -0.5f > viewportPos.x || 1.5f < viewportPos.x || -0.5f > viewportPos.y )
        {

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
    private void SetBallistic()
    {
        // curve 90 gives curve_vec3 (0, 0, 1): no x travel, all depth.
        float radian = angle * Mathf.Deg2Rad;
        float radian_curve = curve * Mathf.Deg2Rad;

        vec3 = new Vector3( Mathf.Cos( radian ), Mathf.Sin( radian ), 0.0f );
        curve_vec3 = new Vector3( Mathf.Cos( radian_curve ), 0.0f, Mathf.Sin( radian_curve ) );
    }

    private void TargetHoming()
    {
        Vector3 toTarget = _target.transform.position - this.transform.position;


        // Needs _target to be set. Homing ends within one unit of the target in both x and y; a
        // Search shot never stops here.
        if ( toTarget.x < 1f &&
            toTarget.y < 1f &&
            toTarget.x > -1f &&
            toTarget.y > -1f && !Search )
        {//追尾し終わったら直進させる。
            homing = false;

            return;
        }

        curve_vec3 = ( _target.transform.position - this.transform.position ).normalized;

        curve_vec3.y = 0;
        // For example, an offset of (3, 0, 4) normalizes to (0.6, 0, 0.8) and becomes (0.2, 0,
        // 0.8).
        curve_vec3.x /= 3;

        // The target's side is already in curve_vec3.x, so direction is fixed at 1.
        direction = 1;

    }

}
