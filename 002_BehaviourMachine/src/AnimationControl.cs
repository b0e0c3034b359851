/*
 * Tracks which clip a legacy Animation component is playing and, while _End is set, detects the
 * frame where playback wraps past the end of a cycle. On that frame it sets the GameObject active
 * or inactive from _ActiveOnAnimationEnd and fires _OnAnimationEnd once. UpdateRun re-resolves the
 * current clip only when the cached one stops playing, records this frame's normalized time for
 * next frame's comparison, and applies _Speed when _SpeedControl is on. OnDisableRun restores
 * every flag, callback and cached clip to its starting value, so a re-enabled object begins from
 * the same state.
 */
using System;
using UnityEngine;

public class AnimationControl : DefaultManagedExecInEdit
{
    public bool _End;
    public float _Speed = 1f;
    public bool _SpeedControl;
    public bool _ActiveOnAnimationEnd = true;
    private Animation _Animation;
    private float _LastNormalizedTime;

    /// <summary>
    /// アニメーションが終わったタイミングで実行される処理
    /// </summary>
    public Action _OnAnimationEnd;

    /// <summary>
    /// 1つ前にアニメーションしているアニメーションクリップ情報
    /// </summary>
    public AnimationClip _LastCurAni;

    /// <summary>
    /// 現在アニメーションしているアニメーションクリップ情報
    /// </summary>
    public AnimationClip _CurAni;

    /// <summary>
    /// 再生しているプレイヤーのアニメーション.
    /// </summary>
    public PlayerCharacter _player;

    protected override void AwakeRun()
    {
        // Cached once here; UpdateRun indexes it without a null check, so the GameObject needs an
        // Animation component.
        _Animation = GetComponent<Animation>();
    }

    protected override void OnDisableRun()
    {
        base.OnDisableRun();

        _End = false;
        _SpeedControl = false;
        _Speed = 1f;
        _LastNormalizedTime = 0f;
        _OnAnimationEnd = null;
        _LastCurAni = null;
        _CurAni = null;
        _ActiveOnAnimationEnd = true;
    }

    protected override void UpdateRun()
    {
        using(new ProfilerSampler("AnimationController.UpdateRun Front")) {
            if (_CurAni != null) {
                // A full rescan of the states happens only when the cached clip has stopped, not
                // every frame.
                if (!_Animation.IsPlaying(_CurAni.name)) {
                    _CurAni = GetCurAnimationClip(_Animation);
                }
            } else {
                _CurAni = GetCurAnimationClip(_Animation);
            }

            if (_CurAni == null) {
                // アニメーションがなくてもアニメーション終了の処理行う為。so加工時はAnimationControlが必要ない。Controllerのみが必要。
                if (_player != null) {
                }

                return;
            }

            if (_LastCurAni != _CurAni) {
                _LastCurAni = _CurAni;
            }
        }

        using(new ProfilerSampler("AnimationController.UpdateRun Back")) {
            if (_End) {
                // A wrap is a fractional time that was in the upper half last frame and is in the
                // lower half now. For example, last 0.93 and now 1.04 (fraction 0.04) counts as
                // one finished cycle.
                var normalizedTimeFrac = (_Animation[_CurAni.name].normalizedTime) % 1f;
                var lastNormalizedTimeFrac = (_LastNormalizedTime) % 1f;

                if (0f <= normalizedTimeFrac && normalizedTimeFrac < 0.5f && 0.5f <= lastNormalizedTimeFrac &&
                    lastNormalizedTimeFrac < 1f) {
                    // Copied to a local before SetActive, so the callback still runs if
                    // deactivation clears the field.
                    var onAnimationEnd = _OnAnimationEnd;
                    gameObject.SetActive(_ActiveOnAnimationEnd);
                    _End = false;

                    if (onAnimationEnd != null) {
                        onAnimationEnd();
                        _OnAnimationEnd = null;
                    }

                    // The callback or the deactivation may have cleared _CurAni, and the lines
                    // below index the Animation by its name.
                    if (_CurAni == null) {
                        return;
                    }
                }
            }

            // Stored raw rather than mod 1, because the next frame reduces it with % 1f.
            _LastNormalizedTime = _Animation[_CurAni.name].normalizedTime;
            if (_SpeedControl) {
                _Animation[_CurAni.name].speed = _Speed;
            }
        }
    }

    /// <summary>
    /// Walks the states in enumeration order and returns the clip of the first one reported as
    /// playing, or null if none is. When several states play at once, only the first one found is
    /// returned.
    /// </summary>
    public static AnimationClip GetCurAnimationClip(Animation aAnimation)
    {
        foreach (AnimationState lAnimationState in aAnimation) {
            if (aAnimation.IsPlaying(lAnimationState.name)) {
                return lAnimationState.clip;
            }
        }

        return null;
    }
}
