/*
 * Draws the inspector body for the cast node by showing its input-type and output-type selectors
 * and then one value field for each chosen type. The serialized object is refreshed at the start
 * of each draw and written back at the end, so the edits made here reach the node. Both selectors
 * pick a field by name from the same type enumeration. A type with no matching case draws no value
 * field.
 */
using Caffeine.Flow.Serialization;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [XNodeEditor.NodeEditor.CustomNodeEditor(typeof(TelraFen_CastNode))]
    public class TelraFen_CastNodeEditor : NodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            // The switches below read the node's own fields, which the property fields in this
            // pass have not yet written back. A type changed this frame therefore shows its
            // matching value field on the next repaint.
            TelraFen_CastNode myTarget = (TelraFen_CastNode)target;
            
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("InputType"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("OutputType"), true);

            // Only the input field that matches InputType is shown. For example, Vector3 shows
            // inputVector3Value and hides the other input fields, which keep their stored values.
            switch (myTarget.InputType)
            {
                case SerializedType.Bool:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputBoolValue"), true);
                    break;
                case SerializedType.String:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputStringValue"), true);
                    break;
                case SerializedType.Int:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputIntValue"), true);
                    break;
                case SerializedType.Float:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputFloatValue"), true);
                    break;
                case SerializedType.Vector2:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector2Value"), true);
                    break;
                case SerializedType.Vector3:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector3Value"), true);
                    break;
                case SerializedType.Vector4:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVector4Value"), true);
                    break;
                case SerializedType.Quaternion:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputQuatValue"), true);
                    break;
                case SerializedType.Color:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputColorValue"), true);
                    break;  
                case SerializedType.Long:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputLongValue"), true);
                    break;
            }

            // This switch mirrors the input switch, with a matching case for each input case. The
            // output field names have no "input" prefix. For example, Quaternion shows quatValue.
            switch (myTarget.OutputType)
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
                case SerializedType.Long:
                    NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("longValue"), true);
                    break;
            }
            
            // Writes all edits from both switches and both selectors back to the node in one step.
            serializedObject.ApplyModifiedProperties();
            
        }
    }
}
