/*
 * A graph node that reads a field or property from a chosen object through a SerializedObjProperty
 * and exposes it as one typed output. GetDelegate picks a delegate by the Type setting and caches
 * it. Each delegate casts the untyped GetValue result to its type. UpdateSerializedObjProperty
 * points the stored property at targetObj, or at that object's component of the same type as the
 * previous target. The editor calls it after any change in the node body.
 */
using System;

using Caffeine.Flow.Serialization;

using UnityEngine;

using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Get Property")]
    public class TelraFen_GetPropertyNode : TelraFen_Node
    {
        /// <summary>
        /// Selects both the delegate returned by GetDelegate and the output port drawn by the
        /// editor; it defaults to Bool.
        /// </summary>
        [SerializeField, NodeEnum] public SerializedType Type = SerializedType.Bool;

        public GameObject targetObj;
        [SerializeField] public SerializedObjProperty serializedObjProperty;

        /// <summary>
        /// These fields act as ports only; their values are never written by this class.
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

        #region Functions
        /// <summary>
        /// Each delegate is created on first request and then reused by later GetDelegate calls on
        /// this node.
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

        /// <summary>
        /// fieldName is ignored. Example: with Type set to Float, the first call stores the Float
        /// method in floatOutput and later calls return that same delegate.
        /// </summary>
        public override System.Delegate GetDelegate(string fieldName)
        {
            switch (Type)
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
                default:
                    // Types without a case get a new delegate on every call, and it always returns
                    // null.
                    return new Func<object>(() => null);
            }
        }
        /// <summary>
        /// These casts unbox the value, so the runtime type must match exactly. For example, an int
        /// value read with Type set to Float throws InvalidCastException.
        /// </summary>
        public bool Bool() => (bool)serializedObjProperty.GetValue();
        public float Float() => (float)serializedObjProperty.GetValue();
        public string String() => (string)serializedObjProperty.GetValue();
        public int Int() => (int)serializedObjProperty.GetValue();
        public Vector2 Vector2() => (Vector2)serializedObjProperty.GetValue(); 
        public Vector3 Vector3() => (Vector3)serializedObjProperty.GetValue();  
        public Quaternion Quaternion() => (Quaternion)serializedObjProperty.GetValue();  
        public Vector4 Vector4() => (Vector4)serializedObjProperty.GetValue();    
        public Color Color() => (Color)serializedObjProperty.GetValue();        
        
        public void UpdateSerializedObjProperty()
        {
            // Retargeting needs an existing target to take its type from, and an object to move it
            // to.
            if (serializedObjProperty.Target == null || targetObj == null)
                return;

            // The exact type is compared, so a GameObject target is replaced by targetObj itself.
            // Any other target is replaced by the component of the same type on targetObj.
            if (serializedObjProperty.Target.GetType() == typeof(GameObject))
            {
                serializedObjProperty.UpdateTarget(targetObj);
            } else
            {
                serializedObjProperty.UpdateTarget(targetObj.GetComponent(serializedObjProperty.Target.GetType()));
            }
        }
        #endregion Functions
    }
}
