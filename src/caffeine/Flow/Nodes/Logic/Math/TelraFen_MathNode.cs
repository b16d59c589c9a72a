using System;
using UnityEngine;
using UnityEngine.Events;
using XNode;
using Caffeine.Flow.Serialization;
using XNodeEditor;

#if UNITY_EDITOR
namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Math Operator")]
    public class TelraFen_MathNode : TelraFen_Node
    {
        [SerializeField, NodeEnum] public SerializedType type = SerializedType.Float;
        [NodeEnum] public MathOperator Operator;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public float a;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public float b;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public float output;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public bool boolA;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public bool boolB;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public bool boolOutput;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public string stringA;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public string stringB;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public string stringOutput;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int intA;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public int intB;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public int intOutput;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector2 vector2A;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector2 vector2B;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public Vector2 vector2Output;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector3 vector3A;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector3 vector3B;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public Vector3 vector3Output;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector4 vector4A;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Vector4 vector4B;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public Vector4 vector4Output;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Quaternion quatA;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Quaternion quatB;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public Quaternion quatOutput;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Color colorA;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public Color colorB;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public Color colorOutput;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public long longA;
        [Input(backingValue = ShowBackingValue.Unconnected, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)] public long longB;
        [Output(backingValue = ShowBackingValue.Never, typeConstraint = TypeConstraint.Strict)] public long longOutput;

        Func<float> moduloOutput;
        Func<bool> boolOutputFunc;
        Func<int> intOutputFunc;
        Func<string> stringOutputFunc;
        Func<Vector2> vec2OutputFunc;
        Func<Vector3> vec3OutputFunc;
        Func<Vector4> vec4OutputFunc;
        Func<Quaternion> quatOutputFunc;
        Func<Color> colorOutputFunc;
        Func<long> longOutputFunc;

        public override Delegate GetDelegate(string fieldName)
        {
            switch (type)
            {
                case SerializedType.Bool:
                    return boolOutputFunc ??= new Func<bool>(BoolOutput);
                case SerializedType.String:
                    return stringOutputFunc ??= new Func<string>(StringOutput);
                case SerializedType.Int:
                    return intOutputFunc ??= new Func<int>(IntOutput);
                case SerializedType.Float:
                    return moduloOutput ??= new Func<float>(Output);
                case SerializedType.Vector2:
                    return vec2OutputFunc ??= new Func<Vector2>(Vector2Output);
                case SerializedType.Vector3:
                    return vec3OutputFunc ??= new Func<Vector3>(Vector3Output);
                case SerializedType.Vector4:
                    return vec4OutputFunc ??= new Func<Vector4>(Vector4Output);
                case SerializedType.Quaternion:
                    return quatOutputFunc ??= new Func<Quaternion>(QuaternionOutput);
                case SerializedType.Color:
                    return colorOutputFunc ??= new Func<Color>(ColorOutput);
                case SerializedType.Long:
                    return longOutputFunc ??= new Func<long>(LongOutput);
                default:
                    return new Func<object>(() => null);
            }
        }

        // methods
        public float Output()
        {
            NodePort dynamicPort = GetInputPort("a");
            if (dynamicPort.Connection != null)
            {
                a = GetInputValue<float>("a");
            }
            NodePort dynamicPort1 = GetInputPort("b");
            if (dynamicPort1.Connection != null)
            {
                b = GetInputValue<float>("b");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (a + b);
                case MathOperator.Substract:
                    return (a - b);
                case MathOperator.Multiplication:
                    return (a * b);
                case MathOperator.Division:
                    return (a / b);
                case MathOperator.Modulo:
                    return (a % b);
            }
            return 0;
        }
        public int IntOutput()
        {
            NodePort dynamicPort = GetInputPort("intA");
            if (dynamicPort.Connection != null)
            {
                intA = GetInputValue<int>("intA");
            }
            NodePort dynamicPort1 = GetInputPort("intB");
            if (dynamicPort1.Connection != null)
            {
                intB = GetInputValue<int>("intB");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (intA + intB);
                case MathOperator.Substract:
                    return (intA - intB);
                case MathOperator.Multiplication:
                    return (intA * intB);
                case MathOperator.Division:
                    return (intB == 0 ? 0 : intA / intB);
                case MathOperator.Modulo:
                    return (intB == 0 ? 0 : intA % intB);
            }
            return -1;
        }

        public bool BoolOutput()
        {
            NodePort dynamicPort = GetInputPort("boolA");
            if (dynamicPort.Connection != null)
            {
                boolA = GetInputValue<bool>("boolA");
            }
            NodePort dynamicPort1 = GetInputPort("boolB");
            if (dynamicPort1.Connection != null)
            {
                boolB = GetInputValue<bool>("boolB");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (boolA || boolB);
                case MathOperator.Substract:
                    return (boolA && !boolB);
                case MathOperator.Multiplication:
                    return (boolA && boolB);
                case MathOperator.Division:
                    return (false);
                case MathOperator.Modulo:
                    return (false);
            }
            return false;
        }
        public string StringOutput()
        {
            NodePort dynamicPort = GetInputPort("stringA");
            if (dynamicPort.Connection != null)
            {
                stringA = GetInputValue<string>("stringA");
            }
            NodePort dynamicPort1 = GetInputPort("stringB");
            if (dynamicPort1.Connection != null)
            {
                stringB = GetInputValue<string>("stringB");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (stringA + stringB);
                case MathOperator.Substract:
                    return (string.IsNullOrEmpty(stringB) ? stringA : stringA.Replace(stringB, ""));
                case MathOperator.Multiplication:
                    return (stringA + stringB);
                case MathOperator.Division:
                    return ("");
                case MathOperator.Modulo:
                    return ("");
            }
            return "";
        }
        public Vector2 Vector2Output()
        {
            NodePort dynamicPort = GetInputPort("vector2A");
            if (dynamicPort.Connection != null)
            {
                vector2A = GetInputValue<Vector2>("vector2A");
            }
            NodePort dynamicPort1 = GetInputPort("vector2B");
            if (dynamicPort1.Connection != null)
            {
                vector2B = GetInputValue<Vector2>("vector2B");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (vector2A + vector2B);
                case MathOperator.Substract:
                    return (vector2A - vector2B);
                case MathOperator.Multiplication:
                    return (new Vector2(vector2A.x * vector2B.x, vector2A.y * vector2B.y));
                case MathOperator.Division:
                    return (new Vector2(vector2A.x / vector2B.x, vector2A.y / vector2B.y));
                case MathOperator.Modulo:
                    return (new Vector2(vector2A.x % vector2B.x, vector2A.y % vector2B.y));
            }
            return Vector2.zero;
        }
        public Vector3 Vector3Output()
        {
            NodePort dynamicPort = GetInputPort("vector3A");
            if (dynamicPort.Connection != null)
            {
                vector3A = GetInputValue<Vector3>("vector3A");
            }
            NodePort dynamicPort1 = GetInputPort("vector3B");
            if (dynamicPort1.Connection != null)
            {
                vector3B = GetInputValue<Vector3>("vector3B");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (vector3A + vector3B);
                case MathOperator.Substract:
                    return (vector3A - vector3B);
                case MathOperator.Multiplication:
                    return (new Vector3(vector3A.x * vector3B.x, vector3A.y * vector3B.y, vector3A.z * vector3B.z));
                case MathOperator.Division:
                    return (new Vector3(vector3A.x / vector3B.x, vector3A.y / vector3B.y, vector3A.z / vector3B.z));
                case MathOperator.Modulo:
                    return (new Vector3(vector3A.x % vector3B.x, vector3A.y % vector3B.y, vector3A.z % vector3B.z));
            }
            return Vector3.zero;
        }
        public Vector4 Vector4Output()
        {
            NodePort dynamicPort = GetInputPort("vector4A");
            if (dynamicPort.Connection != null)
            {
                vector4A = GetInputValue<Vector4>("vector4A");
            }
            NodePort dynamicPort1 = GetInputPort("vector4B");
            if (dynamicPort1.Connection != null)
            {
                vector4B = GetInputValue<Vector4>("vector4B");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (vector4A + vector4B);
                case MathOperator.Substract:
                    return (vector4A - vector4B);
                case MathOperator.Multiplication:
                    return (new Vector4(vector4A.x * vector4B.x, vector4A.y * vector4B.y, vector4A.z * vector4B.z, vector4A.w * vector4B.w));
                case MathOperator.Division:
                    return (new Vector4(vector4A.x / vector4B.x, vector4A.y / vector4B.y, vector4A.z / vector4B.z, vector4A.w / vector4B.w));
                case MathOperator.Modulo:
                    return (new Vector4(vector4A.x % vector4B.x, vector4A.y % vector4B.y, vector4A.z % vector4B.z, vector4A.w % vector4B.w));
            }
            return Vector4.zero;
        }
        public Quaternion QuaternionOutput()
        {
            NodePort dynamicPort = GetInputPort("quatA");
            if (dynamicPort.Connection != null)
            {
                quatA = GetInputValue<Quaternion>("quatA");
            }
            NodePort dynamicPort1 = GetInputPort("quatB");
            if (dynamicPort1.Connection != null)
            {
                quatB = GetInputValue<Quaternion>("quatB");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (default(Quaternion));
                case MathOperator.Substract:
                    return (default(Quaternion));
                case MathOperator.Multiplication:
                    return (quatA * quatB);
                case MathOperator.Division:
                    return (new Quaternion(quatA.x / quatB.x, quatA.y / quatB.y, quatA.z / quatB.z, quatA.w / quatB.w));
                case MathOperator.Modulo:
                    return (new Quaternion(quatA.x % quatB.x, quatA.y % quatB.y, quatA.z % quatB.z, quatA.w % quatB.w));
            }
            return default(Quaternion);
        }
        public Color ColorOutput()
        {
            NodePort dynamicPort = GetInputPort("colorA");
            if (dynamicPort.Connection != null)
            {
                colorA = GetInputValue<Color>("colorA");
            }
            NodePort dynamicPort1 = GetInputPort("colorB");
            if (dynamicPort1.Connection != null)
            {
                colorB = GetInputValue<Color>("colorB");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (colorA + colorB);
                case MathOperator.Substract:
                    return (colorA - colorB);
                case MathOperator.Multiplication:
                    return (colorA * colorB);
                case MathOperator.Division:
                    return (new Color(colorA.r / colorB.r, colorA.g / colorB.g, colorA.b / colorB.b, colorA.a / colorB.a));
                case MathOperator.Modulo:
                    return (new Color(colorA.r % colorB.r, colorA.g % colorB.g, colorA.b % colorB.b, colorA.a % colorB.a));
            }
            return new Color();
        }
        public long LongOutput()
        {
            NodePort dynamicPort = GetInputPort("longA");
            if (dynamicPort.Connection != null)
            {
                longA = GetInputValue<long>("longA");
            }
            NodePort dynamicPort1 = GetInputPort("longB");
            if (dynamicPort1.Connection != null)
            {
                longB = GetInputValue<long>("longB");
            }
            switch (Operator)
            {
                case MathOperator.Add:
                    return (longA + longB);
                case MathOperator.Substract:
                    return (longA - longB);
                case MathOperator.Multiplication:
                    return (longA * longB);
                case MathOperator.Division:
                    return (longB == 0 ? 0 : longA / longB);
                case MathOperator.Modulo:
                    return (longB == 0 ? 0 : longA % longB);
            }
            return -1;
        }
    }
}
#endif
