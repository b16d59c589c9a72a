/*
 * Wraps Vector3.MoveTowards as a node that steps current toward target by at most
 * maxDistanceDelta, recomputing on every read of Value. Connected ports overwrite the matching
 * serialized field before the call, so a field keeps its last pulled value after a disconnect.
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Vector3/Vector3 MoveTowards (current, target, maxDistanceDelta)")]
    public class TelraFen_Vector3MoveTowardsNode : TelraFen_Node
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 current;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 target;
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float maxDistanceDelta;

        [Output] public Vector3 Value;
        public Func<Vector3> OutputValue;
        /// <summary>
        /// The delegate is created once and cached, so every caller shares one GetValue binding.
        /// </summary>
        public override Delegate GetDelegate(string fieldName) => OutputValue ??= GetValue;
        public Vector3 GetValue() { Main(); return Value; }

        public void Main() {
            if (GetInputPort("current").Connection != null) {
                current = GetInputValue<Vector3>("current", default(Vector3));
            }
            if (GetInputPort("target").Connection != null) {
                target = GetInputValue<Vector3>("target", default(Vector3));
            }
            if (GetInputPort("maxDistanceDelta").Connection != null) {
                maxDistanceDelta = GetInputValue<float>("maxDistanceDelta", 0);
            }

            // With current (0,0,0), target (10,0,0) and maxDistanceDelta 3 the result is (3,0,0);
            // a delta of 20 stops exactly at target rather than overshooting.
            Value = Vector3.MoveTowards(current, target, maxDistanceDelta);
        }
    }
}
