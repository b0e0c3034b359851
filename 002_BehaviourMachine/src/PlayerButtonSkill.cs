/*
 * Player button singleton whose object PlayerButtonController assigns to the BtnSkill Blackboard
 * variable.
 */
using UnityEngine;

public class PlayerButtonSkill : PlayerButton<PlayerButtonSkill> 
{


}
