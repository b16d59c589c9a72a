/*
 * A custom xNode editor for the get-property node, drawn at a fixed width. The body draws the type
 * selector, an object field, and a popup button that opens a property-picking menu. It also shows
 * a read-only preview of the current value and the output port for the selected type. One change
 * check spans all of these controls. When any of them changes, the node retargets its stored
 * property to the chosen object before the serialized edits are applied.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CustomNodeEditor(typeof(TelraFen_GetPropertyNode))]
    public class TelraFen_GetPropertyNodeEditor : NodeEditor
    {
        GUIStyle PopupLabelStyle;
        
        public override void OnBodyGUI()
        {
            // Rebuilt on every body draw from the current skin's label style, with 4 pixels of
            // left padding and 14 of right.
            PopupLabelStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = 12,
                alignment = TextAnchor.MiddleLeft,
                padding = new RectOffset(4, 14, 0, 0)
            };
            serializedObject.Update();

            // The change check spans every control below, including the object field and the
            // output port fields.
            EditorGUI.BeginChangeCheck();
            var node = (TelraFen_GetPropertyNode)target;

            // With no property name chosen, the controls drawn after this point are tinted red.
            if (string.IsNullOrEmpty(node.serializedObjProperty.PropertyName))
            {
                GUI.color = Color.red;
            }

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);

            EditorGUILayout.LabelField("Target object and property/field:");

            // Reserves one layout row and splits it by hand. For a width of 300, the object field
            // is 120 wide and the popup starts at x+125 with a width of about 176.5, leaving a
            // 5-pixel gap.
            var baseRect = GUILayoutUtility.GetRect(GUIContent.none, GUIStyle.none);
            var leftRect = new Rect(baseRect.position, new Vector2(baseRect.width / 2.5f, baseRect.height + 2));
            var rightRect = new Rect(new Vector2(baseRect.x + baseRect.width / 2.4f, baseRect.y), new Vector2(baseRect.width / 1.7f, baseRect.height + 2));
            // Assigned directly on the node, not through serializedObject; scene objects are
            // allowed.
            node.targetObj = (GameObject)EditorGUI.ObjectField(leftRect, node.targetObj, typeof(GameObject), true);

            // An empty button in popup style; the label drawn further down supplies its visible
            // text.
            if (GUI.Button(rightRect, GUIContent.none, new GUIStyle(EditorStyles.popup) { fixedHeight = baseRect.height + 2 }))
            {
                // The menu is queued on the window's onLateGUI instead of being opened inside this
                // layout pass. It receives the serialized property so it can write the selection
                // back.
                NodeEditorWindow.current.onLateGUI += () => PropertySelectionMenu.ShowMenu(rightRect, node.targetObj, node.Type, node.serializedObjProperty, serializedObject.FindProperty("serializedObjProperty"));
            }
            
            GUILayout.Space(5);
            // Draws "target propertyName" on top of the popup button so the button shows the
            // current choice.
            if(node.serializedObjProperty.Target != null && node.serializedObjProperty.PropertyName != null)
            {
                GUI.Label(rightRect, node.serializedObjProperty.Target.ToString() + " " + node.serializedObjProperty.PropertyName, PopupLabelStyle);
            } 

            // The disabled text field serves as a read-only preview of the live value; a null
            // value is shown as the word "null".
            GUI.enabled = false;
            string value = node.serializedObjProperty.GetValue() == null ? "null" : node.serializedObjProperty.GetValue().ToString();
            EditorGUILayout.TextField(node.serializedObjProperty.Target?.ToString() + ", " + node.serializedObjProperty.PropertyName + ": " + value);
            GUI.enabled = true;

            // Only the output port that matches the selected type is drawn.
            switch (node.Type)
            {
                case SerializedType.Bool:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), true);
                    break;
                case SerializedType.String:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), true);
                    break;
                case SerializedType.Int:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), true);
                    break;
                case SerializedType.Float:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), true);
                    break;
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), true);
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), true);
                    break;
                case SerializedType.Quaternion:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), true);
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), true);
                    break;
            }
            // Runs before ApplyModifiedProperties, so the retarget uses the targetObj assigned
            // directly above.
            if (EditorGUI.EndChangeCheck())
            {
                node.UpdateSerializedObjProperty();
            }

            serializedObject.ApplyModifiedProperties();
        }

        /// <summary>
        /// A fixed node width, so the split row above always starts at 350 pixels minus the node's
        /// margins.
        /// </summary>
        public override int GetWidth()
        {
            return 350;
        }
    }
}
