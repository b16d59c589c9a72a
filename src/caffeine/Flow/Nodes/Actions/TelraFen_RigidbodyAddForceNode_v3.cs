/*
 * Adds a world-space force from three float inputs to a Rigidbody with the default
 * ForceMode.Force, and draws the ports in the graph editor. Each axis is taken from its link when
 * connected and from its stored field otherwise, and the force is applied only when a rigidbody is
 * set.
 */
using UnityEngine;
using Caffeine.Flow;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	[CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddForce (x, y, z)")]
	public class TelraFen_RigidbodyAddForceNode_v3 : TelraFen_UpdatableNode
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
		/// Every connected input, including the three axes, is evaluated on each call even when the
		/// rigidbody turns out to be null.
		/// </summary>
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
				// This is equivalent to passing new Vector3(x, y, z), so all three at zero add
				// nothing.
				rigidbody.AddForce(x, y, z);
			}
		}
	}

	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddForceNode_v3))]
	public class TelraFen_RigidbodyAddForceNode_v3Editor : TelraFen_UpdatableNodeEditor
	{

		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("x"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("y"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("z"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
}
