/*
 * Node whose Update returns Success on every tick, so it completes as soon as it runs. It holds
 * isMain and type settings and builds the names of the flags for held attack buttons.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "Animation",
        description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
        url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html")]
    public class WeaponGate : CharacterAction
    {
        public bool isMain;
        public EquipWeaponType type;

        /// <summary>
        /// キーを押し続けている間trueになるフラグ名
        /// </summary>
        private string _isPressedFlagKey_Main
        {
            get
            {
                // Enum ToString gives the member name, so this returns is_pressed_flag_mainAtk;
                // the sub key is built the same way from subAtk.
                return "is_pressed_flag_" + ButtonType.mainAtk.ToString();
            }
        }

        /// <summary>
        /// キーを押し続けている間trueになるフラグ名
        /// </summary>
        private string _isPressedFlagKey_Sub
        {
            get
            {
                return "is_pressed_flag_" + ButtonType.subAtk.ToString();
            }
        }

        public WeaponGate()
        {
        }

        public override Status Update()
        {
            return Status.Success;
        }
    }
}
