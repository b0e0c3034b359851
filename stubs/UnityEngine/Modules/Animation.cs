// Stand-in for Unity's animation module (legacy Animation, Animator, curves): states play by time with the player loop; nothing moves on screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>An animation clip. The project ships no art, so a clip is a placeholder of fixed length unless given one.</summary>
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds of a clip that has no art behind it.</summary>
        public const float PlaceholderLength = 1f;

        public float length = PlaceholderLength;
        public WrapMode wrapMode = WrapMode.Default;
    }

    /// <summary>One clip's playback in an Animation component: time advances by speed while enabled.</summary>
    public class AnimationState
    {
        internal readonly Animation owner;
        private bool _enabled;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = owner.wrapMode;
        }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float time;
        public float speed = 1f;
        public float weight;
        public WrapMode wrapMode;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (value) owner.Wake();
            }
        }

        public float length => clip != null ? clip.length : AnimationClip.PlaceholderLength;

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        internal WrapMode EffectiveWrap
        {
            get
            {
                WrapMode m = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
                return m == WrapMode.Default ? WrapMode.Once : m;
            }
        }

        /// <summary>Advances; returns false when a non-looping state has run to its end.</summary>
        internal bool Advance(float dt)
        {
            time += dt * speed;
            float len = length;
            switch (EffectiveWrap)
            {
                case WrapMode.Loop:
                case WrapMode.PingPong:
                    // PingPong wraps time the same way as Loop here, so time runs forward and
                    // restarts at 0; Unity plays every other pass of a PingPong state backwards.
                    if (len > 0f && (time >= len || time < 0f)) time = Mathf.Repeat(time, len);
                    return true;
                case WrapMode.ClampForever:
                    if (time > len) time = len;
                    return true;
                default:
                    return speed >= 0f ? time < len : time > 0f;
            }
        }

        public static implicit operator bool(AnimationState state) => state != null;
    }

    /// <summary>The legacy Animation component: named states, each played by time; an unknown name gets a placeholder clip.</summary>
    public class Animation : Behaviour, IEnumerable, IFrameTicked
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        private readonly Queue<string> queued = new Queue<string>();

        public AnimationClip clip;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationState this[string name] => GetState(name, true);

        private AnimationState GetState(string name, bool create)
        {
            if (name == null) return null;
            foreach (AnimationState s in states) if (s.name == name) return s;
            if (!create) return null;
            AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
            AnimationState state = new AnimationState(this, c, name);
            states.Add(state);
            return state;
        }

        public IEnumerator GetEnumerator() => new List<AnimationState>(states).GetEnumerator();

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = GetState(name, false);
            return s != null && s.enabled;
        }

        public bool Play() => Play(PlayMode.StopSameLayer);

        public bool Play(PlayMode mode)
        {
            string name = clip != null ? clip.name : states.Count > 0 ? states[0].name : null;
            return name != null && Play(name, mode);
        }

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        /// <summary>
        /// Any non-null name plays here, because GetState makes a state for it, so this returns
        /// true; Unity's Play returns false when the component has no clip of that name.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = GetState(animation, true);
            if (state == null) return false;
            foreach (AnimationState s in states)
            {
                if (s == state) continue;
                Halt(s);
            }
            if (!state.enabled) state.time = state.speed < 0f ? state.length : 0f;
            state.weight = 1f;
            state.enabled = true;
            return true;
        }

        /// <summary>No blending is seen, so the new animation simply takes over.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);

        /// <summary>Plays the animation once the ones playing have ended.</summary>
        public AnimationState PlayQueued(string animation)
        {
            AnimationState state = GetState(animation, true);
            if (!isPlaying) Play(animation);
            else queued.Enqueue(animation);
            return state;
        }

        public void Stop()
        {
            queued.Clear();
            foreach (AnimationState s in states) Halt(s);
        }

        private static void Halt(AnimationState s)
        {
            s.enabled = false;
            s.weight = 0f;
            s.time = 0f;
        }

        public void Rewind()
        {
            foreach (AnimationState s in states) s.time = 0f;
        }

        internal void Wake() => FrameTicker.Add(this);

        bool IFrameTicked.Tick(float dt)
        {
            if (this == null) return false;
            if (!isActiveAndEnabled) return isPlaying;
            bool any = false;
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled) continue;
                if (s.Advance(dt)) any = true;
                else Halt(s);
            }
            if (!any && queued.Count > 0)
            {
                Play(queued.Dequeue());
                any = true;
            }
            return any;
        }
    }

    /// <summary>What an Animator reports about the state it is in.</summary>
    public struct AnimatorStateInfo
    {
        internal int full;
        internal int shortHash;
        internal float normalized;
        internal float len;

        public int fullPathHash => full;
        public int nameHash => full;
        public int shortNameHash => shortHash;
        public float normalizedTime => normalized;
        public float length => len;

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == full || h == shortHash;
        }
    }

    /// <summary>A script attached to an Animator's states; told when a state is entered and left.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>An animator controller asset: the clips its states play.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>
    /// The Animator with no controller asset behind it: parameters are held, the state played runs by time (placeholder
    /// length, normalizedTime growing past 1 as Unity does for a state that does not loop); triggers stay set until reset.
    /// </summary>
    public class Animator : Behaviour, IFrameTicked
    {
        private const string BaseLayer = "Base Layer.";
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        private string stateName = string.Empty;
        private float stateTime;

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        public Animator()
        {
            FrameTicker.Add(this);
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? string.Empty) { h ^= c; h *= 16777619; }
                int r = (int)h;
                lock (names) names[r] = name;
                return r;
            }
        }

        private AnimatorStateInfo Info()
        {
            string shortName = stateName.StartsWith(BaseLayer, StringComparison.Ordinal) ? stateName.Substring(BaseLayer.Length) : stateName;
            return new AnimatorStateInfo
            {
                full = StringToHash(BaseLayer + shortName),
                shortHash = StringToHash(shortName),
                normalized = stateTime / AnimationClip.PlaceholderLength,
                len = AnimationClip.PlaceholderLength,
            };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            FrameTicker.Add(this);
            return Info();
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

        /// <summary>
        /// Any state name is accepted here and becomes the current state; Unity logs a warning and
        /// leaves the current state as it was when the controller has no state of that name.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            FrameTicker.Add(this);
            string next = stateName ?? string.Empty;
            if (next.StartsWith(BaseLayer, StringComparison.Ordinal)) next = next.Substring(BaseLayer.Length);
            bool same = next == this.stateName;
            if (!same)
            {
                AnimatorStateInfo old = Info();
                foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateExit(this, old, 0);
                this.stateName = next;
            }
            if (!float.IsNegativeInfinity(normalizedTime)) stateTime = normalizedTime * AnimationClip.PlaceholderLength;
            else if (!same) stateTime = 0f;
            if (!same)
            {
                AnimatorStateInfo now = Info();
                foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateEnter(this, now, 0);
            }
        }

        /// <summary>
        /// An unknown hash has no entry in the name table, so the current state is kept and only
        /// moved to a finite normalizedTime if one is given; Unity warns that the state could not
        /// be found.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            lock (names) names.TryGetValue(stateNameHash, out name);
            Play(name ?? stateName, layer, normalizedTime);
        }

        /// <summary>
        /// The switch is instant and always starts the state at time 0; transitionDuration is
        /// ignored, whereas Unity blends the two states over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName, -1, 0f);

        public void SetTrigger(string name) { FrameTicker.Add(this); parameters[name] = true; }
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        /// <summary>The state script of that type: the stand-in's states all carry one, made when first asked for.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            // Unity gives null when the controller carries no behaviour of type T; this stub never
            // does.
            foreach (StateMachineBehaviour b in behaviours) if (b is T t) return t;
            T made = ScriptableObject.CreateInstance<T>();
            behaviours.Add(made);
            return made;
        }

        bool IFrameTicked.Tick(float dt)
        {
            if (this == null) return false;
            if (!isActiveAndEnabled) return true;
            stateTime += dt * speed;
            if (behaviours.Count > 0)
            {
                AnimatorStateInfo now = Info();
                foreach (StateMachineBehaviour b in behaviours.ToArray()) b.OnStateUpdate(this, now, 0);
            }
            return true;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>A curve of keys evaluated by cubic Hermite interpolation between them, clamped outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            int last = keys.Length - 1;
            if (time >= keys[last].time) return keys[last].value;
            for (int i = 0; i < last; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                     + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[last].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }
}
