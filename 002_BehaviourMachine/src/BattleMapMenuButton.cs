/*
 * Empty MonoBehaviour with no fields or methods, used only as a marker component.
 */
using UnityEngine;

public class BattleMapMenuButton : MonoBehaviour {
}
