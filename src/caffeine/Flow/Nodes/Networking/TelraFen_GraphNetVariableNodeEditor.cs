/*
 * Draws the node-graph inspector for a node that points at a graph-level variable. It shows a
 * green-tinted icon, a title built from the referenced variable's name plus " (Graph)", the flow
 * entry and exit ports with arrow icons, an input field chosen by the variable's type, and an
 * editor for the variable's current value. The node is read through a cached cast of target, and
 * any draw that finds graphVariable null asks the graph editor to remove the node. The title is
 * drawn before the body, so the body first checks that target still exists. Most edits go through
 * serializedObject between Update and ApplyModifiedProperties, but some fields are written
 * straight onto the node or the variable.
 */
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking
{
    [CustomNodeEditor(typeof(TelraFen_GraphNetVariableNode))]
    public class TelraFen_GraphNetVariableNodeEditor : TelraFen_NodeEditor
    {
        /// <summary>
        /// Icon content is loaded once per editor instance from a Resources texture; OnIconGUI
        /// draws it under a colour tint.
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent(Resources.Load<Texture2D>("Icons/data_object"));
        private TelraFen_GraphNetVariableNode _variable;

        /// <summary>
        /// Casts target on first use and keeps the result, so later reads skip the cast; while
        /// target is null the cast yields null and is retried on the next read.
        /// </summary>
        private TelraFen_GraphNetVariableNode Variable
        {
            get
            {
                if (_variable == null)
                {
                    _variable = (TelraFen_GraphNetVariableNode) target;
                }

                return _variable;
            }
        }

        /// <summary>
        /// Swaps GUI.color for a green tint only around the icon and then restores the previous
        /// colour, so nothing drawn afterwards inherits the tint.
        /// </summary>
        protected override void OnIconGUI()
        {
            Color oldColor = GUI.color;
            GUI.color = new Color(0f, 0.75f, 0f);

            TelraFen_NodeEditorUtility.DrawIcon(_icon);

            GUI.color = oldColor;
        }

        protected override void OnTitleGUI()
        {
            // A node whose graph variable reference is gone deletes itself the first time its
            // title is drawn; the label below still runs, with an empty name, so this draw call
            // finishes its layout.
            if (Variable.graphVariable == null)
                NodeEditorWindow.current.graphEditor.RemoveNode(Variable);
            // For a variable named Health the header reads "Health (Graph)"; with no variable it
            // reads " (Graph)".
            GUILayout.Label((Variable.graphVariable != null ? Variable.graphVariable.Name : string.Empty) + " (Graph)", NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        public override void OnBodyGUI()
        {
            // The title may already have removed and destroyed this node during the current draw.
            if (target == null)
                return;
            // Pulls the node's current serialized state before any PropertyField reads it, so the
            // fields show the latest data; ApplyModifiedProperties at the end writes edits back.
            serializedObject.Update();
            NodePort input = ((TelraFen_GraphNetVariableNode) target).GetInputPort("entry");
            NodePort output = ((TelraFen_GraphNetVariableNode) target).GetOutputPort("exit");
            // The entry handle is placed at a fixed point 36 pixels down on the node's left edge
            // rather than through layout, and its arrow texture is drawn just beside it at (14,
            // 34).
            NodeEditorGUILayout.PortField(new Vector2(0, 0 + 36), input);

            Rect lastRect = GUILayoutUtility.GetLastRect();
            Rect entryIconRect = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(entryIconRect, FlowEditorResources.netEntryArrow);
            // Widens the last layout rect by the exit port style's right padding so the exit
            // handle lands on the node's right edge. Example: a rect at x 0 with width 200 and
            // padding 8 becomes 208 wide, which puts the handle at (208, y + 32) and its arrow at
            // (204, 34).
            lastRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(output).padding.right;
            Vector2 exitIconPoint = lastRect.position + new Vector2(lastRect.width, 32);
            Rect exitIconRect = new Rect(lastRect.width - 4, 34, 20, 20);

            GUI.DrawTexture(exitIconRect, FlowEditorResources.netEntryArrow);
            NodeEditorGUILayout.PortField(exitIconPoint, output);

            // Reserves layout height for the port row drawn at fixed positions above, so the
            // fields below start under it instead of on top of it.
            EditorGUILayout.Space(20);

            // Same self-removal as in the title; the null check that follows skips the rest of the
            // body when there is no variable.
            if (Variable.graphVariable == null)
                NodeEditorWindow.current.graphEditor.RemoveNode(Variable);

            if (Variable.graphVariable != null)
            {
                // Shows one input for the variable's type, bound by property name to the node's
                // matching inputGraphVariable field; None draws nothing.
                switch (Variable.graphVariable.Type)
                {
                    case SerializedType.None:
                        break;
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
                        // Vector4 and Quaternion inputs are drawn as ports; the manual field
                        // appears only while the port is unconnected, and its result is written
                        // straight to the node field rather than through serializedObject.
                        NodePort inputVariableVector4 = Variable.GetInputPort("inputGraphVariableVector4Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector4"), inputVariableVector4);
                        if (!inputVariableVector4.IsConnected)
                        {
                            Variable.inputGraphVariableVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, Variable.inputGraphVariableVector4Value);
                        }

                        break;
                    case SerializedType.Quaternion:
                        NodePort inputVariableQuat = Variable.GetInputPort("inputGraphVariableQuatValue");
                        NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), inputVariableQuat);
                        if (!inputVariableQuat.IsConnected)
                        {
                            // The quaternion is edited as its four raw components: it is converted
                            // to a Vector4 for the field and converted back after editing.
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

                // Draws a thin divider by rendering an empty label in the horizontal slider style,
                // tinted 20% black, then restores the colour.
                Color previousColor = GUI.color;
                GUI.color = new Color(0, 0, 0, 0.2f);
                EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
                GUI.color = previousColor;

                bool prev = GUI.enabled;
                // Current-value fields are editable only outside play mode; the earlier enabled
                // state is saved here and restored after the switch.
                GUI.enabled = !Application.isPlaying;
                EditorGUILayout.LabelField("Current Value");
                // Switches on the type of the stored value itself. Each branch unboxes Value with
                // a cast that assumes it holds that type, writes the field's result back into the
                // variable, and shows the node's matching serialized field alongside.
                switch (Variable.graphVariable.value.Type)
                {
                    case SerializedType.Bool:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.Toggle((bool) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), new GUIContent("Bool"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.String:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.TextField((string) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), new GUIContent("String"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Int:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.IntField((int) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), new GUIContent("Int"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Float:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.FloatField((float) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), new GUIContent("Float"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Vector2:
                        // The vector and quaternion branches are not wrapped in a horizontal
                        // group, so the node's serialized field appears on its own line below the
                        // value field.
                        Variable.graphVariable.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2)Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), new GUIContent("Vector2"), true);

                        break;
                    case SerializedType.Vector3:
                        Variable.graphVariable.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), new GUIContent("Vector3"), true);
                        break;
                    case SerializedType.Vector4:
                        Variable.graphVariable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), new GUIContent("Vector4"), true);
                        break;
                    case SerializedType.Quaternion:
                        Variable.graphVariable.value.Value = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4((Quaternion)Variable.graphVariable.value.Value)));
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), new GUIContent("Quaternion"), true);
                        break;
                    case SerializedType.Color:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.ColorField((Color) Variable.graphVariable.value.Value);
                        // Unlike the other branches, this node colour field is drawn without
                        // children and held to 25 pixels wide beside the colour picker.
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), new GUIContent("Color"), false, GUILayout.Width(25));
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Long:
                        EditorGUILayout.BeginHorizontal();
                        Variable.graphVariable.value.Value = EditorGUILayout.LongField((long) Variable.graphVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longValue"), new GUIContent("Long"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                }
                GUI.enabled = prev;
            }

            // Commits the edits made through serializedObject during this draw.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
