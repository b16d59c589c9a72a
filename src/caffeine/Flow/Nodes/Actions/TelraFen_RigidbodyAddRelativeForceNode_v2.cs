/*
 * Adds a local-axis force built from three float inputs to a Rigidbody in a chosen ForceMode, and
 * draws those ports in the graph editor. Main resolves x, y and z one by one from links or stored
 * fields, then resolves the rigidbody, and applies the force only if a body is present.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeForce (x, y, z, mode)")]
	public class TelraFen_RigidbodyAddRelativeForceNode_v2 : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float x;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float y;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float z;
		/// <summary>
		/// This is not a port, so the mode is fixed per node instance and set in the node body. It
		/// defaults to Force.
		/// </summary>
		[NodeEnum]
		public ForceMode mode = ForceMode.Force;

		public override void Main()
		{
			NodePort xPort = GetInputPort("x");
			if (xPort.Connection != null)
			{
				x = GetInputValue("x", x);
			}
			NodePort yPort = GetInputPort("y");
			if (yPort.Connection != null)
			{
				y = GetInputValue("y", y);
			}
			NodePort zPort = GetInputPort("z");
			if (zPort.Connection != null)
			{
				z = GetInputValue("z", z);
			}
			NodePort rigidbodyPort = GetInputPort("rigidbody");
			if (rigidbodyPort.Connection != null)
			{
				rigidbody = GetInputValue("rigidbody", rigidbody);
			}
			if (rigidbody != null)
			{
				// Axes are local: on a 1 kg body rotated 90 degrees about y, x=0, y=0, z=5 with
				// Impulse adds 5 to its world x velocity.
				rigidbody.AddRelativeForce(x, y, z, mode);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeForceNode_v2))]
	public class TelraFen_RigidbodyAddRelativeForceNode_v2Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
