// Stand-in for the xNode fork's NodeEditorGUILayout (namespace XNodeEditor): node fields and ports drawn through the
// editor GUI, and the dynamic port list that keeps one port per element of a node's list.
using System;
using System.Collections;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using XNode;

namespace XNodeEditor
{
    public static class NodeEditorGUILayout
    {
        public static void PropertyField(SerializedProperty property, bool includeChildren = true, params GUILayoutOption[] options)
        {
            EditorGUILayout.PropertyField(property, includeChildren, options);
        }

        public static void PropertyField(SerializedProperty property, GUIContent label, bool includeChildren = true, params GUILayoutOption[] options)
        {
            EditorGUILayout.PropertyField(property, label, includeChildren, options);
        }

        public static void PortField(NodePort port, params GUILayoutOption[] options)
        {
            PortField(new GUIContent(port.fieldName), port, options);
        }

        public static void PortField(GUIContent label, NodePort port, params GUILayoutOption[] options)
        {
            EditorGUILayout.LabelField(label, options);
        }

        /// <summary>A port handle at a position inside the node; the stand-in draws no handles.</summary>
        public static void PortField(Vector2 position, NodePort port) { }

        /// <summary>
        /// Keeps one port named "fieldName index" for each element of the node's list field, removing the ports of
        /// elements that are gone, then draws the list.
        /// </summary>
        public static void DynamicPortList(string fieldName, Type type, SerializedObject serializedObject, NodePort.IO io,
            Node.ConnectionType connectionType = Node.ConnectionType.Multiple, Node.TypeConstraint typeConstraint = Node.TypeConstraint.None,
            Action<ReorderableList> onCreateReorderableList = null)
        {
            Node node = (Node)serializedObject.targetObject;
            int count = (node.GetType().GetField(fieldName)?.GetValue(node) as IList)?.Count ?? 0;
            for (int i = 0; i < count; i++)
                if (node.GetPort(fieldName + " " + i) == null) node.AddDynamicPort(fieldName + " " + i, type, io, connectionType);
            for (int i = count; node.GetPort(fieldName + " " + i) != null; i++) node.RemovePort(node.GetPort(fieldName + " " + i));

            ReorderableList list = new ReorderableList(serializedObject, serializedObject.FindProperty(fieldName));
            onCreateReorderableList?.Invoke(list);
            list.DoLayoutList();
        }
    }
}
