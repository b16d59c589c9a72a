// Stand-in for UI Toolkit (UnityEngine.UIElements): the VisualElement members for inline style, callbacks and
// scheduling. Callbacks run when an event is sent to the element; style values are kept, nothing is laid out.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public partial class VisualElement
    {
        readonly Dictionary<Type, List<Delegate>> callbacks = new Dictionary<Type, List<Delegate>>();
        public IStyle style { get; } = new IStyle();
        public IResolvedStyle resolvedStyle => new IResolvedStyle(style);
        public PickingMode pickingMode { get; set; }
        // Nothing is laid out: the element's box is its inline width and height at the origin.
        public Rect worldBound => new Rect(0, 0, resolvedStyle.width, resolvedStyle.height);
        public bool focusable { get; set; }
        public static VisualElement focused { get; private set; }
        public IVisualElementScheduler schedule => new IVisualElementScheduler();

        public void RegisterCallback<T>(EventCallback<T> callback) where T : EventBase
        {
            if (!callbacks.TryGetValue(typeof(T), out var list)) callbacks[typeof(T)] = list = new List<Delegate>();
            list.Add(callback);
        }
        public void UnregisterCallback<T>(EventCallback<T> callback) where T : EventBase
        {
            if (callbacks.TryGetValue(typeof(T), out var list)) list.Remove(callback);
        }
        // Sends the event to this element's callbacks, then to its parents' (bubbling).
        public void SendEvent(EventBase evt)
        {
            evt.target ??= this;
            if (callbacks.TryGetValue(evt.GetType(), out var list))
                foreach (var d in list.ToArray()) d.DynamicInvoke(evt);
            if (evt.bubbles && parent != null) parent.SendEvent(evt);
        }
        public void Focus() => focused = this;
        public void Blur() { if (focused == this) focused = null; }
        public void MarkDirtyRepaint() { }
    }

    public class IVisualElementScheduler
    {
        // Runs the action on the next editor update, as UI Toolkit's scheduler does.
        public IVisualElementScheduledItem Execute(Action action)
        {
            UnityEditor.EditorApplication.delayCall += () => action();
            return new IVisualElementScheduledItem();
        }
        public IVisualElementScheduledItem Execute(Action<TimerState> timerUpdateEvent) => Execute(() => timerUpdateEvent(new TimerState()));
    }
    public struct TimerState { public long start; public long now; public long deltaTime => now - start; }
    public class IVisualElementScheduledItem
    {
        public IVisualElementScheduledItem Every(long intervalMs) => this;
    }
    public enum PickingMode { Position, Ignore }
}
