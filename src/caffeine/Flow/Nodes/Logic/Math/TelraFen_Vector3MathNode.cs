/*
 * Flow-graph math node that adds or subtracts two Vector3 inputs according to the chosen operator.
 * GetDelegate caches Output as a delegate and returns it for any field name.
 */
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Logic.Math
{
    [CreateNodeMenu("Flow/Math/Vector3 Operator")]
    public class TelraFen_Vector3MathNode : TelraFen_Node
    {
        [NodeEnum] public MathOperator Operator;
        
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 a;
    
        [Input(ShowBackingValue.Never, ConnectionType.Override)]
        public Vector3 b;
    
        [Output(ShowBackingValue.Never, ConnectionType.Multiple)]
        public Vector3 output;

        private System.Func<Vector3> moduloOutput;
        public override System.Delegate GetDelegate(string fieldName)
        {
            return moduloOutput ??= Output;
        }
    
        // Return the result of a op b
        public Vector3 Output()
        {
            // Unconnected inputs fall back to Vector3.zero, because their backing values are never
            // shown or read.
            Vector3 value1 = GetInputValue("a", default(Vector3));
            Vector3 value2 = GetInputValue("b", default(Vector3));

            switch (Operator)
            {
                case MathOperator.Add:
                    return value1 + value2;
                case MathOperator.Substract:
                    return value1 - value2;
                // Any operator other than Add and Substract yields Vector3.zero.
                default:
                    return Vector3.zero;
            }
        }
    }
}
