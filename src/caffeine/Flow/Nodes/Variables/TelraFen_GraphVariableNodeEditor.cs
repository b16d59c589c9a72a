/*
 * Draws the graph-variable node in the xNode editor: a green icon, a title from the variable's
 * name, the input port and inline field for the variable's Type, and a disabled read-out of the
 * current value beside the matching output port. A node whose graphVariable is null is removed
 * from the graph when its title or body is drawn. Inline fields go through serializedObject, which
 * is refreshed at the start of OnBodyGUI and applied at its end. Vector4 and Quaternion are the
 * exception and are edited straight on the node.
 */
using System;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Serialization;

namespace Caffeine.Flow.Nodes.Variables
{
    [CustomNodeEditor(typeof(TelraFen_GraphVariableNode))]
    public class TelraFen_GraphVariableNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Holds the cast of target, made on first access; target is the node this editor draws.
        /// </summary>
        private TelraFen_GraphVariableNode _variable;
        private TelraFen_GraphVariableNode Variable
        {
            get
            {
                if (_variable == null)
                {
                    _variable = (TelraFen_GraphVariableNode)target;
                }
                return _variable;
            }
        }

        /// <summary>
        /// Loaded from a Resources folder once per editor instance, when the editor is constructed.
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent(Resources.Load<Texture2D>("Icons/data_object"));

        protected override void OnIconGUI()
        {
            // GUI.color is global, so it is saved and restored to keep the green tint off
            // everything drawn after the icon.
            Color c = GUI.color;
            GUI.color = new Color(0.0f, 0.75f, 0.0f);
            TelraFen_NodeEditorUtility.DrawIcon(_icon);
            GUI.color = c;
        }

        protected override void OnTitleGUI()
        {
            // A null graphVariable, as InitializeGraphVariableNode leaves it when no id matches,
            // gets the node removed from the graph right here.
            if (Variable.graphVariable == null)
            {
                NodeEditorWindow.current.graphEditor.RemoveNode(Variable);
            }

            // Checks for null again because the node may have just been removed; in that case the
            // header shows only the suffix.
            GUILayout.Label((Variable.graphVariable != null ? Variable.graphVariable.Name : string.Empty) + " (Graph)", NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        public override void OnBodyGUI()
        {
            // The title may already have removed and destroyed this node during the current draw.
            if (target == null)
            {
                return;
            }
            base.OnBodyGUI();
            // Pulls the node's current field values into serializedObject before FindProperty
            // draws them. ApplyModifiedProperties at the end writes the edits back.
            serializedObject.Update();

            if (Variable.graphVariable == null)
            {
                NodeEditorWindow.current.graphEditor.RemoveNode(Variable);
            }
            EditorGUILayout.Space();

            if (Variable.graphVariable != null)
            {
                // First pass draws only the input port for the variable's Type, with its inline
                // field visible while the port is unconnected.
                switch (Variable.graphVariable.Type)
                {
                    case SerializedType.Bool:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableBoolValue"), new GUIContent("Bool"), true);
                        break;

                    case SerializedType.String:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableStringValue"), new GUIContent("String"), true);
                        break;

                    case SerializedType.Int:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableIntValue"), new GUIContent("Int"), true);
                        break;

                    case SerializedType.Float:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableFloatValue"), new GUIContent("Float"), true);
                        break;

                    case SerializedType.Vector2:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableVector2Value"), new GUIContent("Vector2"), true);
                        break;

                    case SerializedType.Vector3:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableVector3Value"), new GUIContent("Vector3"), true);
                        break;

                    case SerializedType.Vector4:
                        // Vector4 and Quaternion are drawn by hand. PortField draws the port, then
                        // a Vector4Field appears only while it is unconnected, and its result is
                        // assigned straight to the node field rather than through
                        // serializedObject.
                        var vector4Port = Variable.GetInputPort("inputGraphVariableVector4Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector4"), vector4Port);
                        if (!vector4Port.IsConnected)
                        {
                            Variable.inputGraphVariableVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, Variable.inputGraphVariableVector4Value);
                        }
                        break;

                    case SerializedType.Quaternion:
                        var quaternionPort = Variable.GetInputPort("inputGraphVariableQuatValue");
                        NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), quaternionPort);
                        if (!quaternionPort.IsConnected)
                        {
                            // The quaternion is edited as four raw components, converted through
                            // Utility in both directions.
                            Variable.inputGraphVariableQuatValue = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(Variable.inputGraphVariableQuatValue)));
                        }
                        break;

                    case SerializedType.Color:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableColorValue"), new GUIContent("Color"), true);
                        break;

                    case SerializedType.Long:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputGraphVariableLongValue"), new GUIContent("Long"), true);
                        break;
                }

                Color c = GUI.color;
                // Draws a faint divider between the input section and the read-out, and GUI.color
                // is restored right after.
                GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.2f);
                EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
                GUI.color = c;

                bool e = GUI.enabled;
                // Controls up to the restore below are disabled so the current value is shown, not
                // edited. Each control's return value is still assigned back to the variable.
                GUI.enabled = false;
                EditorGUILayout.LabelField("Current Value");

                switch (Variable.graphVariable.Type)
                {
                    case SerializedType.Bool:
                        EditorGUILayout.BeginHorizontal();
                        // The casts unbox Value and throw if it doesn't hold exactly the Type's
                        // type, as the node's getters do. Each row pairs the value control with
                        // the output port for that Type.
                        Variable.graphVariable.value.Value = EditorGUILayout.Toggle((bool)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolGraphVariableValue"), new GUIContent("Bool"), true);
                        EditorGUILayout.EndHorizontal();
                        break;

                    case SerializedType.String:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.TextField((string)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringGraphVariableValue"), new GUIContent("String"), true);
                        EditorGUILayout.EndHorizontal();
                        break;

                    case SerializedType.Int:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.IntField((int)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intGraphVariableValue"), new GUIContent("Int"), true);
                        EditorGUILayout.EndHorizontal();
                        break;

                    case SerializedType.Float:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.FloatField((float)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatGraphVariableValue"), new GUIContent("Float"), true);
                        EditorGUILayout.EndHorizontal();
                        break;

                    case SerializedType.Vector2:
                        // Vector fields are drawn outside a horizontal group, so the output port
                        // goes on its own line below them.
                        Variable.graphVariable.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2GraphVariableValue"), new GUIContent("Vector2"), true);
                        break;

                    case SerializedType.Vector3:
                        Variable.graphVariable.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3GraphVariableValue"), new GUIContent("Vector3"), true);
                        break;

                    case SerializedType.Vector4:
                        Variable.graphVariable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4GraphVariableValue"), new GUIContent("Vector4"), true);
                        break;

                    case SerializedType.Quaternion:
                        Variable.graphVariable.value.Value = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4((Quaternion)Variable.graphVariable.value.Value)));
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatGraphVariableValue"), new GUIContent("Quaternion"), true);
                        break;

                    case SerializedType.Color:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.ColorField((Color)Variable.graphVariable.value.Value);
                        // With includeChildren false and a fixed width of 25, the Color port stays
                        // narrow beside the swatch in the same row.
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorGraphVariableValue"), new GUIContent("Color"), false, GUILayout.Width(25));
                        EditorGUILayout.EndHorizontal();
                        break;

                    case SerializedType.Long:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.LongField((long)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longGraphVariableValue"), new GUIContent("Long"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                }

                // GUI.enabled is only changed inside this branch, so it is only restored here.
                GUI.enabled = e;
            }

            // Writes property-field edits back to the node. The hand-drawn Vector4 and Quaternion
            // edits and the read-out assignments do not pass through here.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
