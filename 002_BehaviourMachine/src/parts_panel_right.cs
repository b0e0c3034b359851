using UnityEngine;

/// <summary>
/// パーツ パネル右側.
/// </summary>
public class parts_panel_right : MonoBehaviour
{

}
