/*
 * A footstep sound that is skipped while the Spine skeleton is playing any animation named in
 * doNotPlaySEAnimationNameList; otherwise it plays just as its base class does.
 */
using UnityEngine;
using Spine;

public class FootPrintSymbolSESelectPlayByAnimationName : FootPrintSymbolSE {

    public SkeletonAnimation skeletonAnimation;
    protected override void OnExcute() {
        // サウンドマネージャーがまだ生成されていないときを想定し、
        // 毎回取得しに行くことにする。メモリ強度をとるか安全をとるか…
        SoundManager manager = SingletonMonoBehaviour<SoundManager>.instance;
        if (manager != null) {
            // The manager check comes first, so a missing manager is logged even during a muted
            // animation.
            if ( CanPlaySE())
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(_Category, _Index, _Delay, false, -1, 0.05f);
        } else {
            Debug.LogError("SoundManagerインスタンスを取得できませんでした");
        }
    }

    // SE再生しないアニメーション名の一覧
    public string[] doNotPlaySEAnimationNameList;
    
    bool CanPlaySE() {
        // Compares the current animation name for an exact string match; an empty list lets every
        // step play.
        foreach(string animation_name in doNotPlaySEAnimationNameList) {
            if (skeletonAnimation.AnimationName == animation_name) {
                return false;
            }
        }
        return true;
    }
}
