/*
 * Reads a property chosen in serializedObjProperty from the GameObject on the input port and
 * exposes it as one typed output picked by Type. GetDelegate hands the graph a cached getter for
 * the current Type. Each getter unboxes the read value to its own type and falls back to a default
 * when the read or the cast throws.
 */
using System;
using Caffeine.Flow.Serialization;
using UnityEngine;
using XNode;
using Object = UnityEngine.Object;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Get GameObject Property")]
    public class TelraFen_GetGOPropertyNode : TelraFen_Node
    {
        [SerializeField, NodeEnum]
        public SerializedType Type;

        [SerializeField]
        public SerializedObjProperty serializedObjProperty;

        /// <summary>
        /// Strict, override-only input with no backing value, so the GameObject comes only from a
        /// connected port.
        /// </summary>
        [Node.Input(typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override, backingValue = Node.ShowBackingValue.Never)]
        public GameObject inputGameObjectValue;
        /// <summary>
        /// These output fields are never assigned in this class; GetDelegate supplies what the
        /// output yields.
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
        /// Cached per type by GetDelegate, so repeated calls for the same Type return the same
        /// delegate instance.
        /// </summary>
        Func<bool> boolOutput;
        Func<float> floatOutput;
        Func<int> intOutput;
        Func<string> stringOutput;
        Func<Vector2> vector2Output;
        Func<Vector3> vector3Output;
        Func<Quaternion> quatOutput;
        Func<Vector4> vector4Output;
        Func<Color> colorOutput;
        Func<long> longOutput;

        /// <summary>
        /// fieldName is ignored, so every output port receives the getter for the current Type,
        /// created on first request. A Type with no case gets a fresh Func&lt;object&gt; returning
        /// null on each call.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (Type)
            {
                case SerializedType.Bool: return boolOutput ??= Bool;
                case SerializedType.String: return stringOutput ??= String;
                case SerializedType.Int: return intOutput ??= Int;
                case SerializedType.Float: return floatOutput ??= Float;
                case SerializedType.Vector2: return vector2Output ??= Vector2;
                case SerializedType.Vector3: return vector3Output ??= Vector3;
                case SerializedType.Vector4: return vector4Output ??= Vector4;
                case SerializedType.Quaternion: return quatOutput ??= Quaternion;
                case SerializedType.Color: return colorOutput ??= Color;
                case SerializedType.Long: return longOutput ??= Long;
                default: return new Func<object>(() => { return null; });
            }
        }

        public bool Bool()
        {
            // Any exception from reading the input, reading the property or the cast lands in the
            // catch and yields false.
            try { return (bool)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return false; }
        }

        public float Float()
        {
            // An unboxing cast needs the exact type: a property holding the int 3 throws
            // InvalidCastException here, and the getter returns 0 rather than 3.0.
            try { return (float)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return 0; }
        }

        public string String()
        {
            // A non-string value makes the cast throw and return null; a null value passes through
            // as null.
            try { return (string)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return null; }
        }
        public int Int()
        {
            try { return (int)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return 0; }
        }

        public Vector2 Vector2()
        {
            try { return (Vector2)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return new Vector2(); }
        }

        public Vector3 Vector3()
        {
            try { return (Vector3)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return new Vector3(); }
        }

        public Quaternion Quaternion()
        {
            // The fallback new Quaternion() has all four components 0, which is not the identity
            // rotation (0, 0, 0, 1).
            try { return (Quaternion)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return new Quaternion(); }
        }

        public Vector4 Vector4()
        {
            try { return (Vector4)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return new Vector4(); }
        }

        public Color Color()
        {
            // The fallback new Color() is transparent black, with all four channels 0.
            try { return (Color)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return new Color(); }
        }

        public long Long()
        {
            // A property stored as int also fails this unboxing cast, so it returns 0 instead of
            // widening to long.
            try { return (long)serializedObjProperty.GetValue(GetInputValue<GameObject>("inputGameObjectValue")); }
            catch { return 0; }
        }
    }
}
