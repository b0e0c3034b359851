/*
 * Starts the command chain on forkTo as a fork, whose end does not pause the scenario, and lets
 * this chain continue in the same frame.
 */
using UnityEngine;

/**
* @class   Command_Fork
* @brief   分岐へフローを分割するコマンドクラス
*/
public class Command_Fork : CommandCompornent
{
    [Tooltip("分岐先")]
    public GameObject forkTo;

    /**
     * @fn OnInit
     * @brief 通常更新初期化
     */
    public override bool OnInit()
    {
        if (!forkTo)
        {
            // A missing target is logged and skipped, and the chain still continues.
            Debug.LogError("fork object is null.", this.gameObject);
            return true;
        }

        //分岐先でコマンド実行
        CommandCompornent.StartCommandChain(forkTo, true);
        return true;
    }
}
