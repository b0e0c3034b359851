/*
 * Builds the animation name for players by putting the equipped weapon's prefix in front of the
 * base name, using the main or sub weapon as _isMainEquiped says; for non-players the base name is
 * used unchanged.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Animation/",
        icon = "Animation",
        description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
        url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
    )]
    public class WeaponAnimationClip : PlayAnimationClip
    {
        public WeaponAnimationClip(){}

        public override string GetAnimationName(){
            if(player != null){
                // The returned string is the full name: the weapon prefix followed by the base
                // animation name.
                string _prefix = string.Empty;
                if (player._PlayerEvents._isMainEquiped)
                {
                    _prefix = MEquip.GetEquipWeaponPrefix(player._CurrentMainWeaponEquipId) + base.GetAnimationName();
                }
                else
                {
                    _prefix = MEquip.GetEquipWeaponPrefix(player._CurrentSubWeaponEquipId) + base.GetAnimationName();
                }

                return _prefix;
            }

            return base.GetAnimationName();
        }
    }
}
