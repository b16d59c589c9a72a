/*
 * Interpolates between a and b by t without clamping t, publishing the result on Value. Each pull
 * through the cached delegate goes to GetValue, which runs Main to refresh connected inputs and
 * recompute before returning.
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
    [Node.CreateNodeMenu("Flow/Actions/Quaternion/Quaternion SlerpUnclamped (a, b, t)")]
    public class TelraFen_QuaternionSlerpUnclampedNode : TelraFen_Node
    {
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Quaternion a;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public Quaternion b;
        [Node.Input(backingValue = Node.ShowBackingValue.Unconnected, typeConstraint = Node.TypeConstraint.Strict, connectionType = Node.ConnectionType.Override)] public float t;
		[Output] public Quaternion Value;
		public Func<Quaternion> OutputValue;
		/// <summary>
		/// Built on first request and reused; fieldName plays no part.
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
			// Only connected ports are read. Their values are copied into the fields, which
			// otherwise keep their inline values.
			var aConnection = GetInputPort("a").Connection;

			if (aConnection != null)
			{
			    this.a = GetInputValue("a", default(Quaternion));
			}
			var bConnection = GetInputPort("b").Connection;

			if (bConnection != null)
			{
			    this.b = GetInputValue("b", default(Quaternion));
			}
			var tConnection = GetInputPort("t").Connection;

			if (tConnection != null)
			{
			    this.t = GetInputValue("t", 0f);
			}

            // t outside 0..1 extrapolates. With a at 0° and b at 90° about Y, t of 1.5 gives 135°
            // and t of -0.5 gives -45°.
            Value = Quaternion.SlerpUnclamped(a, b, t);
		}
    }
}
