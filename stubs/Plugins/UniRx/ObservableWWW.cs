// Stand-in for UniRx's WWW helpers (outside code): requests over the engine's WWW, progress through ScheduledNotifier, HTTP errors as WWWErrorException; only what the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>Progress that is also an observable: each Report reaches the subscribers at once.</summary>
    public class ScheduledNotifier<T> : IObservable<T>, IProgress<T>
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public void Report(T value)
        {
            foreach (IObserver<T> observer in observers.ToArray()) observer.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }
    }

    /// <summary>The error of a request that ended with an error (an HTTP error status or a failed connection).</summary>
    public class WWWErrorException : Exception
    {
        public string RawErrorMessage { get; private set; }
        public string Text { get; private set; }
        public WWW WWW { get; private set; }

        public WWWErrorException(WWW www, string text)
            : base(www.error)
        {
            WWW = www;
            RawErrorMessage = www.error;
            Text = text;
        }

        public override string ToString() => RawErrorMessage + (string.IsNullOrEmpty(Text) ? "" : " " + Text);
    }

    public static class ObservableWWW
    {
        /// <summary>GETs the url when subscribed; emits the body text.</summary>
        public static IObservable<string> Get(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
            => Fetch(() => new WWW(url, null, headers ?? new Dictionary<string, string>()), progress, www => www.text);

        /// <summary>GETs the url when subscribed; emits the finished WWW.</summary>
        public static IObservable<WWW> GetWWW(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
            => Fetch(() => new WWW(url, null, headers ?? new Dictionary<string, string>()), progress, www => www);

        /// <summary>POSTs the form (its headers merged with the given ones) when subscribed; emits the body text.</summary>
        public static IObservable<string> Post(string url, WWWForm content, Dictionary<string, string> headers, IProgress<float> progress)
        {
            return Fetch(() =>
            {
                Dictionary<string, string> merged = new Dictionary<string, string>(content.headers);
                if (headers != null) foreach (KeyValuePair<string, string> h in headers) merged[h.Key] = h.Value;
                return new WWW(url, content.data, merged);
            }, progress, www => www.text);
        }

        /// <summary>Watches a request that the caller already started; emits it once done.</summary>
        public static IObservable<WWW> SendRequest(this WWW www, IProgress<float> progress)
            => Fetch(() => www, progress, w => w);

        /// <summary>Polls the request once per frame: reports progress, then emits the result or a WWWErrorException.</summary>
        private static IObservable<T> Fetch<T>(Func<WWW> start, IProgress<float> progress, Func<WWW, T> result)
        {
            return new AnonymousObservable<T>(observer =>
            {
                WWW www = start();
                return FrameClock.Every(() =>
                {
                    if (!www.isDone)
                    {
                        if (progress == null) return true;
                        try { progress.Report(www.progress); }
                        catch (Exception e) { observer.OnError(e); return false; }
                        return true;
                    }
                    if (progress != null)
                    {
                        try { progress.Report(www.progress); }
                        catch (Exception e) { observer.OnError(e); return false; }
                    }
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        observer.OnError(new WWWErrorException(www, www.text));
                        return false;
                    }
                    observer.OnNext(result(www));
                    observer.OnCompleted();
                    return false;
                });
            });
        }
    }
}
