/*
 * On enable, sets the character's super armor flag to _superArmor; the cast requires the character
 * to be a BattleCharacter.
 */
using BehaviourMachine;
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [System.Serializable]
    [NodeInfo(
		category = "Extends/Set/",
		icon = "Animation",
		description = "T"
    )]
    public class SetSuperArmor : CharacterAction
    {
        public bool _superArmor;
        public override void OnEnable()
        {
            base.OnEnable();
            (character as BattleCharacter)._isSuperArmor = _superArmor;
        }
    }
}
