/*
 * Waits while battleChara is frozen or stunned. On every Update after both states end it sends
 * _onSuccess, which defaults to the "FINISHED" event, to the tree. It returns Running in both
 * cases, so leaving this node depends on the event.
 */
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// 凍結・スタン状態が解けたらイベントを送る
    /// </summary>
    [NodeInfo(
            category = "Extends/Action/",
        icon = "Animation",
        description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
        url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
    )]
    public class BadStatusCheck : CharacterAction
    {
        public FsmEvent _onSuccess = GlobalBlackboard.Instance.GetFsmEvent("FINISHED");

        public BadStatusCheck() { }

        public override Status Update()
        {
            base.Update();

            if (battleChara.isFreezing || battleChara.isStunning)
            {
                return Status.Running;
            }

            // The event is sent again on every tick until the tree leaves this state.
            tree.SendEvent(_onSuccess.id);
            return Status.Running;
        }
    }
}
