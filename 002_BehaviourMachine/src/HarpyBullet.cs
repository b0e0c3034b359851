/*
 * Subclass of EnemyBullet. Instead of spawning a chained bullet, it replays nextEffect at
 * effectShowPosition. On enable it calls HitActivate on its EnemyAtk, and AtkHit uses this class's
 * own isNextWhenAtkHit field.
 */
using UnityEngine;

/// <summary>
/// 攻撃判定オブジェクト追加後のObjectクラスのBulletスクリプト
/// 将来的にはEnemyBulletのかわりに本スクリプトを適用したい
/// </summary>
public class HarpyBullet : EnemyBullet
{
    public GameObject nextEffect;
    public GameObject effectShowPosition;
    public bool isNextWhenAtkHit;

    /// <summary>
    /// Toggling the effect off and then on restarts it.
    /// </summary>
    protected override void NextBullet()
    {
        if( nextEffect != null )
        {
            nextEffect.transform.position = effectShowPosition.transform.position;
            nextEffect.SetActive(false);
            nextEffect.SetActive(true);
        }
    }
    protected override void OnEnable()
    {
		base.OnEnable();

        // When bulletBody is null, the base OnEnable does nothing and HitActivate is skipped.
        if( bulletBody == null )return;

		// バレットが1発の場合は、全射撃が可能なので射撃フラグを立てる
		this._atkhit_playercheck.HitActivate();     //発射フラグ
    }

    // 命中してた時の処理
	protected override void  AtkHit()
    {
        // 命中したら次の弾を出現させる
        if (isNextWhenAtkHit)
        {
            // This reads the isNextWhenAtkHit declared in this class, not the base class field.
            NextBullet();
        }

        // 攻撃を消す
        EndBullet();
    }
}
