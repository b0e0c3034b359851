/*
 * Displays the remaining enemy count of the current stage, read every frame from StageManager as
 * maximum minus kills.
 */
using UnityEngine;

public class BattleEnemyCountLabel : MonoBehaviour
{
    public UILabel enemyNumLabel;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // With 10 enemies and 7 kills it shows 3; once the difference falls below 1 the GameObject
        // deactivates and stops updating.
        if (SingletonMonoBehaviour<StageManager>.instance._CurrentStageMaxEnemyCount - SingletonMonoBehaviour<StageManager>.instance._CurrentStageKillCount >= 1)
        {
            enemyNumLabel.text = (SingletonMonoBehaviour<StageManager>.instance._CurrentStageMaxEnemyCount - SingletonMonoBehaviour<StageManager>.instance._CurrentStageKillCount).ToString();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
