// Stand-in for UniRx (outside code): Unit, observers, disposables and the main-thread frame clock the operators run on; only what the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    /// <summary>An observer built from delegates; it stops after the first OnError or OnCompleted.</summary>
    internal sealed class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;
        private volatile bool stopped;

        public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) { if (!stopped && onNext != null) onNext(value); }

        public void OnError(Exception error)
        {
            if (stopped) return;
            stopped = true;
            // As UniRx does, an error that nobody handles is thrown on.
            if (onError == null) throw error;
            onError(error);
        }

        public void OnCompleted()
        {
            if (stopped) return;
            stopped = true;
            if (onCompleted != null) onCompleted();
        }
    }

    /// <summary>An observable whose subscribe is a delegate.</summary>
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer) ?? Disposable.Empty;
    }

    internal static class Disposable
    {
        public static readonly IDisposable Empty = new ActionDisposable(null);
        public static IDisposable Create(Action dispose) => new ActionDisposable(dispose);
    }

    /// <summary>Runs its action once, on the first Dispose.</summary>
    internal sealed class ActionDisposable : IDisposable
    {
        private Action dispose;
        public ActionDisposable(Action dispose) { this.dispose = dispose; }
        public bool IsDisposed => dispose == null;
        public void Dispose() { System.Threading.Interlocked.Exchange(ref dispose, null)?.Invoke(); }
    }

    /// <summary>Holds an inner subscription that may arrive after Dispose (then it is disposed at once).</summary>
    internal sealed class SerialDisposable : IDisposable
    {
        private readonly object gate = new object();
        private IDisposable current;
        private bool disposed;

        public IDisposable Disposable
        {
            set
            {
                IDisposable old;
                lock (gate)
                {
                    if (disposed) { old = value; }
                    else { old = current; current = value; }
                }
                old?.Dispose();
            }
        }

        public bool IsDisposed { get { lock (gate) return disposed; } }

        public void Dispose()
        {
            IDisposable old;
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                old = current;
                current = null;
            }
            old?.Dispose();
        }
    }

    internal sealed class CompositeDisposable : IDisposable
    {
        private readonly List<IDisposable> items = new List<IDisposable>();
        private bool disposed;

        public CompositeDisposable(params IDisposable[] items) { this.items.AddRange(items); }

        public void Add(IDisposable item)
        {
            if (disposed) { item.Dispose(); return; }
            items.Add(item);
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            foreach (IDisposable d in items) d.Dispose();
            items.Clear();
        }
    }

    /// <summary>
    /// The main-thread clock of the per-frame streams and timers: hooks PlayerLoop.OnFrame once, ends the
    /// subscriptions tied by AddTo to destroyed objects, then runs each registered tick until it asks to stop.
    /// Timers use the scaled game time, as UniRx's main-thread scheduler does.
    /// </summary>
    internal static class FrameClock
    {
        private static readonly List<Func<bool>> ticks = new List<Func<bool>>();
        private static readonly List<KeyValuePair<UnityEngine.Object, IDisposable>> ties = new List<KeyValuePair<UnityEngine.Object, IDisposable>>();
        private static bool hooked;
        private static float lastFixedTime;

        /// <summary>The scaled game time.</summary>
        public static double Now => Time.time;
        /// <summary>Fixed steps run during the current frame.</summary>
        public static int FixedStepsThisFrame { get; private set; }

        /// <summary>Registers a tick run once per frame from the next frame on; it is dropped when it returns false or the returned handle is disposed.</summary>
        public static IDisposable Every(Func<bool> tick)
        {
            Hook();
            bool alive = true;
            ticks.Add(() => alive && tick());
            return Disposable.Create(() => alive = false);
        }

        public static void Tie(UnityEngine.Object owner, IDisposable subscription)
        {
            Hook();
            if (owner == null) { subscription.Dispose(); return; }
            ties.Add(new KeyValuePair<UnityEngine.Object, IDisposable>(owner, subscription));
        }

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            lastFixedTime = Time.fixedTime;
            PlayerLoop.OnFrame += Step;
            PlayerLoop.OnReset += () =>
            {
                ticks.Clear();
                ties.Clear();
                lastFixedTime = Time.fixedTime;
            };
        }

        private static void Step()
        {
            float fixedStep = Time.fixedDeltaTime;
            FixedStepsThisFrame = fixedStep > 0f ? (int)Math.Round((Time.fixedTime - lastFixedTime) / fixedStep) : 0;
            lastFixedTime = Time.fixedTime;

            for (int i = ties.Count - 1; i >= 0; i--)
            {
                if (ties[i].Key != null) continue;
                IDisposable d = ties[i].Value;
                ties.RemoveAt(i);
                try { d.Dispose(); } catch (Exception e) { Debug.LogException(e); }
            }

            Func<bool>[] now = ticks.ToArray();
            foreach (Func<bool> tick in now)
            {
                bool keep;
                try { keep = tick(); }
                catch (Exception e) { Debug.LogException(e); keep = false; }
                if (!keep) ticks.Remove(tick);
            }
        }
    }
}
