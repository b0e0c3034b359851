/*
 * A per-frame enemy arrow with no sub-stepping. Its attack object is switched on at enable. Each
 * frame it checks for a hit, handles landing or impact, then moves along its angle and curve,
 * easing horizontal speed to zero over _time. The arrow ends when its stay time passes, when it
 * hits something, or when it leaves the camera view by a margin. Ending returns it under its
 * original parent and deactivates it.
 */
using UnityEngine;

/// <summary>
/// ゴブリンAIで出す弓攻撃のため軽く改良した飛び道具スクリプト
/// 将来的にはEnemyBulletのかわりに本スクリプトを適用したい
/// </summary>
public class GoblinArcherBow : MonoBehaviour
{
    public float angle;
    public float speed;
    public float gravity;
    public Vector3 origin;
    public int direction;
    protected Vector3 vec3;
    /// <summary>
    /// Grows only while the body is at or above ground, clamped to _time. It both slows x movement
    /// and increases the rotation multiplier.
    /// </summary>
    private float timeDistance = 0;

    public bool Rise;
    public float _height;
    public float curve;
    Vector3 curve_vec3;
    public float _time = 3;
    public float _stay_time;
    private float _stay_time_Count = 0;

    public EnemyAtk _atkhit_playercheck;
    public bool atkHit_Check = false;
    public bool Hit_vanish;
    public GameObject bulletBody;
    public GameObject[] VanishEffect;
    public GameObject Attack_call;

    private Transform _parent;

    void Awake()
    {
        _parent = transform.parent;

        if (_atkhit_playercheck == null)
        {
            _atkhit_playercheck = Attack_call.GetComponent<EnemyAtk>();
        }
    }

    /// <summary>
    /// Unlike EnemyBullet, the attack object is on for the whole flight; there is no hit window.
    /// </summary>
    void OnEnable()
    {
        if (bulletBody == null) return;

        // 死んだPrefabを置いとくObjectの子から外す　消えちゃうので
        this.transform.parent = BattleStage.instance.transform;
        timeDistance = 0;
        _stay_time_Count = 0;
        atkHit_Check = false;
        Attack_call.SetActive(true);
    }
    void OnDisable()
    {
        _stay_time_Count = 0;
        atkHit_Check = false;
    }

    // 初期化
    public void Initialize()
    {
        _stay_time_Count = 0;
        atkHit_Check = false;
    }

    // 攻撃判定リストにはいったらヒットとする
    protected virtual void AttackHitCheck()
    {
        if (_atkhit_playercheck._BodyCollGroupHitList.Count != 0)
        {
            atkHit_Check = true;
        }
    }
    protected virtual void EndBullet()
    {
        _stay_time_Count = 0;
        atkHit_Check = false;

        transform.parent = _parent;                      //常駐用Objectの子に戻す
        this.gameObject.SetActive(false);
    }

    #region Update

    // アップデート
    public virtual void Update()
    {
        // A negative body height or any hit stops the arrow and hides its effects. A hit ends it
        // at once; a landing ends it after _stay_time.
        AttackHitCheck();
        // 高さ位置が左右を分岐点命中判定が取れたら
        if (bulletBody.transform.localPosition.y < 0 || atkHit_Check)
        {
            _stay_time_Count += Time.deltaTime;
            Attack_call.SetActive(false);
            foreach (GameObject effect in VanishEffect)
            {
                effect.SetActive(false);
            }

            speed = 0;
            // 一定時間をすぎたらまたは弾が何かに命中したら
            if (_stay_time < _stay_time_Count || atkHit_Check)
            {
                foreach (GameObject effect in VanishEffect)
                {
                    effect.SetActive(true);
                }
                EndBullet();
            }
        }

        // Speed is already 0 after a landing or hit, so the movement below then adds nothing.
        SetBallistic();

        // 地面判定なら時間加算をやめる
        if (bulletBody.transform.localPosition.y >= 0)
        {
            timeDistance += Time.deltaTime;
        }
        // 力尽きたら終了
        if (_time < timeDistance)
        {
            timeDistance = _time;
        }

        // x speed falls linearly to zero as timeDistance approaches _time.
        float addX = Time.deltaTime * speed * vec3.x * direction * (1f - timeDistance / _time);

        transform.AddLocalPositionX(addX * curve_vec3.x);
        // Like EnemyBullet, the curve's depth component is split into thirds added to local y and
        // z.
        transform.AddLocalPositionY((Time.deltaTime * speed * curve_vec3.z) / 3);
        transform.AddLocalPositionZ((Time.deltaTime * speed * curve_vec3.z) / 3);

        // The height changes only by speed × sin(angle). The arc comes from angle itself turning
        // downward each frame.
        bulletBody.transform.AddLocalPositionY(Time.deltaTime * speed * vec3.y);

        if (bulletBody.transform.localPosition.y > 0)
        {
            // Each airborne frame, the sine component is reduced by gravity/1000, a per-frame
            // change that is not scaled by deltaTime; gravity 10 lowers it by 0.01. The rotation
            // below is then multiplied by a factor that rises from 1 to 1.4 as timeDistance
            // reaches _time.
            angle = Mathf.Atan2(vec3.y - gravity / 1000, vec3.x) * Mathf.Rad2Deg;     //角度取得
        }
        // 回転
        bulletBody.transform.SetLocalEulerAnglesZ(angle * (1f + timeDistance / (_time * 2.5f)));

        // カメラ外ならば削除 重いから外すかも
        Vector3 camPos = Camera.main.WorldToViewportPoint(transform.position);
        // The view margin is half a screen to either side and below. There is no upper bound, so
        // high arrows are not ended by this check.
        if (camPos.x < -0.5f || camPos.x > 1.5f || camPos.y < -0.5f)
        {
            EndBullet();
        }
    }
    #endregion

    private void SetBallistic()
    {
        float rad = angle * Mathf.Deg2Rad;
        float curveRad = curve * Mathf.Deg2Rad;
        vec3 = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0);
        curve_vec3 = new Vector3(Mathf.Cos(curveRad), 0, Mathf.Sin(curveRad));
    }
}
