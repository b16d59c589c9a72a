/*
 * Versioned graph nodes that apply torque to a Rigidbody about world axes, each paired with an
 * inspector drawer. Every Main copies values from connected input ports into the node's fields and
 * calls Rigidbody.AddTorque only when a rigidbody is resolved; with no body the node has no
 * effect. The four variants take either one Vector3 or three floats, with or without a ForceMode
 * chosen in the inspector. Drawers find fields by string name between Update and
 * ApplyModifiedProperties, so renaming a field means changing its string too.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	#region v0
	/// <summary>
	/// Drawer for the torque-and-mode variant defined just below; its three strings match that
	/// class's fields.
	/// </summary>
	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddTorqueNode))]
	public class TelraFen_RigidbodyAddTorqueNodeEditor : TelraFen_UpdatableNodeEditor
	{
		/// <summary>
		/// Update before drawing and ApplyModifiedProperties after keep the serialized copy and the
		/// node in step; leaving out the Apply call would drop inspector edits.
		/// </summary>
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("torque"), true);
			NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("mode"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}

    /// <summary>
    /// Menu label marks this as the Vector3 variant that also takes a ForceMode.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddTorque (torque, mode)")]
    public class TelraFen_RigidbodyAddTorqueNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// No inline field is drawn for this port; Override keeps at most one incoming link and
        /// Strict accepts only Rigidbody outputs.
        /// </summary>
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 torque;
        /// <summary>
        /// Enum field rather than a port, so the mode is fixed in the inspector and cannot be
        /// driven by the graph.
        /// </summary>
        [NodeEnum] public ForceMode mode;
        
        /// <summary>
        /// Torque is read before the rigidbody, and both reads write into the serialized fields, so
        /// a later disconnect leaves the last pulled value in place.
        /// </summary>
        public override void Main()
        {
            if (GetInputPort("torque").Connection != null)
            {
                torque = GetInputValue("torque", torque);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            // Skipped when nothing is wired or the body was destroyed, since Unity's null
            // comparison covers both cases.
            if (rigidbody != null)
            {
                // World space: torque (0, 0, 5) always turns the body around the world z axis,
                // unlike AddRelativeTorque, which uses the body's own axes.
                rigidbody.AddTorque(torque, mode);
            }
        }	
	}
	#endregion

    #region v1
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddTorque (torque)")]
    public class TelraFen_RigidbodyAddTorqueNode_v1 : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 torque;
        
        /// <summary>
        /// Same flow as the mode variant, minus the mode.
        /// </summary>
        public override void Main()
        {
            if (GetInputPort("torque").Connection != null)
            {
                torque = GetInputValue("torque", torque);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            if (rigidbody != null)
            {
                // The overload without a mode uses ForceMode.Force, so the torque is applied
                // continuously over the physics step and its effect depends on the body's inertia.
                rigidbody.AddTorque(torque);
            }
        }	
	}

    /// <summary>
    /// Draws only the rigidbody and torque ports; the node has no mode field, so no mode row is
    /// drawn.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddTorqueNode_v1))]
    public class TelraFen_RigidbodyAddTorqueNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
		public override void OnBodyGUI()
		{
			base.OnBodyGUI();

			serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidbody"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("torque"), true);

			serializedObject.ApplyModifiedProperties();
		}
	}
    #endregion

    #region v2
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddTorque (x, y, z, mode)")]
    public class TelraFen_RigidbodyAddTorqueNode_v2 : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float x;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float y;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float z;
        /// <summary>
        /// Inspector-only enum, passed straight to AddTorque along with the three axes.
        /// </summary>
        [NodeEnum] public ForceMode mode;

        public override void Main()
        {
            // Axes are read one by one, so any mix of wired and typed axes works; x wired to 2
            // with y and z typed as 0 gives torque (2, 0, 0).
            if (GetInputPort("x").Connection != null)
            {
                x = GetInputValue("x", x);
            }
            if (GetInputPort("y").Connection != null)
            {
                y = GetInputValue("y", y);
            }
            if (GetInputPort("z").Connection != null)
            {
                z = GetInputValue("z", z);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            if (rigidbody != null)
            {
                // Equivalent to AddTorque(new Vector3(x, y, z), mode).
                rigidbody.AddTorque(x, y, z, mode);
            }
        }	
	}

    /// <summary>
    /// Draws the body, the three axes and the mode, in that order, as rows of the node.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddTorqueNode_v2))]
    public class TelraFen_RigidbodyAddTorqueNode_v2Editor : TelraFen_UpdatableNodeEditor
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
    #endregion

    #region v3
    /// <summary>
    /// Three-float variant without a mode; the menu label separates it from the mode variant above.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddTorque (x, y, z)")]
    public class TelraFen_RigidbodyAddTorqueNode_v3 : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float x;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float y;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float z;

        public override void Main()
        {
            if (GetInputPort("x").Connection != null)
            {
                x = GetInputValue("x", x);
            }
            if (GetInputPort("y").Connection != null)
            {
                y = GetInputValue("y", y);
            }
            if (GetInputPort("z").Connection != null)
            {
                z = GetInputValue("z", z);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            if (rigidbody != null)
            {
                // No mode argument, so Unity uses ForceMode.Force.
                rigidbody.AddTorque(x, y, z);
            }
        }	
	}

    /// <summary>
    /// Draws the body and the three axes; there is no mode row because this variant has no mode
    /// field.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddTorqueNode_v3))]
    public class TelraFen_RigidbodyAddTorqueNode_v3Editor : TelraFen_UpdatableNodeEditor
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
    #endregion
}
