using UnityEngine;
/// <summary>
/// UI.
/// </summary>
public class dialog_body_LimitQuest_Help : MonoBehaviour
{
}
