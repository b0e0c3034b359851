/*
 * Animates a pooled coin that hops out, bounces and settles, and can then be collected. OnEnable
 * resets the launch values through OnPoolCreate and starts JumpRoutine. JumpRoutine waits out
 * delay, then each frame moves the object sideways and lifts only the ui child to a simulated
 * height y. CoinManager sets delay and Height after taking the coin from the pool, and CoinSuction
 * reads lifeTime to decide when the coin may be collected. Collected followed by Remove drops the
 * coin from the scattered list and returns it to its pool.
 */
using UnityEngine;
using System.Collections;

public class Coin : LordaVik, IPooledObject
{
    public GameObject ui;
    private Transform ui_transform;

    public GameObject shadow; //影
    private GameObjectPool _pool;
    private Vector3 origin;

    public float speed = 25f;
    private float angle = 75f;
    private float gravity = 60f;

    /// <summary>
    /// Velocity in units per second: x moves the whole object, and y drives the simulated height of
    /// the ui child.
    /// </summary>
    private Vector2 vec = Vector2.zero;

    private float x;
    private float y;

    /// <summary>
    /// Sets the starting height. OnPoolCreate zeroes y, so a value set here only holds if it is set
    /// after OnEnable has run.
    /// </summary>
    public float Height{
        set{
            y = value;
        }
    }

    public float delay; //飛び出すまでの時間

    /// <summary>
    /// Counts only frames after delay has run out, so CoinSuction's age check starts when the coin
    /// actually jumps.
    /// </summary>
    [HideInInspector]
    public float lifeTime;      //存在時間

    public GameObject target;   //吸い込むターゲット

    void Awake()
    {
        ui_transform = ui.transform;
    }

    void OnEnable()
    {
        OnPoolCreate();
        lifeTime = 0f;

        shadow.SetActive(true);

        StartCoroutine(JumpRoutine());
    }

    IEnumerator JumpRoutine()
    {
        while(true)
        {
            if(delay > 0f)
            {
                delay -= Time.deltaTime;
                yield return null;
                continue;
            }

            // Scatter sets the scale to zero, so the coin stays invisible until its delay has
            // passed.
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            if (speed > 0.05f) 
            {
                x += vec.x * Time.deltaTime;
                y += vec.y * Time.deltaTime;

                vec.y -= gravity * Time.deltaTime;

                transform.AddPositionX(vec.x*Time.deltaTime);
                ui_transform.SetLocalPositionY(y > 0f ? y : 0f);

                // On each ground contact the speed keeps 90% and the launch velocity is rebuilt.
                // From a speed of 15 it takes 55 contacts to fall to about 0.046, below the 0.05
                // cut-off that ends the bounce.
                if (y < 0f) 
                {
                    speed *= 0.9f;
                    vec = Vector2.zero;
                    vec.x += speed * Mathf.Cos(0.017444445f*angle);
                    vec.y += speed * Mathf.Sin(0.017444445f*angle);
                }
            } 
            else 
            {
                //既に沈んでいる
                if(ui_transform.localPosition.y != 0)
                {
                    ui_transform.SetLocalPositionY(0);
                }
            }

            lifeTime += Time.deltaTime;

            yield return null;
        }
    }

    void OnPoolCreate()
    {
        target = null;

        speed = Random.Range(14f, 16f);
        angle = Random.Range(75f, 105f);
        x = 0f;
        y = 0f;

        if(ui_transform == null)
            ui_transform = ui.transform;
        ui_transform.localPosition = Vector3.zero;

        vec = Vector2.zero;
        vec.x = speed * Mathf.Cos(0.017444445f*angle);
        vec.y = speed * Mathf.Sin(0.017444445f*angle);

        gameObject.layer = Constants.LAYER_ITEM_BODY;
    }

    public void OnInstantiate(GameObjectPool pool)
    {
        _pool = pool;
    }

    public void Collected()
    {
        CoinManager.instance._ScatteredCoins.Remove(this);
        shadow.SetActive(false);
        // Zero speed sends JumpRoutine into its settled branch, so the coin stops moving on its
        // own while CoinSuction tweens it.
        speed = 0f;
    }

    public void Remove()
    {
        _pool.ReleaseInstance(gameObject, false);
    }
}
