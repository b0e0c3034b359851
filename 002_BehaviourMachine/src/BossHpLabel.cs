/*
 * Shows a boss name and fills a progress bar with current over maximum HP, so 250 of 1000 gives
 * 0.25.
 */
using UnityEngine;

public class BossHpLabel : MonoBehaviour
{

    //ボスのUI
    public UILabel bossNameLabel;
    public UIProgressBar bossSlider;
    
    public int nowBossHP;

    public int maxBossHp;

    public void SetBossLabel(string bossName, int nowBossHp, int maxBossHp)
    {

        bossNameLabel.text = bossName;
        bossSlider.value = (float)nowBossHp / maxBossHp;

    }
}
