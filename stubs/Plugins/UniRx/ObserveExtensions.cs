// Stand-in for UniRx (outside code): ObserveEveryValueChanged, which polls a value once per frame; only what the project calls.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public static class ObserveExtensions
    {
        /// <summary>
        /// Emits the current value at once, then each frame whose value differs from the last one. Completes when the
        /// source (a Unity object) is destroyed, or (any other object) once it has been collected.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            UnityEngine.Object unityObject = source as UnityEngine.Object;
            return unityObject != null ? Poll(UnityGetter(unityObject, source), propertySelector) : Poll(WeakGetter(source), propertySelector);
        }

        private static Func<TSource> UnityGetter<TSource>(UnityEngine.Object unityObject, TSource source) where TSource : class
            => () => unityObject == null ? null : source;

        private static Func<TSource> WeakGetter<TSource>(TSource source) where TSource : class
        {
            WeakReference<TSource> weak = new WeakReference<TSource>(source);
            return () => weak.TryGetTarget(out TSource target) ? target : null;
        }

        private static IObservable<TProperty> Poll<TSource, TProperty>(Func<TSource> getSource, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return new AnonymousObservable<TProperty>(observer =>
            {
                IEqualityComparer<TProperty> comparer = EqualityComparer<TProperty>.Default;
                TSource first = getSource();
                if (first == null) { observer.OnCompleted(); return Disposable.Empty; }
                TProperty last = propertySelector(first);
                first = null;
                observer.OnNext(last);
                return FrameClock.Every(() =>
                {
                    TSource target = getSource();
                    if (target == null) { observer.OnCompleted(); return false; }
                    TProperty current = propertySelector(target);
                    if (comparer.Equals(current, last)) return true;
                    last = current;
                    observer.OnNext(current);
                    return true;
                });
            });
        }
    }
}
