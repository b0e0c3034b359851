// Stand-in for Unity's Android Java bridge (AndroidJavaClass/Object, AndroidJNI): calls go to Java-side stand-ins registered by class name.
//
// How the device side plugs in (stubs/Device):
//   AndroidJavaClass.Register("com.example.Plugin", statics, constructor);
//     statics      : IJavaStandIn answering the class's static methods and fields (CallStatic / GetStatic / SetStatic),
//     constructor  : optional Func<object[], object> run by `new AndroidJavaObject("com.example.Plugin", args)`; it returns
//                    the Java instance (any object; give an IJavaStandIn to answer instance Call / Get / Set).
//   AndroidJavaClass.Register("com.example.Plugin", (method, args) => ...)   shorthand for a class with static methods only.
//   A static call that returns an IJavaStandIn (e.g. `instance()`, `currentActivity`) reaches the caller as an AndroidJavaObject
//   wrapping it, so its instance calls come back to that stand-in.
//   Arguments reach a stand-in unwrapped: an AndroidJavaObject argument is passed as its Java instance (java.lang.String as a
//   .NET string, java.util.HashMap as a JavaHashMap whose Map holds the entries), everything else as given.
//   Results are converted to what the caller asks for (Call<bool>, Call<string>, Call<AndroidJavaObject> …).
//   To answer the C# side as the Java code would: AndroidJavaClass.UnitySendMessage(objectName, method, message) posts
//   GameObject.Find(objectName).SendMessage(method, message) to the main thread (next frame of the player loop).
//   A class nobody registered answers defaults (null / 0 / false) and is logged once.
//   Built in: java.lang.String and java.util.HashMap (put/get/size/containsKey) through raw AndroidJNI.CallObjectMethod.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A Java class or instance on the device side: answers method calls and field reads/writes.</summary>
    public interface IJavaStandIn
    {
        object Call(string method, object[] args);
        object Get(string field);
        void Set(string field, object value);
    }

    /// <summary>java.util.HashMap as the device side receives it.</summary>
    public sealed class JavaHashMap : IJavaStandIn
    {
        public readonly Dictionary<object, object> Map = new Dictionary<object, object>();

        public object Call(string method, object[] args)
        {
            switch (method)
            {
                case "put":
                    Map.TryGetValue(args[0], out object old);
                    Map[args[0]] = args[1];
                    return old;
                case "get": return Map.TryGetValue(args[0], out object v) ? v : null;
                case "size": return Map.Count;
                case "containsKey": return Map.ContainsKey(args[0]);
                default: return null;
            }
        }

        public object Get(string field) => null;
        public void Set(string field, object value) { }
    }

    internal sealed class DelegateJavaClass : IJavaStandIn
    {
        private readonly Func<string, object[], object> calls;
        public DelegateJavaClass(Func<string, object[], object> calls) { this.calls = calls; }
        public object Call(string method, object[] args) => calls(method, args);
        public object Get(string field) => calls(field, new object[0]);
        public void Set(string field, object value) { }
    }

    /// <summary>Registry of Java stand-ins and of the raw handles handed out through AndroidJNI.</summary>
    internal static class JavaBridge
    {
        private sealed class Entry
        {
            public IJavaStandIn Statics;
            public Func<object[], object> Constructor;
        }

        private static readonly Dictionary<string, Entry> classes = new Dictionary<string, Entry>();
        private static readonly HashSet<string> warned = new HashSet<string>();
        private static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        private static long nextHandle = 1;
        private static readonly object gate = new object();

        static JavaBridge()
        {
            Register("java.lang.String", null, args => args.Length > 0 ? args[0]?.ToString() : string.Empty);
            Register("java.util.HashMap", null, args => new JavaHashMap());
        }

        public static void Register(string className, IJavaStandIn statics, Func<object[], object> constructor)
        {
            lock (gate) classes[className] = new Entry { Statics = statics, Constructor = constructor };
        }

        private static Entry Find(string className)
        {
            lock (gate)
            {
                if (className != null && classes.TryGetValue(className, out Entry e)) return e;
                if (warned.Add(className ?? "")) Debug.LogWarning("AndroidJavaClass: no stand-in for " + className + "; calls answer defaults.");
                return null;
            }
        }

        public static object New(string className, object[] args)
        {
            Entry e = Find(className);
            return e?.Constructor?.Invoke(Unwrap(args));
        }

        public static object CallStatic(string className, string method, object[] args)
        {
            Entry e = Find(className);
            return e?.Statics?.Call(method, Unwrap(args));
        }

        public static object GetStatic(string className, string field) => Find(className)?.Statics?.Get(field);

        public static void SetStatic(string className, string field, object value) => Find(className)?.Statics?.Set(field, UnwrapOne(value));

        public static object Call(object instance, string method, object[] args)
        {
            if (instance is IJavaStandIn j) return j.Call(method, Unwrap(args));
            if (instance is string s)
            {
                if (method == "toString") return s;
                if (method == "length") return s.Length;
            }
            return null;
        }

        public static object UnwrapOne(object arg) => arg is AndroidJavaObject o ? o.Instance : arg;

        public static object[] Unwrap(object[] args)
        {
            if (args == null) return new object[0];
            object[] r = new object[args.Length];
            for (int i = 0; i < args.Length; i++) r[i] = UnwrapOne(args[i]);
            return r;
        }

        public static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                if (value == null || value is AndroidJavaObject) return (T)value;
                return (T)(object)new AndroidJavaObject(value);
            }
            if (value == null) return default(T);
            if (value is T t) return t;
            if (typeof(T) == typeof(string)) return (T)(object)value.ToString();
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static IntPtr HandleOf(object value)
        {
            if (value == null) return IntPtr.Zero;
            lock (gate)
            {
                IntPtr h = new IntPtr(nextHandle++);
                handles[h] = value;
                return h;
            }
        }

        public static object FromHandle(IntPtr handle)
        {
            lock (gate) return handles.TryGetValue(handle, out object v) ? v : null;
        }

        public static void Release(IntPtr handle)
        {
            lock (gate) handles.Remove(handle);
        }
    }

    /// <summary>A Java object: its calls go to the Java instance stand-in it wraps.</summary>
    public class AndroidJavaObject : IDisposable
    {
        internal object Instance;
        internal readonly string ClassName;
        private IntPtr rawObject;
        private IntPtr rawClass;

        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
            Instance = JavaBridge.New(className, args);
        }

        internal AndroidJavaObject(object instance)
        {
            Instance = instance;
            ClassName = instance?.GetType().Name;
        }

        protected AndroidJavaObject(string className, bool isClass)
        {
            ClassName = className;
        }

        public void Call(string methodName, params object[] args) => JavaBridge.Call(Instance, methodName, args);

        public T Call<T>(string methodName, params object[] args) => JavaBridge.Convert<T>(JavaBridge.Call(Instance, methodName, args));

        public void CallStatic(string methodName, params object[] args) => JavaBridge.CallStatic(ClassName, methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => JavaBridge.Convert<T>(JavaBridge.CallStatic(ClassName, methodName, args));

        public T Get<T>(string fieldName) => JavaBridge.Convert<T>((Instance as IJavaStandIn)?.Get(fieldName));

        public void Set<T>(string fieldName, T value) => (Instance as IJavaStandIn)?.Set(fieldName, JavaBridge.UnwrapOne(value));

        public T GetStatic<T>(string fieldName) => JavaBridge.Convert<T>(JavaBridge.GetStatic(ClassName, fieldName));

        public void SetStatic<T>(string fieldName, T value) => JavaBridge.SetStatic(ClassName, fieldName, value);

        public IntPtr GetRawObject()
        {
            if (rawObject == IntPtr.Zero) rawObject = JavaBridge.HandleOf(this);
            return rawObject;
        }

        public IntPtr GetRawClass()
        {
            if (rawClass == IntPtr.Zero) rawClass = JavaBridge.HandleOf(ClassName);
            return rawClass;
        }

        public void Dispose()
        {
            JavaBridge.Release(rawObject);
            JavaBridge.Release(rawClass);
            rawObject = IntPtr.Zero;
            rawClass = IntPtr.Zero;
        }
    }

    /// <summary>A Java class: static calls go to the class's registered stand-in.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }

        /// <summary>Registers the Java-side stand-in of a class (see the top of this file).</summary>
        public static void Register(string className, IJavaStandIn statics, Func<object[], object> constructor = null)
            => JavaBridge.Register(className, statics, constructor);

        /// <summary>Registers a class whose static methods (and static fields, asked by name with no arguments) one function answers.</summary>
        public static void Register(string className, Func<string, object[], object> staticCalls)
            => JavaBridge.Register(className, new DelegateJavaClass(staticCalls), null);

        /// <summary>What the Java side's UnityPlayer.UnitySendMessage does: the named object gets the message on the main thread.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            PlayerLoop.Post(() =>
            {
                GameObject target = GameObject.Find(objectName);
                if (target == null)
                {
                    Debug.LogWarning("UnitySendMessage: no GameObject named " + objectName);
                    return;
                }
                target.SendMessage(methodName, message);
            });
        }
    }

    /// <summary>A JNI argument: here a handle to the argument.</summary>
    public struct jvalue
    {
        public IntPtr l;
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
            => JavaBridge.HandleOf(methodName);

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            jvalue[] r = new jvalue[args.Length];
            for (int i = 0; i < args.Length; i++) r[i].l = JavaBridge.HandleOf(JavaBridge.UnwrapOne(args[i]));
            return r;
        }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            AndroidJavaObject target = JavaBridge.FromHandle(obj) as AndroidJavaObject;
            string method = JavaBridge.FromHandle(methodID) as string;
            object[] values = new object[args?.Length ?? 0];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = JavaBridge.FromHandle(args[i].l);
                JavaBridge.Release(args[i].l);
            }
            object result = target == null ? null : JavaBridge.Call(target.Instance, method, values);
            return JavaBridge.HandleOf(result);
        }
    }
}
