/*
 * Player button singleton whose object PlayerButtonController assigns to the BtnNormal Blackboard
 * variable.
 */
using UnityEngine;

public class PlayerButtonNormal : PlayerButton<PlayerButtonNormal>
{

}
