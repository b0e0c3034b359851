/*
 * Points the inherited message at the tutorial enemy chosen by a fixed id, and applies
 * fukidashiOffset as an extra message position before the base OnInit runs.
 */
using UnityEngine;

public class TutorialCommand_RedDragonSetMessage : Command_SetMessage
{
    public Vector3 fukidashiOffset;

    public override bool OnInit()
    {
        var enemyId = 20000000;

        var enemy = TutorialBattleStage.instance.SelectEnemy(enemyId);
        target = enemy.gameObject;
        SingletonMonoBehaviour<Panel_Scenario>.instance.SetMessageAddPosition(fukidashiOffset);

        return base.OnInit();
    }

}
