/*
 * Shows one banner from a list of image paths and moves through the list on a timer or on arrow
 * taps, with a 0.2-second slide and fade. current_index is the shared cursor: Banner reads it to
 * pick what a tap opens and resets it on every refresh. Two stacked instances take roles: the
 * overlay parent's timer alternates FadeOut and FadeIn, each of which calls Banner.ChangeImage to
 * run the opposite fade on the child, so the pair cross-fades. An instance with neither role
 * slides right on its own timer.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class BannerImage : LateManagedExecInEdit
{
    [ReadOnly]
    public DownloadImage _Image;

		/// <summary>
		/// Set while a slide runs, so further arrow taps are ignored until the incoming image has
		/// settled.
		/// </summary>
		private bool arrow_btn_active;
    private float autoNextTimeCount;

    public UIButton _BtnL, _BtnR;
    public bool _PixelPerfect;

    [ReadOnly]
    public List<string> _BannerImagePathList = new List<string>();

    public bool isOverlayParent;
    public bool isOverlayChild;

    // 現在の配列番号
    public int current_index = 2;


    /// <summary>
    /// Seconds between automatic advances; replaced by the banner's inverval on arrow and fade
    /// calls.
    /// </summary>
    public float waitTime = 5f;


    protected override void OnEnableRun()
    {
        base.OnEnableRun();
        if (!_Image) _Image = GetComponent<DownloadImage>();
    }

    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();
        if (_BtnL)
        {
            _BtnL.SetOnClick(OnLeftArrow);
        }
        if (_BtnR)
        {
            _BtnR.SetOnClick(OnRightArrow);
        }
    }

    public void SetBannerPathList(string[] aStrPathArr)
    {
        // An empty array is logged and ignored, leaving the previous list and image in place.
        if (aStrPathArr.Length == 0)
        {
            Debug.LogError("aStrPathArr.Length == 0");
			return;
		}
		_BannerImagePathList.Clear();

		_BannerImagePathList.AddRange(aStrPathArr);

        _Image.SetImagePath(aStrPathArr[0]);
        _Image.LoadStart(() =>
        {
            // Pixel-perfect sizing waits for the load callback, when the texture is available.
            if (_PixelPerfect)
                _Image.texture.MakePixelPerfect();
        });
    }

	protected override void UpdateRun()
	{
		// Nothing runs until a path list arrives; the timer also pauses while the player runs or
		// gacha plays.
		if (_BannerImagePathList.Count == 0)
			return;

        if( PlayerSeed.isPlayerRunning )
        {
            return;
        }
        if (Panel_GachaFx.isInGachaScene) return;  

		// The timer keeps counting past waitTime until FadeIn, FadeOut or an arrow resets it; the
		// child relies on the parent reaching it through Banner.
		if ((autoNextTimeCount += Time.deltaTime) > waitTime)
		{
            if (isOverlayParent)
            {
                var parentWidget = _Image.GetComponent<UIWidget>();
                // A visible parent fades out while the child fades in; a hidden parent fades in
                // while the child fades out. With both starting at index 0 and no town UI body
                // open, the images shown run 0 (parent), 1 (child), 2 (parent), because each fade
                // also moves that image's index on.
                if (parentWidget.alpha > 0)
                    FadeOut();
                else
                    FadeIn();
            }
            else if (!isOverlayChild)
            {
                OnRightArrow();
            }

		}
	}

    private void IncreaseIndex()
    {
        // Wraps to 0 from the last entry: with 3 paths, index 2 becomes 0. The <= test also sends
        // an index beyond the list to 0.
        if (_BannerImagePathList.Count - 1 <= current_index)
        {
            // 最後の画像の時すぐに1枚目に戻る
            current_index = 0;
        }
        else
        {
            current_index++;
        }
    }

    private void DecreaseIndex()
    {
        // With 3 paths, index 0 wraps to 2.
        if (current_index <= 0)
        {
            // 1枚目の時すぐに最後に戻る
            current_index = (_BannerImagePathList.Count - 1);
        }
        else
        {
            current_index--;
        }
    }

    public void OnRightArrow()
    {
        if (arrow_btn_active)
        {
            return;
        }
        arrow_btn_active = true;
        // Takes the display time of the banner being left, before the index moves.
        if (Banner.instance != null && current_index < Banner.instance.mBannerList.Count)
        {
            waitTime = Banner.instance.mBannerList[current_index].inverval;
        }

        var spos = Vector3.zero;
        // The current image slides from x 0 out to +100 while fading to 0, then the next one
        // enters from -100 to 0 while fading to 1.
        MoveImage(_Image, spos + new Vector3(+100, 0), -100,false, LeanTweenType.easeInQuad, () =>
        {
            _Image.transform.localPosition = spos;
            IncreaseIndex();

            System.Action calFunc = () => {
                MoveImage(_Image, spos, -100, true, LeanTweenType.easeOutQuad, () =>
                {
                    arrow_btn_active = false;

                });
                if (_PixelPerfect)
                    _Image.texture.MakePixelPerfect();
            };

            _Image.SetImagePath(_BannerImagePathList[current_index]);
            // The slide in waits for the image load, and the lock is released only once that slide
            // ends.
            _Image.LoadStart(calFunc);
        });

        autoNextTimeCount = 0f;
    }

    // Image移動アニメーション
    public void MoveImage(DownloadImage obj, Vector3 sPos, float value, bool fadeIn, LeanTweenType easeType, System.Action OnFinish )
    {
        var uiWidget = obj.GetComponent<UIWidget>();

        // Cancelling first stops any earlier alpha or move tween on this image, so a new slide
        // doesn't fight a running one.
        LeanTween.cancel(obj.gameObject);
        LeanTween.value(obj.gameObject, (alpha) =>
        {
            uiWidget.alpha = alpha;
        }, fadeIn ? 0 : 1, fadeIn ? 1 : 0, 0.2f).setEase(easeType);

        obj.transform.SetLocalPositionX(sPos.x + value);

        // OnFinish rides on the move tween; both tweens last 0.2 seconds.
        LeanTween.moveLocalX(obj.gameObject, sPos.x, 0.2f).setEase(easeType).setOnComplete(OnFinish);
    }

    public void OnLeftArrow()
    {
        if (arrow_btn_active)
        {
            return;
        }
        arrow_btn_active = true;

        var spos = Vector3.zero;
        // Mirrors the right arrow: out to -100, with the previous image coming in from +100;
        // waitTime is left unchanged.
        MoveImage(_Image, spos + new Vector3(-100, 0), +100,false, LeanTweenType.easeInQuad, () =>
        {
            _Image.transform.localPosition = spos;
            DecreaseIndex();

            System.Action calFunc = () => {
                MoveImage(_Image, spos, +100, true, LeanTweenType.easeOutQuad, () =>
                {
                    arrow_btn_active = false;
                });
                if (_PixelPerfect)
                    _Image.texture.MakePixelPerfect();
            };

            _Image.SetImagePath(_BannerImagePathList[current_index]);
            _Image.LoadStart(calFunc);
        });

        autoNextTimeCount = 0f;
    }


    public void FadeIn()
    {
        // Only the parent forwards, so the child fade this triggers doesn't call back.
        if (isOverlayParent)
            Banner.instance.ChangeImage(this, true);

        if (Banner.instance != null)
        {
            waitTime = Banner.instance.mBannerList[current_index].inverval;
        }

        var spos = Vector3.zero;
        _Image.transform.localPosition = spos;
        // The index moves on before loading, so each fade in shows the entry after the last one
        // this image held.
        IncreaseIndex();

        System.Action calFunc = () => {
            
            // With a town UI body open, the new image loads but its alpha is not raised.
            if (TownUIManager.instance._UIBodyCur == null) {
                MoveImage(_Image, spos, -100, true, LeanTweenType.easeOutQuad, null);

                if (_PixelPerfect) {
                    _Image.texture.MakePixelPerfect();
                }
            } 
            
        };

        _Image.SetImagePath(_BannerImagePathList[current_index]);
        _Image.LoadStart(calFunc);
        
        autoNextTimeCount = 0f;
    }


    public void FadeOut()
    {
        if (isOverlayParent)
            Banner.instance.ChangeImage(this, false);

        var spos = Vector3.zero;

        // With a town UI body open nothing fades and the index stays; otherwise, once faded out,
        // it advances and preloads the next path while invisible.
        if (TownUIManager.instance._UIBodyCur == null) {
            MoveImage(_Image, spos + new Vector3(+100, 0), -100, false, LeanTweenType.easeInQuad, () => {
                _Image.transform.localPosition = spos;
                IncreaseIndex();

                _Image.SetImagePath(_BannerImagePathList[current_index]);
                _Image.LoadStart(null);
                
            });
        }
        
        autoNextTimeCount = 0f;
    }
}
