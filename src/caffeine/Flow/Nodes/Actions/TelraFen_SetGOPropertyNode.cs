/*
 * Writes one typed value into a chosen property of a GameObject when the flow node runs. Type
 * picks which of ten value fields is used. GetValue refreshes that field from its port when
 * connected, and otherwise returns the stored value. Main reads the GameObject only from its
 * connection and hands it, together with the value, to serializedObjProperty.SetValue, which the
 * editor configures. Unlike the component variant, the value ports accept only their exact type. A
 * connection that yields nothing resets the field to the type's default instead of keeping the old
 * value.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Set GameObject Property")]
    public class TelraFen_SetGOPropertyNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Chooses the single value input read by GetValue and drawn by the editor.
        /// </summary>
        [SerializeField, NodeEnumAttribute]
        public SerializedType Type;

        /// <summary>
        /// Strict means only an output of exactly this field's type can connect. While unconnected,
        /// the field itself is the value used.
        /// </summary>
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public bool inputBoolValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public float inputFloatValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public string inputStringValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public int inputIntValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public Vector2 inputVector2Value;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public Vector3 inputVector3Value;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public Vector4 inputVector4Value;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public Quaternion inputQuatValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public Color inputColorValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict)]
        public long inputLongValue;
 
        /// <summary>
        /// ShowBackingValue.Never means no inline field is shown, so the only way to supply a
        /// GameObject is a connection.
        /// </summary>
        [Node.Input(
            backingValue: ShowBackingValue.Never,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public GameObject inputGameObjectValue;          // The object whose property I want to set
        /// <summary>
        /// Receives the target GameObject and the value in Main. The editor's menu stores the
        /// chosen property here.
        /// </summary>
        [SerializeField]
        public SerializedObjProperty serializedObjProperty;   // <-- This needs to be set by the Editor

        /// <summary>
        /// Returns the boxed field selected by Type, refreshed first from a connected port. Any
        /// other Type returns null. Each fallback is the type's default (false, 0, null or zeroed
        /// structs), so a connection that yields no value overwrites the stored field with that
        /// default.
        /// </summary>
        public object GetValue()
        {
            switch (Type)
            {
                case SerializedType.Bool:
                    if (GetInputPort(nameof(inputBoolValue)).Connection != null) {
                        inputBoolValue = GetInputValue(nameof(inputBoolValue), false);
                    }
                    return inputBoolValue;
                case SerializedType.String:
                    if (GetInputPort(nameof(inputStringValue)).Connection != null) {
                        inputStringValue = GetInputValue(nameof(inputStringValue), (string)null);
                    }
                    return inputStringValue;
                case SerializedType.Int:
                    if (GetInputPort(nameof(inputIntValue)).Connection != null) {
                        inputIntValue = GetInputValue(nameof(inputIntValue), 0);
                    }
                    return inputIntValue;
                case SerializedType.Float:
                    if (GetInputPort(nameof(inputFloatValue)).Connection != null) {
                        inputFloatValue = GetInputValue(nameof(inputFloatValue), 0f);
                    }
                    return inputFloatValue;
                case SerializedType.Vector2:
                    if (GetInputPort(nameof(inputVector2Value)).Connection != null) {
                        inputVector2Value = GetInputValue(nameof(inputVector2Value), new Vector2());
                    }
                    return inputVector2Value;
                case SerializedType.Vector3:
                    if (GetInputPort(nameof(inputVector3Value)).Connection != null) {
                        inputVector3Value = GetInputValue(nameof(inputVector3Value), new Vector3());
                    }
                    return inputVector3Value;
                case SerializedType.Vector4:
                    if (GetInputPort(nameof(inputVector4Value)).Connection != null) {
                        inputVector4Value = GetInputValue(nameof(inputVector4Value), new Vector4());
                    }
                    return inputVector4Value;
                case SerializedType.Quaternion:
                    if (GetInputPort(nameof(inputQuatValue)).Connection != null) {
                        // new Quaternion() is (0,0,0,0), not Quaternion.identity.
                        inputQuatValue = GetInputValue(nameof(inputQuatValue), new Quaternion());
                    }
                    return inputQuatValue;
                case SerializedType.Color:
                    if (GetInputPort(nameof(inputColorValue)).Connection != null) {
                        // new Color() is (0,0,0,0), transparent black rather than white.
                        inputColorValue = GetInputValue(nameof(inputColorValue), new Color());
                    }
                    return inputColorValue;
                case SerializedType.Long:
                    if (GetInputPort(nameof(inputLongValue)).Connection != null) {
                        inputLongValue = GetInputValue(nameof(inputLongValue), 0L);
                    }
                    return inputLongValue;
                default:
                    return null;
            }
        }
        public override void Main()
        {
            // An unconnected GameObject port passes null as the target to SetValue.
            serializedObjProperty.SetValue(GetInputValue<GameObject>(nameof(inputGameObjectValue), null), GetValue());
            
        }
    }
}
