// Stand-in for LeanTween (outside code): tweens run on the player loop with their easing, delay, loops and callbacks; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Ease curves the project names. notUsed is the value of an unset inspector field and eases linearly.</summary>
public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeOutQuart, easeInSine, easeOutSine, easeInOutSine, easeOutElastic
}

/// <summary>The standard easing formulas, on a ratio from 0 to 1.</summary>
internal static class TweenCurves
{
    public static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
            case LeanTweenType.easeOutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
            case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
            case LeanTweenType.easeOutElastic:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
            default: return t;
        }
    }

    public static float EaseInOutQuad(float t) => Ease(LeanTweenType.easeInOutQuad, t);
    public static float EaseOutExpo(float t) => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
}

/// <summary>One running tween; the fluent setters return it.</summary>
public class LTDescr
{
    internal enum Kind { Move, MoveX, MoveY, MoveLocal, MoveLocalX, MoveLocalY, Scale, ScaleY, Alpha, ValueFloat, ValueVector3, DelayedCall }

    internal Kind kind;
    internal GameObject target;
    internal bool hasTarget;
    internal Vector3 from, to;
    internal bool fromGiven;
    internal float time, delay, passed;
    internal bool started, cancelled, useEstimatedTime;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal int loopsLeft;       // legs still to run; -1 for ever, 0 for one pass
    internal bool pingPong, looping, backwards;
    internal Action onComplete;
    internal Action<float> onUpdateFloat;
    internal Action<float, object> onUpdateFloatObject;
    internal Action<Vector3> onUpdateVector3;
    internal uint id;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }
    public LTDescr setId(uint id) { this.id = id; return this; }
    public LTDescr setRepeat(int repeat) { loopsLeft = repeat; looping = true; return this; }

    public LTDescr setLoopPingPong()
    {
        looping = true;
        pingPong = true;
        if (loopsLeft == 0) loopsLeft = -1;
        return this;
    }

    public LTDescr setLoopClamp()
    {
        looping = true;
        pingPong = false;
        if (loopsLeft == 0) loopsLeft = -1;
        return this;
    }

    /// <summary>Stops this tween where it is, without its complete callback.</summary>
    public void cancel() { cancelled = true; }

    internal void Begin()
    {
        started = true;
        if (fromGiven || kind == Kind.DelayedCall) return;
        Transform tr = target.transform;
        switch (kind)
        {
            case Kind.Move: case Kind.MoveX: case Kind.MoveY: from = tr.position; break;
            case Kind.MoveLocal: case Kind.MoveLocalX: case Kind.MoveLocalY: from = tr.localPosition; break;
            case Kind.Scale: case Kind.ScaleY: from = tr.localScale; break;
            case Kind.Alpha: from = new Vector3(CurrentAlpha(), 0f, 0f); break;
        }
    }

    /// <summary>Applies the value at the given ratio of the way (already eased).</summary>
    internal void Apply(float e)
    {
        Vector3 v = from + (to - from) * e;
        Transform tr = hasTarget ? target.transform : null;
        switch (kind)
        {
            case Kind.Move: tr.position = v; break;
            case Kind.MoveX: { Vector3 p = tr.position; p.x = v.x; tr.position = p; break; }
            case Kind.MoveY: { Vector3 p = tr.position; p.y = v.y; tr.position = p; break; }
            case Kind.MoveLocal: tr.localPosition = v; break;
            case Kind.MoveLocalX: { Vector3 p = tr.localPosition; p.x = v.x; tr.localPosition = p; break; }
            case Kind.MoveLocalY: { Vector3 p = tr.localPosition; p.y = v.y; tr.localPosition = p; break; }
            case Kind.Scale: tr.localScale = v; break;
            case Kind.ScaleY: { Vector3 s = tr.localScale; s.y = v.y; tr.localScale = s; break; }
            case Kind.Alpha: SetAlpha(v.x); break;
            case Kind.ValueFloat:
                if (onUpdateFloatObject != null) onUpdateFloatObject(v.x, null);
                break;
            case Kind.ValueVector3:
                if (onUpdateVector3 != null) onUpdateVector3(v);
                break;
        }
        if (onUpdateFloat != null) onUpdateFloat(kind == Kind.ValueFloat ? v.x : e);
    }

    private float CurrentAlpha()
    {
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        if (sprite != null) return sprite.color.a;
        Renderer renderer = target.GetComponent<Renderer>();
        return renderer != null && renderer.material != null ? renderer.material.color.a : 1f;
    }

    /// <summary>
    /// Only the target's own SpriteRenderer, or failing that its Renderer's material, is changed
    /// here. LeanTween itself by default also fades the renderers of the object's children.
    /// </summary>
    private void SetAlpha(float a)
    {
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            Color c = sprite.color; c.a = a; sprite.color = c;
            return;
        }
        Renderer renderer = target.GetComponent<Renderer>();
        if (renderer != null && renderer.material != null)
        {
            Color c = renderer.material.color; c.a = a; renderer.material.color = c;
        }
    }
}

/// <summary>Starts tweens and drives them from PlayerLoop.OnFrame.</summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static bool hooked;

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Add(LTDescr.Kind.Move, gameObject, to, time);
    public static LTDescr moveX(GameObject gameObject, float to, float time) => Add(LTDescr.Kind.MoveX, gameObject, new Vector3(to, 0f, 0f), time);
    public static LTDescr moveY(GameObject gameObject, float to, float time) => Add(LTDescr.Kind.MoveY, gameObject, new Vector3(0f, to, 0f), time);
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) => Add(LTDescr.Kind.MoveLocal, gameObject, to, time);
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => Add(LTDescr.Kind.MoveLocalX, gameObject, new Vector3(to, 0f, 0f), time);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Add(LTDescr.Kind.MoveLocalY, gameObject, new Vector3(0f, to, 0f), time);
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(LTDescr.Kind.Scale, gameObject, to, time);
    public static LTDescr scaleY(GameObject gameObject, float to, float time) => Add(LTDescr.Kind.ScaleY, gameObject, new Vector3(0f, to, 0f), time);
    public static LTDescr alpha(GameObject gameObject, float to, float time) => Add(LTDescr.Kind.Alpha, gameObject, new Vector3(to, 0f, 0f), time);

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = AddValue(LTDescr.Kind.ValueFloat, gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
        d.onUpdateFloat = callOnUpdate;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = AddValue(LTDescr.Kind.ValueFloat, gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time);
        d.onUpdateFloatObject = callOnUpdate;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        LTDescr d = AddValue(LTDescr.Kind.ValueVector3, gameObject, from, to, time);
        d.onUpdateVector3 = callOnUpdate;
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) => delayedCall(null, delayTime, callback);

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        LTDescr d = Add(LTDescr.Kind.DelayedCall, gameObject, Vector3.zero, delayTime);
        d.onComplete = callback;
        return d;
    }

    /// <summary>Stops every tween on the object, without complete callbacks.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
            if (d.hasTarget && !d.cancelled && ReferenceEquals(d.target, gameObject)) d.cancelled = true;
    }

    public static bool isTweening(GameObject gameObject)
    {
        foreach (LTDescr d in tweens)
            if (d.hasTarget && !d.cancelled && ReferenceEquals(d.target, gameObject) && d.target != null) return true;
        return false;
    }

    private static LTDescr AddValue(LTDescr.Kind kind, GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        LTDescr d = Add(kind, gameObject, to, time);
        d.from = from;
        d.fromGiven = true;
        return d;
    }

    private static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, Vector3 to, float time)
    {
        if (!hooked)
        {
            hooked = true;
            PlayerLoop.OnFrame += Step;
            PlayerLoop.OnReset += tweens.Clear;
        }
        LTDescr d = new LTDescr { kind = kind, target = gameObject, hasTarget = !ReferenceEquals(gameObject, null), to = to, time = time };
        // Tweens go into a list that grows without bound here. LeanTween itself keeps a fixed pool
        // of simultaneous tweens (400 by default) and, once that pool is full, logs an error
        // instead of starting the tween.
        tweens.Add(d);
        return d;
    }

    private static void Step()
    {
        if (tweens.Count == 0) return;
        LTDescr[] now = tweens.ToArray();
        foreach (LTDescr d in now)
        {
            bool done;
            // Here a tween whose update or complete callback throws is logged and dropped, and the
            // other tweens in the frame still run. LeanTween itself catches nothing in its update,
            // so such an exception escapes the update call.
            try { done = d.cancelled || Advance(d); }
            catch (Exception e) { Debug.LogException(e); done = true; }
            if (!done) continue;
            tweens.Remove(d);
            if (d.cancelled || d.onComplete == null) continue;
            try { d.onComplete(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Moves the tween on by one frame; true once it has ended (cancelled set if it must end silently).</summary>
    private static bool Advance(LTDescr d)
    {
        if (d.hasTarget && d.target == null) { d.cancelled = true; return true; }
        float dt = d.useEstimatedTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (d.delay > 0f)
        {
            d.delay -= dt;
            if (d.delay > 0f) return false;
            dt = -d.delay;
            d.delay = 0f;
        }
        if (!d.started) d.Begin();
        if (d.kind == LTDescr.Kind.DelayedCall)
        {
            d.passed += dt;
            return d.passed >= d.time;
        }
        d.passed += dt;
        float ratio = d.time > 0f ? Math.Min(1f, d.passed / d.time) : 1f;
        float eased = TweenCurves.Ease(d.ease, d.backwards ? 1f - ratio : ratio);
        d.Apply(eased);
        if (d.cancelled) return true;
        if (ratio < 1f) return false;
        if (!d.looping || d.loopsLeft == 0) return true;
        if (d.loopsLeft > 0 && --d.loopsLeft == 0) return true;
        d.passed = 0f;
        if (d.pingPong) d.backwards = !d.backwards;
        return false;
    }
}
