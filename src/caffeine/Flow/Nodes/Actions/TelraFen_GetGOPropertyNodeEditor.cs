/*
 * Draws the body of the GameObject-property getter node: the Type selector, a reserved popup row,
 * the GameObject input, then a disabled preview and the single output field for the chosen Type.
 * The popup appears only once the input is connected. Its deferred menu call receives node.Type
 * and the property to fill but not the connected type, which here only labels the chosen property.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetGOPropertyNode))]
    public class TelraFen_GetGOPropertyNodeEditor : NodeEditor
    {
        GUIStyle PopupLabelStyle;
        public override void OnBodyGUI()
        {
            PopupLabelStyle = new GUIStyle(GUI.skin.label) { fontSize = 12, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(4, 14, 0, 0) };
            // Update loads the node's current serialized state, so the fields below show values
            // changed since the last pass.
            serializedObject.Update();
            TelraFen_GetGOPropertyNode node = (TelraFen_GetGOPropertyNode)target;
            if (string.IsNullOrEmpty(node.serializedObjProperty.PropertyName)) GUI.color = Color.red;
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);
            EditorGUILayout.LabelField("Property/field:");
            // Reserves an empty row whose rectangle places the popup: it starts at width / 2.4 and
            // spans width / 1.7, about the right 59 percent of the row.
            Rect spaceA = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            Rect spaceB = new Rect(new Vector2(spaceA.x + (spaceA.width / 2.4f), spaceA.y), new Vector2(spaceA.width / 1.7f, spaceA.height + 2));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGameObjectValue"), true);
            NodePort inputPort = node.GetInputPort("inputGameObjectValue").Connection;
            // An unconnected input ends the pass here after applying edits, so no popup, label,
            // preview or output field is drawn.
            if (inputPort == null) { serializedObject.ApplyModifiedProperties(); return; }
            Type connectedType = inputPort.ValueType;

            // Unlike the component editor's menu, this call gets no connected type; the queued
            // lambda runs in onLateGUI after this pass finishes.
            if (GUI.Button(spaceB, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = spaceA.height + 2 }))
                NodeEditorWindow.current.onLateGUI += () => PropertySelectionMenu.ShowDynamicGameObjectMenu(spaceB, node.Type, node.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty"));
            GUILayout.Space(5);
            if (node.serializedObjProperty.PropertyName != null)
                GUI.Label(spaceB, connectedType.ToString().Replace("UnityEngine.", "") + ": " + node.serializedObjProperty.PropertyName, PopupLabelStyle);


            // Disabling the GUI makes the preview text field read-only; it is re-enabled right
            // after so the output fields stay editable.
            GUI.enabled = false;
            // GetValue is called with no argument, and twice when the result is non-null; a null
            // result shows as the text "null".
            string value = node.serializedObjProperty.GetValue() == null ? "null" : node.serializedObjProperty.GetValue().ToString();
            EditorGUILayout.TextField(node.serializedObjProperty.Target?.ToString() + ", " + node.serializedObjProperty.PropertyName + ": " + value);
            GUI.enabled = true;


            SerializedType type = node.Type;
            // Only the output port matching Type is shown in the node body.
            switch (type)
            {
                case SerializedType.Bool: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), true); break;
                case SerializedType.String: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), true); break;
                case SerializedType.Int: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), true); break;
                case SerializedType.Float: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), true); break;
                case SerializedType.Vector2: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), true); break;
                case SerializedType.Vector3: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), true); break;
                case SerializedType.Vector4: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), true); break;
                case SerializedType.Quaternion: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), true); break;
                case SerializedType.Color: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), true); break;
                case SerializedType.Long: NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longValue"), true); break;
            }

            // Writes the edits from this pass back to the node.
            serializedObject.ApplyModifiedProperties();
        }
        public override int GetWidth() => 350;
    }
}
