/*
 * Sets a GameObject's active state. Each input uses its connected value when wired, storing it in
 * the field, or the serialized value otherwise.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [Node.CreateNodeMenu("Flow/Actions/GameObject/Set Active")]
    public class TelraFen_SetActiveNode : TelraFen_UpdatableNode
    {
        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public GameObject target;

        [Input(typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected,
            connectionType = ConnectionType.Override)]
        public bool active;

        public override void Main()
        {
            // Connection is the port's first connection, so a non-null value means the port is
            // wired.
            if (GetInputPort("target").Connection != null)
            {
                target = GetInputValue<GameObject>("target");
            }

            if (GetInputPort("active").Connection != null)
            {
                active = GetInputValue<bool>("active");
            }

            // With no target nothing changes, even if active was updated from its port.
            if (target != null)
            {
                // SetActive changes only the object's own flag, so the object still stays inactive
                // in the hierarchy while any parent is inactive.
                target.SetActive(active);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_SetActiveNode))]
    public class TelraFen_SetActiveNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("target"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("active"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
