/*
 * A bomb that first falls from where it was placed down to Ground. It then bounces with shrinking
 * peaks until a peak falls within Bounce_limit of the ground. Once landed, it rolls along RollVec
 * and counts ExplosiveTime down. After that it shows the explosion and attack for EraseTime, then
 * restores itself and deactivates under its original parent. Update works on a copy of the local
 * position and writes it back once per frame.
 */
using UnityEngine;

/// <summary>
/// アイアンゴーレムの解体技で置かれる爆弾スクリプト
/// 設置後少し遅れて小さく跳ねて地面に着地(着地後に一定時間小さく跳ねて遊ぶ)
/// 10秒立っても何もしなければ爆発(地面に落ちていない間はカウントしない)
/// </summary>
public class IronGolemBomb : MonoBehaviour
{
    public GameObject Attack_call;
    public GameObject Bomb;
    public GameObject ExplosiveEffect;
    public GameObject Shadow;

    /// <summary>
    /// Index into RollVec: 0 rolls left and 1 rolls right.
    /// </summary>
    [Tooltip("左,右")]
    public int RollVecNum;

    public float FallSpeed;		// 落下速度
    public float MoveScale;		// 転がる速度
    public float RollScale;		// 回転量
    public float ExplosiveTime;	// 起爆までの時間
	/// <summary>
	/// The bouncing stops when the next peak is at or below Ground plus this value.
	/// </summary>
	public float Bounce_limit;	// 飛び跳ねをやめる高さ(地面の高さ + ここに設定した値)
	public float EraseTime;		// 消えるまでの時間

	private float EraseTimer = 0;	// 消えるまでの時間をmicsecondで消化するため

    public float Ground;				// 地面の高さ
    public float Bounce_Multiply;		// 飛び跳ねる高さの倍率
    public float FallSpeed_Damping;	// 落下速度の減衰率(着地後飛び跳ねる速度に影響する)

    /// <summary>
    /// The target height of the current bounce peak. It is recomputed at each peak by scaling with
    /// Bounce_Multiply.
    /// </summary>
    private float Bounce;				// 飛び跳ねる高さを管理(基本何も弄らなくていい)

    private bool IsTouchGround;
    private float StartY;
    private bool Falling;

    private bool IsBounding;

    private bool Explosing;

    private bool SetStartY;

    Vector3 Pos;
    Quaternion Rot;
    Transform Parent;

    private Vector3[] RollVec    = new Vector3[]
    {
        Vector3.left,
        Vector3.right
    };

    void Awake()
    {
        Parent = transform.parent;
    }

    void OnEnable()
    {
        Initialize();
    }

    /// <summary>
    /// フィールドに残り続けないように決められた位置を経由してから削除
    /// </summary>
    void Initialize()
    {
        // Moves the bomb under BattleStage and clears every motion and explosion flag.
        // ExplosiveTime is not restored here.
        transform.parent = BattleStage.instance.transform;
        Bounce = 0;
        EraseTimer = 0;
        IsTouchGround = false;
        Falling = false;
        IsBounding = false;
        Explosing = false;
        SetStartY = false;
        Bomb.SetVisible(true);
    }

    // アップデート
    public virtual void Update()
    {
        // The start height is taken from the first Update after enable, not in OnEnable.
        Pos = transform.localPosition;

        // 設定タイミングは限定しないのでここに(最初に設置されたY座標を確認するため)
        if (!SetStartY)
        {
            StartY = Pos.y;
            SetStartY = true;
        }

        FirstFall();

        Bound();

        Rolling();

        Explosive();

        ProjectionShadow();

        // 奥行きの調整
        Pos.z = Pos.y;

        // Depth is tied to height: z = y on each write.
        transform.localPosition = Pos;
    }

    private void FirstFall()
    {
        // まだ着地してないなら落下させる
        if (!IsTouchGround && Fall())
        {
            // With Ground 0, StartY 2 and Bounce_Multiply 0.5, the first peak is 1. Each later
            // peak is Ground + Bounce × 0.5, so 0.5, then 0.25.
            IsTouchGround = true;
            IsBounding = true;

            // 小さく跳ねさせるので、落下した高さに応じて(跳ねる最初の高さ)を決める
            Bounce = Ground + StartY * Bounce_Multiply;
        }
    }
    // __/ \__のような動き
    private bool Fall()
    {
        // Returns true on reaching or passing Ground, and clamps the height there.
        Pos.y -= FallSpeed * Time.deltaTime;

        // _
        if (Pos.y < Ground)
        {
            Pos.y = Ground;

            // 地面についたらTrueを返す
            return true;
        }
        else
        {
            return false;
        }
    }
    private void Bound()
    {
        // 着地後、上記のうごきを始める
        if (IsBounding && IsTouchGround)
        {
            if (!Falling)
            {
                // /\
                if (Pos.y <= Bounce)
                {
                    // It rises at FallSpeed / FallSpeed_Damping; a larger damping gives a slower
                    // rise.
                    Pos.y += (FallSpeed / FallSpeed_Damping) * Time.deltaTime;
                }
                // __
                else
                {
                    // The next peak is reduced here, at the top of each bounce. With a limit of
                    // 0.3 in the example above, the landing after the 0.5 peak finds Bounce at
                    // 0.25 and stops the bouncing.
                    Falling = true;

                    // 跳ねる高さを減らし始める
                    Bounce = Ground + Bounce * Bounce_Multiply ;
                }
            }
            else if (Fall())
            {
                // ほとんど限界まで跳ねたら停止
                if (Bounce <= Ground + Bounce_limit)
                {
                    IsBounding = false;
                }
                else
                {
                    Falling = false;
                }
            }
        }
    }
    private void Rolling()
    {
        if (!Explosing && IsTouchGround)
        {
            // Rolling and the fuse both run only after the first landing and until the explosion
            // starts.
            Pos.x += RollVec[RollVecNum].x * MoveScale * Time.deltaTime;

            // The spin axis is the negated roll x, so the rotation direction follows the roll
            // direction.
            Bomb.transform.Rotate(new Vector3(0, 0, -RollVec[RollVecNum].x), RollScale * Time.deltaTime);

			// 起爆までの時間計測
            // 時間が来たら爆発
            if (ExplosiveTime <= 0)
                Explosing = true;
            else
                ExplosiveTime -= Time.deltaTime;
        }
    }

    private void Explosive()
    {
        if (Explosing)
        {
            ExplosiveEffect.SetActive(true);
            Attack_call.SetActive(true);
            Bomb.SetVisible(false);

			// The explosion and attack stay on for EraseTime seconds. The bomb mesh is then made
			// visible again for reuse before the object is deactivated.
			if (EraseTimer >= EraseTime)
			{
				Bomb.SetVisible(true);
				ExplosiveEffect.SetActive(false);
				Attack_call.SetActive(false);
				transform.parent = Parent;
				this.gameObject.SetActive(false);
			}
			else
			{
				EraseTimer += Time.deltaTime;
			}
        }
    }

    /// <summary>
    /// とりあえず無理やりだけど地面と着地点の距離によって尻尾の影の位置を動かす
    /// 反射して影を作る仕組みもあるけど上から照らしてるっぽい？
    /// </summary>
    private void ProjectionShadow()
    {
        // The shadow is offset in both local y and z by minus the bomb's height plus |Ground -
        // 0.4|, keeping it below the bomb with the same y-to-z depth convention.
        Shadow.transform.localPosition = new Vector3
        (
            Bomb.transform.localPosition.x,
            // 真上からの光テイストにする(地面の高さだけをのぞいた距離の大きさで小さく跳ねるので 地面の高さ + -0.4f してそれが Bounce_losine超えてる間移動させる)
            -(Pos.y + Mathf.Abs(Ground + -0.4f)),
            -(Pos.y + Mathf.Abs(Ground + -0.4f))
        );
    }
}
