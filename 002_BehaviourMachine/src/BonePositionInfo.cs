/*
 * Holds Transform references to hand, elbow and weapon points, set in the inspector. The class has
 * no logic of its own.
 */
using UnityEngine;

public class BonePositionInfo : MonoBehaviour
{
	public Transform r_hand_elbow;
	public Transform r_hand_tip;
	public Transform r_weapon;
	
	public Transform r_weapon_top;
	
	public Transform l_hand_elbow;
	public Transform l_hand_tip;
}
