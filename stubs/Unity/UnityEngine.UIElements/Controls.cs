// Stand-in for UI Toolkit (UnityEngine.UIElements) controls: values, labels and click callbacks kept for real;
// a value set through `value` sends a ChangeEvent as UI Toolkit does, a ClickEvent sent to a Button runs its clicks.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class TextElement : VisualElement
    {
        public virtual string text { get; set; } = "";
    }
    public class Label : TextElement
    {
        public Label() { }
        public Label(string text) { this.text = text; }
    }
    public class Clickable
    {
        public event Action clicked;
        public Clickable(Action handler) { if (handler != null) clicked += handler; }
        internal void Invoke() => clicked?.Invoke();
    }
    public class Button : TextElement
    {
        public Clickable clickable { get; set; }
        public event Action clicked { add => clickable.clicked += value; remove => clickable.clicked -= value; }
        public Button() : this(null) { }
        public Button(Action clickEvent)
        {
            clickable = new Clickable(clickEvent);
            RegisterCallback<ClickEvent>(e => { if (enabledInHierarchy) clickable?.Invoke(); });
        }
    }
    public interface IBindable
    {
        string bindingPath { get; set; }
    }
    public abstract class BaseField<TValueType> : VisualElement, INotifyValueChanged<TValueType>, IBindable, UnityEditor.UIElements.IPropertyBinding
    {
        TValueType current;
        public string label { get; set; }
        public string bindingPath { get; set; }
        // Shows the property's value and writes each change back to it, as UI Toolkit's binding does.
        void UnityEditor.UIElements.IPropertyBinding.BindProperty(UnityEditor.SerializedProperty property)
        {
            if (property == null) return;
            if (property.boxedValue is TValueType v) SetValueWithoutNotify(v);
            RegisterCallback<ChangeEvent<TValueType>>(e =>
            {
                property.boxedValue = e.newValue;
                property.serializedObject.ApplyModifiedProperties();
            });
        }
        public virtual TValueType value
        {
            get => current;
            set
            {
                if (EqualityComparer<TValueType>.Default.Equals(current, value)) return;
                var previous = current;
                SetValueWithoutNotify(value);
                SendEvent(ChangeEvent<TValueType>.GetPooled(previous, value));
            }
        }
        public virtual void SetValueWithoutNotify(TValueType newValue) => current = newValue;
    }
    public class TextField : BaseField<string>
    {
        public TextField() { SetValueWithoutNotify(""); }
        public TextField(string label) : this() { this.label = label; }
        public string text { get => value; set => this.value = value; }
        public bool isPasswordField { get; set; }
        public char maskChar { get; set; } = '*';
        public int maxLength { get; set; } = -1;
    }
    public class Toggle : BaseField<bool>
    {
        public Toggle() { }
        public Toggle(string label) { this.label = label; }
        public string text { get; set; }
    }
    public class DropdownField : BaseField<string>
    {
        public List<string> choices { get; set; } = new List<string>();
        public int index
        {
            get => choices?.IndexOf(value) ?? -1;
            set => this.value = value >= 0 && choices != null && value < choices.Count ? choices[value] : null;
        }
    }
    /// <summary>
    /// value starts false here; Unity's Foldout starts expanded, with value true.
    /// </summary>
    public class Foldout : BaseField<bool>
    {
        public string text { get; set; }
    }
    /// <summary>
    /// Only value and title are kept; Unity's ProgressBar also has lowValue and highValue, 0 and
    /// 100 by default.
    /// </summary>
    public class ProgressBar : VisualElement
    {
        public float value { get; set; }
        public string title { get; set; }
    }
    public class ScrollView : VisualElement
    {
        public Vector2 scrollOffset { get; set; }
    }
    public class Box : VisualElement { }
    public class IMGUIContainer : VisualElement
    {
        public Action onGUIHandler { get; set; }
        public IMGUIContainer() { }
        public IMGUIContainer(Action onGUIHandler) { this.onGUIHandler = onGUIHandler; }
    }
    public class TemplateContainer : VisualElement
    {
        public string templateId { get; set; }
    }
}
