/*
 * Binds a graph node to the TelraFen_Variable held in globalVariable, so reads and writes go
 * through that variable's SerializedParameter rather than through this node's own fields.
 * GetDelegate picks a typed getter by the variable's Type, and each getter unboxes the stored
 * Value. Main takes the matching input from a connected port, or else from the backing field,
 * stores it, and raises onNetVariableChange tagged with idString. NetUpdateVariable is the
 * receiving side: it stores an incoming value and then continues the flow with Next, without
 * raising the change event.
 */
using System;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Networking
{
    /// <summary>
    /// Network-synced wrapper around a shared TelraFen_Variable: Main writes locally and broadcasts,
    /// NetUpdateVariable applies values received from others.
    /// </summary>
    [CreateNodeMenu("Flow/Networking/Variable/Net Global Variable")]
    public class TelraFen_GlobalNetVariable : TelraFen_NetVariable
    {
        /// <summary>
        /// Must be assigned before GetDelegate, Main, NetUpdateVariable or the typed getters run,
        /// since each of them reads its Type or value. Writes land in this referenced object, so
        /// anything else holding the same reference sees them.
        /// </summary>
        public TelraFen_Variable globalVariable;
        /// <summary>
        /// There is one backing field per SerializedType. Main reads only the one matching
        /// globalVariable.Type and ignores the rest.
        /// </summary>
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public bool inputGlobalBoolValue;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public float inputGlobalFloatValue;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public string inputGlobalStringValue;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public int inputGlobalIntValue;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public Vector2 inputGlobalVector2Value;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public Vector3 inputGlobalVector3Value;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public Vector4 inputGlobalVector4Value;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public Quaternion inputGlobalQuatValue;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public Color inputGlobalColorValue;
        [Input(ShowBackingValue.Unconnected, ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] public long inputGlobalLongValue;
        /// <summary>
        /// These declare output ports; nothing in this class assigns these fields.
        /// </summary>
        [Output] public bool boolGlobalValue;
        [Output] public float floatGlobalValue;
        [Output] public string stringGlobalValue;
        [Output] public int intGlobalValue;
        [Output] public Vector2 vector2GlobalValue;
        [Output] public Vector3 vector3GlobalValue;
        [Output] public Vector4 vector4GlobalValue;
        [Output] public Quaternion quatGlobalValue;
        [Output] public Color colorGlobalValue;
        [Output] public long longGlobalValue;
        
        /// <summary>
        /// GetDelegate fills these on first request, so later calls for the same type return the
        /// same instance instead of allocating a new one.
        /// </summary>
        private Func<bool> boolGlobalOutput;
        private Func<float> floatGlobalOutput;
        private Func<int> intGlobalOutput;
        private Func<string> stringGlobalOutput;
        private Func<Vector2> vector2GlobalOutput;
        private Func<Vector3> vector3GlobalOutput;
        private Func<Quaternion> quatGlobalOutput;
        private Func<Vector4> vector4GlobalOutput;
        private Func<Color> colorGlobalOutput;
        private Func<long> longGlobalOutput;

        /// <summary>
        /// Type and Value are taken from globalVariable, not from this node. Value is assigned as
        /// the same object reference, so only the SerializedParameter wrapper is new.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone is shallow, so the copy gets its own value before it is written.
            TelraFen_Variable newCopy = (TelraFen_Variable) this.MemberwiseClone();
            newCopy.Type = this.globalVariable.Type;
            newCopy.value = new SerializedParameter();
            newCopy.value.Type = this.globalVariable.value.Type;
            newCopy.value.Value = this.globalVariable.value.Value;
            return newCopy;
        }

        /// <summary>
        /// fieldName is not read, so the getter is chosen only by globalVariable.Type. For example,
        /// with Type Float every call returns the cached Float delegate, whatever port is asked
        /// for. An unlisted type gets a new delegate that returns null, and that delegate is not
        /// cached.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (globalVariable.Type)
            {
                case SerializedType.Bool:
                    boolGlobalOutput ??= Bool;
                    return boolGlobalOutput;
                case SerializedType.String:
                    stringGlobalOutput ??= String;
                    return stringGlobalOutput;
                case SerializedType.Int:
                    intGlobalOutput ??= Int;
                    return intGlobalOutput;
                case SerializedType.Float:
                    floatGlobalOutput ??= Float;
                    return floatGlobalOutput;
                case SerializedType.Vector2:
                    vector2GlobalOutput ??= Vector2;
                    return vector2GlobalOutput;
                case SerializedType.Vector3:
                    vector3GlobalOutput ??= Vector3;
                    return vector3GlobalOutput;
                case SerializedType.Vector4:
                    vector4GlobalOutput ??= Vector4;
                    return vector4GlobalOutput;
                case SerializedType.Quaternion:
                    quatGlobalOutput ??= Quaternion;
                    return quatGlobalOutput;
                case SerializedType.Color:
                    colorGlobalOutput ??= Color;
                    return colorGlobalOutput;
                case SerializedType.Long:
                    longGlobalOutput ??= Long;
                    return longGlobalOutput;
                default:
                    return new Func<object>(() => null);
            }
        }
        
        /// <summary>
        /// A connection on the "input" port takes priority. Otherwise the stored value is returned
        /// as object, without unboxing.
        /// </summary>
        public override object GetValue()
        {
            var connectedNodePort = GetInputPort("input").Connection;
            if (connectedNodePort != null) return GetConnectedValue();
            else return globalVariable.value.Value;
        }

        /// <summary>
        /// Each typed getter unboxes Value to its exact type, and the runtime allows this only when
        /// the boxed type matches. A boxed int read through Float throws InvalidCastException. A
        /// null Value throws in every getter except String, which returns null.
        /// </summary>
        public override bool Bool()
        {
            return (bool) globalVariable.value.Value;
        }
        
        public override float Float()
        {
            return (float) globalVariable.value.Value;
        }

        public override string String()
        {
            return (string) globalVariable.value.Value;
        }
        
        public override int Int()
        {
            return (int) globalVariable.value.Value;
        }

        public override Vector2 Vector2()
        {
            return (Vector2) globalVariable.value.Value;
        }

        public override Vector3 Vector3()
        {
            return (Vector3) globalVariable.value.Value;
        }

        public override Quaternion Quaternion()
        {
            return (Quaternion) globalVariable.value.Value;
        }

        public override Vector4 Vector4()
        {
            return (Vector4) globalVariable.value.Value;
        }

        public override Color Color()
        {
            return (Color) globalVariable.value.Value;
        }

        public override long Long()
        {
            return (long) globalVariable.value.Value;
        }
        
        /// <summary>
        /// Reads the "input" port as object and leaves any conversion to the caller.
        /// </summary>
        public override object GetConnectedValue()
        {
            return GetInputValue<object>("input");
        }

        /// <summary>
        /// For the matching type, a connected port wins over the backing field. For example, with
        /// Type Int and nothing connected, the inspector value of inputGlobalIntValue is stored.
        /// </summary>
        public override void Main()
        {
            switch (globalVariable.Type)
            {
                case SerializedType.Bool:
                    globalVariable.value.Value = GetInputPort("inputGlobalBoolValue").IsConnected ? GetInputValue<bool>("inputGlobalBoolValue") : inputGlobalBoolValue;
                    break;
                case SerializedType.String:
                    globalVariable.value.Value = GetInputPort("inputGlobalStringValue").IsConnected ? GetInputValue<string>("inputGlobalStringValue") : inputGlobalStringValue;
                    break;
                case SerializedType.Int:
                    globalVariable.value.Value = GetInputPort("inputGlobalIntValue").IsConnected ? GetInputValue<int>("inputGlobalIntValue") : inputGlobalIntValue;
                    break;
                case SerializedType.Float:
                    globalVariable.value.Value = GetInputPort("inputGlobalFloatValue").IsConnected ? GetInputValue<float>("inputGlobalFloatValue") : inputGlobalFloatValue;
                    break;
                case SerializedType.Vector2:
                    globalVariable.value.Value = GetInputPort("inputGlobalVector2Value").IsConnected ? GetInputValue<Vector2>("inputGlobalVector2Value") : inputGlobalVector2Value;
                    break;
                case SerializedType.Vector3:
                    globalVariable.value.Value = GetInputPort("inputGlobalVector3Value").IsConnected ? GetInputValue<Vector3>("inputGlobalVector3Value") : inputGlobalVector3Value;
                    break;
                case SerializedType.Vector4:
                    globalVariable.value.Value = GetInputPort("inputGlobalVector4Value").IsConnected ? GetInputValue<Vector4>("inputGlobalVector4Value") : inputGlobalVector4Value;
                    break;
                case SerializedType.Quaternion:
                    globalVariable.value.Value = GetInputPort("inputGlobalQuatValue").IsConnected ? GetInputValue<Quaternion>("inputGlobalQuatValue") : inputGlobalQuatValue;
                    break;
                case SerializedType.Color:
                    globalVariable.value.Value = GetInputPort("inputGlobalColorValue").IsConnected ? GetInputValue<Color>("inputGlobalColorValue") : inputGlobalColorValue;
                    break;
                case SerializedType.Long:
                    globalVariable.value.Value = GetInputPort("inputGlobalLongValue").IsConnected ? GetInputValue<long>("inputGlobalLongValue") : inputGlobalLongValue;
                    break;
                // An unlisted type stores nothing and returns before the change event, so nothing
                // is broadcast.
                default:
                    return;
            }
            // The event is raised after the store, so listeners reading globalVariable see the new
            // value. idString is passed with the type and value so the change carries this node's
            // ID.
            onNetVariableChange?.Invoke(idString, globalVariable.Type, globalVariable.value.Value);
        }

        /// <summary>
        /// sentType is not read; the switch uses the local variable's Type. sentValue must
        /// therefore box exactly that type, or the cast throws InvalidCastException, as with a
        /// boxed int arriving for a Float variable. Unlike Main, this method does not raise
        /// onNetVariableChange.
        /// </summary>
        public override void NetUpdateVariable(SerializedType sentType, object sentValue)
        {
            switch (globalVariable.Type)
            {
                case SerializedType.Bool:
                    globalVariable.value.Value = (bool)sentValue;
                    break;
                case SerializedType.String:
                    globalVariable.value.Value = (string) sentValue;
                    break;
                case SerializedType.Int:
                    globalVariable.value.Value = (int)sentValue;
                    break;
                case SerializedType.Float:
                    globalVariable.value.Value = (float) sentValue;
                    break;
                case SerializedType.Vector2:
                    globalVariable.value.Value = (Vector2) sentValue;
                    break;
                case SerializedType.Vector3:
                    globalVariable.value.Value = (Vector3) sentValue;
                    break;
                case SerializedType.Vector4:
                    globalVariable.value.Value = (Vector4) sentValue;
                    break;
                case SerializedType.Quaternion:
                    globalVariable.value.Value = (Quaternion) sentValue;
                    break;
                case SerializedType.Color:
                    globalVariable.value.Value = (Color) sentValue;
                    break;
                case SerializedType.Long:
                    globalVariable.value.Value = (long) sentValue;
                    break;
                default:
                    return;
            }

            // The flow continues only after a value was stored. The default case returns first and
            // skips this call.
            Next();
        }
    }

}
