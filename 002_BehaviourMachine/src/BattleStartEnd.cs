/*
 * Plays the open or close animation through UIPlayTween. isStart picks the start or the end
 * player; tweenGroup 1 selects the opening tweens and group 0 the closing ones, and both are
 * always played forward.
 */
using UnityEngine;

public class BattleStartEnd : MonoBehaviour
{
    public UIPlayTween StartPlayTween;
    public UIPlayTween EndPlayTween;

    ///開くアニメーション再生
    public void OpenAnimationPlay(bool isStart)
    {
        if (isStart)
        {
            StartPlayTween.tweenGroup = 1;
            StartPlayTween.Play(true);
        }
        else
        {
            EndPlayTween.tweenGroup = 1;
            EndPlayTween.Play(true);
        }
        
    }

    ///閉じるアニメーション再生
    public void CloseAnimationPlay(bool isStart)
    {
        if (isStart)
        {
            StartPlayTween.tweenGroup = 0;
            StartPlayTween.Play(true);
        }
        else
        {
            EndPlayTween.tweenGroup = 0;
            EndPlayTween.Play(true);
        }
    }
}
