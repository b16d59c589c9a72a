/*
 * Draws the xNode editor for a node bound to a global variable asset, whose stored SerializedType
 * decides which fields appear. OnBodyGUI first lets the user pick the asset. It then draws the one
 * input matching that type, and after a separator a "Current Value" row. That row edits the
 * asset's stored value directly, beside the node's matching output port. Fields drawn through
 * serializedObject are bracketed by Update and ApplyModifiedProperties, while vector and
 * quaternion inputs are written straight to the node's fields.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [NodeEditor.CustomNodeEditor(typeof(TelraFen_GlobalVariableNode))]
    public class TelraFen_GlobalVariableNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Cache of the cast target, filled on first access through Variable.
        /// </summary>
        private TelraFen_GlobalVariableNode _variable;

        private TelraFen_GlobalVariableNode Variable
        {
            get
            {
                // Casts target only once; later calls reuse the cached reference.
                if (_variable == null) { _variable = (TelraFen_GlobalVariableNode)target; }

                return _variable;
            }
        }

        /// <summary>
        /// Built once per editor instance from the texture at Resources path "Icons/data_object".
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent(Resources.Load<Texture2D>("Icons/data_object"));

        protected override void OnIconGUI()
        {
            var last = GUI.color;
            // Tints the icon dark blue; the previous colour is restored after drawing so later GUI
            // is not tinted.
            GUI.color = new Color(0, 0, .75f);

            TelraFen_NodeEditorUtility.DrawIcon(_icon);
            GUI.color = last;
        }

        protected override void OnTitleGUI()
        {
            // Unity's bool conversion treats a missing or destroyed asset as false, so an unset
            // variable shows just " (Global)".
            GUILayout.Label((Variable.globalVariable ? Variable.globalVariable.name : string.Empty) + " (Global)", NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }


        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Refreshes the serialized copy so the PropertyField calls below show the node's
            // current field values.
            serializedObject.Update();

            var graphEvent = (TelraFen_GlobalVariableNode)target;


            // Passing false for allowSceneObjects means only project assets can be assigned here,
            // not scene objects.
            graphEvent.globalVariable = (TelraFen_Variable)EditorGUILayout.ObjectField(graphEvent.globalVariable, typeof(TelraFen_Variable), false);
            EditorGUILayout.Space();
            // With no asset assigned, only the picker is drawn and both type switches are skipped.
            if (graphEvent.globalVariable != null)
            {
                // Draws only the input that matches the variable's type; types outside these cases
                // draw nothing.
                switch (graphEvent.globalVariable.Type)
                {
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
                        // Vector inputs draw the port and an inline field separately, writing the
                        // field result straight to the node rather than through serializedObject.
                        var inputVector2Value = graphEvent.GetInputPort("inputVector2Value");

                        NodeEditorGUILayout.PortField(new GUIContent("Vector2"), inputVector2Value);
                        graphEvent.inputVector2Value = EditorGUILayout.Vector2Field(GUIContent.none, graphEvent.inputVector2Value);

                        break;
                    case SerializedType.Vector3:

                        var inputVector3Value = graphEvent.GetInputPort("inputVector3Value");

                        NodeEditorGUILayout.PortField(new GUIContent("Vector3"), inputVector3Value);
                        graphEvent.inputVector3Value = EditorGUILayout.Vector3Field(GUIContent.none, graphEvent.inputVector3Value);


                        break;
                    case SerializedType.Vector4:
                        var inputVector4Value = graphEvent.GetInputPort("inputVector4Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector4"), inputVector4Value);
                        graphEvent.inputVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, graphEvent.inputVector4Value);

                        break;
                    case SerializedType.Quaternion:
                        var inputQuatValue = graphEvent.GetInputPort("inputQuatValue");
                        NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), inputQuatValue);
                        // Unlike the vector cases, the inline quaternion editor is hidden while
                        // the port has a connection.
                        if (!inputQuatValue.IsConnected)
                        {
                            // The quaternion is edited as a four-component vector, converted out
                            // and back through Utility on every draw.
                            graphEvent.inputQuatValue = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(graphEvent.inputQuatValue)));
                        }
                        break;
                    case SerializedType.Color:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"), new GUIContent("Color"), true);
                        break;
                    case SerializedType.Long:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputLongValue"), new GUIContent("Long"), true);
                        break;
                    default:
                        break;
                }


                var col = GUI.color;
                // A horizontalSlider-styled empty label tinted 20% black serves as a thin divider
                // line.
                GUI.color = new Color(0, 0, 0, .2f);
                EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
                GUI.color = col;

                var guienabled = GUI.enabled;
                // Current values can be edited only outside play mode; during play the row is
                // drawn disabled.
                GUI.enabled = !Application.isPlaying;

                EditorGUILayout.LabelField("Current Value");

                // Each case unboxes globalVariable.value.Value with a cast, so Value must hold the
                // type named by Type or the cast throws.
                switch (graphEvent.globalVariable.Type)
                {
                    case SerializedType.Bool:
                        // The field and the matching output port share one horizontal row; the
                        // vector and quaternion cases below omit the row because their multi-field
                        // controls need the width.
                        EditorGUILayout.BeginHorizontal();
                        // The field's return is assigned back on every draw, so the asset's value
                        // is overwritten with whatever the control currently shows.
                        graphEvent.globalVariable.value.Value = EditorGUILayout.Toggle((bool)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), new GUIContent("Bool"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.String:
                        EditorGUILayout.BeginHorizontal();
                        graphEvent.globalVariable.value.Value = EditorGUILayout.TextField((string)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), new GUIContent("String"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Int:
                        EditorGUILayout.BeginHorizontal();
                        graphEvent.globalVariable.value.Value = EditorGUILayout.IntField((int)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), new GUIContent("Int"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Float:
                        EditorGUILayout.BeginHorizontal();
                        graphEvent.globalVariable.value.Value = EditorGUILayout.FloatField((float)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), new GUIContent("Float"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Vector2:
                        graphEvent.globalVariable.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), new GUIContent("Vector2"), true);

                        break;
                    case SerializedType.Vector3:
                        graphEvent.globalVariable.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), new GUIContent("Vector3"), true);
                        break;
                    case SerializedType.Vector4:
                        graphEvent.globalVariable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), new GUIContent("Vector4"), true);
                        break;
                    case SerializedType.Quaternion:
                        graphEvent.globalVariable.value.Value = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4((Quaternion)graphEvent.globalVariable.value.Value)));
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), new GUIContent("Quaternion"), true);
                        break;
                    case SerializedType.Color:
                        EditorGUILayout.BeginHorizontal();
                        graphEvent.globalVariable.value.Value = EditorGUILayout.ColorField((Color)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), new GUIContent("Color"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    case SerializedType.Long:
                        EditorGUILayout.BeginHorizontal();
                        graphEvent.globalVariable.value.Value = EditorGUILayout.LongField((long)graphEvent.globalVariable.value.Value);
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longValue"), new GUIContent("Long"), true);
                        EditorGUILayout.EndHorizontal();
                        break;
                    default:
                        break;
                }

                // Restores the enabled state saved above so controls drawn after this node are not
                // left disabled in play mode.
                GUI.enabled = guienabled;


            }

            // Writes edits made through the PropertyField calls back to the node.
            serializedObject.ApplyModifiedProperties();
        }
    }

}
