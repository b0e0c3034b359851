// Stand-in for the Behaviour Machine asset's core (outside code): typed variables and the blackboards that hold them by name; only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>A named variable. A variable made without a value is "None" until a value is given; a blackboard variable never is.</summary>
    public abstract class Variable
    {
        public string name = string.Empty;
        protected bool none = true;

        public bool isNone
        {
            get { return none; }
        }
    }

    public class FloatVar : Variable
    {
        private float value = 0f;

        public FloatVar() { }

        public FloatVar(float value)
        {
            Value = value;
        }

        public virtual float Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public static implicit operator float(FloatVar variable)
        {
            return variable != null ? variable.Value : 0f;
        }

        public static implicit operator FloatVar(float value)
        {
            return new ConcreteFloatVar(value);
        }
    }

    public class ConcreteFloatVar : FloatVar
    {
        public ConcreteFloatVar() { }
        public ConcreteFloatVar(float value) : base(value) { }
    }

    public class IntVar : Variable
    {
        private int value = 0;

        public IntVar() { }

        public IntVar(int value)
        {
            Value = value;
        }

        public virtual int Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public static implicit operator int(IntVar variable)
        {
            return variable != null ? variable.Value : 0;
        }

        public static implicit operator IntVar(int value)
        {
            return new ConcreteIntVar(value);
        }
    }

    public class ConcreteIntVar : IntVar
    {
        public ConcreteIntVar() { }
        public ConcreteIntVar(int value) : base(value) { }
    }

    public class BoolVar : Variable
    {
        private bool value = false;

        public BoolVar() { }

        public BoolVar(bool value)
        {
            Value = value;
        }

        public virtual bool Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public static implicit operator bool(BoolVar variable)
        {
            return variable != null ? variable.Value : false;
        }

        public static implicit operator BoolVar(bool value)
        {
            return new ConcreteBoolVar(value);
        }
    }

    public class ConcreteBoolVar : BoolVar
    {
        public ConcreteBoolVar() { }
        public ConcreteBoolVar(bool value) : base(value) { }
    }

    public class StringVar : Variable
    {
        private string value = string.Empty;

        public StringVar() { }

        public StringVar(string value)
        {
            Value = value;
        }

        public virtual string Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public static implicit operator string(StringVar variable)
        {
            return variable != null ? variable.Value : string.Empty;
        }

        public static implicit operator StringVar(string value)
        {
            return new ConcreteStringVar(value);
        }
    }

    public class ConcreteStringVar : StringVar
    {
        public ConcreteStringVar() { }
        public ConcreteStringVar(string value) : base(value) { }
    }

    public class GameObjectVar : Variable
    {
        private GameObject value = null;

        public GameObjectVar() { }

        public GameObjectVar(GameObject value)
        {
            Value = value;
        }

        public virtual GameObject Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public static implicit operator GameObject(GameObjectVar variable)
        {
            return variable != null ? variable.Value : null;
        }

        public static implicit operator GameObjectVar(GameObject value)
        {
            return new ConcreteGameObjectVar(value);
        }
    }

    public class ConcreteGameObjectVar : GameObjectVar
    {
        public ConcreteGameObjectVar() { }
        public ConcreteGameObjectVar(GameObject value) : base(value) { }
    }

    public class Vector3Var : Variable
    {
        private Vector3 value = Vector3.zero;

        public Vector3Var() { }

        public Vector3Var(Vector3 value)
        {
            Value = value;
        }

        public virtual Vector3 Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public Vector2 vector2Value
        {
            get { return new Vector2(value.x, value.y); }
        }

        public static implicit operator Vector3(Vector3Var variable)
        {
            return variable != null ? variable.Value : Vector3.zero;
        }

        public static implicit operator Vector3Var(Vector3 value)
        {
            return new ConcreteVector3Var(value);
        }
    }

    public class ConcreteVector3Var : Vector3Var
    {
        public ConcreteVector3Var() { }
        public ConcreteVector3Var(Vector3 value) : base(value) { }
    }

    public class RectVar : Variable
    {
        private Rect value = new Rect();

        public RectVar() { }

        public RectVar(Rect value)
        {
            Value = value;
        }

        public virtual Rect Value
        {
            get { return value; }
            set { this.value = value; none = false; }
        }

        public static implicit operator Rect(RectVar variable)
        {
            return variable != null ? variable.Value : new Rect();
        }

        public static implicit operator RectVar(Rect value)
        {
            return new ConcreteRectVar(value);
        }
    }

    public class ConcreteRectVar : RectVar
    {
        public ConcreteRectVar() { }
        public ConcreteRectVar(Rect value) : base(value) { }
    }

    /// <summary>Holds variables by name; Get*Var returns null when there is none of that name and type.</summary>
    public class InternalBlackboard : MonoBehaviour
    {
        private List<Variable> variables = new List<Variable>();

        private T Get<T>(string variableName) where T : Variable
        {
            foreach (var variable in variables)
                if (variable is T found && variable.name == variableName) return found;
            return null;
        }

        private T Add<T>(T variable) where T : Variable
        {
            variables.Add(variable);
            return variable;
        }

        public IntVar GetIntVar(string variableName) { return Get<IntVar>(variableName); }
        public BoolVar GetBoolVar(string variableName) { return Get<BoolVar>(variableName); }
        public GameObjectVar GetGameObjectVar(string variableName) { return Get<GameObjectVar>(variableName); }

        /// <summary>Adds a new unnamed variable holding the type's default value.</summary>
        public IntVar AddIntVar() { return Add(new IntVar(0)); }
        public BoolVar AddBoolVar() { return Add(new BoolVar(false)); }
    }

    public class Blackboard : InternalBlackboard
    {
    }
}
