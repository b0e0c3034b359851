/*
 * Player button singleton whose object PlayerButtonController assigns to the BtnWeapon Blackboard
 * variable.
 */
using UnityEngine;

public class PlayerButtonWeapon : PlayerButton<PlayerButtonWeapon> 
{


}
