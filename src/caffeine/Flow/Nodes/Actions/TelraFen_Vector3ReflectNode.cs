/*
 * Node that mirrors inDirection about the plane with normal inNormal through Vector3.Reflect,
 * recomputing whenever its output delegate or GetValue is called.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 Reflect (inDirection, inNormal)")]
    public class TelraFen_Vector3ReflectNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 inDirection;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 inNormal;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        /// <summary>
        /// One delegate is cached and reused for any requested field name.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("inDirection").Connection != null) {
                inDirection = GetInputValue<Vector3>("inDirection", default(Vector3));
            }
            if (GetInputPort("inNormal").Connection != null) {
                inNormal = GetInputValue<Vector3>("inNormal", default(Vector3));
            }

            // Computes inDirection - 2·dot(inNormal,inDirection)·inNormal, so (1,-1,0) off normal
            // (0,1,0) becomes (1,1,0); a non-unit inNormal scales the reflected part.
            Value = Vector3.Reflect(inDirection, inNormal);
        }
    }
}
