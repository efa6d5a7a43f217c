// Stand-in for UniRx (Reactive Extensions for Unity), the core: Unit, Subject, ReactiveProperty,
// Subscribe(Action), AddTo(Component), Observable.NextFrame (awaitable) and
// MainThreadDispatcher.StartUpdateMicroCoroutine; frames come from the engine stand-in's EngineLoop.FrameEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
        public override string ToString() => "()";
    }

    public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        private readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        private bool stopped;
        private Exception error;

        public void OnNext(T value)
        {
            if (stopped) return;
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }

        public void OnError(Exception e) => Stop(e ?? throw new ArgumentNullException(nameof(e)));
        public void OnCompleted() => Stop(null);

        private void Stop(Exception e)
        {
            if (stopped) return;
            stopped = true;
            error = e;
            var os = observers.ToArray();
            observers.Clear();
            foreach (var o in os) { if (e != null) o.OnError(e); else o.OnCompleted(); }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped)
            {
                if (error != null) observer.OnError(error); else observer.OnCompleted();
                return new ActionDisposable(null);
            }
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }

        public void Dispose() { stopped = true; observers.Clear(); }
    }

    // A new subscriber gets the current value at once (when there is one); setting Value notifies only on change.
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly Subject<T> subject = new Subject<T>();
        private T value;
        private bool hasValue;

        /// <summary>
        /// Leaves no value, so subscribers get nothing until Value is set, and setting default(T)
        /// still notifies; UniRx's parameterless constructor starts at default(T), which each new
        /// subscriber receives at once.
        /// </summary>
        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; hasValue = true; }

        public T Value
        {
            get => value;
            set
            {
                if (hasValue && EqualityComparer<T>.Default.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public bool HasValue => hasValue;

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            hasValue = true;
            subject.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (hasValue) observer.OnNext(value);
            return subject.Subscribe(observer);
        }

        public void Dispose() => subject.OnCompleted();
        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    public static class ObservableExtensions
    {
        // An error that reaches a subscriber without onError is rethrown, as in UniRx.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            var observer = new ActionObserver<T>(onNext);
            var inner = source.Subscribe(observer);
            return new ActionDisposable(() => { observer.Stopped = true; inner.Dispose(); });
        }
    }

    public static class DisposableExtensions
    {
        // Disposed when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null) { disposable.Dispose(); return disposable; }
            var go = gameObjectComponent.gameObject;
            var trigger = go.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = go.AddComponent<ObservableDestroyTrigger>();
            trigger.Add(disposable);
            return disposable;
        }
    }

    public static class Observable
    {
        // Hides the source's identity (a Subject can no longer be cast back and fed).
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => new ActionObservable<T>(source.Subscribe);

        // Emits once (then completes) at the end of the next frame of the engine loop.
        public static IObservable<Unit> NextFrame() => new ActionObservable<Unit>(o =>
        {
            int start = EngineLoop.FrameCount;
            Action handler = null;
            handler = () =>
            {
                if (EngineLoop.FrameCount <= start) return;
                EngineLoop.FrameEnd -= handler;
                o.OnNext(Unit.Default);
                o.OnCompleted();
            };
            EngineLoop.FrameEnd += handler;
            return new ActionDisposable(() => EngineLoop.FrameEnd -= handler);
        });

        // `await observable`: the last value once the sequence completes; the continuation runs directly.
        public static AsyncSubject<T> GetAwaiter<T>(this IObservable<T> source)
        {
            var s = new AsyncSubject<T>();
            source.Subscribe(s);
            return s;
        }
    }

    public sealed class AsyncSubject<T> : IObserver<T>, INotifyCompletion
    {
        private T last;
        private bool hasValue;
        private Exception error;
        private Action continuation;

        public bool IsCompleted { get; private set; }

        public T GetResult()
        {
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            if (!hasValue) throw new InvalidOperationException("Sequence contains no elements.");
            return last;
        }

        public void OnCompleted(Action continuation)
        {
            if (IsCompleted) continuation(); else this.continuation += continuation;
        }

        public void OnNext(T value) { if (!IsCompleted) { last = value; hasValue = true; } }
        public void OnError(Exception e) { if (!IsCompleted) { error = e; Finish(); } }
        public void OnCompleted() { if (!IsCompleted) Finish(); }

        private void Finish()
        {
            IsCompleted = true;
            var c = continuation;
            continuation = null;
            c?.Invoke();
        }
    }

    public static class MainThreadDispatcher
    {
        private static readonly List<IEnumerator> micro = new List<IEnumerator>();
        private static bool hooked;

        // Steps the routine once at the end of every frame (from the next one on) until it ends.
        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            // Routines are stepped at the engine loop's frame end here, whereas UniRx steps update
            // micro coroutines in MainThreadDispatcher's Update.
            if (!hooked) { hooked = true; EngineLoop.FrameEnd += RunMicroCoroutines; }
            micro.Add(routine);
        }

        private static void RunMicroCoroutines()
        {
            foreach (var r in micro.ToArray())
            {
                bool more;
                try { more = r.MoveNext(); }
                catch (Exception e) { more = false; Debug.LogException(e); }
                if (!more) micro.Remove(r);
            }
        }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        private Action dispose;
        public ActionDisposable(Action dispose) { this.dispose = dispose; }
        public void Dispose() { var d = dispose; dispose = null; d?.Invoke(); }
    }

    internal sealed class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        public bool Stopped;
        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) { if (!Stopped) onNext(value); }
        public void OnError(Exception e) { if (Stopped) return; Stopped = true; ExceptionDispatchInfo.Capture(e).Throw(); }
        public void OnCompleted() => Stopped = true;
    }

    internal sealed class ActionObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;
        public ActionObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }
}
