/*
 * Composite node that tracks how far the current state's animation has played. It ticks the first
 * child once that progress passes intervalTime, and until then ticks the second child if there is
 * one. Reset looks up the Animation component on the grandparent, or on the tree's own transform
 * if there is none, and hooks OnEnable to the tree's onEnable so the tracked progress is zeroed
 * again.
 */
using UnityEngine;
using BehaviourMachine;


namespace BehaviourMachine
{
    /// <summary>
    /// アニメーションの時間を計測する
    /// </summary>
    [NodeInfo(
        category = "Extends/Timer/",
        icon = "UnityEditor.AnimationWindow",
        description = "T"
        )]
    public class AnimationDelay : CompositeNode
    {
        /// <summary>
        /// The largest progress fraction seen in this activation, from 0 up to below 1.
        /// </summary>
        private float time = 0; // 計測時間

        private Animation anim;
        private AnimationState animationstate;
        private CharacterComponent character;

        [VariableInfo(
           tooltip = "The interval time in seconds to wait before execute the child again")]
        public FloatVar intervalTime;


        /// <summary>
        ///  ノードが有効である間を計測する
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            time = 0;
        }

        public override void Reset()
        {
            base.Reset();
            //最初にコンポーネントを取得しておく
            tree.onEnable += OnEnable;

            // 親からAnimationを識別するクラスなど取得したい場合はここで
            if (tree.transform.parent != null && tree.transform.parent.parent != null)
            {
                anim = tree.transform.parent.parent.GetComponent<Animation>();
            }
            else
            {
                anim = tree.transform.GetComponent<Animation>();
            }
        }

        public override Status Update()
        {
            // 親からanimが見つからないとき
            if (anim == null)
            {
                // Falls back to the grandparent, the same place Reset tries first.
                anim = tree.transform.parent.parent.GetComponent<Animation>();
            }

            if (animationstate == null)
            {
                if (character == null)
                    character = anim.GetComponent<CharacterComponent>();

                // The state is looked up by the name of the root's enabled state and cached after
                // the first lookup.
                animationstate = anim[tree.root.GetEnabledStateName()];
            }
            //アニメーションの再生時間を取得
            if (time < (animationstate.normalizedTime % 1))
            {
                time = animationstate.normalizedTime % 1;
            }

           // intervalTime is a fraction of the clip: 0.5 switches to the first child after half of
           // it has played.
           if (time > intervalTime.Value && children.Length > 0)
            {
                children[0].OnTick();
                return children[0].status;
            }
            else
            {
                if (children.Length > 1)
                {
                    children[1].OnTick();
                    return children[1].status;
                }
                else
                {
                    // With no second child the node just waits.
                    return Status.Running;
                }
            }
        }
    }
}
