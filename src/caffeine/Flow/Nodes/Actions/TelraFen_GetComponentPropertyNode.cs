/*
 * Reads a value from a property of a connected Component and exposes it as one typed output chosen
 * by the Type enum. GetDelegate returns a reused getter for that type. Each getter pulls the
 * component from the input port, asks serializedObjProperty for the value and unboxes it to the
 * getter's own type. Any exception on that path, including an unboxing mismatch, is caught and the
 * type's default value is returned, so errors reach the graph only as default values.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Get Component Property")]
    public class TelraFen_GetComponentPropertyNode : TelraFen_Node
    {
        /// <summary>
        /// Chooses which getter GetDelegate returns. A getter succeeds only when this matches the
        /// exact type boxed in the property value, because the getters use unboxing casts.
        /// </summary>
        [NodeEnum] [SerializeField] public Serialization.SerializedType Type;
        [SerializeField] public Serialization.SerializedObjProperty serializedObjProperty;
        /// <summary>
        /// Never shows an inline value, so the component comes only from a connection. Inherited
        /// accepts any Component subclass, and Override replaces an existing connection when a new
        /// one is made.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override,
            typeConstraint = TypeConstraint.Inherited)]
        public Component inputComponentValue;

        /// <summary>
        /// These fields only declare the output ports. The getters compute their values on demand
        /// and do not write to these fields.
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
        /// Each getter delegate is created on the first request for its type and reused afterwards.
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
        /// fieldName is not consulted: every output port receives the getter for the selected Type.
        /// An enum value without a case receives a Func&lt;object&gt; that returns null.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            switch (Type)
            {
                case Serialization.SerializedType.Bool:
                    return boolOutput ??= Bool;

                case Serialization.SerializedType.String:
                    return stringOutput ??= String;
                case Serialization.SerializedType.Int:
                    return intOutput ??= Int;
                case Serialization.SerializedType.Float:
                    return floatOutput ??= Float;
                case Serialization.SerializedType.Vector2:
                    return vector2Output ??= Vector2;
                case Serialization.SerializedType.Vector3:
                    return vector3Output ??= Vector3;
                case Serialization.SerializedType.Vector4:
                    return vector4Output ??= Vector4;
                case Serialization.SerializedType.Quaternion:
                    return quatOutput ??= Quaternion;
                case Serialization.SerializedType.Color:
                    return colorOutput ??= Color;
                case Serialization.SerializedType.Long:
                    return longOutput ??= Long;
                default:
                    return (Func<object>)(() =>
                    {
                        return null;
                    });
            }
        }

        /// <summary>
        /// GetInputValue falls back to null when nothing is connected. The (bool) cast unboxes, so
        /// it succeeds only for a boxed bool; a null result or any other type throws and yields
        /// false.
        /// </summary>
        public bool Bool()
        {
            try
            {
                return (bool)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unboxing needs the exact type. For example, a property holding the int 3 boxed as object
        /// fails the (float) cast, so this returns 0 rather than 3f.
        /// </summary>
        public float Float()
        {
            try
            {
                return (float)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Unlike the value-type getters, a null from GetValue passes through this reference cast.
        /// So null comes back for a null property, for a non-string value, and on any exception.
        /// </summary>
        public string String()
        {
            try
            {
                return (string)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return null;
            }
        }

        public int Int()
        {
            try
            {
                return (int)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return 0;
            }
        }

        public Vector2 Vector2()
        {
            try
            {
                return (Vector2)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return new Vector2();
            }
        }

        public Vector3 Vector3()
        {
            try
            {
                return (Vector3)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return new Vector3();
            }
        }

        /// <summary>
        /// The fallback new Quaternion() has all four components zero, which is not the identity
        /// rotation (0,0,0,1).
        /// </summary>
        public Quaternion Quaternion()
        {
            try
            {
                return (Quaternion)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return new Quaternion();
            }
        }
        
             
        public Vector4 Vector4()
        {
            try
            {
                return (Vector4)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return new Vector4();
            }
        }

        /// <summary>
        /// The fallback new Color() is (0,0,0,0), which is fully transparent black.
        /// </summary>
        public Color Color()
        {
            try
            {
                return (Color)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return new Color();
            }
        }

        /// <summary>
        /// As with Int and Float, a boxed int does not unbox to long, so an int property read
        /// through this getter returns 0.
        /// </summary>
        public long Long()
        {
            try
            {
                return (long)serializedObjProperty.GetValue(GetInputValue<Component>("inputComponentValue",
                    null));
            }
            catch
            {
                return 0;
            }
        }
    }
}
