/*
 * Reads and writes a TelraFen_Variable whose SerializedType picks one of ten typed port pairs:
 * bool, float, string, int, Vector2, Vector3, Vector4, Quaternion, Color and long. Main boxes the
 * matching input, from its connected port or else its inspector field, into
 * globalVariable.value.Value. GetDelegate returns a cached Func that casts that same Value back to
 * the type. The output fields only declare ports and are never written, and ports not matching the
 * current type are ignored.
 */
using System;
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Flow.Serialization;
using UnityEditor;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Variables
{
    /// <summary>
    /// Wraps a shared TelraFen_Variable whose Type decides which input is read and which typed
    /// output delegate is returned.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Variables/Global")]
    public class TelraFen_GlobalVariableNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Must be set before GetDelegate or Main, as both switch on its Type. Type and the boxed
        /// Value must agree, because the getters unbox with a direct cast. Example: Type Float with
        /// a boxed int in Value makes Float() throw InvalidCastException.
        /// </summary>
        public TelraFen_Variable globalVariable;

        /// <summary>
        /// Inspector values are used only while their port has no connection, and on each Main only
        /// the one matching globalVariable.Type is read.
        /// </summary>
        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public bool inputBoolValue;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public float inputFloatValue;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public string inputStringValue;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public int inputIntValue;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public Vector2 inputVector2Value;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public Vector3 inputVector3Value;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public Vector4 inputVector4Value;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public Quaternion inputQuatValue;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public Color inputColorValue;

        [Input(ShowBackingValue.Always, ConnectionType.Multiple)]
        public long inputLongValue;

        /// <summary>
        /// These fields name the output ports; callers get values through the delegates, not from
        /// the fields.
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
        /// There is one delegate per type, made on first request, so repeated GetDelegate calls
        /// hand out the same instance.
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

        /// <summary>
        /// The shallow member copy shares the wrapped global variable, with its type and value.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public override Delegate GetDelegate(string fieldName)
        {
            // fieldName is ignored, so the variable's current Type alone picks the delegate.
            // Example: with Type Vector3, a request for floatValue still returns the
            // Func<Vector3>, and if Type changes later the next call returns a different delegate.
            switch (globalVariable.Type)
            {
                case SerializedType.Bool:

                    boolOutput ??= Bool;
                    return boolOutput;


                case SerializedType.String:
                    stringOutput ??= String;
                    return stringOutput;


                case SerializedType.Int:
                    intOutput ??= Int;
                    return intOutput;


                case SerializedType.Float:
                    floatOutput ??= Float;
                    return floatOutput;

                case SerializedType.Vector2:
                    vector2Output ??= Vector2;
                    return vector2Output;


                case SerializedType.Vector3:
                    vector3Output ??= Vector3;
                    return vector3Output;


                case SerializedType.Vector4:
                    vector4Output ??= Vector4;
                    return vector4Output;
                    
                case SerializedType.Quaternion:
                    quatOutput ??= Quaternion;
                    return quatOutput;
                    
                case SerializedType.Color:
                    colorOutput ??= Color;
                    return colorOutput;
                    
                case SerializedType.Long:
                    longOutput ??= Long;
                    return longOutput;
            }

            // For a Type outside the ten cases, the caller gets a fresh Func<object> that always
            // returns null.
            return new Func<object>(() => null);
        }

        public object GetValue()
        {
            var inPort = GetInputPort("input").Connection;
            if (inPort != null)
                return GetConnectedValue();
            else
                return globalVariable.value.Value;
        }

        /// <summary>
        /// Each getter unboxes whatever was stored last in Value, so it reflects the latest write
        /// rather than a copy taken when the delegate was handed out.
        /// </summary>
        public bool Bool()
        {
            return (bool)globalVariable.value.Value;
        }

        public float Float()
        {
            return (float)globalVariable.value.Value;
        }

        public string String()
        {
            return (string)globalVariable.value.Value;
        }

        public int Int()
        {
            // A boxed long stored here would not unbox as int, even if the number would fit.
            return (int)globalVariable.value.Value;
        }

        public Vector2 Vector2()
        {
            return (Vector2)globalVariable.value.Value;
        }

        public Vector3 Vector3()
        {
            return (Vector3)globalVariable.value.Value;
        }

        public Quaternion Quaternion()
        {
            return (Quaternion)globalVariable.value.Value;
        }

        public Vector4 Vector4()
        {
            return (Vector4)globalVariable.value.Value;
        }

        public Color Color()
        {
            return (Color)globalVariable.value.Value;
        }

        public long Long()
        {
            return (long)globalVariable.value.Value;
        }

        public object GetConnectedValue()
        {
            return GetInputValue<object>("input");
        }

        /// <summary>
        /// Each case asks IsConnected on the matching input port. When it is connected, the value
        /// is read through GetInputValue; otherwise the inspector field is used. The result is
        /// boxed into Value, and a Type outside the ten cases leaves Value untouched.
        /// </summary>
        public override void Main()
        {
            switch (globalVariable.Type)
            {
                case SerializedType.Bool:
                    // Example: with inputBoolValue ticked and no connection, Value becomes a boxed
                    // true, and Bool() later returns true.
                    globalVariable.value.Value = GetInputPort("inputBoolValue").IsConnected
                                                     ? GetInputValue("inputBoolValue", false)
                                                     : inputBoolValue;

                    break;

                case SerializedType.String:
                    // The (string)null cast lets the compiler infer T as string, since a bare null
                    // gives it no type to infer.
                    globalVariable.value.Value = GetInputPort("inputStringValue").IsConnected
                                                     ? GetInputValue("inputStringValue", (string)null)
                                                     : inputStringValue;
                    break;

                case SerializedType.Int:
                    globalVariable.value.Value = GetInputPort("inputIntValue").IsConnected
                                                     ? GetInputValue("inputIntValue", 0)
                                                     : inputIntValue;
                    break;

                case SerializedType.Float:
                    globalVariable.value.Value = GetInputPort("inputFloatValue").IsConnected
                                                     ? GetInputValue("inputFloatValue", 0f)
                                                     : inputFloatValue;
                    break;

                case SerializedType.Vector2:
                    // new Vector2() is (0,0), and the Vector3 and Vector4 fallbacks below are
                    // likewise all zero.
                    globalVariable.value.Value = GetInputPort("inputVector2Value").IsConnected
                                                     ? GetInputValue("inputVector2Value", new Vector2())
                                                     : inputVector2Value;
                    break;

                case SerializedType.Vector3:
                    globalVariable.value.Value = GetInputPort("inputVector3Value").IsConnected
                                                     ? GetInputValue("inputVector3Value", new Vector3())
                                                     : inputVector3Value;
                    break;

                case SerializedType.Vector4:
                    globalVariable.value.Value = GetInputPort("inputVector4Value").IsConnected
                                                     ? GetInputValue("inputVector4Value", new Vector4())
                                                     : inputVector4Value;
                    break;
                    
                case SerializedType.Quaternion:
                    // new Quaternion() is all zeros, not Quaternion.identity.
                    globalVariable.value.Value = GetInputPort("inputQuatValue").IsConnected
                                                     ? GetInputValue("inputQuatValue", new Quaternion())
                                                     : inputQuatValue;
                    break;
                    
                case SerializedType.Color:
                    // new Color() has all four channels at zero, which is fully transparent black.
                    globalVariable.value.Value = GetInputPort("inputColorValue").IsConnected
                                                     ? GetInputValue("inputColorValue", new Color())
                                                     : inputColorValue;
                    break;
                    
                case SerializedType.Long:
                    // (long)0 makes T long, so the port is read as a long; a bare 0 would infer
                    // int.
                    globalVariable.value.Value = GetInputPort("inputLongValue").IsConnected
                                                     ? GetInputValue("inputLongValue", (long)0)
                                                     : inputLongValue;
                    break;
            }
        }
    }
}
