/*
 * Plays one SoundManager sound effect, chosen by SEcategory and SEindex, on any combination of
 * enable, start and disable. While loop is set, Update repeats it every loopTime seconds. When no
 * SoundManager instance exists, it logs an error instead of playing.
 */
using UnityEngine;

/// <summary>
/// SE出力ツール
/// onEnable,onStart,onDisableのタイミングでSEを鳴らす
/// </summary>
public class SoundTools : LordaVik {

    public bool onEnable = false;
    public bool onStart = false;
    public bool onDisable = false;
    public bool loop = false;
    float loop_timer;

    // SE
    public int SEcategory = 1;
    public int SEindex = 1;
    public float loopTime = 1F;

    void Awake()
    {
        // Set only in Awake, so a disable and re-enable keeps the partial loop time.
        loop_timer = 0F;
    }

    void OnEnable()
    {
        if (onEnable)
        {
            PlaySE();
        }
    }

    // Use this for initialization
    void Start()
    {
        if (onStart)
        {
            PlaySE();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!loop) { return; }

        loop_timer += Time.deltaTime;

        if (loop_timer > loopTime)
        {
            PlaySE();

            // Subtracting keeps the leftover time so repeats stay on a loopTime rhythm. For
            // example, loopTime 1 with a timer of 1.05 leaves 0.05.
            loop_timer -= loopTime;
        }
    }


    void OnDisable()
    {
        if (onDisable)
        {
            PlaySE();
        }
    }

    public void PlaySE()
    {
        if (SoundManager.hasInstance)
        {
            SoundManager.instance.PlaySE(SEcategory, SEindex);
        }
        else
        {
            Debug.LogError("サウンドマネージャが存在しなかったため再生できませんでした === category : " + SEcategory + " / index : " + SEindex);
        }
    }

    public void DebugLog(string log)
    {
        Debug.Log(log);
    }
}
