/*
 * Computes a boolean by comparing two inputs of one selectable type with a selectable operator,
 * and exposes it to other nodes as a Func<bool> from GetDelegate. Each type has its own A/B field
 * pair. Compare switches on type to the matching method, which reads each side from its port when
 * connected or else from the stored field. Operators a type does not handle, and types with no
 * case, give false rather than an error. The result field is never written here; readers get the
 * value by calling the delegate, which compares afresh on each call.
 */
using Caffeine.Flow.Serialization;
using System;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;
using Node = XNode.Node;

namespace Caffeine.Flow.Nodes.Logic {
    [CreateNodeMenu("Flow/Logic/Comparison")]
    public class TelraFen_ComparisonNode : TelraFen_Node {

        /// <summary>
        /// type picks which field pair is compared and Operator picks the test; only the
        /// combinations listed in each Compare method can give true.
        /// </summary>
        [NodeEnum] public SerializedType type;
        [NodeEnum] public ComparisonOperator Operator;

        /// <summary>
        /// Ports are strict, so each pair accepts only links of exactly its type. The A and B
        /// fields serve as the values whenever the matching port has no link.
        /// </summary>
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public bool bA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public bool bB;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public int iA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public int iB;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public long lA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public long lB;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float fA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float fB;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public string sA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public string sB;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector2 v2A;
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector2 v2B;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 v3A;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 v3B;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector4 v4A;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector4 v4B;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Quaternion qA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Quaternion qB;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Color cA;

        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Color cB;

        [Output] public bool result;

        /// <summary>
        /// Set in Init; before Init runs it is null, and GetDelegate hands out that null.
        /// </summary>
        Func<bool> _compare;

        /// <summary>
        /// Dispatches on type at call time, so changing type or Operator takes effect on the next
        /// read without rebuilding the delegate.
        /// </summary>
        bool Compare() {

            switch (type) {
                case SerializedType.Bool: return CompareBool();
                case SerializedType.Int: return CompareInt();
                case SerializedType.Long: return CompareLong();
                case SerializedType.Float: return CompareFloat();
                case SerializedType.String: return CompareString();
                case SerializedType.Vector3: return CompareVector3();
                case SerializedType.Vector4: return CompareVector4();
                case SerializedType.Vector2: return CompareVector2();
                case SerializedType.Quaternion: return CompareQuaternion();
                case SerializedType.Color: return CompareColor();
                default: return false;
            }
        }

        protected override void Init() {
            _compare = Compare;
        }
        /// <summary>
        /// The same delegate is returned for every field name, since result is the only output
        /// declared here.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) {
            return _compare;
        }

        bool CompareBool() {
            // Only bool supports And and Or. With A=true and B=false, And gives false, Or gives
            // true and Equal gives false.
            bool valueA = GetInputPort("bA").IsConnected ? GetInputValue<bool>("bA") : bA;
            bool valueB = GetInputPort("bB").IsConnected ? GetInputValue<bool>("bB") : bB;

            switch (Operator) {
                case ComparisonOperator.And: return valueA && valueB;
                case ComparisonOperator.Or: return valueA || valueB;
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }

        bool CompareString() {
            string valueA = GetInputPort("sA").IsConnected ? GetInputValue<string>("sA") : sA;
            string valueB = GetInputPort("sB").IsConnected ? GetInputValue<string>("sB") : sB;
            switch (Operator) {
                // Uses string ==, an ordinal comparison: two null strings are equal, and "a"
                // against "A" is false. GreaterThan and LessThan fall through to false.
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }


        bool CompareInt() {
            int valueA = GetInputPort("iA").IsConnected ? GetInputValue<int>("iA") : iA;
            int valueB = GetInputPort("iB").IsConnected ? GetInputValue<int>("iB") : iB;

            // With iA=5 and iB=3, GreaterThan is true, LessThan is false and Equal is false; And
            // or Or give false.
            switch (Operator) {
                case ComparisonOperator.GreaterThan: return valueA > valueB;
                case ComparisonOperator.LessThan: return valueA < valueB;
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }

        bool CompareLong() {
            // Same tests as for int but on 64-bit values, so pairs beyond the int range compare
            // correctly.
            long valueA = GetInputPort("lA").IsConnected ? GetInputValue<long>("lA") : lA;
            long valueB = GetInputPort("lB").IsConnected ? GetInputValue<long>("lB") : lB;

            switch (Operator) {
                case ComparisonOperator.GreaterThan: return valueA > valueB;
                case ComparisonOperator.LessThan: return valueA < valueB;
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }


        bool CompareFloat() {
            float valueA = GetInputPort("fA").IsConnected ? GetInputValue<float>("fA") : fA;
            float valueB = GetInputPort("fB").IsConnected ? GetInputValue<float>("fB") : fB;
            switch (Operator) {
                case ComparisonOperator.GreaterThan: return valueA > valueB;
                case ComparisonOperator.LessThan: return valueA < valueB;
                // Equal tolerates rounding, so 1.0000001f against 1f counts as equal, while
                // GreaterThan and LessThan compare exactly.
                case ComparisonOperator.Equal: return Mathf.Approximately(valueA, valueB);
                default: return false;
            }
        }


        bool CompareVector3() {
            Vector3 valueA = GetInputPort("v3A").IsConnected ? GetInputValue<Vector3>("v3A") : v3A;
            Vector3 valueB = GetInputPort("v3B").IsConnected ? GetInputValue<Vector3>("v3B") : v3B;

            switch (Operator) {
                // Unity's == on vector and color structs allows a tiny difference instead of
                // testing exact equality. Equal is the only operator handled for this type and for
                // the other vector, quaternion and color types.
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }

        bool CompareVector4() {
            Vector4 valueA = GetInputPort("v4A").IsConnected ? GetInputValue<Vector4>("v4A") : v4A;
            Vector4 valueB = GetInputPort("v4B").IsConnected ? GetInputValue<Vector4>("v4B") : v4B;

            switch (Operator) {
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }

        bool CompareVector2() {
            Vector2 valueA = GetInputPort("v2A").IsConnected ? GetInputValue<Vector2>("v2A") : v2A;
            Vector2 valueB = GetInputPort("v2B").IsConnected ? GetInputValue<Vector2>("v2B") : v2B;

            switch (Operator) {
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }


        bool CompareQuaternion() {

            Quaternion valueA = GetInputPort("qA").IsConnected ? GetInputValue<Quaternion>("qA") : qA;
            Quaternion valueB = GetInputPort("qB").IsConnected ? GetInputValue<Quaternion>("qB") : qB;

            switch (Operator) {
                // Unity's Quaternion == compares by dot product, so a quaternion and its negation,
                // which describe the same rotation, do not count as equal.
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }

        bool CompareColor() {

            Color valueA = GetInputPort("cA").IsConnected ? GetInputValue<Color>("cA") : cA;
            Color valueB = GetInputPort("cB").IsConnected ? GetInputValue<Color>("cB") : cB;

            switch (Operator) {
                case ComparisonOperator.Equal: return valueA == valueB;
                default: return false;
            }
        }
    }
}
