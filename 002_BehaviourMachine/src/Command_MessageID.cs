/*
 * Sets the message start id on the scenario manager, or on the tutorial manager when there is
 * none, resets that manager's message count to zero, and finishes at once.
 */
using UnityEngine;

//メッセージの開始idをセットする
public class Command_MessageID : CommandCompornent
{
    public int id;

	public override bool OnInit()
    {
        if(ScenarioSceneManager.instance != null)
        {
            ScenarioSceneManager.instance.MessageStartId = id;
            ScenarioSceneManager.instance.MessageIdCount = 0;
        }
        else if(TutorialSceneManager.instance != null)
        {
            TutorialSceneManager.instance.MessageStartId = id;
            TutorialSceneManager.instance.MessageIdCount = 0;
        }

        return true;
    }
}
