// Stand-in for UI Toolkit (UnityEngine.UIElements) events: plain event objects sent to registered callbacks.
namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in TEventType>(TEventType evt);

    public abstract class EventBase
    {
        public VisualElement target { get; set; }
        public virtual bool bubbles => true;
        public bool isPropagationStopped { get; private set; }
        public void StopPropagation() => isPropagationStopped = true;
    }
    public class EventBase<T> : EventBase where T : EventBase<T>, new()
    {
        /// <summary>
        /// Each call makes a new event and Dispose does nothing; Unity hands out reused events from
        /// a pool.
        /// </summary>
        public static T GetPooled() => new T();
        public void Dispose() { }
    }
    public class ChangeEvent<T> : EventBase<ChangeEvent<T>>
    {
        public T previousValue { get; set; }
        public T newValue { get; set; }
        public static ChangeEvent<T> GetPooled(T previousValue, T newValue) => new ChangeEvent<T> { previousValue = previousValue, newValue = newValue };
    }
    public class MouseEnterEvent : EventBase<MouseEnterEvent> { public override bool bubbles => false; public Vector2 mousePosition { get; set; } }
    public class MouseLeaveEvent : EventBase<MouseLeaveEvent> { public override bool bubbles => false; public Vector2 mousePosition { get; set; } }
    public class GeometryChangedEvent : EventBase<GeometryChangedEvent> { public override bool bubbles => false; }
    public class DetachFromPanelEvent : EventBase<DetachFromPanelEvent> { public override bool bubbles => false; }
    public class ClickEvent : EventBase<ClickEvent> { }
    public class KeyUpEvent : EventBase<KeyUpEvent>
    {
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
    }

    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
        void SetValueWithoutNotify(T newValue);
    }
    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (control is not VisualElement e) return false;
            e.RegisterCallback(callback);
            return true;
        }
    }
}
