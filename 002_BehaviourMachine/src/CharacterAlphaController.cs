/*
 * Fades a scenario character's skeleton and its shadow sprite by a given alpha change over a set
 * time. Execute records both starting alphas and builds an easing, and each Update adds the
 * easing's returned value to the current alphas. OnFinish then sets both to start plus change, so
 * the end value is exact however the frame steps add up. OnFinish also runs on disable and on
 * destroy, and once destroyed the component turns down new Execute calls.
 */
using UnityEngine;

/**
 * @class   CharacterAlphaController
 * @desc    徐々に表示/非表示するやつ
 */
public class CharacterAlphaController : MonoBehaviour
{
    private ScenarioCharacter       targetCharacter;
    private SkeletonAnimation       targetSkeleton;
    private SpriteRenderer          targetShadow;

    private float                   animTime;
    private float                   spendTime;
    private float                   startSkeletonAlpha;
    private float                   startShadowAlpha;
    /// <summary>
    /// Change to apply, not an absolute target: a start alpha of 1.0 with alpha -0.7 ends at 0.3.
    /// </summary>
    private float                   alpha;
    private Easing.EasingType       easingType;
    private Easing                  easingAlpha;
    private bool                    alreadyDestroyFlag;

    /**
     * @fn     normalizedTime
     * @brief  進行度を返す
     */
    public float normalizedTime
    {
        get { return spendTime / animTime; }
    }

    /**
     * @fn     isRunning
     * @brief  実行中かどうかを返す
     */
    public bool isRunning
    {
        get { return normalizedTime < 1.0f; }
    }

    /**
     * @fn     AlreadyDestroyFlag
     * @brief  もう既に破壊された？
     */
    public bool AlreadyDestroyFlag
    {
        get { return alreadyDestroyFlag; }
    }

    /**
     * @fn     Excecute
     * @brief  実行する
     * @param  target       変更するキャラクター
     * @param  target_alpha アルファの変化量
     * @param  anim_time    アニメーションする時間
     * @param  type         どういうイージングにするか
     */
	public bool Excecute(ScenarioCharacter target = null, float target_alpha = 0, float anim_time = 0, Easing.EasingType type = Easing.EasingType.linear)
    {
        // A destroyed controller returns false so the caller knows nothing was started.
        if(alreadyDestroyFlag == true){ return false; }

        targetCharacter = target;
        targetSkeleton  = targetCharacter.GetComponentInChildren<SkeletonAnimation>();
        targetShadow    = targetCharacter.shadow.GetComponent<SpriteRenderer>();

        alpha           = target_alpha;
        animTime        = anim_time;
        easingType      = type;

        // Start values are read here, so a second Execute during a run begins from whatever alpha
        // is current at that moment.
        startSkeletonAlpha  = targetSkeleton.Skeleton.A;
        startShadowAlpha    = targetShadow.color.a;

        easingAlpha = Easing.create(easingType, animTime, alpha);
        spendTime = 0.0f;
        // A zero or negative time applies the final alpha right away instead of waiting for
        // Update.
        if(animTime <= 0.0f){ OnFinish(); }

        return true;
    }

    /**
     * @fn     Update
     * @brief  更新
     */
    void Update()
    {
        if(isRunning == false){ return; }

        spendTime += Time.deltaTime;
        if(normalizedTime >= 1.0f)
        {
            // Clamping makes normalizedTime exactly 1, so isRunning stays false on later frames;
            // this frame's easing step is skipped because OnFinish writes the final value.
            spendTime = animTime;
            OnFinish();
            return;
        }

        float easing_alpha = easingAlpha.Update();
        Color shadow_color = targetShadow.color;

        // The easing result is added on top of the alpha left by earlier frames, so it acts as a
        // per-frame increment.
        targetSkeleton.Skeleton.A  += easing_alpha;
        targetShadow.color          = new Color(shadow_color.r, shadow_color.g, shadow_color.b, shadow_color.a + easing_alpha);
    }

    /**
     * @fn    OnFinish
     * @brief 終了処理
     */
    bool OnFinish()
    {
        Color shadow_color = targetShadow.color;

        // Final values come from the saved starts: a skeleton at 1.0 and a shadow at 0.5, with
        // alpha -0.5, end at 0.5 and 0.0.
        targetSkeleton.Skeleton.A  = startSkeletonAlpha + alpha;
        targetShadow.color          = new Color(shadow_color.r, shadow_color.g, shadow_color.b, startShadowAlpha + alpha);

        return false;
    }

    /**
     * @fn    OnDisable
     * @brief Disableになった時の処理
     */
    void OnDisable()
    {
        OnFinish();
    }

    /**
     * @fn    OnDestroy
     * @brief 破壊された時の処理
     */
    void OnDestroy()
    {
        // 途中で破壊された時などはこっちから呼ばれる。
        OnFinish();
        // Set after the final alpha is applied, so later Execute calls return false.
        alreadyDestroyFlag = true;
    }
}
