using UnityEngine;
/// <summary>
/// UI.
/// </summary>
public class dialog_body_ScenarioQuest_Help : MonoBehaviour
{
}
