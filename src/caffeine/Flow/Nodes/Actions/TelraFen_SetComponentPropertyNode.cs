/*
 * Writes one typed value into a chosen property of a component each time the flow node runs. The
 * Type enum picks which of ten value fields feeds the write. GetValue copies the matching port's
 * value into that field when the port is connected, and otherwise returns the value stored in the
 * field. Main reads the target component from its input port and passes it, together with
 * GetValue's result, to serializedObjProperty.SetValue. The editor fills serializedObjProperty
 * with the property to set, so it must be chosen before a run has anything to write to.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Set Component Property")]
    public class TelraFen_SetComponentPropertyNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Selects the single value input that GetValue reads and the editor draws. The other value
        /// fields keep whatever they last held but are ignored.
        /// </summary>
        [SerializeField]
        [Node.InputAttribute(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Strict,
            dynamicPortList: false)]
        public SerializedType Type;

        /// <summary>
        /// Each value field is two things at once: the backing value shown and edited while the
        /// port is unconnected, and the cache that GetValue overwrites with the connected value.
        /// Inherited lets outputs of derived types connect.
        /// </summary>
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public bool inputBoolValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public float inputFloatValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public string inputStringValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public int inputIntValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public Vector2 inputVector2Value;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public Vector3 inputVector3Value;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public Vector4 inputVector4Value;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public Quaternion inputQuatValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public Color inputColorValue;
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.Inherited)]
        public long inputLongValue;
 
        /// <summary>
        /// TypeConstraint.None accepts an output of any type here. Main reads it as a Component
        /// with a null fallback, so an unconnected port gives SetValue a null target.
        /// </summary>
        [Node.Input(
            backingValue: ShowBackingValue.Unconnected,
            connectionType: ConnectionType.Override,
            typeConstraint: TypeConstraint.None)]
        public Component inputComponentValue;          // The object whose property I want to set
        /// <summary>
        /// Main passes the target component and the value to this object. The editor's property
        /// menu records in it which property to set.
        /// </summary>
        [SerializeField]
        public SerializedObjProperty serializedObjProperty;   // <-- This needs to be set by the Editor

        /// <summary>
        /// Returns the boxed value of the field that Type names, refreshed from its connection
        /// first when one exists. A Type value outside the listed cases returns null, which is then
        /// handed to SetValue.
        /// </summary>
        public object GetValue()
        {
            switch (Type)
            {
                case SerializedType.Bool:
                    // Only a live connection replaces the field. When unconnected, the value typed
                    // in the editor is returned unchanged.
                    if (GetInputPort(nameof(inputBoolValue)).Connection != null) {
                        // The field's current value is passed as the fallback, so if the
                        // connection yields no value the previous one is kept rather than reset.
                        // Every case below follows the same pattern.
                        inputBoolValue = GetInputValue(nameof(inputBoolValue), inputBoolValue);
                    }
                    return inputBoolValue;
                case SerializedType.String:
                    if (GetInputPort(nameof(inputStringValue)).Connection != null) {
                        inputStringValue = GetInputValue(nameof(inputStringValue), inputStringValue);
                    }
                    return inputStringValue;
                case SerializedType.Int:
                    if (GetInputPort(nameof(inputIntValue)).Connection != null) {
                        inputIntValue = GetInputValue(nameof(inputIntValue), inputIntValue);
                    }
                    return inputIntValue;
                case SerializedType.Float:
                    if (GetInputPort(nameof(inputFloatValue)).Connection != null) {
                        inputFloatValue = GetInputValue(nameof(inputFloatValue), inputFloatValue);
                    }
                    return inputFloatValue;
                case SerializedType.Vector2:
                    if (GetInputPort(nameof(inputVector2Value)).Connection != null) {
                        inputVector2Value = GetInputValue(nameof(inputVector2Value), inputVector2Value);
                    }
                    return inputVector2Value;
                case SerializedType.Vector3:
                    if (GetInputPort(nameof(inputVector3Value)).Connection != null) {
                        inputVector3Value = GetInputValue(nameof(inputVector3Value), inputVector3Value);
                    }
                    return inputVector3Value;
                case SerializedType.Vector4:
                    if (GetInputPort(nameof(inputVector4Value)).Connection != null) {
                        inputVector4Value = GetInputValue(nameof(inputVector4Value), inputVector4Value);
                    }
                    return inputVector4Value;
                case SerializedType.Quaternion:
                    if (GetInputPort(nameof(inputQuatValue)).Connection != null) {
                        inputQuatValue = GetInputValue(nameof(inputQuatValue), inputQuatValue);
                    }
                    return inputQuatValue;
                case SerializedType.Color:
                    if (GetInputPort(nameof(inputColorValue)).Connection != null) {
                        inputColorValue = GetInputValue(nameof(inputColorValue), inputColorValue);
                    }
                    return inputColorValue;
                case SerializedType.Long:
                    if (GetInputPort(nameof(inputLongValue)).Connection != null) {
                        inputLongValue = GetInputValue(nameof(inputLongValue), inputLongValue);
                    }
                    return inputLongValue;
                default:
                    return null;
            }
        }
        /// <summary>
        /// C# evaluates arguments left to right, so the component is read from its port before
        /// GetValue refreshes the typed field.
        /// </summary>
        public override void Main()
        {
            serializedObjProperty.SetValue(GetInputValue<Component>(nameof(inputComponentValue), null), GetValue());
        }
    }
}
