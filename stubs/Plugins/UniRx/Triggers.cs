// Stand-in for UniRx.Triggers (outside code): the state-machine trigger that turns an Animator's state enter/exit calls into observables; only what the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public Animator Animator { get; private set; }
            public AnimatorStateInfo StateInfo { get; private set; }
            public int LayerIndex { get; private set; }

            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                Animator = animator;
                StateInfo = stateInfo;
                LayerIndex = layerIndex;
            }
        }

        private readonly ScheduledNotifier<OnStateInfo> onStateEnter = new ScheduledNotifier<OnStateInfo>();
        private readonly ScheduledNotifier<OnStateInfo> onStateExit = new ScheduledNotifier<OnStateInfo>();

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            => onStateEnter.Report(new OnStateInfo(animator, stateInfo, layerIndex));

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            => onStateExit.Report(new OnStateInfo(animator, stateInfo, layerIndex));

        public IObservable<OnStateInfo> OnStateEnterAsObservable() => onStateEnter;

        public IObservable<OnStateInfo> OnStateExitAsObservable() => onStateExit;
    }
}

namespace UniRx.Diagnostics
{
    // WebView.cs imports this namespace but calls nothing in it; the namespace needs one type to exist.
    internal static class NamespaceAnchor { }
}
