/*
 * Drives the options panel: it caches its widgets, loads saved BGM, SE and visible-player values
 * into sliders, and pushes each slider change straight to the sound manager or player list.
 * Development builds keep the purchase alert toggle in PlayerPrefs, and other builds keep it in
 * the GameLib setting. The switcher shows the button that would flip the current state. Values
 * return to PlayerPrefs only when the town UI closes everything, through CloseOption.
 */
using System;
using QuaviNex;
using UniRx;
using UnityEngine;

public class parts_body_option : UIParts2 {

    private SwitcherRoot switcherRootAlert;

    private UIButton alertOnButton;
    private UIButton alertOffButton;

    /// <summary>
    /// GamelibHelper
    /// </summary>
    private QuaviNex.PurchaseAlertSetting gglAlertSetting;

    private UISlider bgmSlider;
    private UISlider seSlider;
    private UISlider personsSlider;

    private UILabel bgmNumLabel;
    private UILabel seNumLabel;

    private int playerCount;

    protected override void StartRun()
    {
        base.StartRun();

        // Each lookup runs only while its field is still null, so a repeat StartRun reuses the
        // widgets found first.
        if (switcherRootAlert == null)
        {
            switcherRootAlert = _SwitcherRootDic["swt_OnOff"];
        }

        if (alertOnButton == null)
        {
            alertOnButton = _UIButtonDic["btn_On"];
        }

        if (alertOffButton == null)
        {
            alertOffButton = _UIButtonDic["btn_Off"];
        }

        if (bgmSlider == null)
        {
            bgmSlider = _UISliderDic["BgmSlider"];
        }

        if (seSlider == null)
        {
            seSlider = _UISliderDic["SeSlider"];
        }

        if (personsSlider == null)
        {
            personsSlider = _UISliderDic["PersonsSlider"];
        }

        if (bgmNumLabel == null)
        {
            bgmNumLabel = _UILabelDic["Label_BGM_Num"];
        }

        if (seNumLabel == null)
        {
            seNumLabel = _UILabelDic["Label_SE_Num"];
        }

        // ボタンスイッチ
        alertOnButton.SetOnClick(() =>
        {
            AlertOnButton();
        });

        alertOffButton.SetOnClick(() =>
        {
            AlertOffButton();
        });

        // サウンド音量設定
        bgmSlider.value = ToSliderValue(PlayerPrefs.GetFloat("BGM_VOLUME", 0.35f), 0.35f);
        // Saved values are volumes, not slider positions, so they go through ToSliderValue with
        // the same center used when they were saved.
        seSlider.value = ToSliderValue(PlayerPrefs.GetFloat("SE_VOLUME", 0.75f), 0.75f);
        // Stored player counts run from 2 to 8 and map linearly onto 0..1, so the default 5 gives
        // 0.5.
        personsSlider.value = (PlayerPrefs.GetInt("PERSON_VALUE", 5) - 2) / 6f;

        // ObserveEveryValueChanged emits the starting value and then each change, so the label and
        // volume are set as soon as this subscribes. The label shows the slider percent, not the
        // volume: at 0.5 it reads 50 while BGM plays at 0.35.
        bgmSlider.ObserveEveryValueChanged(x => x.value).Subscribe(_ =>
        {
            // Label更新
            bgmNumLabel.text = ((int) (bgmSlider.value * 100)).ToString();
            // サウンド音量設定変更
            SingletonMonoBehaviour<SoundManager>.instance.SetBgmVolume(ToVolumeValue(bgmSlider.value, 0.35f));
        });

        seSlider.ObserveEveryValueChanged(x => x.value).Subscribe(_ =>
        {
            // Label更新
            seNumLabel.text = ((int) (seSlider.value * 100)).ToString();
            // サウンド音量設定変更
            SingletonMonoBehaviour<SoundManager>.instance.SetSeVolume(ToVolumeValue(seSlider.value, 0.75f));
        });

        personsSlider.ObserveEveryValueChanged(x => x.value).Subscribe(_ =>
        {
            // 表示人数設定変更
            var value = personsSlider.value / 0.2f;
            // The slider is cut into steps of 0.2: 0 gives 2 players, otherwise the truncated step
            // plus 3, so 0.5 gives 2.5 and then 5, and 1 gives 8.
            if (value == 0) playerCount = 2;
            else
                playerCount = (int) value + 3;

            SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance.SetShowPlayerCount(playerCount);
        });

        // Registering CloseOption here is what saves the slider values when the town UI closes all
        // panels.
        SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(CloseOption);

        if (BuildEnvironment.isDevelopBuild)
        {
            // A stored value above 0 means alerts are off; firstFlag skips the click sound for
            // this first sync.
            var t = PlayerPrefs.GetInt("ALERT_CONFIRM_OPTION", 1);
            if (t > 0) AlertOffButton(firstFlag: true);
            else AlertOnButton(firstFlag: true);
        }
        else
        {
            // The fetched setting is kept in gglAlertSetting, the object that both toggle methods
            // change and send back. AlertPurchase true shows btn_Off.
            GameLibHelper.GetPurchaseAlertSetting(
                // success
                (setting) =>
                {
                    gglAlertSetting = setting;
                    if (setting.AlertPurchase)
                    {
                        switcherRootAlert.Activate("btn_Off");
                    }
                    else
                    {
                        switcherRootAlert.Activate("btn_On");
                    }
                },
                // fail
                (code, error) =>
                {
                    Debug.LogError("Gamelibから課金アラート設定の取得に失敗しました");
                    Debug.LogError("[" + code + "] " + error);
                }
            );
        }
    }

    private void AlertOnButton(bool firstFlag = false)
    {
        if (!firstFlag)
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        }

        if (BuildEnvironment.isDevelopBuild)
        {
            PlayerPrefs.SetInt("ALERT_CONFIRM_OPTION", 0);
            switcherRootAlert.Activate("btn_Off");
        }
        else
        {
            // The switcher moves only in the success callback, so a failed save leaves the shown
            // state unchanged and just logs the error code.
            gglAlertSetting.AlertPurchase = true;
            GameLibHelper.SetPurchaseAlertSetting(gglAlertSetting,
                () => { switcherRootAlert.Activate("btn_Off"); },
                (code, error) =>
                {
                    Debug.LogError("Gamelibから課金アラート設定に失敗しました");
                    Debug.LogError("[" + code + "] " + error);
                }
            );
        }
    }

    private void AlertOffButton(bool firstFlag = false)
    {
        if (!firstFlag)
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        }

        if (BuildEnvironment.isDevelopBuild)
        {
            PlayerPrefs.SetInt("ALERT_CONFIRM_OPTION", 1);
            switcherRootAlert.Activate("btn_On");
        }
        else
        {
            gglAlertSetting.AlertPurchase = false;
            GameLibHelper.SetPurchaseAlertSetting(gglAlertSetting,
                () => { switcherRootAlert.Activate("btn_On"); },
                (code, error) =>
                {
                    Debug.LogError("Gamelibから課金アラート設定に失敗しました");
                    Debug.LogError("[" + code + "] " + error);
                });
        }
    }

    /// <summary>
    /// 各値の保存
    /// </summary>
    private void CloseOption()
    {
        // A BGM slider at 0.75 saves 0.675, which ToSliderValue turns back into 0.75 the next time
        // the panel opens.
        PlayerPrefs.SetFloat("BGM_VOLUME", ToVolumeValue(bgmSlider.value, 0.35f));
        PlayerPrefs.SetFloat("SE_VOLUME", ToVolumeValue(seSlider.value, 0.75f));
        PlayerPrefs.SetInt("PERSON_VALUE", playerCount);
    }

    /// <summary>
    /// 音量→sliderのvalue変換
    /// </summary>
    /// <param name="currentVolume"></param>
    /// <param name="centerValue">sliderの値50%の際の音量</param>
    /// <returns></returns>
    public static float ToSliderValue(float currentVolume, float centerValue)
    {
        // Volumes up to centerValue fill the lower half of the slider and the rest fill the upper
        // half. With center 0.35, a volume of 0.175 gives 0.25 and 0.675 gives 0.75.
        if (currentVolume > centerValue)
        {
            return (currentVolume - centerValue) / (1 - centerValue) * 0.5f + 0.5f;
        }
        return currentVolume / centerValue * 0.5f;
    }

    /// <summary>
    /// sliderのvalue→音量変換
    /// </summary>
    /// <param name="currentSliderValue"></param>
    /// <param name="centerValue">sliderの値50%の際の音量</param>
    /// <returns></returns>
    public static float ToVolumeValue(float currentSliderValue, float centerValue)
    {
        // This is the inverse of ToSliderValue. With center 0.75, slider 0.25 gives 0.375 and
        // slider 0.75 gives 0.875, and 0.5 returns centerValue.
        if (currentSliderValue > 0.5f)
        {
            return (currentSliderValue - 0.5f) / 0.5f * (1 - centerValue) + centerValue;
        }
        return currentSliderValue / 0.5f * centerValue;    
    }
}
