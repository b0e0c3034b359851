/*
 * Holds the effect that parts_Rengeki_Tuto shows when a step is missed.
 */
using UnityEngine;

public class parts_Rengeki_Tuto_Miss : MonoBehaviour
{
	public StageEffect _effect_root;
}
