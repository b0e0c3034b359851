/*
 * Plays a sound effect on each detected footstep, using the category, index and delay set on the
 * component.
 */
using UnityEngine;

public class FootPrintSE : FootPrint {

    // Public Members
    public int _Category;
    public int _Index;
    public float _Delay;

    protected override void OnExcute() {
        // サウンドマネージャーがまだ生成されていないときを想定し、
        // 毎回取得しに行くことにする。メモリ強度をとるか安全をとるか…
        SoundManager manager = SingletonMonoBehaviour<SoundManager>.instance;
        if (manager != null) {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(_Category, _Index, _Delay, false, -1, 0.05f);
        } else {
            Debug.LogError("SoundManagerインスタンスを取得できませんでした");
        }
    }
}
