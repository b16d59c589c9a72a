// Stand-in for UnityEditorInternal.ReorderableList: the list control keeps its callbacks and draws nothing; adding and
// removing elements act on the serialized list.
using System.Collections;
using System.Linq;
using UnityEditor;
using UnityEngine;

namespace UnityEditorInternal
{
    public class ReorderableList
    {
        public delegate void HeaderCallbackDelegate(Rect rect);
        public delegate void ElementCallbackDelegate(Rect rect, int index, bool isActive, bool isFocused);
        public delegate float ElementHeightCallbackDelegate(int index);
        public delegate void AddCallbackDelegate(ReorderableList list);
        public delegate void RemoveCallbackDelegate(ReorderableList list);
        public delegate void ReorderCallbackDelegate(ReorderableList list);
        public delegate void SelectCallbackDelegate(ReorderableList list);
        public delegate void ChangedCallbackDelegate(ReorderableList list);

        public HeaderCallbackDelegate drawHeaderCallback;
        public ElementCallbackDelegate drawElementCallback;

        public SerializedObject serializedObject { get; }
        public SerializedProperty serializedProperty { get; set; }
        public IList list { get; set; }
        public int index { get; set; } = -1;
        public int count => serializedProperty?.arraySize ?? list?.Count ?? 0;
        public float elementHeight { get; set; } = 21;
        public float headerHeight { get; set; } = 18;
        public float footerHeight { get; set; } = 13;
        public bool draggable { get; set; } = true;
        public bool displayAdd { get; set; } = true;
        public bool displayRemove { get; set; } = true;

        public ReorderableList(IList elements, System.Type elementType) { list = elements; }
        public ReorderableList(IList elements, System.Type elementType, bool draggable, bool displayHeader, bool displayAddButton, bool displayRemoveButton)
        { list = elements; this.draggable = draggable; displayAdd = displayAddButton; displayRemove = displayRemoveButton; }
        public ReorderableList(SerializedObject serializedObject, SerializedProperty elements) { this.serializedObject = serializedObject; serializedProperty = elements; }
        public ReorderableList(SerializedObject serializedObject, SerializedProperty elements, bool draggable, bool displayHeader, bool displayAddButton, bool displayRemoveButton)
        { this.serializedObject = serializedObject; serializedProperty = elements; this.draggable = draggable; displayAdd = displayAddButton; displayRemove = displayRemoveButton; }

        // Nothing is drawn; the callbacks run as the list would call them.
        public void DoLayoutList() => DoList(new Rect(0, 0, 200, GetHeight()));
        /// <summary>
        /// Element callbacks always get isFocused false here; Unity passes true for the selected
        /// element while the list has keyboard focus.
        /// </summary>
        public void DoList(Rect rect)
        {
            drawHeaderCallback?.Invoke(new Rect(rect.x, rect.y, rect.width, headerHeight));
            for (int i = 0; i < count; i++)
                drawElementCallback?.Invoke(new Rect(rect.x, rect.y + headerHeight + i * elementHeight, rect.width, elementHeight), i, i == index, false);
        }
        public float GetHeight() => headerHeight + footerHeight + count * elementHeight;
        public void Select(int i) => index = i;
    }

    public static class InternalEditorUtility
    {
        public static string[] tags { get; set; } = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        public static string[] layers => UnityEditor.ProjectSettings.TagManager.layers.Where(l => !string.IsNullOrEmpty(l)).ToArray();
        /// <summary>
        /// Always true here; Unity reports the editor's actual license.
        /// </summary>
        public static bool HasFreeLicense() => true;
    }
}
