/*
 * Writes a value into a typed variable event asset and raises that asset from a flow graph. Main
 * reads the asset's Type, takes the matching input from its wired port or from the inline field,
 * stores it in the asset's value and then calls Raise on the same kind of asset a listener node
 * registers with. The editor shows the asset field and then only the one input that matches its
 * Type, so the other nine fields keep whatever they held but are not drawn.
 */
using Caffeine.ScriptableObjects;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Serialization;

namespace Caffeine.Flow.Nodes.Events
{
    [CreateNodeMenu("Flow/Events/Raise Flow Event Variable")]
    public class TelraFen_RaiseEventVariableNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Its Type decides both which of the ten inputs Main reads and which one the editor shows.
        /// </summary>
        public NodeEventVariableSO flowVariableEvent;
        
        /// <summary>
        /// Override keeps at most one wire on each input, and Inherited lets an output of a derived
        /// type connect.
        /// </summary>
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public bool inputVariableBoolValue;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public float inputVariableFloatValue;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public string inputVariableStringValue;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public int inputVariableIntValue;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public Vector2 inputVariableVector2Value;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public Vector3 inputVariableVector3Value;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public Vector4 inputVariableVector4Value;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public Quaternion inputVariableQuatValue;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public Color inputVariableColorValue;
        
        [Input(typeConstraint = TypeConstraint.Inherited, connectionType = ConnectionType.Override)]
        public long inputVariableLongValue;

        public override void Main()
        {
            // Without an asset, nothing is written or raised.
            if (flowVariableEvent == null) return;

            // Each case prefers the wired value and falls back to the inline field. For example,
            // with Type Float, no wire and inputVariableFloatValue 2.5, the asset's value becomes
            // 2.5f boxed as a float. A listener's Float getter can unbox that value, while its Int
            // getter would throw.
            switch (flowVariableEvent.Type)
            {
                case SerializedType.Bool:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableBoolValue").IsConnected ? GetInputValue<bool>("inputVariableBoolValue") : inputVariableBoolValue ;
                    break;
                case SerializedType.String:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableStringValue").IsConnected ? GetInputValue<string>("inputVariableStringValue") : inputVariableStringValue ;
                    break;
                case SerializedType.Int:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableIntValue").IsConnected ? GetInputValue<int>("inputVariableIntValue") : inputVariableIntValue ;
                    break;
                case SerializedType.Float:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableFloatValue").IsConnected ? GetInputValue<float>("inputVariableFloatValue") : inputVariableFloatValue ;
                    break;
                case SerializedType.Vector2:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableVector2Value").IsConnected ? GetInputValue<Vector2>("inputVariableVector2Value") : inputVariableVector2Value ;
                    break;
                case SerializedType.Vector3:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableVector3Value").IsConnected ? GetInputValue<Vector3>("inputVariableVector3Value") : inputVariableVector3Value ;
                    break;
                case SerializedType.Vector4:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableVector4Value").IsConnected ? GetInputValue<Vector4>("inputVariableVector4Value") : inputVariableVector4Value ;
                    break;
                case SerializedType.Quaternion:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableQuatValue").IsConnected ? GetInputValue<Quaternion>("inputVariableQuatValue") : inputVariableQuatValue ;
                    break;
                case SerializedType.Color:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableColorValue").IsConnected ? GetInputValue<Color>("inputVariableColorValue") : inputVariableColorValue ;
                    break;
                case SerializedType.Long:
                    flowVariableEvent.value.Value = GetInputPort("inputVariableLongValue").IsConnected ? GetInputValue<long>("inputVariableLongValue") : inputVariableLongValue ;
                    break;

            }
           
            // A Type with no case leaves the stored value unchanged, but Raise still runs.
            if (flowVariableEvent != null) flowVariableEvent.Raise();

        }
    }

    [CustomNodeEditor(typeof(TelraFen_RaiseEventVariableNode))]
    public class TelraFen_RaiseEventVariableNodeEditor : TelraFen_UpdatableNodeEditor
    {
        /// <summary>
        /// Holds target cast to the node type; it is filled on first access through
        /// EventVariableNode.
        /// </summary>
        private TelraFen_RaiseEventVariableNode _node;
        private TelraFen_RaiseEventVariableNode EventVariableNode
        {
            get
            {
                // The cast holds because the CustomNodeEditor attribute binds this editor only to
                // TelraFen_RaiseEventVariableNode.
                if (_node == null)
                {
                    _node = (TelraFen_RaiseEventVariableNode)target;
                }
                return _node;
            }
        }

        /// <summary>
        /// serializedObject.Update runs before the base body so that everything draws from current
        /// data, and ApplyModifiedProperties at the end commits every PropertyField edit.
        /// </summary>
        public override void OnBodyGUI()
        {
            // Update Serialized Object
            serializedObject.Update();

            // Get Main Node
            base.OnBodyGUI();

            // Get Nodes Fields
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("flowVariableEvent"), true);
            
            // No value input is drawn until an asset is assigned, because the choice depends on
            // its Type.
            if (EventVariableNode.flowVariableEvent != null)
            {

                switch (EventVariableNode.flowVariableEvent.Type)
                {
                    // The labels are short type names instead of the long field names.
                    case SerializedType.Bool:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableBoolValue"), new GUIContent("Bool"), true);
                        break;
                    case SerializedType.String:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableStringValue"), new GUIContent("String"), true);
                        break;
                    case SerializedType.Int:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableIntValue"), new GUIContent("Int"), true);
                        break;
                    case SerializedType.Float:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableFloatValue"), new GUIContent("Float"), true);
                        break;
                    case SerializedType.Vector2:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableVector2Value"), new GUIContent("Vector2"), true);
                        break;
                    case SerializedType.Vector3:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableVector3Value"), new GUIContent("Vector3"), true);
                        break;
                    case SerializedType.Vector4:
                        // Vector4 and Quaternion are drawn by hand: first the port row, then an
                        // inline editor only while the port has no wire, because Main uses a wired
                        // value in place of the inline one. These two assign straight to the
                        // node's field instead of going through serializedObject.
                        NodePort inputPortVector4 = EventVariableNode.GetInputPort("inputVariableVector4Value");
                        NodeEditorGUILayout.PortField(new GUIContent("Vector4"), inputPortVector4);
                        if (!inputPortVector4.IsConnected)
                        {
                            EventVariableNode.inputVariableVector4Value = EditorGUILayout.Vector4Field(GUIContent.none, EventVariableNode.inputVariableVector4Value);
                        }
                        break;
                    case SerializedType.Quaternion:
                        NodePort inputPortQuaternion = EventVariableNode.GetInputPort("inputVariableQuatValue");
                        NodeEditorGUILayout.PortField(new GUIContent("Quaternion"), inputPortQuaternion);
                        if (!inputPortQuaternion.IsConnected)
                        {
                            // The quaternion is edited as four numbers: it is converted to a
                            // Vector4 for the field and converted back on every redraw.
                            EventVariableNode.inputVariableQuatValue = Utility.Vector4ToQuaternion(EditorGUILayout.Vector4Field(GUIContent.none, Utility.QuaternionToVector4(EventVariableNode.inputVariableQuatValue)));
                        }
                        break;
                    case SerializedType.Color:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableColorValue"), new GUIContent("Color"), true);
                        break;
                    case SerializedType.Long:
                        NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("inputVariableLongValue"), new GUIContent("Long"), true);
                        break;

                }
            }

            // Apply Property Modifications
            serializedObject.ApplyModifiedProperties();
        }
    }
}
