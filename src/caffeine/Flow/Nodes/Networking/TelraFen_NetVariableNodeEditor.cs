/*
 * Draws the node-graph inspector for the net variable node. It shows a red-tinted icon, a title
 * from the node's object name, the flow entry and exit ports with arrow icons, a Type selector, an
 * input field chosen by that Type, and an editor for the stored current value. Each draw copies
 * the chosen Type onto the stored value before the value fields are drawn, so both switches follow
 * one type. Most edits pass through serializedObject between Update and ApplyModifiedProperties,
 * while vector, quaternion and current-value fields are written straight onto the node.
 */
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Networking
{
    /// <summary>
    /// Inspector for TelraFen_NetVariable; tinted red and titled Local to tell it apart from the
    /// graph variable node.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_NetVariable))]
    public class TelraFen_NetVariableNodeEditor : TelraFen_NodeEditor {
        /// <summary>
        /// Same Resources icon as the graph variable editor; only the tint applied in OnIconGUI
        /// differs.
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent(Resources.Load<Texture2D>("Icons/data_object"));
        
        private TelraFen_NetVariable _variable;
        /// <summary>
        /// Caches the cast of target on first access; while target is null it returns null and
        /// retries the cast on the next read.
        /// </summary>
        private TelraFen_NetVariable Variable {
            get {
                if(_variable == null)
                    _variable = (TelraFen_NetVariable)target;
                return _variable;
            }
        }
        /// <summary>
        /// Tints only the icon red and restores the earlier colour, so later drawing is unaffected.
        /// </summary>
        protected override void OnIconGUI () {
            Color prev = GUI.color;
            GUI.color = new Color(0.75f, 0, 0);

            TelraFen_NodeEditorUtility.DrawIcon(_icon);

            GUI.color = prev;
        }

        protected override void OnTitleGUI () {
            // Uses the Unity object name of the node, so a node named Score shows "Score (Local)".
            GUILayout.Label((Variable != null ? Variable.name : string.Empty) + " (Local)", NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }
        
        public override void OnBodyGUI() {
            // Loads the node's serialized state so the PropertyFields below show current data
            // before they are edited.
            serializedObject.Update();
            NodePort input = (target as TelraFen_NetVariable).GetInputPort ("entry");
            NodePort output = (target as TelraFen_NetVariable).GetOutputPort ("exit");
            // The entry handle sits at a fixed point 36 pixels down on the left edge, outside
            // layout, with its arrow drawn at (14, 34).
            NodeEditorGUILayout.PortField(new Vector2(0, 0 + 36), input);

            Rect lastRect = GUILayoutUtility.GetLastRect();
            Rect entryIconRect = new Rect(14, 34, 20, 20);
            GUI.DrawTexture(entryIconRect, FlowEditorResources.netEntryArrow);
            // Extends the last layout rect by the exit port style's right padding to reach the
            // right edge. With width 200 and padding 8, the exit handle is at (x + 208, y + 32)
            // and its arrow at (204, 34).
            lastRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(output).padding.right;
            Vector2 exitIconPoint = lastRect.position + new Vector2(lastRect.width, 32);
            Rect exitIconRect = new Rect(lastRect.width-4, 34, 20, 20);
            
            GUI.DrawTexture(exitIconRect, FlowEditorResources.netEntryArrow);
            NodeEditorGUILayout.PortField(exitIconPoint, output);

            // Leaves 20 pixels of layout space under the hand-placed port row so the fields that
            // follow do not overlap it.
            EditorGUILayout.Space(20);
            EditorGUI.BeginChangeCheck();

            // Draws the Type selector from the serialized field; the next line then reads
            // Variable.Type from the node object.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);
            
            // Keeps the stored value's type matched to the node's Type, so the value is labelled
            // with the same type that both switches below use.
            Variable.value.Type = Variable.Type;

            if (Variable != null)
            {
                // Picks the input for the chosen Type; bool, string, int, float, colour and long
                // inputs are bound by name to the node's input fields, and None draws nothing.
                switch(Variable.Type){
                    case SerializedType.Bool:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputBoolValue"), new GUIContent("Bool"), true);
                        break;
                    case SerializedType.String:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputStringValue"), new GUIContent("String"), true);
                        break;
                    case SerializedType.Int:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputIntValue"), new GUIContent("Int"), true);
                        break;
                    case SerializedType.Float:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputFloatValue"), new GUIContent("Float"), true);
                        break;
                    case SerializedType.Vector2:
                        // Vector and quaternion inputs are drawn as a port plus a manual field
                        // whose result is written straight to the node field, not through
                        // serializedObject.
                        NodePort inputVariableVector2 = Variable.GetInputPort("inputVector2Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector2"), inputVariableVector2);
                        Variable.inputVector2Value = EditorGUILayout.Vector2Field(GUIContent.none, Variable.inputVector2Value);
                        break;
                    case SerializedType.Vector3:
                        NodePort inputVariableVector3 = Variable.GetInputPort("inputVector3Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector3"), inputVariableVector3);
                        Variable.inputVector3Value = EditorGUILayout.Vector3Field(GUIContent.none, Variable.inputVector3Value);
                        break;
                    case SerializedType.Vector4:
                        NodePort inputVariableVector4 = Variable.GetInputPort("inputVector4Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector4"), inputVariableVector4);
                        Variable.inputVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, Variable.inputVector4Value);
                        break;
                    case SerializedType.Quaternion:
                        NodePort inputVariableQuat = Variable.GetInputPort("inputQuatValue");
                        NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), inputVariableQuat);
                        
                        // The quaternion is edited as four raw components through a round trip to
                        // a Vector4 and back.
                        Variable.inputQuatValue = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(Variable.inputQuatValue)));
                        break;
                    case SerializedType.Color:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"), new GUIContent("Color"), true);
                        break;
                    case SerializedType.Long:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputLongValue"), new GUIContent("Long"), true);
                        break;
                }
                
                Color previousColor = GUI.color;
                // An empty label in horizontal slider style, tinted 20% black, serves as a
                // divider; the colour is restored right after.
                GUI.color = new Color(0, 0, 0, 0.2f);
                EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
                GUI.color = previousColor;

                bool prev = GUI.enabled;
                // Current-value fields are editable only outside play mode; the earlier enabled
                // state is restored after the switch.
                GUI.enabled = !Application.isPlaying;
                EditorGUILayout.LabelField("Current Value");
                // Switches on Variable.Type. Each branch unboxes value.Value with a cast that
                // assumes it holds that type, stores the field's result back, and shows the node's
                // matching serialized field beside it.
                switch(Variable.Type){
                    case SerializedType.Bool:
                        EditorGUILayout.BeginHorizontal();
                        Variable.value.Value = EditorGUILayout.Toggle((bool)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), new GUIContent("Bool"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.String:
                        EditorGUILayout.BeginHorizontal();
                        Variable.value.Value = EditorGUILayout.TextField((string)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), new GUIContent("String"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Int:
                        EditorGUILayout.BeginHorizontal();
                        Variable.value.Value = EditorGUILayout.IntField((int)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), new GUIContent("Int"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Float:
                        EditorGUILayout.BeginHorizontal();
                        Variable.value.Value = EditorGUILayout.FloatField((float)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), new GUIContent("Float"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Vector2:
                        // The vector and quaternion branches are not in a horizontal group, so the
                        // node's serialized field follows on its own line.
                        Variable.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), new GUIContent("Vector2"), true);

                        break;
                    case SerializedType.Vector3:
                        Variable.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), new GUIContent("Vector3"), true);
                        break;
                    case SerializedType.Vector4:
                        Variable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), new GUIContent("Vector4"), true);
                        break;
                    case SerializedType.Quaternion:
                        Variable.value.Value = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(
                            GUIContent.none,
                            Utility.QuaternionToVector4((Quaternion)Variable.value.Value)));
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), new GUIContent("Quaternion"), true);
                        break;
                    case SerializedType.Color:
                        EditorGUILayout.BeginHorizontal();
                        Variable.value.Value = EditorGUILayout.ColorField((Color)Variable.value.Value);
                        // Here the node's colour field is drawn with children and at normal width
                        // inside the horizontal group.
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), new GUIContent("Color"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Long:
                        EditorGUILayout.BeginHorizontal();
                        Variable.value.Value = EditorGUILayout.LongField((long)Variable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longValue"), new GUIContent("Long"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                }
                GUI.enabled = prev;
            }
            
            // Writes back the edits made through serializedObject during this draw.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
