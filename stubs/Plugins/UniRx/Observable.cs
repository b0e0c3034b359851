// Stand-in for UniRx (outside code): the observable factories and operators the project chains, behaving as Rx does; only what the project calls.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        // ---- factories ----

        /// <summary>Emits the frame count (from 0) once per frame, from the next frame on.</summary>
        public static IObservable<long> EveryUpdate() => EveryFrame(() => 1);

        /// <summary>
        /// This runs on the same per-frame callback as EveryUpdate, so it has no later place in the
        /// frame. UniRx instead emits it in LateUpdate, after every Update has run.
        /// </summary>
        public static IObservable<long> EveryLateUpdate() => EveryFrame(() => 1);

        /// <summary>Emits once per fixed step run in each frame.</summary>
        public static IObservable<long> EveryFixedUpdate() => EveryFrame(() => FrameClock.FixedStepsThisFrame);

        /// <summary>
        /// For EveryFixedUpdate the count is the number of fixed steps run in the frame, and all of
        /// them are emitted back to back inside one per-frame callback. UniRx instead emits once in
        /// each FixedUpdate call, with physics stepped in between. A frame with no fixed step emits
        /// nothing here.
        /// </summary>
        private static IObservable<long> EveryFrame(Func<int> timesThisFrame)
        {
            return new AnonymousObservable<long>(observer =>
            {
                long count = 0;
                return FrameClock.Every(() =>
                {
                    for (int n = timesThisFrame(); n > 0; n--) observer.OnNext(count++);
                    return true;
                });
            });
        }

        /// <summary>Emits 0 once the time has passed, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new AnonymousObservable<long>(observer =>
            {
                double due = FrameClock.Now + dueTime.TotalSeconds;
                return FrameClock.Every(() =>
                {
                    if (FrameClock.Now < due) return true;
                    observer.OnNext(0);
                    observer.OnCompleted();
                    return false;
                });
            });
        }

        /// <summary>Emits 0, 1, 2… once per period.</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return new AnonymousObservable<long>(observer =>
            {
                double next = FrameClock.Now + period.TotalSeconds;
                long count = 0;
                return FrameClock.Every(() =>
                {
                    while (FrameClock.Now >= next)
                    {
                        observer.OnNext(count++);
                        next += Math.Max(period.TotalSeconds, 1e-6);
                    }
                    return true;
                });
            });
        }

        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler)
        {
            return new AnonymousObservable<Unit>(observer =>
            {
                Action handler = () => observer.OnNext(Unit.Default);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });
        }

        /// <summary>Runs the action on a worker thread, then emits Unit and completes there (or errors).</summary>
        public static IObservable<Unit> Start(Action action)
        {
            return new AnonymousObservable<Unit>(observer =>
            {
                bool cancelled = false;
                Task.Run(() =>
                {
                    if (cancelled) return;
                    try { action(); }
                    catch (Exception e) { observer.OnError(e); return; }
                    if (cancelled) return;
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                });
                return Disposable.Create(() => cancelled = true);
            });
        }

        // ---- subscribing ----

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new ActionObserver<T>(onNext, null, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
            => source.Subscribe(new ActionObserver<T>(onNext, onError, null));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
            => source.Subscribe(new ActionObserver<T>(onNext, onError, onCompleted));

        /// <summary>Disposes the subscription when the component's object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            FrameClock.Tie(component == null ? null : component.gameObject, disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            FrameClock.Tie(gameObject, disposable);
            return disposable;
        }

        // ---- operators ----

        private static IObservable<TResult> Operate<TSource, TResult>(IObservable<TSource> source,
            Func<IObserver<TResult>, Action<TSource>> onNext)
        {
            return new AnonymousObservable<TResult>(observer =>
                source.Subscribe(new ActionObserver<TSource>(onNext(observer), observer.OnError, observer.OnCompleted)));
        }

        public static IObservable<TResult> Select<TSource, TResult>(this IObservable<TSource> source, Func<TSource, TResult> selector)
            => Operate<TSource, TResult>(source, o => v => o.OnNext(selector(v)));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
            => Operate<T, T>(source, o => v => { if (predicate(v)) o.OnNext(v); });

        public static IObservable<T> First<T>(this IObservable<T> source) => First(source, v => true);

        /// <summary>Emits the first matching value and completes; errors if the source completes without one.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new AnonymousObservable<T>(observer =>
            {
                SerialDisposable subscription = new SerialDisposable();
                bool done = false;
                subscription.Disposable = source.Subscribe(new ActionObserver<T>(
                    v =>
                    {
                        if (done || !predicate(v)) return;
                        done = true;
                        subscription.Dispose();
                        observer.OnNext(v);
                        observer.OnCompleted();
                    },
                    observer.OnError,
                    () => { if (!done) observer.OnError(new InvalidOperationException("sequence is empty")); }));
                return subscription;
            });
        }

        public static IObservable<T> Merge<T>(this IObservable<T> first, IObservable<T> second)
        {
            return new AnonymousObservable<T>(observer =>
            {
                int running = 2;
                Action completed = () => { if (--running == 0) observer.OnCompleted(); };
                CompositeDisposable both = new CompositeDisposable();
                both.Add(first.Subscribe(new ActionObserver<T>(observer.OnNext, observer.OnError, completed)));
                both.Add(second.Subscribe(new ActionObserver<T>(observer.OnNext, observer.OnError, completed)));
                return both;
            });
        }

        /// <summary>Shifts each value and the completion later by the given game time; errors pass at once.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return new AnonymousObservable<T>(observer =>
            {
                CompositeDisposable all = new CompositeDisposable();
                Action<Action> later = act =>
                {
                    double due = FrameClock.Now + dueTime.TotalSeconds;
                    all.Add(FrameClock.Every(() => { if (FrameClock.Now < due) return true; act(); return false; }));
                };
                all.Add(source.Subscribe(new ActionObserver<T>(
                    v => later(() => observer.OnNext(v)),
                    e => { all.Dispose(); observer.OnError(e); },
                    () => later(observer.OnCompleted))));
                return all;
            });
        }

        /// <summary>Lets a value through, then drops the following ones until the time has passed.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Operate<T, T>(source, o =>
            {
                double openAt = double.MinValue;
                return v =>
                {
                    if (FrameClock.Now < openAt) return;
                    openAt = FrameClock.Now + dueTime.TotalSeconds;
                    o.OnNext(v);
                };
            });
        }

        /// <summary>Errors with TimeoutException when no value or completion comes within the time (restarted by each value).</summary>
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return new AnonymousObservable<T>(observer =>
            {
                double due = FrameClock.Now + dueTime.TotalSeconds;
                bool finished = false;
                SerialDisposable subscription = new SerialDisposable();
                IDisposable timer = FrameClock.Every(() =>
                {
                    if (finished) return false;
                    if (FrameClock.Now < due) return true;
                    finished = true;
                    subscription.Dispose();
                    observer.OnError(new TimeoutException());
                    return false;
                });
                subscription.Disposable = source.Subscribe(new ActionObserver<T>(
                    v => { if (finished) return; due = FrameClock.Now + dueTime.TotalSeconds; observer.OnNext(v); },
                    e => { if (finished) return; finished = true; observer.OnError(e); },
                    () => { if (finished) return; finished = true; observer.OnCompleted(); }));
                return new CompositeDisposable(timer, subscription);
            });
        }

        /// <summary>On an error of the given type runs the action and completes instead; other errors pass on.</summary>
        public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
            where TException : Exception
        {
            return new AnonymousObservable<T>(observer => source.Subscribe(new ActionObserver<T>(
                observer.OnNext,
                e =>
                {
                    TException matched = e as TException;
                    if (matched == null) { observer.OnError(e); return; }
                    errorAction(matched);
                    observer.OnCompleted();
                },
                observer.OnCompleted)));
        }

        /// <summary>Hands values, errors and the completion to the main thread (the next frame of the player loop).</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return new AnonymousObservable<T>(observer =>
            {
                ActionDisposable cancel = new ActionDisposable(() => { });
                int generation = PlayerLoop.Generation;
                Action<Action> post = act => PlayerLoop.Post(() => { if (!cancel.IsDisposed && PlayerLoop.Generation == generation) act(); });
                IDisposable inner = source.Subscribe(new ActionObserver<T>(
                    v => post(() => observer.OnNext(v)),
                    e => post(() => observer.OnError(e)),
                    () => post(observer.OnCompleted)));
                return new CompositeDisposable(cancel, inner);
            });
        }
    }
}
