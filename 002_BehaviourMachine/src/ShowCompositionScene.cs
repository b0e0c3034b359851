/*
 * Declares an empty component that can be attached but adds no behaviour.
 */
using UnityEngine;

public class ShowCompositionScene : MonoBehaviour {
}
