/*
 * A typed variable node that keeps one value, of the kind picked by Type, boxed in value. It can
 * be placed in a graph or created as an asset. Main pulls a fresh value from the input port or
 * backing field matching Type and stores it. GetDelegate gives downstream nodes a cached getter
 * that unboxes value.Value as that kind. Clone gives a copy its own parameter and getters, so
 * copies share no state with the original.
 */
using System;
using Sirenix.OdinInspector;
using Caffeine.Flow.Serialization;
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Variables
{
    [CreateAssetMenu(menuName = "Caffeine/Flow/Variables/Global Variable")]
    [CreateNodeMenu("Flow/Variables/Local Variable")]
    public class TelraFen_Variable : TelraFen_UpdatableNode, ICloneable
    {
        /// <summary>
        /// Picks which input Main reads and which getter GetDelegate returns. Both editors copy it
        /// into value.Type.
        /// </summary>
        [SerializeField] [NodeEnum] public SerializedType Type;
        /// <summary>
        /// Holds the current value boxed as an object. Main, the getters and the node editor all
        /// read or write it here.
        /// </summary>
        [SerializeField] public SerializedParameter value;

        /// <summary>
        /// These are the backing fields, one per kind. Main reads only the one matching Type, and
        /// the node shows it only while its port is unconnected. Override lets each port hold one
        /// connection, so a new link replaces the old one.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public bool inputBoolValue;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float inputFloatValue;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public string inputStringValue;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public int inputIntValue;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector2 inputVector2Value;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 inputVector3Value;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector4 inputVector4Value;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)] 
        public Quaternion inputQuatValue;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Color inputColorValue;

        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public long inputLongValue;

        /// <summary>
        /// These output ports are drawn beside the current value in the node editor; Main and the
        /// getters never read or write them.
        /// </summary>
        [Output] public bool boolValue;
        [Output] public float floatValue;
        [Output] public string stringValue;
        [Output] public int intValue;
        [Output] public Vector2 vector2Value;
        [Output] public Vector3 vector3Value;
        [Output] public Vector4 vector4Value;
        [Output] public Quaternion quatValue;
        [Output] public Color colorValue;
        [Output] public long longValue;

        /// <summary>
        /// MemberwiseClone copies the reference to value and the cached delegates bound to the
        /// original, so the clone is given its own SerializedParameter and its delegates are dropped.
        /// </summary>
        public virtual object Clone()
        {
            TelraFen_Variable variable = (TelraFen_Variable)MemberwiseClone();
            variable.Type = Type;
            variable.value = new SerializedParameter();
            variable.boolOutput = null;
            variable.floatOutput = null;
            variable.intOutput = null;
            variable.stringOutput = null;
            variable.vector2Output = null;
            variable.vector3Output = null;
            variable.quatOutput = null;
            variable.vector4Output = null;
            variable.colorOutput = null;
            variable.longOutput = null;
            // Copying Type and Value onto the fresh parameter means later writes to the clone's
            // value.Value don't reach the original's parameter.
            variable.value.Type = value.Type;
            variable.value.Value = value.Value;
            return variable;
        }

        /// <summary>
        /// fieldName is ignored, so all ten output ports get the same getter, chosen by Type and
        /// built once per kind. If Type changes later, a delegate already handed out still unboxes
        /// as its old kind.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) {
            switch (Type)
            {
                case SerializedType.Bool:
                    if (boolOutput == null) {
                        boolOutput = Bool;
                    }
                    return boolOutput;
                case SerializedType.String:
                    if (stringOutput == null) {
                        stringOutput = String;
                    }
                    return stringOutput;
                case SerializedType.Int:
                    if (intOutput == null) {
                        intOutput = Int;
                    }
                    return intOutput;
                case SerializedType.Float:
                    if (floatOutput == null) {
                        floatOutput = Float;
                    }
                    return floatOutput;
                case SerializedType.Vector2:
                    if (vector2Output == null) {
                        vector2Output = Vector2;
                    }
                    return vector2Output;
                case SerializedType.Vector3:
                    if (vector3Output == null) {
                        vector3Output = Vector3;
                    }
                    return vector3Output;
                case SerializedType.Vector4:
                    if (vector4Output == null) {
                        vector4Output = Vector4;
                    }
                    return vector4Output;
                case SerializedType.Quaternion:
                    if (quatOutput == null) {
                        quatOutput = Quaternion;
                    }
                    return quatOutput;
                case SerializedType.Color:
                    if (colorOutput == null) {
                        colorOutput = Color;
                    }
                    return colorOutput;
                case SerializedType.Long:
                    if (longOutput == null) {
                        longOutput = Long;
                    }
                    return longOutput;
                default:
                    // Any other Type, such as None, gets a new uncached getter that returns null.
                    return new Func<object>(() => null);
            }
        }
        
        #region Output
        /// <summary>
        /// One getter per kind, filled lazily by GetDelegate and set to null on a clone.
        /// </summary>
        private Func<bool> boolOutput;
        private Func<float> floatOutput;
        private Func<int> intOutput;
        private Func<string> stringOutput;
        private Func<Vector2> vector2Output;
        private Func<Vector3> vector3Output;
        private Func<Quaternion> quatOutput;
        private Func<Vector4> vector4Output;
        private Func<Color> colorOutput;
        private Func<long> longOutput;
        #endregion

        /// <summary>
        /// Returns the value arriving on the port named input when that port has a connection.
        /// Otherwise it returns value.Value as stored, without unboxing.
        /// </summary>
        public virtual object GetValue() {
            NodePort port = GetInputPort("input").Connection;
            return port != null ? GetConnectedValue() : value.Value;
        }

        /// <summary>
        /// Each getter unboxes value.Value as exactly its own type, with no conversion. A boxed int
        /// read through Float throws InvalidCastException, and a null value read through a
        /// value-type getter throws NullReferenceException.
        /// </summary>
        public virtual bool Bool() {
            return (bool) (value.Value);
        }

        public virtual float Float() {
            return (float) (value.Value);
        }

        public virtual string String() {
            return (string) (value.Value);
        }

        public virtual int Int() {
            return (int) (value.Value);
        }

        public virtual Vector2 Vector2() {
            return (Vector2) (value.Value);
        }

        public virtual Vector3 Vector3()
        {
            return (Vector3) (value.Value);
        }

        public virtual Quaternion Quaternion() {
            return (Quaternion) (value.Value);
        }

        public virtual Vector4 Vector4() {
            return (Vector4) (value.Value);
        }

        public virtual Color Color() {
            return (Color) (value.Value);
        }

        public virtual long Long() {
            return (long) (value.Value);
        }

        /// <summary>
        /// Reads the port named input as an object. GetValue calls this only when that port has a
        /// connection.
        /// </summary>
        public virtual object GetConnectedValue() {
           return GetInputValue<object>("input");
        }

        /// <summary>
        /// Main refreshes value.Value from the input that matches Type. It uses the connected
        /// port's value when one is attached, otherwise the backing field. For example, with Type
        /// Float, an unconnected port and inputFloatValue 3.5, value.Value becomes a boxed 3.5f and
        /// Float returns 3.5. Type None matches no case and leaves value as it was. Each run
        /// overwrites any current value set by hand in the node editor.
        /// </summary>
        public override void Main()
        {
            switch (Type)
            {
                case SerializedType.Bool:
                    // The decision rests on IsConnected, not on the value pulled. So a connected
                    // port yielding false still overrides a true backing field.
                    value.Value = GetInputPort("inputBoolValue").IsConnected ?
                        GetInputValue<bool>("inputBoolValue") : inputBoolValue;
                    break;
                case SerializedType.String:
                    value.Value = GetInputPort("inputStringValue").IsConnected ?
                        GetInputValue<string>("inputStringValue") : inputStringValue;
                    break;
                case SerializedType.Int:
                    value.Value = GetInputPort("inputIntValue").IsConnected ?
                        GetInputValue<int>("inputIntValue") : inputIntValue;
                    break;
                case SerializedType.Float:
                    value.Value = GetInputPort("inputFloatValue").IsConnected ?
                        GetInputValue<float>("inputFloatValue") : inputFloatValue;
                    break;
                case SerializedType.Vector2:
                    value.Value = GetInputPort("inputVector2Value").IsConnected ?
                        GetInputValue<Vector2>("inputVector2Value") : inputVector2Value;
                    break;
                case SerializedType.Vector3:
                    value.Value = GetInputPort("inputVector3Value").IsConnected ?
                        GetInputValue<Vector3>("inputVector3Value") : inputVector3Value;
                    break;
                case SerializedType.Vector4:
                    value.Value = GetInputPort("inputVector4Value").IsConnected ?
                        GetInputValue<Vector4>("inputVector4Value") : inputVector4Value;
                    break;
                case SerializedType.Quaternion:
                    value.Value = GetInputPort("inputQuatValue").IsConnected ?
                        GetInputValue<Quaternion>("inputQuatValue") : inputQuatValue;
                    break;
                case SerializedType.Color:
                    value.Value = GetInputPort("inputColorValue").IsConnected ?
                        GetInputValue<Color>("inputColorValue") : inputColorValue;
                    break;
                case SerializedType.Long:
                    value.Value = GetInputPort("inputLongValue").IsConnected ?
                        GetInputValue<long>("inputLongValue") : inputLongValue;
                    break;
            }
        }
    }
}
