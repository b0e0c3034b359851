using UnityEngine;
/// <summary>
/// UI.
/// </summary>
public class dialog_body_CacheClear : MonoBehaviour
{
}
