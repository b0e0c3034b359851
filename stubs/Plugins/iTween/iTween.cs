// Stand-in for iTween (outside code): MoveTo/ScaleTo components that run over time with their ease and send oncomplete; only the members the project calls.
using System;
using System.Collections;
using UnityEngine;

/// <summary>A running tween is a component on its object; it removes itself when done.</summary>
public class iTween : MonoBehaviour
{
    /// <summary>easeOutExpo is the ease of a hash that names none (with a time of 1 s when none is named).</summary>
    public enum EaseType { linear, easeInOutQuad, easeOutExpo }

    private enum Kind { Move, Scale }

    public bool isRunning;

    private Kind kind;
    private Hashtable args;
    private bool isLocal;
    private float time = 1f, delay, passed;
    private EaseType ease = EaseType.easeOutExpo;
    private Vector3 from, to;
    private bool started;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        // A new tween of the same kind replaces the one still running on the object.
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.kind == kind && running.isRunning) { running.isRunning = false; Destroy(running); }

        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
        if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.ContainsKey("easetype")) tween.ease = (EaseType)args["easetype"];
        tween.isRunning = true;
    }

    private void Update()
    {
        if (!isRunning) return;
        float dt = Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
            delay = 0f;
        }
        if (!started) Begin();
        passed += dt;
        float ratio = time > 0f ? Math.Min(1f, passed / time) : 1f;
        float e = ease == EaseType.linear ? ratio : ease == EaseType.easeInOutQuad ? TweenCurves.EaseInOutQuad(ratio) : TweenCurves.EaseOutExpo(ratio);
        Vector3 v = from + (to - from) * e;
        if (kind == Kind.Scale) transform.localScale = v;
        else if (isLocal) transform.localPosition = v;
        else transform.position = v;
        if (ratio < 1f) return;

        isRunning = false;
        Destroy(this);
        if (args.ContainsKey("oncomplete")) gameObject.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
    }

    private void Begin()
    {
        started = true;
        from = kind == Kind.Scale ? transform.localScale : isLocal ? transform.localPosition : transform.position;
        to = from;
        if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
    }
}
