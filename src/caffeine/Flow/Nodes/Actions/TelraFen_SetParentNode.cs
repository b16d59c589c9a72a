/*
 * Reparents target under newParent. Each is taken from its port when wired, and stored in the
 * field, or from the serialized value otherwise.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Set Parent")]
    public class TelraFen_SetParentNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public Transform target;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public Transform newParent;

        public override void Main()
        {
            if (GetInputPort("target").Connection != null)
            {
                target = GetInputValue<Transform>("target");
            }

            if (GetInputPort("newParent").Connection != null)
            {
                // A connected port that yields null clears newParent, which moves target to the
                // scene root below.
                newParent = GetInputValue<Transform>("newParent");
            }

            if (target != null)
            {
                // The one-argument SetParent keeps world position, rotation and scale, adjusting
                // the local values to fit the new parent.
                target.SetParent(newParent);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_SetParentNode))]
    public class TelraFen_SetParentNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("newParent"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
