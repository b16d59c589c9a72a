// Stand-in for the Unity editor's IMGUI controls (EditorGUILayout, EditorGUI, EditorStyles, EditorGUIUtility): nothing
// is drawn and no input arrives, so each field hands back the value it was given.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public enum MessageType { None, Info, Warning, Error }

    public static class EditorGUILayout
    {
        public static void LabelField(string label, params GUILayoutOption[] options) { }
        public static void LabelField(string label, GUIStyle style, params GUILayoutOption[] options) { }
        public static void LabelField(string label, string label2, params GUILayoutOption[] options) { }
        public static void LabelField(string label, string label2, GUIStyle style, params GUILayoutOption[] options) { }
        public static void LabelField(GUIContent label, params GUILayoutOption[] options) { }
        public static void LabelField(GUIContent label, GUIStyle style, params GUILayoutOption[] options) { }
        public static void LabelField(GUIContent label, GUIContent label2, params GUILayoutOption[] options) { }
        public static void LabelField(GUIContent label, GUIContent label2, GUIStyle style, params GUILayoutOption[] options) { }
        public static void SelectableLabel(string text, params GUILayoutOption[] options) { }
        public static void SelectableLabel(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void PrefixLabel(string label) { }
        public static void PrefixLabel(GUIContent label) { }
        public static void PrefixLabel(string label, GUIStyle followingStyle) { }
        public static void HelpBox(string message, MessageType type) { }
        public static void HelpBox(string message, MessageType type, bool wide) { }
        public static void HelpBox(GUIContent content, bool wide = true) { }
        public static void Space() { }
        public static void Space(float width) { }
        public static void Space(float width, bool expand) { }
        public static void Separator() { }

        public static string TextField(string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextField(string label, string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextField(string label, string text, GUIStyle style, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextField(GUIContent label, string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextField(GUIContent label, string text, GUIStyle style, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string DelayedTextField(string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string DelayedTextField(string label, string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string DelayedTextField(GUIContent label, string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextArea(string text, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => GUIUtility.Typed(text);
        public static string PasswordField(string password, params GUILayoutOption[] options) => password;
        public static string PasswordField(string label, string password, params GUILayoutOption[] options) => password;
        public static string PasswordField(GUIContent label, string password, params GUILayoutOption[] options) => password;
        public static int IntField(int value, params GUILayoutOption[] options) => value;
        public static int IntField(int value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static int IntField(string label, int value, params GUILayoutOption[] options) => value;
        public static int IntField(string label, int value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static int IntField(GUIContent label, int value, params GUILayoutOption[] options) => value;
        public static int DelayedIntField(int value, params GUILayoutOption[] options) => value;
        public static int DelayedIntField(string label, int value, params GUILayoutOption[] options) => value;
        public static long LongField(long value, params GUILayoutOption[] options) => value;
        public static long LongField(string label, long value, params GUILayoutOption[] options) => value;
        public static float FloatField(float value, params GUILayoutOption[] options) => value;
        public static float FloatField(float value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static float FloatField(string label, float value, params GUILayoutOption[] options) => value;
        public static float FloatField(string label, float value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static float FloatField(GUIContent label, float value, params GUILayoutOption[] options) => value;
        public static float DelayedFloatField(float value, params GUILayoutOption[] options) => value;
        public static float DelayedFloatField(string label, float value, params GUILayoutOption[] options) => value;
        public static double DoubleField(double value, params GUILayoutOption[] options) => value;
        public static double DoubleField(string label, double value, params GUILayoutOption[] options) => value;
        public static float Slider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static float Slider(string label, float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static float Slider(GUIContent label, float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static int IntSlider(int value, int leftValue, int rightValue, params GUILayoutOption[] options) => value;
        public static int IntSlider(string label, int value, int leftValue, int rightValue, params GUILayoutOption[] options) => value;
        public static int IntSlider(GUIContent label, int value, int leftValue, int rightValue, params GUILayoutOption[] options) => value;
        public static void MinMaxSlider(ref float minValue, ref float maxValue, float minLimit, float maxLimit, params GUILayoutOption[] options) { }
        public static void MinMaxSlider(string label, ref float minValue, ref float maxValue, float minLimit, float maxLimit, params GUILayoutOption[] options) { }
        public static bool Toggle(bool value, params GUILayoutOption[] options) => value;
        public static bool Toggle(bool value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static bool Toggle(string label, bool value, params GUILayoutOption[] options) => value;
        public static bool Toggle(string label, bool value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static bool Toggle(GUIContent label, bool value, params GUILayoutOption[] options) => value;
        public static bool Toggle(GUIContent label, bool value, GUIStyle style, params GUILayoutOption[] options) => value;
        public static bool ToggleLeft(string label, bool value, params GUILayoutOption[] options) => value;
        public static bool ToggleLeft(string label, bool value, GUIStyle labelStyle, params GUILayoutOption[] options) => value;
        public static bool ToggleLeft(GUIContent label, bool value, params GUILayoutOption[] options) => value;
        public static bool BeginToggleGroup(string label, bool toggle) => toggle;
        public static bool BeginToggleGroup(GUIContent label, bool toggle) => toggle;
        public static Color ColorField(Color value, params GUILayoutOption[] options) => value;
        public static Color ColorField(string label, Color value, params GUILayoutOption[] options) => value;
        public static Color ColorField(GUIContent label, Color value, params GUILayoutOption[] options) => value;
        public static Color ColorField(GUIContent label, Color value, bool showEyedropper, bool showAlpha, bool hdr, params GUILayoutOption[] options) => value;
        public static Vector2 Vector2Field(string label, Vector2 value, params GUILayoutOption[] options) => value;
        public static Vector2 Vector2Field(GUIContent label, Vector2 value, params GUILayoutOption[] options) => value;
        public static Vector3 Vector3Field(string label, Vector3 value, params GUILayoutOption[] options) => value;
        public static Vector3 Vector3Field(GUIContent label, Vector3 value, params GUILayoutOption[] options) => value;
        public static Vector4 Vector4Field(string label, Vector4 value, params GUILayoutOption[] options) => value;
        public static Vector4 Vector4Field(GUIContent label, Vector4 value, params GUILayoutOption[] options) => value;
        public static Rect RectField(Rect value, params GUILayoutOption[] options) => value;
        public static Rect RectField(string label, Rect value, params GUILayoutOption[] options) => value;
        public static Bounds BoundsField(Bounds value, params GUILayoutOption[] options) => value;
        public static Bounds BoundsField(string label, Bounds value, params GUILayoutOption[] options) => value;
        public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) => obj;
        public static Object ObjectField(string label, Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) => obj;
        public static Object ObjectField(GUIContent label, Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) => obj;
        public static Object ObjectField(Object obj, Type objType, params GUILayoutOption[] options) => obj;
        public static Object ObjectField(string label, Object obj, Type objType, params GUILayoutOption[] options) => obj;
        public static void ObjectField(SerializedProperty property, params GUILayoutOption[] options) { }
        public static void ObjectField(SerializedProperty property, GUIContent label, params GUILayoutOption[] options) { }
        public static void ObjectField(SerializedProperty property, Type objType, params GUILayoutOption[] options) { }
        public static void ObjectField(SerializedProperty property, Type objType, GUIContent label, params GUILayoutOption[] options) { }
        public static Enum EnumPopup(Enum selected, params GUILayoutOption[] options) => selected;
        public static Enum EnumPopup(Enum selected, GUIStyle style, params GUILayoutOption[] options) => selected;
        public static Enum EnumPopup(string label, Enum selected, params GUILayoutOption[] options) => selected;
        public static Enum EnumPopup(string label, Enum selected, GUIStyle style, params GUILayoutOption[] options) => selected;
        public static Enum EnumPopup(GUIContent label, Enum selected, params GUILayoutOption[] options) => selected;
        public static Enum EnumFlagsField(Enum enumValue, params GUILayoutOption[] options) => enumValue;
        public static Enum EnumFlagsField(string label, Enum enumValue, params GUILayoutOption[] options) => enumValue;
        public static Enum EnumFlagsField(GUIContent label, Enum enumValue, params GUILayoutOption[] options) => enumValue;
        public static int Popup(int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options) => GUIUtility.Chosen(selectedIndex, displayedOptions);
        public static int Popup(int selectedIndex, string[] displayedOptions, GUIStyle style, params GUILayoutOption[] options) => GUIUtility.Chosen(selectedIndex, displayedOptions);
        public static int Popup(int selectedIndex, GUIContent[] displayedOptions, params GUILayoutOption[] options) => selectedIndex;
        public static int Popup(string label, int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options) => GUIUtility.Chosen(selectedIndex, displayedOptions);
        public static int Popup(string label, int selectedIndex, string[] displayedOptions, GUIStyle style, params GUILayoutOption[] options) => GUIUtility.Chosen(selectedIndex, displayedOptions);
        public static int Popup(GUIContent label, int selectedIndex, GUIContent[] displayedOptions, params GUILayoutOption[] options) => selectedIndex;
        public static int Popup(GUIContent label, int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options) => selectedIndex;
        public static int IntPopup(int selectedValue, string[] displayedOptions, int[] optionValues, params GUILayoutOption[] options) => selectedValue;
        public static int IntPopup(string label, int selectedValue, string[] displayedOptions, int[] optionValues, params GUILayoutOption[] options) => selectedValue;
        public static int MaskField(string label, int mask, string[] displayedOptions, params GUILayoutOption[] options) => mask;
        public static int MaskField(int mask, string[] displayedOptions, params GUILayoutOption[] options) => mask;
        public static string TagField(string tag, params GUILayoutOption[] options) => tag;
        public static string TagField(string label, string tag, params GUILayoutOption[] options) => tag;
        public static int LayerField(int layer, params GUILayoutOption[] options) => layer;
        public static int LayerField(string label, int layer, params GUILayoutOption[] options) => layer;
        public static AnimationCurve CurveField(AnimationCurve value, params GUILayoutOption[] options) => value;
        public static AnimationCurve CurveField(string label, AnimationCurve value, params GUILayoutOption[] options) => value;
        public static Gradient GradientField(Gradient value, params GUILayoutOption[] options) => value;
        public static Gradient GradientField(string label, Gradient value, params GUILayoutOption[] options) => value;
        /// <summary>
        /// These always give false, while Unity gives true when the property has children that are
        /// expanded but were not drawn. Code that uses the result to decide whether to enter
        /// children therefore never descends here.
        /// </summary>
        public static bool PropertyField(SerializedProperty property, params GUILayoutOption[] options) => false;
        public static bool PropertyField(SerializedProperty property, GUIContent label, params GUILayoutOption[] options) => false;
        public static bool PropertyField(SerializedProperty property, bool includeChildren, params GUILayoutOption[] options) => false;
        public static bool PropertyField(SerializedProperty property, GUIContent label, bool includeChildren, params GUILayoutOption[] options) => false;
        public static bool Foldout(bool foldout, string content) => foldout;
        public static bool Foldout(bool foldout, string content, GUIStyle style) => foldout;
        public static bool Foldout(bool foldout, string content, bool toggleOnLabelClick) => foldout;
        public static bool Foldout(bool foldout, string content, bool toggleOnLabelClick, GUIStyle style) => foldout;
        public static bool Foldout(bool foldout, GUIContent content) => foldout;
        public static bool Foldout(bool foldout, GUIContent content, bool toggleOnLabelClick) => foldout;
        public static bool Foldout(bool foldout, GUIContent content, GUIStyle style) => foldout;
        public static bool Foldout(bool foldout, GUIContent content, bool toggleOnLabelClick, GUIStyle style) => foldout;
        public static bool BeginFoldoutHeaderGroup(bool foldout, string content, GUIStyle style = null, Action<Rect> menuAction = null, GUIStyle menuIcon = null) => foldout;
        public static bool BeginFoldoutHeaderGroup(bool foldout, GUIContent content, GUIStyle style = null, Action<Rect> menuAction = null, GUIStyle menuIcon = null) => foldout;
        public static Rect BeginHorizontal(params GUILayoutOption[] options) => new Rect();
        public static Rect BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) => new Rect();
        public static void EndHorizontal() { }
        public static Rect BeginVertical(params GUILayoutOption[] options) => new Rect();
        public static Rect BeginVertical(GUIStyle style, params GUILayoutOption[] options) => new Rect();
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>
        /// These give a fixed rect at the origin with width 100 and do not reserve layout space.
        /// Unity places the rect after the previous control and sizes it to the available width.
        /// </summary>
        public static Rect GetControlRect(params GUILayoutOption[] options) => new Rect(0, 0, 100, EditorGUIUtility.singleLineHeight);
        public static Rect GetControlRect(bool hasLabel, params GUILayoutOption[] options) => new Rect(0, 0, 100, EditorGUIUtility.singleLineHeight);
        public static Rect GetControlRect(bool hasLabel, float height, params GUILayoutOption[] options) => new Rect(0, 0, 100, height);
        public static Rect GetControlRect(bool hasLabel, float height, GUIStyle style, params GUILayoutOption[] options) => new Rect(0, 0, 100, height);

        public class HorizontalScope : GUI.Scope { public HorizontalScope(params GUILayoutOption[] options) { } public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { } public Rect rect => new Rect(); }
        public class VerticalScope : GUI.Scope { public VerticalScope(params GUILayoutOption[] options) { } public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { } public Rect rect => new Rect(); }
        public class ScrollViewScope : GUI.Scope
        {
            public Vector2 scrollPosition { get; }
            public ScrollViewScope(Vector2 scrollPosition, params GUILayoutOption[] options) { this.scrollPosition = scrollPosition; }
        }
        public class ToggleGroupScope : GUI.Scope { public bool enabled { get; } public ToggleGroupScope(string label, bool toggle) { enabled = toggle; } }
    }

    public static class EditorGUI
    {
        public static int indentLevel { get; set; }
        public static void BeginChangeCheck() => changeStack.Push(GUI.changed);
        public static bool EndChangeCheck()
        {
            bool changed = GUI.changed;
            GUI.changed = (changeStack.Count > 0 && changeStack.Pop()) || changed;
            return changed;
        }
        static readonly Stack<bool> changeStack = new Stack<bool>();
        /// <summary>
        /// This does not turn GUI.enabled off as Unity does, so controls inside a disabled group
        /// behave as if enabled.
        /// </summary>
        public static void BeginDisabledGroup(bool disabled) { }
        public static void EndDisabledGroup() { }
        public static GUIContent BeginProperty(Rect totalPosition, GUIContent label, SerializedProperty property) => label;
        public static void EndProperty() { }
        /// <summary>
        /// These give back the whole rect unchanged. Unity draws the label and returns only the
        /// part to the right of it, so field rects here overlap the label area.
        /// </summary>
        public static Rect PrefixLabel(Rect totalPosition, GUIContent label) => totalPosition;
        public static Rect PrefixLabel(Rect totalPosition, int id, GUIContent label) => totalPosition;
        public static void LabelField(Rect position, string label) { }
        public static void LabelField(Rect position, string label, GUIStyle style) { }
        public static void LabelField(Rect position, string label, string label2) { }
        public static void LabelField(Rect position, GUIContent label) { }
        public static void LabelField(Rect position, GUIContent label, GUIStyle style) { }
        public static void LabelField(Rect position, GUIContent label, GUIContent label2) { }
        public static void HelpBox(Rect position, string message, MessageType type) { }
        public static void DrawPreviewTexture(Rect position, Texture image) { }
        public static string TextField(Rect position, string text) => GUIUtility.Typed(text);
        public static string TextField(Rect position, string text, GUIStyle style) => GUIUtility.Typed(text);
        public static string TextField(Rect position, string label, string text) => GUIUtility.Typed(text);
        public static string TextField(Rect position, GUIContent label, string text) => GUIUtility.Typed(text);
        public static string DelayedTextField(Rect position, string text) => GUIUtility.Typed(text);
        public static string DelayedTextField(Rect position, GUIContent label, string text) => GUIUtility.Typed(text);
        public static string TextArea(Rect position, string text) => GUIUtility.Typed(text);
        public static string TextArea(Rect position, string text, GUIStyle style) => GUIUtility.Typed(text);
        public static int IntField(Rect position, int value) => value;
        public static int IntField(Rect position, string label, int value) => value;
        public static int IntField(Rect position, GUIContent label, int value) => value;
        public static long LongField(Rect position, long value) => value;
        public static long LongField(Rect position, string label, long value) => value;
        public static long LongField(Rect position, GUIContent label, long value) => value;
        public static void MultiPropertyField(Rect position, GUIContent[] subLabels, SerializedProperty valuesIterator) { }
        public static void MultiPropertyField(Rect position, GUIContent[] subLabels, SerializedProperty valuesIterator, GUIContent label) { }
        public static float FloatField(Rect position, float value) => value;
        public static float FloatField(Rect position, string label, float value) => value;
        public static float FloatField(Rect position, GUIContent label, float value) => value;
        public static float Slider(Rect position, float value, float leftValue, float rightValue) => value;
        public static float Slider(Rect position, string label, float value, float leftValue, float rightValue) => value;
        public static float Slider(Rect position, GUIContent label, float value, float leftValue, float rightValue) => value;
        public static int IntSlider(Rect position, int value, int leftValue, int rightValue) => value;
        public static int IntSlider(Rect position, GUIContent label, int value, int leftValue, int rightValue) => value;
        public static bool Toggle(Rect position, bool value) => value;
        public static bool Toggle(Rect position, string label, bool value) => value;
        public static bool Toggle(Rect position, GUIContent label, bool value) => value;
        public static bool ToggleLeft(Rect position, string label, bool value) => value;
        public static Color ColorField(Rect position, Color value) => value;
        public static Color ColorField(Rect position, string label, Color value) => value;
        public static Color ColorField(Rect position, GUIContent label, Color value) => value;
        public static Vector2 Vector2Field(Rect position, string label, Vector2 value) => value;
        public static Vector3 Vector3Field(Rect position, string label, Vector3 value) => value;
        public static Vector3 Vector3Field(Rect position, GUIContent label, Vector3 value) => value;
        public static Vector4 Vector4Field(Rect position, string label, Vector4 value) => value;
        public static Object ObjectField(Rect position, Object obj, Type objType, bool allowSceneObjects) => obj;
        public static Object ObjectField(Rect position, string label, Object obj, Type objType, bool allowSceneObjects) => obj;
        public static Object ObjectField(Rect position, GUIContent label, Object obj, Type objType, bool allowSceneObjects) => obj;
        public static void ObjectField(Rect position, SerializedProperty property) { }
        public static void ObjectField(Rect position, SerializedProperty property, GUIContent label) { }
        public static void ObjectField(Rect position, SerializedProperty property, Type objType, GUIContent label) { }
        public static Enum EnumPopup(Rect position, Enum selected) => selected;
        public static Enum EnumPopup(Rect position, string label, Enum selected) => selected;
        public static Enum EnumPopup(Rect position, GUIContent label, Enum selected) => selected;
        public static Enum EnumFlagsField(Rect position, Enum enumValue) => enumValue;
        public static Enum EnumFlagsField(Rect position, GUIContent label, Enum enumValue) => enumValue;
        public static int Popup(Rect position, int selectedIndex, string[] displayedOptions) => GUIUtility.Chosen(selectedIndex, displayedOptions);
        public static int Popup(Rect position, string label, int selectedIndex, string[] displayedOptions) => GUIUtility.Chosen(selectedIndex, displayedOptions);
        public static int Popup(Rect position, int selectedIndex, GUIContent[] displayedOptions) => selectedIndex;
        public static int Popup(Rect position, GUIContent label, int selectedIndex, GUIContent[] displayedOptions) => selectedIndex;
        public static int MaskField(Rect position, int mask, string[] displayedOptions) => mask;
        public static int MaskField(Rect position, GUIContent label, int mask, string[] displayedOptions) => mask;
        public static string TagField(Rect position, string tag) => tag;
        public static int LayerField(Rect position, int layer) => layer;
        public static bool PropertyField(Rect position, SerializedProperty property) => false;
        public static bool PropertyField(Rect position, SerializedProperty property, bool includeChildren) => false;
        public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label) => false;
        public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label, bool includeChildren) => false;
        /// <summary>
        /// Every property here measures one line, whatever its type, children or expanded state.
        /// Unity sums the real height, so layouts computed here are shorter than in the editor.
        /// </summary>
        public static float GetPropertyHeight(SerializedProperty property) => EditorGUIUtility.singleLineHeight;
        public static float GetPropertyHeight(SerializedProperty property, bool includeChildren) => EditorGUIUtility.singleLineHeight;
        public static float GetPropertyHeight(SerializedProperty property, GUIContent label) => EditorGUIUtility.singleLineHeight;
        public static float GetPropertyHeight(SerializedProperty property, GUIContent label, bool includeChildren) => EditorGUIUtility.singleLineHeight;
        public static bool Foldout(Rect position, bool foldout, string content) => foldout;
        public static bool Foldout(Rect position, bool foldout, string content, bool toggleOnLabelClick) => foldout;
        public static bool Foldout(Rect position, bool foldout, GUIContent content) => foldout;
        public static bool Foldout(Rect position, bool foldout, GUIContent content, bool toggleOnLabelClick) => foldout;
        public static AnimationCurve CurveField(Rect position, AnimationCurve value) => value;

        public class DisabledScope : GUI.Scope { public DisabledScope(bool disabled) { } }
        public class IndentLevelScope : GUI.Scope
        {
            readonly int increment;
            public IndentLevelScope() : this(1) { }
            public IndentLevelScope(int increment) { this.increment = increment; indentLevel += increment; }
            protected override void CloseScope() => indentLevel -= increment;
        }
        public class ChangeCheckScope : GUI.Scope
        {
            bool closed, changedValue;
            public ChangeCheckScope() => BeginChangeCheck();
            public bool changed { get { CloseScope(); return changedValue; } }
            protected override void CloseScope() { if (!closed) { closed = true; changedValue = EndChangeCheck(); } }
        }
        public class PropertyScope : GUI.Scope
        {
            public GUIContent content { get; }
            public PropertyScope(Rect totalPosition, GUIContent label, SerializedProperty property) { content = label; }
        }
    }

    public static class EditorGUIUtility
    {
        public static float singleLineHeight => 18f;
        public static float labelWidth { get; set; } = 150f;
        /// <summary>
        /// This is always true here, while Unity follows the editor skin that is in use, so only
        /// the dark-skin branches run.
        /// </summary>
        public static bool isProSkin => true;
        public static bool wideMode { get; set; }
        public static string systemCopyBuffer { get => GUIUtility.systemCopyBuffer; set => GUIUtility.systemCopyBuffer = value; }
        /// <summary>
        /// The icon name is ignored and every icon is the white texture. Unity loads the named
        /// built-in icon.
        /// </summary>
        public static GUIContent IconContent(string name) => new GUIContent(Texture2D.whiteTexture);
        public static GUIContent IconContent(string name, string text) => new GUIContent(text, Texture2D.whiteTexture);
        public static GUIContent TrIconContent(string iconName, string tooltip = null) => new GUIContent(Texture2D.whiteTexture, tooltip);
        public static GUIContent TrIconContent(Texture icon, string tooltip = null) => new GUIContent(icon, tooltip);
        public static Object Load(string path) => AssetDatabase.LoadAssetAtPath<Object>(path);
        public static void PingObject(Object obj) { }
        public static void PingObject(int instanceID) { }
        public static void AddCursorRect(Rect position, MouseCursor mouse) { }
        public static Texture2D whiteTexture => Texture2D.whiteTexture;
    }

    public enum MouseCursor { Arrow, Text, ResizeVertical, ResizeHorizontal, Link, SlideArrow, ResizeUpRight, ResizeUpLeft, MoveArrow, RotateArrow, ScaleArrow, ArrowPlus, ArrowMinus, Pan, Orbit, Zoom, FPS, CustomCursor, SplitResizeUpDown, SplitResizeLeftRight }

    public static class EditorStyles
    {
        /// <summary>
        /// Each property access builds a new GUIStyle. Unity hands back one shared style, so a
        /// change made to a style here does not carry over to the next read.
        /// </summary>
        static GUIStyle S(string name, FontStyle fontStyle = FontStyle.Normal) => new GUIStyle { name = name, fontStyle = fontStyle };
        public static GUIStyle label => S("label");
        public static GUIStyle boldLabel => S("boldLabel", FontStyle.Bold);
        public static GUIStyle miniLabel => S("miniLabel");
        public static GUIStyle miniBoldLabel => S("miniBoldLabel", FontStyle.Bold);
        public static GUIStyle largeLabel => S("largeLabel");
        public static GUIStyle whiteLabel => S("whiteLabel");
        public static GUIStyle whiteBoldLabel => S("whiteBoldLabel", FontStyle.Bold);
        public static GUIStyle whiteLargeLabel => S("whiteLargeLabel");
        public static GUIStyle wordWrappedLabel => new GUIStyle { name = "wordWrappedLabel", wordWrap = true };
        public static GUIStyle wordWrappedMiniLabel => new GUIStyle { name = "wordWrappedMiniLabel", wordWrap = true };
        public static GUIStyle centeredGreyMiniLabel => new GUIStyle { name = "centeredGreyMiniLabel", alignment = TextAnchor.MiddleCenter };
        public static GUIStyle linkLabel => S("linkLabel");
        public static GUIStyle helpBox => S("helpBox");
        public static GUIStyle textField => S("textField");
        public static GUIStyle textArea => S("textArea");
        public static GUIStyle numberField => S("numberField");
        public static GUIStyle objectField => S("objectField");
        public static GUIStyle popup => S("popup");
        public static GUIStyle toggle => S("toggle");
        public static GUIStyle foldout => S("foldout");
        public static GUIStyle foldoutHeader => S("foldoutHeader");
        public static GUIStyle toolbar => S("toolbar");
        public static GUIStyle toolbarButton => S("toolbarButton");
        public static GUIStyle toolbarDropDown => S("toolbarDropDown");
        public static GUIStyle toolbarPopup => S("toolbarPopup");
        public static GUIStyle toolbarTextField => S("toolbarTextField");
        public static GUIStyle toolbarSearchField => S("toolbarSearchField");
        public static GUIStyle miniButton => S("miniButton");
        public static GUIStyle miniButtonLeft => S("miniButtonLeft");
        public static GUIStyle miniButtonMid => S("miniButtonMid");
        public static GUIStyle miniButtonRight => S("miniButtonRight");
        public static GUIStyle miniTextField => S("miniTextField");
        public static GUIStyle inspectorDefaultMargins => S("inspectorDefaultMargins");
        public static GUIStyle inspectorFullWidthMargins => S("inspectorFullWidthMargins");
        public static GUIStyle radioButton => S("radioButton");
        public static GUIStyle selectionRect => S("selectionRect");
        public static GUIStyle colorField => S("colorField");
        public static GUIStyle layerMaskField => S("layerMaskField");
        public static GUIStyle iconButton => S("iconButton");
    }
}

namespace UnityEngine
{
    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; } = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length => keys.Length;
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        /// <summary>
        /// A key at a time that already exists is added as a second key here. Unity refuses it and
        /// returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            var list = new List<Keyframe>(keys) { key };
            list.Sort((a, b) => a.time.CompareTo(b.time));
            keys = list.ToArray();
            return list.IndexOf(key);
        }
        public Keyframe this[int index] => keys[index];
        // Piecewise-linear between keys (tangents are not kept).
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return keys[keys.Length - 1].value;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public Color Evaluate(float time)
        {
            Color c = Color.white; float a = 1;
            for (int i = 0; i < colorKeys.Length; i++)
            {
                if (time <= colorKeys[i].time) { c = i == 0 ? colorKeys[0].color : Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, (time - colorKeys[i - 1].time) / (colorKeys[i].time - colorKeys[i - 1].time)); break; }
                c = colorKeys[i].color;
            }
            for (int i = 0; i < alphaKeys.Length; i++)
            {
                if (time <= alphaKeys[i].time) { a = i == 0 ? alphaKeys[0].alpha : Mathf.Lerp(alphaKeys[i - 1].alpha, alphaKeys[i].alpha, (time - alphaKeys[i - 1].time) / (alphaKeys[i].time - alphaKeys[i - 1].time)); break; }
                a = alphaKeys[i].alpha;
            }
            c.a = a;
            return c;
        }
    }
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }
}
