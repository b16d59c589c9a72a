/*
 * Adds a local-axis force from three float inputs to a Rigidbody using the default
 * ForceMode.Force, and draws the ports in the graph editor. Each axis uses its link when one
 * exists and its stored field otherwise, and a null rigidbody skips the call.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeForce (x, y, z)")]
	public class TelraFen_RigidbodyAddRelativeForceNode_v3 : TelraFen_UpdatableNode
	{
		[Input(ShowBackingValue.Never, ConnectionType.Override, TypeConstraint.Strict)]
		public Rigidbody rigidbody;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float x;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float y;
		[Input(ShowBackingValue.Unconnected, ConnectionType.Override, TypeConstraint.Strict)]
		public float z;

		public override void Main()
		{
			// A pulled axis value is written into its field, so after unlinking, the last received
			// value is what the node body shows and what Main uses.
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
				rigidbody.AddRelativeForce(x, y, z);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeForceNode_v3))]
	public class TelraFen_RigidbodyAddRelativeForceNode_v3Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			// Reads current field values before drawing and writes edits back afterwards, keeping
			// the node body and the node in step.
			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
