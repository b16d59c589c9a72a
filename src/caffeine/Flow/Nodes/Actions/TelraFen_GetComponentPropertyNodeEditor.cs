/*
 * Draws the body of a component-property getter node in the graph editor. Each pass it syncs the
 * serialized node and shows the Type selector and the component input. It reserves a row where a
 * popup-styled button opens a property menu, but only once the input is connected, using the
 * connected port's value type. It then shows a read-only preview of the selected property's
 * current value and only the output field that matches Type, before writing edits back.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetComponentPropertyNode))]
    public class TelraFen_GetComponentPropertyNodeEditor : NodeEditor
    {
        GUIStyle PopupLabelStyle;
        public override void OnBodyGUI()
        {
            // Rebuilt on every pass from the current skin; the 14-pixel right padding keeps the
            // label text off the right end of the popup drawn beneath it.
            PopupLabelStyle = new GUIStyle(GUI.skin.label) { fontSize = 12, alignment = TextAnchor.MiddleLeft, padding = new RectOffset(4, 14, 0, 0) };
            serializedObject.Update();
            TelraFen_GetComponentPropertyNode node = (TelraFen_GetComponentPropertyNode)target;
            // An empty or null property name tints every control drawn after this line red,
            // flagging that no property has been chosen yet.
            if (string.IsNullOrEmpty(node.serializedObjProperty.PropertyName)) GUI.color = Color.red;
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);
            EditorGUILayout.LabelField("Property/field:");
            Rect spaceA = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            // The popup rectangle overlays the empty row on its right side: for a 300-pixel row it
            // starts 125 pixels in (300 / 2.4), is about 176 pixels wide (300 / 1.7) and is two
            // pixels taller than the row.
            Rect spaceB = new Rect(new Vector2(spaceA.x + (spaceA.width / 2.4f), spaceA.y), new Vector2(spaceA.width / 1.7f, spaceA.height + 2));
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputComponentValue"), true);
            NodePort inputPort = node.GetInputPort("inputComponentValue").Connection;
            // Without a connection there is no value type for the menu or the label, so edits are
            // applied and the popup, preview and output fields are skipped.
            if (inputPort == null) { serializedObject.ApplyModifiedProperties(); return; }
            Type connectedType = inputPort.ValueType;

            // The menu is queued on onLateGUI so it opens after the window's GUI pass; the lambda
            // captures this pass's rectangle, connected type and node.
            if (GUI.Button(spaceB, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = spaceA.height + 2 }))
                NodeEditorWindow.current.onLateGUI += () => PropertySelectionMenu.ShowComponentMenu(spaceB, connectedType, node.Type, node.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty"));
            GUILayout.Space(5);
            // Strips the namespace prefix, so a connected UnityEngine.Transform with property
            // position reads "Transform: position".
            if (node.serializedObjProperty.PropertyName != null)
                GUI.Label(spaceB, connectedType.ToString().Replace("UnityEngine.", "") + ": " + node.serializedObjProperty.PropertyName, PopupLabelStyle);


            // Disabling the GUI makes the preview field read-only until it is re-enabled two lines
            // below.
            GUI.enabled = false;
            string value = node.serializedObjProperty.GetValue() == null ? "null" : node.serializedObjProperty.GetValue().ToString();
            EditorGUILayout.TextField(node.serializedObjProperty.Target?.ToString() + ", " + node.serializedObjProperty.PropertyName + ": " + value);
            GUI.enabled = true;


            SerializedType type = node.Type;
            // Only the output field matching Type is drawn; any other Type draws none.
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

            serializedObject.ApplyModifiedProperties();
        }
        public override int GetWidth() => 350;
    }
}
