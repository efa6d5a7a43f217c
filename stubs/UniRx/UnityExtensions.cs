// Stand-in for UniRx's Unity bridges: UnityEvent.AsObservable, the UI component observables
// (Button.OnClickAsObservable; Toggle/Slider.OnValueChangedAsObservable emit the current value first),
// and UniRx.Triggers (pointer-down trigger; the destroy trigger behind AddTo).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) => new ActionObservable<Unit>(o =>
        {
            UnityAction h = () => o.OnNext(Unit.Default);
            unityEvent.AddListener(h);
            return new ActionDisposable(() => unityEvent.RemoveListener(h));
        });

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) => new ActionObservable<T>(o =>
        {
            UnityAction<T> h = o.OnNext;
            unityEvent.AddListener(h);
            return new ActionDisposable(() => unityEvent.RemoveListener(h));
        });
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => new ActionObservable<bool>(o =>
        {
            o.OnNext(toggle.isOn);
            return toggle.onValueChanged.AsObservable().Subscribe(o);
        });

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) => new ActionObservable<float>(o =>
        {
            o.OnNext(slider.value);
            return slider.onValueChanged.AsObservable().Subscribe(o);
        });
    }
}

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// This trigger has no OnDestroy, so the subject never completes when the GameObject is
        /// destroyed; UniRx's trigger sends OnCompleted to its subscribers then.
        /// </summary>
        private Subject<PointerEventData> onPointerDown;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => onPointerDown?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerDownAsObservable() => onPointerDown ??= new Subject<PointerEventData>();
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
        {
            var trigger = component.GetComponent<ObservablePointerDownTrigger>();
            if (trigger == null) trigger = component.gameObject.AddComponent<ObservablePointerDownTrigger>();
            return trigger.OnPointerDownAsObservable();
        }
    }

    // Added by AddTo: disposes what was added when its GameObject is destroyed.
    [DisallowMultipleComponent]
    internal sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        private bool destroyed;

        public void Add(IDisposable d) { if (destroyed) d.Dispose(); else disposables.Add(d); }

        private void OnDestroy()
        {
            destroyed = true;
            foreach (var d in disposables.ToArray()) d.Dispose();
            disposables.Clear();
        }
    }
}
