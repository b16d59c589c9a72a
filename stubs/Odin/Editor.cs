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
        public int Index, SelectionIndex;
    }
}

namespace Sirenix.OdinInspector.Editor
{
    public class OdinEditorWindow : UnityEditor.EditorWindow
    {
        protected virtual void OnEnable() { }
        protected virtual void OnGUI() => OnImGUI();
        protected virtual void OnImGUI() => DrawEditors();
        protected virtual void OnDestroy() { }
        protected virtual void DrawEditors() { }
        protected virtual void OnBeginDrawEditors() { }
        protected virtual void OnEndDrawEditors() { }
        protected virtual object GetTarget() => this;
        public static OdinEditorWindow InspectObject(object obj) => CreateInstance<OdinEditorWindow>();
    }
    public class OdinEditor : UnityEditor.Editor
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public override void OnInspectorGUI() => DrawDefaultInspector();
    }
}

namespace Sirenix.Utilities.Editor
{
    public static class GUIHelper
    {
        public static void RequestRepaint() { }
    }
}
