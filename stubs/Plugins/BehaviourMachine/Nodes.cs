// Stand-in for the Behaviour Machine asset's core (outside code): the node kinds, ticked by their state or parent, and the asset's SendMessage and SendEventToOther nodes; only the members the project calls.
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>A node of an action state or behaviour tree: Awake once, OnEnable and OnDisable with its state, Start and End around each run of ticks.</summary>
    public abstract class ActionNode
    {
        public string name;

        protected ActionNode()
        {
            name = GetType().Name;
        }

        public Status status { get; private set; } = Status.None;

        /// <summary>The state that holds this node.</summary>
        public InternalActionState owner { get; internal set; }

        public BehaviourTree tree
        {
            get { return owner as BehaviourTree; }
        }

        public GameObject self
        {
            get { return owner != null ? owner.gameObject : null; }
        }

        public InternalBlackboard blackboard
        {
            get { return owner != null ? owner.blackboard : null; }
        }

        private bool running;
        private bool stopped;

        /// <summary>Ticks the node: Start before the first Update of a run, End when Update returns anything but Running. A node whose state was disabled during the tick stays at None.</summary>
        public Status OnTick()
        {
            stopped = false;
            if (!running)
            {
                running = true;
                Start();
            }
            Status result = Update();
            if (stopped) return result;
            status = result;
            if (result != Status.Running)
            {
                running = false;
                End();
            }
            return result;
        }

        internal ActionNode CopyFor(InternalActionState newOwner)
        {
            var copy = (ActionNode)MemberwiseClone();
            copy.owner = newOwner;
            if (owner != null) copy.RemapObjects(owner.transform, newOwner.transform);
            if (copy is CompositeNode composite && composite.children != null)
            {
                composite.children = (ActionNode[])composite.children.Clone();
                for (int i = 0; i < composite.children.Length; i++)
                    if (composite.children[i] != null) composite.children[i] = composite.children[i].CopyFor(newOwner);
            }
            else if (copy is DecoratorNode decorator && decorator.child != null)
                decorator.child = decorator.child.CopyFor(newOwner);
            return copy;
        }

        /// <summary>An object of the original's hierarchy that a node field names is the copy's object at the same place (as the asset's
        /// serialization remaps references on Instantiate); objects outside it stay shared.</summary>
        private void RemapObjects(Transform from, Transform to)
        {
            for (var type = GetType(); type != null && type != typeof(ActionNode); type = type.BaseType)
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this) as Object;
                    GameObject go = value as GameObject ?? (value as Component)?.gameObject;
                    if (go == null) continue;
                    // The path from the nearest object above both the node's state and the target down to the target.
                    var path = new System.Collections.Generic.List<int>();
                    Transform common = go.transform;
                    for (; common != null && !from.IsChildOf(common); common = common.parent)
                        for (int i = 0; common.parent != null && i < common.parent.childCount; i++)
                            if (common.parent.GetChild(i) == common) path.Insert(0, i);
                    if (common == null) continue;
                    Transform mapped = to;
                    for (Transform t = from; t != common && mapped != null; t = t.parent) mapped = mapped.parent;
                    if (mapped == null) continue;
                    foreach (int index in path) mapped = mapped.GetChild(index);
                    field.SetValue(this, value is GameObject ? mapped.gameObject : mapped.GetComponent(value.GetType()));
                }
        }

        internal void Stop()
        {
            stopped = true;
            running = false;
            status = Status.None;
            OnDisable();
        }

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void Start() { }
        public virtual void End() { }
        public virtual void OnEnable() { }
        public virtual void OnDisable() { }
        public abstract Status Update();
    }

    /// <summary>A condition: returns Success or Failure; onSuccess is the event it may send when true.</summary>
    public abstract class ConditionNode : ActionNode
    {
        public FsmEvent onSuccess = new FsmEvent();

        public override void Reset()
        {
            onSuccess = new FsmEvent();
        }
    }

    /// <summary>A node with children.</summary>
    public abstract class ParentNode : ActionNode
    {
        internal abstract void AddChild(ActionNode node);
        internal abstract ActionNode[] GetChildren();
    }

    public abstract class CompositeNode : ParentNode
    {
        public ActionNode[] children = new ActionNode[0];

        internal override void AddChild(ActionNode node)
        {
            System.Array.Resize(ref children, children.Length + 1);
            children[children.Length - 1] = node;
        }

        internal override ActionNode[] GetChildren()
        {
            return children ?? new ActionNode[0];
        }
    }

    public abstract class DecoratorNode : ParentNode
    {
        public ActionNode child;

        internal override void AddChild(ActionNode node)
        {
            child = node;
        }

        internal override ActionNode[] GetChildren()
        {
            return child != null ? new[] { child } : new ActionNode[0];
        }
    }

    /// <summary>A root node that ticks its children, in order until one does not succeed, when its event happens.</summary>
    public abstract class FunctionNode : CompositeNode
    {
        public override Status Update()
        {
            foreach (var node in GetChildren())
            {
                Status result = node.OnTick();
                if (result != Status.Success) return result;
            }
            return Status.Success;
        }
    }

    /// <summary>Calls a method by name on the scripts of a game object.</summary>
    public class SendMessage : ActionNode
    {
        public GameObjectVar gameObject;
        public StringVar methodName;
        public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

        public override void Reset()
        {
            gameObject = new ConcreteGameObjectVar(self);
            methodName = new ConcreteStringVar();
        }

        public override Status Update()
        {
            GameObject target = gameObject == null || gameObject.isNone ? self : gameObject.Value;
            if (target == null || methodName == null || methodName.isNone) return Status.Error;
            target.SendMessage(methodName.Value, options);
            return Status.Success;
        }
    }

    /// <summary>Sends an event to the state machine of another game object.</summary>
    public class SendEventToOther : ActionNode
    {
        public GameObjectVar other;
        public FsmEvent eventToSend;

        public override void Reset()
        {
            other = new ConcreteGameObjectVar();
            eventToSend = new FsmEvent();
        }

        public override Status Update()
        {
            GameObject target = other != null ? other.Value : null;
            ParentBehaviour machine = target != null ? target.GetComponent<ParentBehaviour>() : null;
            if (machine == null || eventToSend == null || eventToSend.isNone) return Status.Error;
            machine.SendEvent(eventToSend.id);
            return Status.Success;
        }
    }
}
