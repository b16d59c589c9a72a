/*
 * Draws a variable node in the graph editor: a dark red icon, a title from the node's name, and a
 * body. The body holds the Type selector, the input for the chosen kind and an editable current
 * value. Property fields go through serializedObject and are applied at the end. The Vector4 and
 * Quaternion inputs and every current value are instead assigned on the node object directly. The
 * current value section is greyed out while the application is playing, and the output port for
 * the chosen kind is drawn beside it.
 */
using System;
using UnityEditor;
using UnityEngine;
using Newtonsoft.Json;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Serialization;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [CustomNodeEditor(typeof(TelraFen_Variable))]
    public class TelraFen_VariableNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// The icon is loaded once per editor instance from Resources, at Icons/data_object.
        /// </summary>
        private readonly GUIContent _icon = EditorGUIUtility.TrIconContent(Resources.Load<Texture2D>("Icons/data_object"));
        private TelraFen_Variable _variable;
        
        /// <summary>
        /// Casts target on first use and keeps the result for later draws.
        /// </summary>
        private TelraFen_Variable Variable
        {
            get
            {
                if (_variable == null)
                {
                    _variable = ((TelraFen_Variable) target);
                }
                
                return _variable;
            }
        }
        
        protected override void OnIconGUI()
        {
            // The previous colour is saved so that the red tint applies only to the icon.
            var tmpColorRef = GUI.color;
            
            GUI.color = new Color(.75f, 0, 0);
            
            TelraFen_NodeEditorUtility.DrawIcon(_icon);
            GUI.color = tmpColorRef;
        }

        protected override void OnTitleGUI()
        {
            // The title is the node's name followed by " (Local)", or just " (Local)" if there is
            // no node.
            GUILayout.Label((Variable != null ? Variable.name : string.Empty) + " (Local)", 
                NodeEditorResources.styles.nodeHeader, GUILayout.Height(30));
        }

        public override void OnBodyGUI()
        {
            base.OnBodyGUI();


            serializedObject.Update();
            
            EditorGUI.BeginChangeCheck();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("Type"), true);
            
            // This runs on every redraw. Variable.Type holds this pass's dropdown edit only after
            // ApplyModifiedProperties, so a new Type reaches value.Type, and the sections below,
            // on the next redraw.
            Variable.value.Type = Variable.Type;
            
            // With None the pending edits are applied before returning, so a Type edit made on
            // this pass is kept.
            if(Variable.Type == SerializedType.None) { serializedObject.ApplyModifiedProperties(); return; }
            
            // Most kinds use a property field, which draws the port and shows the backing value
            // while it is unconnected. Vector4 and Quaternion draw the port and the vector field
            // separately.
            switch (Variable.Type) {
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
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector2Value"), new GUIContent("Vector2"), true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector3Value"), new GUIContent("Vector3"), true);
                    break;
                case SerializedType.Vector4:
                    var inputPort = Variable.GetInputPort("inputVector4Value");
                    NodeEditorGUILayout.PortField(new GUIContent("Vector4"), inputPort);
                    
                    // While connected, Main takes the port's value, so the backing field is
                    // hidden.
                    if (!inputPort.IsConnected) {
                        Variable.inputVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, Variable.inputVector4Value);
                    }
                    break;
                case SerializedType.Quaternion:
                    var quatInputPort = Variable.GetInputPort("inputQuatValue");
                    NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), quatInputPort);
                    
                    if (!quatInputPort.IsConnected) {
                        // The quaternion is edited as its four raw components, converted to and
                        // from a Vector4 by Utility.
                        Variable.inputQuatValue = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(Variable.inputQuatValue)));
                    }
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"), new GUIContent("Color"), true);
                    break;
                case SerializedType.Long:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputLongValue"), new GUIContent("Long"), true);
                    break;
            }
            
            var col = GUI.color;
            // Draws a faint separator line with a black tint at 20% alpha. The colour is restored
            // right after.
            GUI.color = new Color(0, 0, 0, 0.2f);
            EditorGUILayout.LabelField("", GUI.skin.horizontalSlider);
            GUI.color = col;
            
            // The enabled state is saved and restored after the current value section, so
            // disabling it in play mode doesn't carry over to later drawing.
            var enabled = GUI.enabled;
            GUI.enabled = !Application.isPlaying;
            EditorGUILayout.LabelField("Current Value");
            
            // Each cast needs value.Value to hold a boxed value of the chosen kind. A null or
            // differently typed value makes the unboxing throw.
            switch (Variable.Type) {
                case SerializedType.Bool:
                    EditorGUILayout.BeginHorizontal();
                    // The field's result is written straight to value.Value on every redraw. The
                    // next run of Main replaces it with the input value.
                    Variable.value.Value = EditorGUILayout.Toggle((bool) (Variable.value.Value));
                    // The output port is drawn on the same row as the field, in a horizontal
                    // group.
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("boolValue"), new GUIContent("Bool"), true);
                    EditorGUILayout.EndHorizontal();
                    break;
                case SerializedType.String:
                    EditorGUILayout.BeginHorizontal();
                    Variable.value.Value = EditorGUILayout.TextField((string) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stringValue"), new GUIContent("String"), true);
                    EditorGUILayout.EndHorizontal();
                    break;
                case SerializedType.Int:
                    EditorGUILayout.BeginHorizontal();
                    Variable.value.Value = EditorGUILayout.IntField((int) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("intValue"), new GUIContent("Int"), true);
                    EditorGUILayout.EndHorizontal(); 
                    break;
                case SerializedType.Float:
                    EditorGUILayout.BeginHorizontal();
                    Variable.value.Value = EditorGUILayout.FloatField((float) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("floatValue"), new GUIContent("Float"), true);
                    EditorGUILayout.EndHorizontal(); 
                    break;
                case SerializedType.Vector2:
                    // Vector kinds use no horizontal group, so their output port is drawn on the
                    // row below the field.
                    Variable.value.Value = EditorGUILayout.Vector2Field(GUIContent.none, (Vector2) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector2Value"), new GUIContent("Vector2"), true);
                    break;
                case SerializedType.Vector3:
                    Variable.value.Value = EditorGUILayout.Vector3Field(GUIContent.none, (Vector3) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector3Value"), new GUIContent("Vector3"), true);
                    break;
                case SerializedType.Vector4:
                    Variable.value.Value = EditorGUILayout.Vector4Field(GUIContent.none, (Vector4) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("vector4Value"), new GUIContent("Vector4"), true);
                    break;
                case SerializedType.Quaternion:
                    Variable.value.Value = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, 
                        Utility.QuaternionToVector4((Quaternion) (Variable.value.Value))));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("quatValue"), new GUIContent("Quaternion"), true);
                    break;
                case SerializedType.Color:
                    EditorGUILayout.BeginHorizontal();
                    Variable.value.Value = EditorGUILayout.ColorField((Color) (Variable.value.Value));
                    // includeChildren is false and the width is fixed at 25, so the port fits on
                    // the row beside the colour field.
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("colorValue"), new GUIContent("Color"), false, GUILayout.Width(25));
                    EditorGUILayout.EndHorizontal();
                    break;
                case SerializedType.Long:
                    EditorGUILayout.BeginHorizontal();
                    Variable.value.Value = EditorGUILayout.LongField((long) (Variable.value.Value));
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longValue"), new GUIContent("Long"), true);
                    EditorGUILayout.EndHorizontal();
                    break;
                case SerializedType.None:
                    break;
            }
            
            GUI.enabled = enabled;

            // This writes property field edits to the node, including a new Type.
            serializedObject.ApplyModifiedProperties();
        }
    }
}
