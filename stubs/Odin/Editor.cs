// Stand-in for Odin Inspector's editor bases and helpers (Sirenix.OdinInspector.Editor, Sirenix.Utilities.Editor) and
// its collection-change info: plain Unity editor windows and inspectors.
using System;

namespace Sirenix.OdinInspector
{
    public enum CollectionChangeType { Unspecified, Add, Insert, RemoveValue, RemoveIndex, Clear, RemoveKey, SetKey }
    public struct CollectionChangeInfo
    {
        public CollectionChangeType ChangeType;
        public object Key, Value;
        public int Index;
    }
}

namespace Sirenix.OdinInspector.Editor
{
    public class OdinEditorWindow : UnityEditor.EditorWindow
    {
        protected virtual void OnEnable() { }
        bool inspectorInitialized;
        // Before the first draw the drawn target's [OnInspectorInit] methods run, as Odin's property tree does.
        protected virtual void OnGUI()
        {
            if (!inspectorInitialized)
            {
                inspectorInitialized = true;
                var target = GetTarget();
                for (var t = target?.GetType(); t != null; t = t.BaseType)
                    foreach (var m in t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        if (m.GetParameters().Length == 0 && Attribute.IsDefined(m, typeof(OnInspectorInitAttribute))) m.Invoke(target, null);
            }
            OnImGUI();
        }
        protected virtual void OnImGUI() => DrawEditors();
        protected virtual void OnDestroy() { }
        protected virtual void DrawEditors() { }
        protected virtual object GetTarget() => this;
        public void UpdateEditors() => Repaint();
    }
    public class OdinEditor : UnityEditor.Editor
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        /// <summary>
        /// Unity's default inspector, so Odin's group, ShowIf and button attributes change nothing
        /// here.
        /// </summary>
        public override void OnInspectorGUI() => DrawDefaultInspector();
    }
}

namespace Sirenix.Utilities.Editor
{
    public static class GUIHelper
    {
        /// <summary>
        /// Empty here; Odin asks for the current window or inspector to be repainted.
        /// </summary>
        public static void RequestRepaint() { }
    }
}

namespace Sirenix.OdinInspector.Editor
{
    // Odin's inspector tree over an object: properties are found by member path and draw nothing here.
    public class PropertyTree
    {
        public object TargetObject { get; }
        PropertyTree(object target) { TargetObject = target; }
        public static PropertyTree Create(object target) => new PropertyTree(target);
        public void BeginDraw(bool withUndo) { }
        public void EndDraw() { }
        public void Draw(bool applyUndo = true) { }
        public InspectorProperty GetPropertyAtPath(string path)
        {
            var member = TargetObject?.GetType().GetMember(path, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            return member == null || member.Length == 0 ? null : new InspectorProperty(this, path);
        }
        public void Dispose() { }
    }
    public class InspectorProperty
    {
        public PropertyTree Tree { get; }
        public string Path { get; }
        internal InspectorProperty(PropertyTree tree, string path) { Tree = tree; Path = path; }
        public void Draw() { }
        public void Draw(UnityEngine.GUIContent label) { }
    }
}
