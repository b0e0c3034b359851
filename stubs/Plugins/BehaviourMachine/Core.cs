// Stand-in for the Behaviour Machine asset's core (outside code): node status, events and the global event table; only the members the project calls.
using System;
using System.Collections.Generic;

namespace BehaviourMachine
{
    /// <summary>A node's status: None until its first tick after its state is enabled.</summary>
    public enum Status
    {
        None,
        Success,
        Failure,
        Running,
        Error
    }

    public delegate void SimpleCallback();

    /// <summary>A state-machine event, known by its id (0 is "None") and its name.</summary>
    public class FsmEvent
    {
        public static readonly FsmEvent Null = new FsmEvent();

        public FsmEvent()
        {
            name = string.Empty;
        }

        internal FsmEvent(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; private set; }
        public string name { get; private set; }

        public bool isNone
        {
            get { return id == 0; }
        }
    }

    /// <summary>The global blackboard: the table of the events the machines send, found or created by name or id.</summary>
    public class GlobalBlackboard
    {
        private static GlobalBlackboard instance;
        private readonly List<FsmEvent> events = new List<FsmEvent>();

        public static GlobalBlackboard Instance
        {
            get { return instance ?? (instance = new GlobalBlackboard()); }
        }

        public FsmEvent[] fsmEvents
        {
            get { return events.ToArray(); }
        }

        /// <summary>The event of that name; a new name gets an id made from the name (never 0, never one in use).</summary>
        public FsmEvent GetFsmEvent(string eventName)
        {
            if (string.IsNullOrEmpty(eventName)) return FsmEvent.Null;
            FsmEvent found = events.Find(e => e.name == eventName);
            if (found != null) return found;
            int id = 0;
            foreach (char c in eventName) id = unchecked(id * 31 + c);
            while (id == 0 || events.Exists(e => e.id == id)) id = unchecked(id + 1);
            found = new FsmEvent(id, eventName);
            events.Add(found);
            return found;
        }

        /// <summary>The event with that id; an id not yet known gets an event named after the number.</summary>
        public FsmEvent GetFsmEvent(int eventId)
        {
            if (eventId == 0) return FsmEvent.Null;
            FsmEvent found = events.Find(e => e.id == eventId);
            if (found != null) return found;
            found = new FsmEvent(eventId, eventId.ToString());
            events.Add(found);
            return found;
        }
    }

    public static class TypeUtility
    {
        /// <summary>The type with that full or short name in any loaded assembly, or null.</summary>
        public static Type GetType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return null;
            Type type = Type.GetType(typeName);
            if (type != null) return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null) return type;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && t.Name == typeName) return t;
            }
            return null;
        }
    }
}
