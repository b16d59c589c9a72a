/*
 * Builds a Vector2 from two float inputs each time a connected node asks for the output. The
 * delegate is created on the first request and reused after that. An unconnected input reads as 0,
 * so only x = 3 connected gives (3, 0).
 */
using System;
using UnityEngine;
using XNode;

namespace Caffeine.Flow.Nodes.Actions
{
    [XNode.Node.CreateNodeMenu("Flow/Actions/Create Vector2")]
    public class TelraFen_CreateVector2Node : TelraFen_Node
    {
        [XNode.Node.Input(typeConstraint = XNode.Node.TypeConstraint.Strict, backingValue = XNode.Node.ShowBackingValue.Never, connectionType = XNode.Node.ConnectionType.Override)]
        public float x;
        [XNode.Node.Input(typeConstraint = XNode.Node.TypeConstraint.Strict, backingValue = XNode.Node.ShowBackingValue.Never, connectionType = XNode.Node.ConnectionType.Override)]
        public float y;
        [XNode.Node.Output(typeConstraint = XNode.Node.TypeConstraint.Strict, backingValue = XNode.Node.ShowBackingValue.Never)]
        public Vector2 output;

        private Func<UnityEngine.Vector2> outputValue;
        /// <summary>
        /// The field name is ignored, so every output request gets the same cached function.
        /// </summary>
        public override Delegate GetDelegate(string fieldName)
        {
            return outputValue ??= VectorValue;
        }

        public UnityEngine.Vector2 VectorValue()
        {
            // The fallback of 0 is used when the x port gives no value.
            var x = GetInputValue("x", 0f);
            var y = GetInputValue("y", 0f);
            return new UnityEngine.Vector2(x, y);
        }

    }
}
