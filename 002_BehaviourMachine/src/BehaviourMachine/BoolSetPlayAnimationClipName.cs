/*
 * Builds animationName from defAnimName and one of two strings, picked by a bool blackboard
 * variable that can be inverted, then leaves playing to the base PlayAnimationClip.
 * SetAnimationName runs after base.OnEnable, and Update only delegates to the base.
 */
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// Plays an animation in the target. This time the target is the current game object that contains the fsm.
    /// </summary>
    [NodeInfo(
            category = "Extends/Animation/",
        icon = "Animation",
        description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
        url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
    )]
    public class BoolSetPlayAnimationClipName : PlayAnimationClip
    {
        public BoolVar targetBool;

        public bool reverseValue;

        public string defAnimName;
        public string trueStr;
        public string falseStr;

        public bool prefix;

        public BoolSetPlayAnimationClipName() { }

        public override void OnEnable()
        {
            base.OnEnable();
            SetAnimationName();
        }

        public override Status Update()
        {
            return base.Update();
        }

        void SetAnimationName()
        {
            bool animFlag;
            if (reverseValue)
            {
                // targetBool is read as a bool here and then inverted when reverseValue is set.
                animFlag = !targetBool;
            }
            else
            {
                animFlag = targetBool;
            }

            // Example: defAnimName "attack" with trueStr "_a" gives "attack_a" as a suffix, or
            // "_aattack" when prefix is set.
            if (animFlag == true)
            {
                if(prefix == true)
                {
                    animationName = trueStr + defAnimName;
                }
                else
                {
                    animationName = defAnimName + trueStr;
                }
            }
            else
            {
                if (prefix == true)
                {
                    animationName = falseStr + defAnimName;
                }
                else
                {
                    animationName = defAnimName + falseStr;
                }
            }
        }
    }
}
