// Stand-in for the Behaviour Machine asset's core (outside code): states, state machines that enable one state at a time and move on FsmEvent transitions, and the states that tick nodes; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>A state: a script whose parent is the nearest ParentBehaviour before it on the same object. At most one state of a parent is enabled.</summary>
    public class InternalStateBehaviour : MonoBehaviour
    {
        [SerializeField]
        private string m_StateName;
        private InternalBlackboard m_Blackboard;
        private ParentBehaviour m_Parent;
        private bool m_ParentFound;

        public StateTransition[] transitions = new StateTransition[0];

        public string stateName
        {
            get { return string.IsNullOrEmpty(m_StateName) ? GetType().Name : m_StateName; }
            set { m_StateName = value; }
        }

        /// <summary>The state name with the names of its parents before it.</summary>
        public string fullStateName
        {
            get { return parent != null ? parent.fullStateName + "." + stateName : stateName; }
        }

        public ParentBehaviour parent
        {
            get
            {
                if (!m_ParentFound)
                {
                    m_ParentFound = true;
                    ParentBehaviour nearest = null;
                    foreach (var c in GetComponents<InternalStateBehaviour>())
                    {
                        if (c == this) break;
                        if (c is ParentBehaviour p) nearest = p;
                    }
                    m_Parent = nearest;
                }
                return m_Parent;
            }
        }

        /// <summary>The topmost parent (this, for a machine without a parent).</summary>
        public ParentBehaviour root
        {
            get
            {
                ParentBehaviour top = this as ParentBehaviour;
                for (ParentBehaviour p = parent; p != null; p = p.parent) top = p;
                return top;
            }
        }

        public InternalStateMachine fsm
        {
            get { return parent as InternalStateMachine; }
        }

        public InternalBlackboard blackboard
        {
            get
            {
                if (m_Blackboard == null) m_Blackboard = GetComponent<InternalBlackboard>();
                return m_Blackboard;
            }
        }

        /// <summary>Sends the event to the parent while this state is its enabled state; true when a transition was taken.</summary>
        public virtual bool SendEvent(int eventId)
        {
            ParentBehaviour p = parent;
            return eventId != 0 && p != null && p.enabledState == this && p.SendEvent(eventId);
        }

        public bool SendEvent(string eventName)
        {
            return SendEvent(GlobalBlackboard.Instance.GetFsmEvent(eventName).id);
        }

        public bool SendEvent(FsmEvent fsmEvent)
        {
            return fsmEvent != null && SendEvent(fsmEvent.id);
        }

        /// <summary>A state added while its parent already has an enabled state starts disabled.</summary>
        public virtual void Awake()
        {
            ParentBehaviour p = parent;
            if (p != null && p.enabledState != null && p.enabledState != this) enabled = false;
        }

        public virtual void OnEnable()
        {
            ParentBehaviour p = parent;
            if (p != null) p.StateEnabled(this);
        }

        public virtual void OnDisable()
        {
            ParentBehaviour p = parent;
            if (p != null) p.StateDisabled(this);
        }
    }

    public class StateBehaviour : InternalStateBehaviour
    {
    }

    /// <summary>A pseudo-state whose transitions are taken whatever state of its parent is enabled.</summary>
    public class InternalAnyState : InternalStateBehaviour
    {
        public override void Awake()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
    }

    /// <summary>A state that holds states and keeps one of them enabled.</summary>
    public class ParentBehaviour : StateBehaviour
    {
        private InternalStateBehaviour m_EnabledState;

        public event Action<StateTransition> OnBehaviourTreeTransition;
        public event Action<StateTransition> OnActionStateTransition;
        public event Action<StateTransition> OnAnyStateTransition;

        public InternalStateBehaviour enabledState
        {
            get { return m_EnabledState; }
        }

        /// <summary>The states whose parent is this, in component order.</summary>
        public List<InternalStateBehaviour> states
        {
            get
            {
                var list = new List<InternalStateBehaviour>();
                foreach (var c in GetComponents<InternalStateBehaviour>())
                    if (c != this && c.parent == this) list.Add(c);
                return list;
            }
        }

        public string GetEnabledStateName()
        {
            return m_EnabledState != null ? m_EnabledState.stateName : string.Empty;
        }

        /// <summary>Disables the enabled state and enables the given one (null leaves none enabled).</summary>
        public void EnableState(InternalStateBehaviour state)
        {
            if (state == m_EnabledState) return;
            if (state != null && state.parent != this)
            {
                Debug.LogError("EnableState: " + state.stateName + " is not a state of " + stateName);
                return;
            }
            if (m_EnabledState != null) m_EnabledState.enabled = false;
            if (state != null)
            {
                if (state.enabled) StateEnabled(state);
                else state.enabled = true;
            }
        }

        /// <summary>The enabled child machine gets the event first, then the enabled state's transitions, the any-states' transitions and this state's own transitions.</summary>
        public override bool SendEvent(int eventId)
        {
            if (eventId == 0) return false;
            InternalStateBehaviour current = m_EnabledState;
            if (current is ParentBehaviour child)
            {
                if (child.SendEvent(eventId)) return true;
            }
            else if (current != null && TryTransition(current, eventId)) return true;
            foreach (var state in states)
                if (state is InternalAnyState && TryTransition(state, eventId)) return true;
            ParentBehaviour p = parent;
            return p != null && p.enabledState == this && p.TryTransition(this, eventId);
        }

        internal bool TryTransition(InternalStateBehaviour source, int eventId)
        {
            if (source.transitions == null) return false;
            foreach (var transition in source.transitions)
            {
                if (transition == null || transition.eventID != eventId || transition.destination == null) continue;
                if (source is InternalAnyState) OnAnyStateTransition?.Invoke(transition);
                else if (source is BehaviourTree) OnBehaviourTreeTransition?.Invoke(transition);
                else if (source is ActionState) OnActionStateTransition?.Invoke(transition);
                EnableState(transition.destination);
                return true;
            }
            return false;
        }

        internal void StateEnabled(InternalStateBehaviour state)
        {
            if (state == m_EnabledState || state is InternalAnyState) return;
            InternalStateBehaviour previous = m_EnabledState;
            m_EnabledState = state;
            if (previous != null) previous.enabled = false;
        }

        internal void StateDisabled(InternalStateBehaviour state)
        {
            if (state == m_EnabledState) m_EnabledState = null;
        }

        /// <summary>On enable with no state enabled the machine starts at its first state (a pooled character's machine starts
        /// afresh, not in the state it was put away in).</summary>
        public override void OnEnable()
        {
            base.OnEnable();
            if (m_EnabledState != null) return;
            InternalStateBehaviour state = null;
            foreach (var s in states)
                if (!(s is InternalAnyState)) { state = s; break; }
            if (state == null) return;
            if (state.enabled) StateEnabled(state);
            else state.enabled = true;
        }

        /// <summary>Disabling the machine disables its enabled state.</summary>
        public override void OnDisable()
        {
            base.OnDisable();
            if (m_EnabledState != null && gameObject.activeInHierarchy) m_EnabledState.enabled = false;
        }
    }

    public class InternalStateMachine : ParentBehaviour
    {
    }

    public class StateMachine : InternalStateMachine
    {
    }

    /// <summary>A state that holds nodes: Awake, OnEnable and OnDisable reach every node, and each frame it ticks its root nodes.</summary>
    public class InternalActionState : StateBehaviour
    {
        private readonly List<ActionNode> m_Roots = new List<ActionNode>();
        private bool m_Awake;

        public SimpleCallback onEnable;
        public SimpleCallback onDisable;

        public float deltaTime
        {
            get { return Time.deltaTime; }
        }

        /// <summary>Adds a root node (what the editor saves into a prefab's tree; the start builds the trees it needs with it).</summary>
        public T AddNode<T>() where T : ActionNode, new()
        {
            var node = new T { owner = this };
            m_Roots.Add(node);
            return node;
        }

        /// <summary>Adds a node under a parent node of this state (a decorator's child, a composite's next child).</summary>
        public T AddNode<T>(ParentNode parent) where T : ActionNode, new()
        {
            var node = new T { owner = this };
            parent.AddChild(node);
            return node;
        }

        /// <summary>Every node of this state, parents before their children.</summary>
        public ActionNode[] GetNodes()
        {
            var nodes = new List<ActionNode>();
            foreach (var node in m_Roots) Collect(node, nodes);
            return nodes.ToArray();
        }

        public T[] GetNodes<T>() where T : ActionNode
        {
            var nodes = new List<T>();
            foreach (var node in GetNodes())
                if (node is T found) nodes.Add(found);
            return nodes.ToArray();
        }

        private static void Collect(ActionNode node, List<ActionNode> nodes)
        {
            if (node == null) return;
            nodes.Add(node);
            if (node is ParentNode parentNode)
                foreach (var child in parentNode.GetChildren()) Collect(child, nodes);
        }

        /// <summary>A state copied by Instantiate gets its own copies of the nodes it shares with the original.</summary>
        public override void Awake()
        {
            base.Awake();
            m_Awake = true;
            for (int i = 0; i < m_Roots.Count; i++)
                if (m_Roots[i] != null && m_Roots[i].owner != this) m_Roots[i] = m_Roots[i].CopyFor(this);
            foreach (var node in GetNodes()) node.Awake();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            foreach (var node in GetNodes()) node.OnEnable();
            onEnable?.Invoke();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            foreach (var node in GetNodes()) node.Stop();
            onDisable?.Invoke();
        }

        /// <summary>Ticks the root nodes in order; function nodes tick on their own events.</summary>
        public virtual void Update()
        {
            foreach (var node in m_Roots.ToArray())
                if (!(node is FunctionNode) && enabled) node.OnTick();
        }
    }

    public class ActionState : InternalActionState
    {
    }

    public class BehaviourTree : InternalActionState
    {
    }
}
