/*
 * Applies the chosen interpolation mode to a Rigidbody, which comes from the rigidBody port when
 * it is connected or from the serialized field otherwise.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/Rigidbody/Rigidbody SetInterpolation")]
    public class TelraFen_RigidBodySetInterpolationNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Not a port, so the mode can be set only in the node body.
        /// </summary>
        [NodeEnum]
        public RigidbodyInterpolation interpolation = RigidbodyInterpolation.None;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public Rigidbody rigidBody;

        public override void Main()
        {
            // A connected value also overwrites the stored field.
            rigidBody = GetInputPort("rigidBody").IsConnected ? GetInputValue<Rigidbody>("rigidBody") : rigidBody;
            // The Unity bool check treats a destroyed Rigidbody as absent as well as null, so
            // nothing is written to it.
            if (rigidBody)
                rigidBody.interpolation = interpolation;
        }
    }

    [CustomNodeEditor(typeof(TelraFen_RigidBodySetInterpolationNode))]
    public class TelraFen_RigidBodySetInterpolationNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("interpolation"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("rigidBody"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
