/*
 * Adds torque in the Rigidbody's local axes, in a chosen ForceMode, after pulling connected torque
 * and rigidbody values into their fields. Nothing happens while the rigidbody is null.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeTorque (torque, mode)")]
	public class TelraFen_RigidbodyAddRelativeTorqueNode : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public Vector3 torque;
		[NodeEnum]
		public ForceMode mode = ForceMode.Force;

		public override void Main()
		{
			NodePort torquePort = GetInputPort("torque");
			if (torquePort.Connection != null)
			{
				torque = GetInputValue("torque", torque);
			}
			NodePort rigidbodyPort = GetInputPort("rigidbody");
			if (rigidbodyPort.Connection != null)
			{
				rigidbody = GetInputValue("rigidbody", rigidbody);
			}
			if (rigidbody != null)
			{
				// Torque (0,1,0) turns the body about its own up axis, whatever its world
				// orientation.
				rigidbody.AddRelativeTorque(torque, mode);
			}
		}
	}
}
