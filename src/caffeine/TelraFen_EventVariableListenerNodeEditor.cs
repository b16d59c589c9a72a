/*
 * Draws the body of an event-variable listener node in the editor. It shows the base event-node
 * fields, then an editable slot for the node's flowVariableEvent, then a read-only view of that
 * event's current value beside the node's own stored field of the same type. The event's Type
 * picks which value field and which serialized property are drawn. The boxed value is unboxed to
 * that type, so it must hold the type that Type names.
 */
using System;
using UnityEditor;
using UnityEngine;
using XNodeEditor;
using Caffeine.Flow.Nodes;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Flow.Serialization;

namespace Caffeine
{
    /// <summary>
    /// <para>Namespace: Caffeine</para>
    /// <para>Class: <c>TelraFen_EventVariableListenerNodeEditor</c></para>
    /// <para>Description: Custom NodeEditor for the TelraFen_EventVariableListenerNode class which defines how the node
    /// looks and feels for the editor and in scripts.
    /// </para>
    /// </summary>
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_EventVariableListenerNode))]
    public class TelraFen_EventVariableListenerNodeEditor : TelraFen_EventNodeEditor
    {
        /// <summary>
        /// Cached typed reference to the inspected node, filled lazily by EventVariableNode.
        /// </summary>
        private TelraFen_EventVariableListenerNode _node;

        /// <summary>
        /// Casts target on first use and reuses the result on later redraws; it is an explicit
        /// cast, so a target of any other type throws InvalidCastException.
        /// </summary>
        private TelraFen_EventVariableListenerNode EventVariableNode
        {
            get
            {
                if (_node == null)
                {
                    _node = (TelraFen_EventVariableListenerNode)target;
                }

                return _node;
            }
        }

        /// <summary>
        /// <para>Title: OnbodyGUI().</para>
        /// <para>Description: Default XNode Nodegui drawing method.</para>
        /// <para><b>Method Parameters:</b> None.</para>
        /// <para><b>Returns:</b> None.</para>
        /// <para><b>Exceptions:</b> None.</para>
        /// <para><b>Notes:</b> None.</para>
        /// </summary>
        public override void OnBodyGUI()
        {
            // Pulls the node's current serialized state so the fields below show it rather than
            // stale values.
            serializedObject.Update();

            base.OnBodyGUI();

            // Drawn before GUI is disabled, so the event reference itself stays editable; true
            // includes its child properties.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("flowVariableEvent"), true);

            // Saved so the disabled state applied next can be undone at the end without overriding
            // the enabled state the caller had.
            bool isEnabled = GUI.enabled;
            GUI.enabled = false;

            // With no event assigned, only the event slot is drawn and no value section appears.
            if (EventVariableNode.flowVariableEvent != null)
            {
                switch (EventVariableNode.flowVariableEvent.Type)
                {
                    case SerializedType.Bool:
                        EditorGUILayout.BeginHorizontal();
                        // Disabled IMGUI fields take no input and return the value passed in, so
                        // this writes back the event's current value; the unbox cast throws if
                        // Value is not a bool, and the same holds for each case below.
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.Toggle((bool)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolVariableValue"),
                            new GUIContent("Bool"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.String:
                        EditorGUILayout.BeginHorizontal();
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.TextField((string)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringVariableValue"),
                            new GUIContent("String"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Int:
                        EditorGUILayout.BeginHorizontal();
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.IntField((int)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intVariableValue"),
                            new GUIContent("Int"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Float:
                        EditorGUILayout.BeginHorizontal();
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.FloatField((float)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatVariableValue"),
                            new GUIContent("Float"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Vector2:
                        // The vector and quaternion cases skip the horizontal group, so the field
                        // and the node's property are stacked rather than side by side;
                        // GUIContent.none draws the field with no label.
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2VariableValue"),
                            new GUIContent("Vector2"), true);
                        break;
                    case SerializedType.Vector3:
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3VariableValue"),
                            new GUIContent("Vector3"), true);
                        break;
                    case SerializedType.Vector4:
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4VariableValue"),
                            new GUIContent("Vector4"), true);
                        break;
                    case SerializedType.Quaternion:
                        // A quaternion has no dedicated field, so it is shown as a Vector4 through
                        // Utility's conversions and turned back into a Quaternion before being
                        // stored.
                        EventVariableNode.flowVariableEvent.value.Value = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4((Quaternion)EventVariableNode.flowVariableEvent.value.Value)));
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatVariableValue"),
                            new GUIContent("Quaternion"), true);
                        break;
                    case SerializedType.Color:
                        EditorGUILayout.BeginHorizontal();
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.ColorField((Color)EventVariableNode.flowVariableEvent.value.Value);
                        // Unlike the other cases, children are not included and the property is
                        // drawn 25 pixels wide beside the colour field.
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorVariableValue"),
                            new GUIContent("Color"), false, GUILayout.Width(25));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Long:
                        EditorGUILayout.BeginHorizontal();
                        EventVariableNode.flowVariableEvent.value.Value = EditorGUILayout.LongField((long)EventVariableNode.flowVariableEvent.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longVariableValue"),
                            new GUIContent("Long"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    // None, and any type not listed here, draws no value row.
                    case SerializedType.None:
                        break;
                }
            }

            // Restores the saved enabled state so GUI drawn after this body is not left disabled,
            // then writes serialized edits, such as a new event reference, back to the node.
            GUI.enabled = isEnabled;
            serializedObject.ApplyModifiedProperties();
        }
    }
}
