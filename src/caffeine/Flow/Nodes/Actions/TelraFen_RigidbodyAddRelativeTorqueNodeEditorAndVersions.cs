/*
 * Versioned graph nodes that apply torque to a Rigidbody about its own local axes, each paired
 * with an inspector drawer. Every Main copies values from connected input ports into the node's
 * fields, then calls Rigidbody.AddRelativeTorque only when a rigidbody is resolved, so an unwired
 * rigidbody makes the node do nothing. The variants differ in taking one Vector3 or three floats
 * and in whether a ForceMode is passed. Every drawer refreshes the serialized object, draws fields
 * looked up by string name, then writes edits back, so those strings must match the field names
 * exactly.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
	#region v0
	/// <summary>
	/// Draws the inspector for the TelraFen_RigidbodyAddRelativeTorqueNode type; "mode" is drawn
	/// here too, so that type must keep a serialized field with that exact name.
	/// </summary>
	[CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeTorqueNode))]
	public class TelraFen_RigidbodyAddRelativeTorqueNodeEditor : TelraFen_UpdatableNodeEditor
	{
		/// <summary>
		/// Base drawing runs first. Update pulls the node's current field values into the
		/// serialized copy so values written by Main show up, and ApplyModifiedProperties after the
		/// fields commits inspector edits back with undo support. The true argument asks for child
		/// properties to be drawn as well.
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
    /// Menu path under which this variant appears when creating nodes; the part in brackets tells
    /// apart the otherwise same-named variants in that menu.
    /// </summary>
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeTorque (torque)")]
    public class TelraFen_RigidbodyAddRelativeTorqueNode_v1 : TelraFen_UpdatableNode
    {
        /// <summary>
        /// No inline field is drawn for this port, so in practice the body arrives through a
        /// connection; Override lets a new link replace an old one and Strict accepts only
        /// Rigidbody outputs.
        /// </summary>
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
		/// <summary>
		/// While unconnected, the value typed into the node is used as the torque; once wired, the
		/// inline field is hidden and the connected value wins.
		/// </summary>
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Vector3 torque;
        
        /// <summary>
        /// Inputs are read before the rigidbody check so the fields stay current even when no body
        /// is wired. A pulled value overwrites the serialized field, so after a link is removed the
        /// field keeps the last pulled value rather than reverting. With no mode argument Unity
        /// applies ForceMode.Force; torque (0, 1, 0) spins the body around its own up axis whatever
        /// its world rotation.
        /// </summary>
        public override void Main()
        {
            // Only a connected port overwrites the field; an unconnected port leaves the typed
            // value untouched.
            if (GetInputPort("torque").Connection != null)
            {
                torque = GetInputValue("torque", torque);
            }
            if (GetInputPort("rigidbody").Connection != null)
            {
                rigidbody = GetInputValue("rigidbody", rigidbody);
            }
            // Unity's overloaded null comparison also treats a destroyed Rigidbody as null, so a
            // destroyed body is skipped instead of throwing.
            if (rigidbody != null)
            {
                rigidbody.AddRelativeTorque(torque);
            }
        }	
	}
	#endregion

    #region v1
    /// <summary>
    /// Draws the two ports of the Vector3 variant; that node has no mode field, so no mode row is
    /// drawn.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeTorqueNode_v1))]
    public class TelraFen_RigidbodyAddRelativeTorqueNode_v1Editor : TelraFen_UpdatableNodeEditor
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
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeTorque (x, y, z, mode)")]
    public class TelraFen_RigidbodyAddRelativeTorqueNode_v2 : TelraFen_UpdatableNode
    {
        [Node.Input(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public Rigidbody rigidbody;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float x;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float y;
		[Node.Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)] public float z;
        /// <summary>
        /// Plain serialized enum, not a port, so the mode can be chosen only in the inspector and
        /// never wired.
        /// </summary>
        [NodeEnum] public ForceMode mode;

        public override void Main()
        {
            // Each axis is pulled separately, so some axes can be wired while others keep their
            // typed values.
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
                // Same as passing new Vector3(x, y, z) with the mode; Impulse and VelocityChange
                // apply the whole amount at once while Force and Acceleration spread it over the
                // physics step, and Acceleration and VelocityChange ignore the body's mass.
                rigidbody.AddRelativeTorque(x, y, z, mode);
            }
        }	
	}

    /// <summary>
    /// Draw order here sets the row order in the node; each string must match a field of the x, y,
    /// z, mode variant.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeTorqueNode_v2))]
    public class TelraFen_RigidbodyAddRelativeTorqueNode_v2Editor : TelraFen_UpdatableNodeEditor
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
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody AddRelativeTorque (x, y, z)")]
    public class TelraFen_RigidbodyAddRelativeTorqueNode_v3 : TelraFen_UpdatableNode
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
                // Without a mode argument Unity uses ForceMode.Force, matching the Vector3
                // overload used by the torque-only variant.
                rigidbody.AddRelativeTorque(x, y, z);
            }
        }	
	}

    /// <summary>
    /// Draws the body and the three axis ports; there is no mode row because this variant has no
    /// mode field.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_RigidbodyAddRelativeTorqueNode_v3))]
    public class TelraFen_RigidbodyAddRelativeTorqueNode_v3Editor : TelraFen_UpdatableNodeEditor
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
