/*
 * Player button singleton whose object PlayerButtonController assigns to the BtnChange Blackboard
 * variable.
 */
using UnityEngine;

public class PlayerButtonSwitchWeapon : PlayerButton<PlayerButtonSwitchWeapon>
{

}
