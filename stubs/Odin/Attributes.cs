// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): they only mark fields and methods for the
// inspector; the stand-in keeps their arguments.
using System;

namespace Sirenix.OdinInspector
{
    public enum ObjectFieldAlignment { Left, Center, Right }
    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }
    public enum InfoMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public abstract class PropertyGroupAttribute : Attribute
    {
        public string GroupID, GroupName;
        public float Order;
        protected PropertyGroupAttribute(string groupId, float order = 0) { GroupID = groupId; GroupName = groupId; Order = order; }
    }
    public class FoldoutGroupAttribute : PropertyGroupAttribute
    {
        public bool Expanded;
        public FoldoutGroupAttribute(string groupName, float order = 0) : base(groupName, order) { }
        public FoldoutGroupAttribute(string groupName, bool expanded, float order = 0) : base(groupName, order) { Expanded = expanded; }
    }
    public class BoxGroupAttribute : PropertyGroupAttribute
    {
        public bool ShowLabel = true, CenterLabel;
        public BoxGroupAttribute() : base("_DefaultBoxGroup") { }
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0) : base(group, order) { ShowLabel = showLabel; CenterLabel = centerLabel; }
    }
    public class TabGroupAttribute : PropertyGroupAttribute
    {
        public string TabName;
        /// <summary>
        /// useFixedHeight is dropped here; Odin keeps it for the tab group.
        /// </summary>
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0) : base("_DefaultTabGroup", order) { TabName = tab; }
        public TabGroupAttribute(string group, string tab, bool useFixedHeight = false, float order = 0) : base(group, order) { TabName = tab; }
    }
    public class ToggleGroupAttribute : PropertyGroupAttribute
    {
        public string ToggleGroupTitle;
        public ToggleGroupAttribute(string toggleMemberName, float order = 0, string groupTitle = null) : base(toggleMemberName, order) { ToggleGroupTitle = groupTitle; }
        public ToggleGroupAttribute(string toggleMemberName, string groupTitle) : base(toggleMemberName) { ToggleGroupTitle = groupTitle; }
    }
    public class HorizontalGroupAttribute : PropertyGroupAttribute
    {
        public float Width;
        /// <summary>
        /// Both margins are dropped here; Odin keeps them as the group's left and right margins.
        /// </summary>
        public HorizontalGroupAttribute(string group, float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0) : base(group, order) { Width = width; }
        public HorizontalGroupAttribute(float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0) : base("_DefaultHorizontalGroup", order) { Width = width; }
    }
    public class ButtonGroupAttribute : PropertyGroupAttribute
    {
        public ButtonGroupAttribute(string group = "_DefaultGroup", float order = 0) : base(group, order) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LabelTextAttribute : Attribute
    {
        public string Text;
        public LabelTextAttribute(string text) { Text = text; }
        /// <summary>
        /// nicifyText is dropped here; Odin uses it to decide whether the label text is nicified.
        /// </summary>
        public LabelTextAttribute(string text, bool nicifyText) { Text = text; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public bool Animate = true;
        public ShowIfAttribute(string condition, bool animate = true) { Condition = condition; Animate = animate; }
        public ShowIfAttribute(string condition, object optionalValue, bool animate = true) { Condition = condition; Value = optionalValue; Animate = animate; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        /// <summary>
        /// animate is dropped here; Odin's HideIf keeps it as Animate.
        /// </summary>
        public HideIfAttribute(string condition, bool animate = true) { Condition = condition; }
        public HideIfAttribute(string condition, object optionalValue, bool animate = true) { Condition = condition; Value = optionalValue; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnableIfAttribute : Attribute
    {
        public string Condition;
        public object Value;
        public EnableIfAttribute(string condition) { Condition = condition; }
        public EnableIfAttribute(string condition, object optionalValue) { Condition = condition; Value = optionalValue; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class PropertySpaceAttribute : Attribute
    {
        public float SpaceBefore, SpaceAfter;
        public PropertySpaceAttribute() { SpaceBefore = 8; }
        public PropertySpaceAttribute(float spaceBefore) { SpaceBefore = spaceBefore; }
        public PropertySpaceAttribute(float spaceBefore, float spaceAfter) { SpaceBefore = spaceBefore; SpaceAfter = spaceAfter; }
    }
    public class RequiredAttribute : Attribute
    {
        public string ErrorMessage;
        public RequiredAttribute() { }
        public RequiredAttribute(string errorMessage) { ErrorMessage = errorMessage; }
    }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string Action;
        public bool IncludeChildren;
        public OnValueChangedAttribute(string action, bool includeChildren = false) { Action = action; IncludeChildren = includeChildren; }
    }
    public class PreviewFieldAttribute : Attribute
    {
        public float Height;
        public ObjectFieldAlignment Alignment;
        public PreviewFieldAttribute() { }
        public PreviewFieldAttribute(float height) { Height = height; }
        public PreviewFieldAttribute(ObjectFieldAlignment alignment) { Alignment = alignment; }
        public PreviewFieldAttribute(float height, ObjectFieldAlignment alignment) { Height = height; Alignment = alignment; }
    }
    public class SceneObjectsOnlyAttribute : Attribute { }
    public class AssetsOnlyAttribute : Attribute { }
    public class OnInspectorDisposeAttribute : Attribute { public string Action; public OnInspectorDisposeAttribute() { } public OnInspectorDisposeAttribute(string action) { Action = action; } }
    public class OnInspectorInitAttribute : Attribute { public string Action; public OnInspectorInitAttribute() { } public OnInspectorInitAttribute(string action) { Action = action; } }
    public class OnInspectorGUIAttribute : Attribute { public string Prepend, Append; public OnInspectorGUIAttribute() { } public OnInspectorGUIAttribute(string action, bool append = true) { if (append) Append = action; else Prepend = action; } }
    public class ValueDropdownAttribute : Attribute
    {
        public string ValuesGetter;
        public ValueDropdownAttribute(string valuesGetter) { ValuesGetter = valuesGetter; }
    }
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public int ButtonHeight;
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { Name = name; }
        public ButtonAttribute(ButtonSizes size) { ButtonHeight = (int)size; }
        public ButtonAttribute(string name, ButtonSizes buttonSize) { Name = name; ButtonHeight = (int)buttonSize; }
        public ButtonAttribute(int buttonSize) { ButtonHeight = buttonSize; }
        public ButtonAttribute(string name, int buttonSize) { Name = name; ButtonHeight = buttonSize; }
    }
    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowFoldout, ShowIndexLabels, Expanded;
        public string ListElementLabelName, OnBeginListElementGUI;
    }
    public class TitleAttribute : Attribute
    {
        public string Title, Subtitle;
        public bool Bold = true, HorizontalLine = true;
        public TitleAttribute() { }
        /// <summary>
        /// titleAlignment is dropped here; Odin keeps it as the title's alignment.
        /// </summary>
        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true, bool bold = true) { Title = title; Subtitle = subtitle; HorizontalLine = horizontalLine; Bold = bold; }
    }
    public enum TitleAlignments { Left, Centered, Right, Split }
    public class PropertyOrderAttribute : Attribute { public float Order; public PropertyOrderAttribute() { } public PropertyOrderAttribute(float order) { Order = order; } }
    public class ReadOnlyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }
    public class HideLabelAttribute : Attribute { }
    public class HideMonoScriptAttribute : Attribute { }
    public class OnCollectionChangedAttribute : Attribute
    {
        public string Before, After;
        public OnCollectionChangedAttribute() { }
        public OnCollectionChangedAttribute(string after) { After = after; }
        public OnCollectionChangedAttribute(string before, string after) { Before = before; After = after; }
    }
    public class ProgressBarAttribute : Attribute
    {
        public double Min, Max;
        public float R, G, B;
        public ProgressBarAttribute(double min, double max, float r = 0.15f, float g = 0.47f, float b = 0.74f) { Min = min; Max = max; R = r; G = g; B = b; }
        /// <summary>
        /// minGetter is dropped here, so Min stays 0; Odin reads the minimum from the named member.
        /// </summary>
        public ProgressBarAttribute(string minGetter, double max, float r = 0.15f, float g = 0.47f, float b = 0.74f) { Max = max; R = r; G = g; B = b; }
    }
    public class ValidateInputAttribute : Attribute
    {
        public string Condition, DefaultMessage;
        public InfoMessageType MessageType;
        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error) { Condition = condition; DefaultMessage = defaultMessage; MessageType = messageType; }
    }

    // A value and its label, for a [ValueDropdown] list.
    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;
        public ValueDropdownItem(string text, T value) { Text = text; Value = value; }
        public override string ToString() => Text ?? Value?.ToString() ?? "";
    }
    public struct ValueDropdownItem
    {
        public string Text;
        public object Value;
        public ValueDropdownItem(string text, object value) { Text = text; Value = value; }
        public override string ToString() => Text ?? Value?.ToString() ?? "";
    }
    public class ValueDropdownList<T> : System.Collections.Generic.List<ValueDropdownItem<T>>
    {
        public void Add(string text, T value) => Add(new ValueDropdownItem<T>(text, value));
        public void Add(T value) => Add(new ValueDropdownItem<T>(value?.ToString(), value));
    }
}
