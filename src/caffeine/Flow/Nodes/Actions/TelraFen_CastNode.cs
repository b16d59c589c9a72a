/*
 * Converts one value between ten serializable types inside an xNode flow graph. InputType chooses
 * which of the ten input ports is read, and OutputType chooses which conversion method GetDelegate
 * hands out. Each method switches on InputType, reads the matching port with GetInputValue and
 * converts the value. Many pairs, for example Bool to Vector3 or anything but a quaternion to
 * Quaternion, yield zero or default values, and an unconnected input yields its type's default.
 * The delegates are created once per output type and kept in private fields.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Type Cast")]
    public class TelraFen_CastNode : TelraFen_Node
    {
        /// <summary>
        /// Selects which input port the conversion methods read; the other nine inputs are ignored
        /// even if they are connected.
        /// </summary>
        [SerializeField, NodeEnum] public SerializedType InputType;
        /// <summary>
        /// Selects which conversion method GetDelegate returns. A value outside the ten handled
        /// cases makes GetDelegate return a delegate that yields null.
        /// </summary>
        [SerializeField, NodeEnum] public SerializedType OutputType;

        /// <summary>
        /// Each input hides its inline value editor and accepts only one connection, so a new link
        /// replaces the old one. It also accepts only a source of exactly the same type. When
        /// unconnected, GetInputValue returns the type default: false, 0, null or a zero vector.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public bool inputBoolValue;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public float inputFloatValue;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public string inputStringValue;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public int inputIntValue;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public Vector2 inputVector2Value;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public Vector3 inputVector3Value;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public Vector4 inputVector4Value;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public Quaternion inputQuatValue;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public Color inputColorValue;

        [Input(backingValue = ShowBackingValue.Never,
            connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Strict)]
        public long inputLongValue;

        /// <summary>
        /// These are the output ports, one per type. This class never writes these fields; the
        /// value comes from the method that GetDelegate returns.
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
        /// Cached delegates, one per output type. Each is filled on its first request, so repeated
        /// calls return the same instance.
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
        /// fieldName is not consulted: whichever port is asked for, the delegate follows
        /// OutputType. The ??= operator builds the Func from the method group only while the cache
        /// field is null. Changing OutputType later picks or creates the delegate for the new type,
        /// and the earlier cached delegates stay in their fields.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (OutputType)
            {
                
                case SerializedType.Bool:
                    return boolOutput ??= Bool;
                case SerializedType.String:
                    return stringOutput ??= String;
                case SerializedType.Int:
                    return intOutput ??= Int;
                case SerializedType.Float:
                    return floatOutput ??= Float;
                case SerializedType.Vector2:
                    return vector2Output ??= Vector2;
                case SerializedType.Vector3:
                    return vector3Output ??= Vector3;
                
                case SerializedType.Vector4:
                    return vector4Output ??= Vector4;
                case SerializedType.Quaternion:
                    return quatOutput ??= Quaternion;
                case SerializedType.Color:
                    return colorOutput ??= Color;
                case SerializedType.Long:
                    return longOutput ??= Long;
                default:
                    // This result is not cached, so every call for an unhandled OutputType builds
                    // a new Func that returns null.
                    return new Func<object>(() => null);
            }
        }

        /// <summary>
        /// Treats a zero, empty or default input as false and anything else as true. An InputType
        /// outside the ten cases also gives false.
        /// </summary>
        public bool Bool()
        {
            // Switch between inputs
            switch (InputType)
            {
                // if inputs match output return input
                case SerializedType.Bool:
                    // Same-type input is returned unchanged, and each conversion method has such a
                    // pass-through case.
                    return GetInputValue<bool>("inputBoolValue");

                // Float conversions
                case SerializedType.Float:
                    // Convert.ToBoolean is true for any nonzero value, so 0.0001f gives true while
                    // 0f or -0f gives false.
                    return Convert.ToBoolean(GetInputValue<float>("inputFloatValue"));

                // String conversions
                case SerializedType.String:
                    // Only null or empty text is false. The content is not parsed, so "false" or
                    // "0" still yields true.
                    return !string.IsNullOrEmpty(GetInputValue<string>("inputStringValue"));

                // Int conversions
                case SerializedType.Int:
                    // Any nonzero int is true, including negatives such as -1.
                    return Convert.ToBoolean(GetInputValue<int>("inputIntValue"));

                // Vector2 conversions
                case SerializedType.Vector2:
                    // Unity's vector equality is approximate, so a vector within a tiny distance
                    // of zero compares equal and gives false.
                    return GetInputValue<Vector2>("inputVector2Value") != new Vector2();

                // Vector3 conversions
                case SerializedType.Vector3:
                    return GetInputValue<Vector3>("inputVector3Value") != new Vector3();

                // Vector4 conversions
                case SerializedType.Vector4:
                    return GetInputValue<Vector4>("inputVector4Value") != new Vector4();

                // Quat conversions
                case SerializedType.Quaternion:
                    Quaternion q = GetInputValue<Quaternion>("inputQuatValue");
                    // The quaternion is compared component by component, so only an exact all-zero
                    // quaternion gives false. The identity rotation (w = 1) gives true.
                    return q.x != 0f || q.y != 0f || q.z != 0f || q.w != 0f;

                // Color conversions
                case SerializedType.Color:
                    // Color equality is approximate too, so only transparent black or a colour
                    // within a tiny distance of it gives false.
                    return GetInputValue<Color>("inputColorValue") != new Color();

                // Long conversions
                case SerializedType.Long:
                    return Convert.ToBoolean(GetInputValue<long>("inputLongValue"));
            }

            // Reached only when InputType is none of the ten handled values.
            return false;
        }

        /// <summary>
        /// Numeric inputs widen to float and text is parsed. Bool input and every vector,
        /// quaternion and color input give 0.
        /// </summary>
        public float Float()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    // A bool input always yields 0, even when it is true.
                    return 0f;

                // if inputs match output return input
                case SerializedType.Float:
                    return GetInputValue<float>("inputFloatValue");

                // String conversions
                case SerializedType.String:
                    // float.TryParse uses the current culture, so the same text can read
                    // differently under different cultures. Null or unparsable text yields 0.
                    return float.TryParse(GetInputValue<string>("inputStringValue"), out float n) ? n : 0f;

                // Int conversions
                case SerializedType.Int:
                    // An int converts implicitly to float. Above 2^24 (16,777,216), not every int
                    // is representable; for example, 16,777,217 becomes 16,777,216.
                    return GetInputValue<int>("inputIntValue");

                // Vector2 conversions
                case SerializedType.Vector2:
                    return 0;

                // Vector3 conversions
                case SerializedType.Vector3:
                    return 0;

                // Vector4 conversions
                case SerializedType.Vector4:
                    return 0;

                // Quat conversions
                case SerializedType.Quaternion:
                    return 0;

                // Color conversions
                case SerializedType.Color:
                    return 0;

                // Long conversions
                case SerializedType.Long:
                    // A long also converts implicitly to float and is rounded to the nearest
                    // representable value in the same way.
                    return GetInputValue<long>("inputLongValue");
            }

            return 0f;
        }

        /// <summary>
        /// Every type is formatted with its own ToString. An InputType outside the ten cases
        /// returns the literal "None".
        /// </summary>
        public string String()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    // Gives "True" or "False", capitalised the way bool.ToString formats them.
                    return GetInputValue<bool>("inputBoolValue").ToString();

                // Float conversions
                case SerializedType.Float:
                    // float.ToString uses the current culture, so 1.5f may come out as "1,5".
                    return GetInputValue<float>("inputFloatValue").ToString();

                // if inputs match output return input
                case SerializedType.String:
                    // The input is passed through as-is, so an unconnected string input returns
                    // null rather than an empty string.
                    return GetInputValue<string>("inputStringValue");

                // Int conversions
                case SerializedType.Int:
                    return GetInputValue<int>("inputIntValue").ToString();

                // Vector2 conversions
                case SerializedType.Vector2:
                    return GetInputValue<Vector2>("inputVector2Value").ToString();

                // Vector3 conversions
                case SerializedType.Vector3:
                    return GetInputValue<Vector3>("inputVector3Value").ToString();

                // Vector4 conversions
                case SerializedType.Vector4:
                    return GetInputValue<Vector4>("inputVector4Value").ToString();

                // Quat conversions
                case SerializedType.Quaternion:
                    return GetInputValue<Quaternion>("inputQuatValue").ToString();

                // Color conversions
                case SerializedType.Color:
                    return GetInputValue<Color>("inputColorValue").ToString();

                // Long conversions
                case SerializedType.Long:
                    return GetInputValue<long>("inputLongValue").ToString();
            }

            return "None";
        }

        /// <summary>
        /// Bool maps to 1 or 0, float and long are narrowed by a cast, and text is parsed. Vector,
        /// quaternion and color inputs give 0.
        /// </summary>
        public int Int()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return GetInputValue<bool>("inputBoolValue") == true ? 1 : 0;

                // Float conversions
                case SerializedType.Float:
                    // The cast truncates toward zero, so 2.7f gives 2 and -2.7f gives -2. For
                    // values beyond the int range, the result of an unchecked cast is unspecified.
                    return (int) GetInputValue<float>("inputFloatValue");

                // String conversions
                case SerializedType.String:
                    // int.TryParse rejects decimals and out-of-range text, so "2.5" or
                    // "3000000000" yields 0.
                    return int.TryParse(GetInputValue<string>("inputStringValue"), out int n) ? n : 0;

                // if inputs match output return input
                case SerializedType.Int:
                    return GetInputValue<int>("inputIntValue");

                // Vector2 conversions
                case SerializedType.Vector2:
                    return 0;

                // Vector3 conversions
                case SerializedType.Vector3:
                    return 0;

                // Vector4 conversions
                case SerializedType.Vector4:
                    return 0;

                // Quat conversions
                case SerializedType.Quaternion:
                    return 0;

                // Color conversions
                case SerializedType.Color:
                    return 0;

                // Long conversions
                case SerializedType.Long:
                    // In the default unchecked context the cast keeps the low 32 bits, so
                    // 4294967297 (2^32 + 1) becomes 1.
                    return (int) GetInputValue<long>("inputLongValue");
            }

            return 0;
        }

        /// <summary>
        /// Only the Vector3 and Vector4 inputs carry over, besides the Vector2 pass-through. All
        /// other inputs give (0, 0).
        /// </summary>
        public Vector2 Vector2()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return new Vector2();

                // Float conversions
                case SerializedType.Float:
                    return new Vector2();

                // String conversions
                case SerializedType.String:
                    return new Vector2();

                // Int conversions
                case SerializedType.Int:
                    return new Vector2();

                // if inputs match output return input
                case SerializedType.Vector2:
                    return GetInputValue<Vector2>("inputVector2Value");

                // Vector3 conversions
                case SerializedType.Vector3:
                    // Unity's implicit conversion drops z, so (1, 2, 3) becomes (1, 2).
                    return GetInputValue<Vector3>("inputVector3Value"); // Cast
                // Vector4 conversions
                case SerializedType.Vector4:
                    // The implicit conversion keeps x and y and drops z and w.
                    return GetInputValue<Vector4>("inputVector4Value"); // Cast

                // Quat conversions
                case SerializedType.Quaternion:
                    return new Vector2();

                // Color conversions
                case SerializedType.Color:
                    return new Vector2();

                // Long conversions
                case SerializedType.Long:
                    return new Vector2();
            }

            return new Vector2();
        }

        public Vector3 Vector3()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return new Vector3();

                // Float conversions
                case SerializedType.Float:
                    return new Vector3();

                // String conversions
                case SerializedType.String:
                    return new Vector3();

                // Int conversions
                case SerializedType.Int:
                    return new Vector3();

                // Vector2 conversions
                case SerializedType.Vector2:
                    // The Vector2 is widened with z = 0, so (1, 2) becomes (1, 2, 0).
                    return GetInputValue<Vector2>("inputVector2Value"); // Cast

                // if inputs match output return input
                case SerializedType.Vector3:
                    return GetInputValue<Vector3>("inputVector3Value");

                // Vector4 conversions
                case SerializedType.Vector4:
                    // The implicit conversion keeps x, y and z and drops w.
                    return GetInputValue<Vector4>("inputVector4Value"); // Cast

                // Quat conversions
                case SerializedType.Quaternion:
                    return new Vector3();

                // Color conversions
                case SerializedType.Color:
                    return new Vector3();

                // Long conversions
                case SerializedType.Long:
                    return new Vector3();
            }

            return new Vector3();
        }

        /// <summary>
        /// Only a quaternion input passes through. Every other input gives the all-zero quaternion
        /// (0, 0, 0, 0), not the identity rotation.
        /// </summary>
        public Quaternion Quaternion()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return new Quaternion();

                // Float conversions
                case SerializedType.Float:
                    return new Quaternion();

                // String conversions
                case SerializedType.String:
                    return new Quaternion();

                // Int conversions
                case SerializedType.Int:
                    return new Quaternion();

                // Vector2 conversions
                case SerializedType.Vector2:
                    return new Quaternion();

                // Vector3 conversions
                case SerializedType.Vector3:
                    return new Quaternion();

                // Vector4 conversions
                case SerializedType.Vector4:
                    return new Quaternion();

                // if inputs match output return input
                case SerializedType.Quaternion:
                    return GetInputValue<Quaternion>("inputQuatValue");

                // Color conversions
                case SerializedType.Color:
                    return new Quaternion();

                // Long conversions
                case SerializedType.Long:
                    return new Quaternion();
            }

            return new Quaternion();
        }

        public Vector4 Vector4()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return new Vector4();

                // Float conversions
                case SerializedType.Float:
                    return new Vector4();

                // String conversions
                case SerializedType.String:
                    return new Vector4();

                // Int conversions
                case SerializedType.Int:
                    return new Vector4();

                // Vector2 conversions
                case SerializedType.Vector2:
                    // Missing components are filled with 0, so (1, 2) becomes (1, 2, 0, 0).
                    return GetInputValue<Vector2>("inputVector2Value"); // Cast

                // Vector3 conversions
                case SerializedType.Vector3:
                    return GetInputValue<Vector3>("inputVector3Value"); // Cast

                // if inputs match output return input
                case SerializedType.Vector4:
                    return GetInputValue<Vector4>("inputVector4Value");

                // Quat conversions
                case SerializedType.Quaternion:
                    return new Vector4();

                // Color conversions
                case SerializedType.Color:
                    return new Vector4();

                // Long conversions
                case SerializedType.Long:
                    return new Vector4();
            }

            return new Vector4();
        }

        /// <summary>
        /// Vector3 and Vector4 inputs map component by component onto r, g, b and, for Vector4, a.
        /// Every other non-Color input gives transparent black (0, 0, 0, 0).
        /// </summary>
        public Color Color()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return new Color();

                // Float conversions
                case SerializedType.Float:
                    return new Color();

                // String conversions
                case SerializedType.String:
                    return new Color();

                // Int conversions
                case SerializedType.Int:
                    return new Color();

                // Vector2 conversions
                case SerializedType.Vector2:
                    return new Color();

                // Vector3 conversions
                case SerializedType.Vector3:
                    Vector3 v3 = GetInputValue<Vector3>("inputVector3Value");
                    // The three-argument Color constructor sets alpha to 1, so (0.5, 0.2, 0.1)
                    // becomes the opaque (0.5, 0.2, 0.1, 1). Components are not clamped to 0..1.
                    return new Color(v3.x, v3.y, v3.z);

                // Vector4 conversions
                case SerializedType.Vector4:
                    Vector4 v4 = GetInputValue<Vector4>("inputVector4Value");
                    // x, y, z and w become r, g, b and a, in that order.
                    return new Color(v4.x, v4.y, v4.z, v4.w);

                // Quat conversions
                case SerializedType.Quaternion:
                    // The zero Vector4 converts implicitly to Color, giving the same transparent
                    // black as the other cases.
                    return new Vector4();

                // if inputs match output return input
                case SerializedType.Color:
                    return GetInputValue<Color>("inputColorValue");

                // Long conversions
                case SerializedType.Long:
                    return new Color();
            }

            return new Vector4();
        }

        /// <summary>
        /// Mirrors Int with a 64-bit result: bool maps to 1 or 0, float truncates, and int widens
        /// without loss. Text is parsed with long.TryParse, and vector-like inputs give 0.
        /// </summary>
        public long Long()
        {
            // Switch between inputs
            switch (InputType)
            {
                // Bool conversions
                case SerializedType.Bool:
                    return GetInputValue<bool>("inputBoolValue") == true ? 1 : 0;

                // Float conversions
                case SerializedType.Float:
                    // The cast truncates toward zero like the int cast, so -3.9f gives -3.
                    return (long) GetInputValue<float>("inputFloatValue");

                // String conversions
                case SerializedType.String:
                    // Accepts integers up to the long range, so "3000000000" parses here even
                    // though Int returns 0 for it.
                    return long.TryParse(GetInputValue<string>("inputStringValue"), out long n) ? n : 0;

                // Int conversions
                case SerializedType.Int:
                    return GetInputValue<int>("inputIntValue");

                // Vector2 conversions
                case SerializedType.Vector2:
                    return 0;

                // Vector3 conversions
                case SerializedType.Vector3:
                    return 0;

                // Vector4 conversions
                case SerializedType.Vector4:
                    return 0;

                // Quat conversions
                case SerializedType.Quaternion:
                    return 0;

                // Color conversions
                case SerializedType.Color:
                    return 0;

                // if inputs match output return input
                case SerializedType.Long:
                    return GetInputValue<long>("inputLongValue");
            }

            return 0;
        }
    }
}
