/*
 * Rotates from toward to by at most maxDegreesDelta degrees and publishes the result on the Value
 * output. A pull goes through the cached delegate from GetDelegate into GetValue. GetValue runs
 * Main to refresh connected inputs and recompute Value, so each pull recomputes.
 */
using System;
using UnityEngine;
using XNode;
using XNodeEditor;
using Caffeine.Flow;
using Caffeine.Flow.Nodes;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;
using Sirenix.Utilities;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion RotateTowards (from, to, maxDegreesDelta)")]
    public class TelraFen_QuaternionRotateTowardsNode : TelraFen_Node
    {
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Quaternion from;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Quaternion to;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float maxDegreesDelta;
		[Output] public Quaternion Value;
		public Func<Quaternion> OutputValue;
		/// <summary>
		/// Builds the delegate once and reuses it; fieldName is not consulted.
		/// </summary>
		public override Delegate GetDelegate(string fieldName)
		{
			OutputValue = OutputValue ?? GetValue;
			return OutputValue;
		}
		public Quaternion GetValue()
		{
			Main();
			return Value;
		}

		public void Main()
		{
			// Only connected inputs are pulled. Unconnected ones keep their inline values, and a
			// pulled value stays in its field after the wire is removed.
			var fromConnection = GetInputPort("from").Connection;

			if (fromConnection != null)
			{
			    this.from = GetInputValue("from", default(Quaternion));
			}
			var toConnection = GetInputPort("to").Connection;

			if (toConnection != null)
			{
			    this.to = GetInputValue("to", default(Quaternion));
			}
			var maxDegreesDeltaConnection = GetInputPort("maxDegreesDelta").Connection;

			if (maxDegreesDeltaConnection != null)
			{
			    this.maxDegreesDelta = GetInputValue("maxDegreesDelta", 0f);
			}

            // Example: identity to 90° about Y with maxDegreesDelta 30 gives 30° about Y; with 120
            // it stops at 90° instead of overshooting.
            Value = Quaternion.RotateTowards(from, to, maxDegreesDelta);
		}
    }
}
