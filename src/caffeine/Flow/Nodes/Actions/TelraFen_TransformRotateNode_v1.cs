/*
 * Adds an Euler rotation to a Transform in its local axes, as a graph node with an editor for the
 * Transform and the angles. Main copies any linked inputs into the fields, then rotates in place.
 * A missing or destroyed Transform leaves everything unchanged.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform Rotate (eulers)")]
    public class TelraFen_TransformRotateNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 eulers;
        
        public override void Main()
        {
            // Only a linked port is read; an unlinked one keeps the value set in the editor.
            var eulersNode = GetInputPort("eulers").Connection;
            if (eulersNode != null)
            {
                eulers = GetInputValue("eulers", eulers);
            }

            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // This overload rotates in Space.Self, whereas a new Rotate (eulers, relativeTo)
                // node defaults to Space.World. The two match only when relativeTo is set to Self.
                transform.Rotate(eulers);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformRotateNode_v1))]
    public class TelraFen_TransformRotateNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eulers"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
