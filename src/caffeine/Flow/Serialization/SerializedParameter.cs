/*
 * Holds one value from a fixed set of types (bool, int, long, float, string, vectors, quaternion
 * and color) in Unity-serializable fields, with the SerializedType tag choosing which fields are
 * meaningful. The typed accessors check the tag, pack or unpack the value into shared slots and
 * reset the cached boxed value. Value switches on the tag to read or write through those accessors
 * as an object. The two static GetArgumentType overloads convert between the tag and System.Type,
 * and the property menu also uses them to find matching members.
 */
namespace Caffeine.Flow.Serialization
{
    using System;
    using UnityEngine;

    [Serializable]
    public sealed class SerializedParameter
    {
        /// <summary>
        /// Decides which backing fields hold data; using an accessor for another type throws
        /// wherever the tag checks are compiled in.
        /// </summary>
        [SerializeField]
        internal SerializedType _Type;

        public SerializedParameter() { }
        /// <summary>
        /// A type outside the supported set becomes SerializedType.None, while the type is still
        /// recorded and _HasSystemType set.
        /// </summary>
        public SerializedParameter(Type type)
        {
            _Type = GetArgumentType(type);
            _SystemType = type;
            _HasSystemType = true;
        }

        // Bool/Int
        [SerializeField]
        internal int _Int;

        // String
        [SerializeField]
        internal string _String;

        // Float/Vector2/Vector3/Vector4/Color/Quaternion
        [SerializeField]
        internal float _X;
        /// <summary>
        /// X, Y, Z and W are shared slots: Float uses only X, Vector2 uses X and Y, Vector3 adds Z,
        /// and Vector4, Quaternion and Color use all four.
        /// </summary>
        [SerializeField]
        internal float _Y;
        [SerializeField]
        internal float _Z;
        [SerializeField]
        internal float _W;

        // Long
        [SerializeField]
        internal long _Long;

        /// <summary>
        /// The SystemType getter recomputes this from the tag on every read instead of returning
        /// it.
        /// </summary>
        [NonSerialized]
        private Type _SystemType;
        [NonSerialized]
        internal bool _HasSystemType = false;


        /// <summary>
        /// Boxed value cache, not serialized; typed setters reset it, and the Value getter
        /// overwrites it on every read.
        /// </summary>
        [NonSerialized]
        private object _Value;


        // --- Accessors
        public SerializedType Type
        {
            get { return _Type; }
            internal set { _Type = value; }
        }

        public Type SystemType
        {
            get
            {
                // Derived fresh from _Type, so a constructor type that mapped to None reads back
                // here as null.
                _SystemType = GetArgumentType(_Type);
                _HasSystemType = true;
                return _SystemType;
            }
            internal set
            {
                // Retags the parameter but leaves the slots untouched, so old contents are reread
                // under the new tag, e.g. an Int of 5 retagged to bool reads as true.
                Type = GetArgumentType(value);
                _HasSystemType = true;
                _SystemType = value;
                _Value = null;
            }
        }

        public bool Bool
        {
            get
            {
                AssertType(SerializedType.Bool);
                // Any nonzero stored int reads as true; the setter writes only 1 or 0.
                return _Int != 0;
            }
            set
            {
                AssertType(SerializedType.Bool);
                _Int = value ? 1 : 0;
                _Value = null;
            }
        }

        public string String
        {
            get
            {
                AssertType(SerializedType.String);
                return _String;
            }
            set
            {
                AssertType(SerializedType.String);
                // Null is stored as an empty string so the serialized field is never null, while
                // the cache keeps the value exactly as given.
                _String = value ?? "";
                _Value = value;
            }
        }

        public int Int
        {
            get
            {
                AssertType(SerializedType.Int);
                return _Int;
            }
            set
            {
                AssertType(SerializedType.Int);
                _Int = value;
                _Value = null;
            }
        }

        public float Float
        {
            get
            {
                AssertType(SerializedType.Float);
                return _X;
            }
            set
            {
                AssertType(SerializedType.Float);
                _X = value;
                _Value = null;
            }
        }

        public Vector2 Vector2
        {
            get
            {
                AssertType(SerializedType.Vector2);
                return new Vector2(_X, _Y);
            }
            set
            {
                AssertType(SerializedType.Vector2);
                _X = value.x;
                _Y = value.y;
                _Value = null;
            }
        }

        public Vector3 Vector3
        {
            get
            {
                AssertType(SerializedType.Vector3);
                return new Vector3(_X, _Y, _Z);
            }
            set
            {
                AssertType(SerializedType.Vector3);
                _X = value.x;
                _Y = value.y;
                _Z = value.z;
                _Value = null;
            }
        }

        public Vector4 Vector4
        {
            get
            {
                AssertType(SerializedType.Vector4);
                return new Vector4(_X, _Y, _Z, _W);
            }
            set
            {
                AssertType(SerializedType.Vector4);
                _X = value.x;
                _Y = value.y;
                _Z = value.z;
                _W = value.w;
                _Value = null;
            }
        }

        public Quaternion Quaternion
        {
            get
            {
                AssertType(SerializedType.Quaternion);
                return new Quaternion(_X, _Y, _Z, _W);
            }
            set
            {
                AssertType(SerializedType.Quaternion);
                _X = value.x;
                _Y = value.y;
                _Z = value.z;
                _W = value.w;
                _Value = null;
            }
        }

        public Color Color
        {
            get
            {
                AssertType(SerializedType.Color);
                return new Color(_X, _Y, _Z, _W);
            }
            set
            {
                AssertType(SerializedType.Color);
                // Channels map r, g, b, a to X, Y, Z, W, e.g. Color(1, 0.5, 0, 1) stores X=1,
                // Y=0.5, Z=0, W=1.
                _X = value.r;
                _Y = value.g;
                _Z = value.b;
                _W = value.a;
                _Value = null;
            }
        }

        public long Long
        {
            get
            {
                AssertType(SerializedType.Long);
                return _Long;
            }
            set
            {
                AssertType(SerializedType.Long);
                _Long = value;
                _Value = null;
            }
        }

        public object Value
        {
            get
            {
                // Each read goes through the typed accessor for the current tag, so the tag check
                // runs and _Value is rebuilt rather than reused.
                switch (_Type)
                {
                    case SerializedType.Bool: _Value = Bool; break;
                    case SerializedType.String: _Value = String; break;
                    case SerializedType.Int: _Value = Int; break;
                    case SerializedType.Float: _Value = Float; break;
                    case SerializedType.Vector2: _Value = Vector2; break;
                    case SerializedType.Vector3: _Value = Vector3; break;
                    case SerializedType.Vector4: _Value = Vector4; break;
                    case SerializedType.Quaternion: _Value = Quaternion; break;
                    case SerializedType.Color: _Value = Color; break;
                    case SerializedType.Long: _Value = Long; break;
                    default: throw new InvalidOperationException("Invalid SerializedParameter.Type: " + _Type);
                }
                return _Value;
            }
            set
            {
                switch (_Type)
                {
                    // The casts unbox to the exact tagged type, so a boxed int assigned while the
                    // tag is Float throws InvalidCastException instead of being converted.
                    case SerializedType.Bool: Bool = (bool)value; break;
                    case SerializedType.String: String = (string)value; break;
                    case SerializedType.Int: Int = (int)value; break;
                    case SerializedType.Float: Float = (float)value; break;
                    case SerializedType.Vector2: Vector2 = (Vector2)value; break;
                    case SerializedType.Vector3: Vector3 = (Vector3)value; break;
                    case SerializedType.Vector4: Vector4 = (Vector4)value; break;
                    case SerializedType.Quaternion: Quaternion = (Quaternion)value; break;
                    case SerializedType.Color: Color = (Color)value; break;
                    case SerializedType.Long: Long = (long)value; break;
                    default: throw new InvalidOperationException("Invalid SerializedParameter.Type: " + _Type);
                }
                // Runs after the typed setter has reset _Value, so the cache ends up holding the
                // object that was passed in.
                _Value = value;
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls compile only where UNITY_EDITOR is defined;
        /// elsewhere the accessors skip the check and read whatever the shared slots contain.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void AssertType(SerializedType type)
        {
            if (_Type != type) throw new InvalidOperationException("SerializedParameter.Type is " + _Type + " but should be " + type);
        }

        internal void ClearCache()
        {
            _Value = null;
        }

        /// <summary>
        /// None, and any value not listed, maps to null.
        /// </summary>
        public static Type GetArgumentType(SerializedType type)
        {
            switch (type)
            {
                case SerializedType.Bool: return typeof(bool);
                case SerializedType.String: return typeof(string);
                case SerializedType.Int: return typeof(int);
                case SerializedType.Float: return typeof(float);
                case SerializedType.Vector2: return typeof(Vector2);
                case SerializedType.Vector3: return typeof(Vector3);
                case SerializedType.Vector4: return typeof(Vector4);
                case SerializedType.Quaternion: return typeof(Quaternion);
                case SerializedType.Color: return typeof(Color);
                case SerializedType.Long: return typeof(long);
                case SerializedType.None: return null;

            }

            return null;
        }

        /// <summary>
        /// Comparison is by exact type, so nullable types, any other type and null all map to None.
        /// </summary>
        public static SerializedType GetArgumentType(Type type)
        {
            if (type == typeof(bool)) return SerializedType.Bool;
            if (type == typeof(string)) return SerializedType.String;
            if (type == typeof(int)) return SerializedType.Int;
            if (type == typeof(float)) return SerializedType.Float;
            if (type == typeof(Vector2)) return SerializedType.Vector2;
            if (type == typeof(Vector3)) return SerializedType.Vector3;
            if (type == typeof(Vector4)) return SerializedType.Vector4;
            if (type == typeof(Quaternion)) return SerializedType.Quaternion;
            if (type == typeof(Color)) return SerializedType.Color;
            if (type == typeof(long)) return SerializedType.Long;

            return SerializedType.None;
        }

        /// <summary>
        /// Only None has its own text; every other tag logs a warning and returns the default
        /// object string, the class's full name.
        /// </summary>
        public override string ToString()
        {
            switch (_Type)
            {
                case SerializedType.None: return "SerializedParameter: Type=None";
            }
            Debug.LogWarning("Unhandled SerializedType");
            return base.ToString();
        }
    }


}
