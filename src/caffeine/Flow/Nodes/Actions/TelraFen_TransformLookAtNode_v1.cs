/*
 * Points a Transform's forward axis at a world position, as a graph node plus editor with no
 * up-vector input. Main copies linked inputs into the fields, then turns the Transform in place. A
 * missing or destroyed Transform makes it do nothing.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform LookAt (worldPosition)")]
    public class TelraFen_TransformLookAtNode_v1 : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 worldPosition;

        public override void Main()
        {
            var worldPositionNode = GetInputPort("worldPosition").Connection;
            if (worldPositionNode != null)
            {
                worldPosition = GetInputValue("worldPosition", worldPosition);
            }

            // The Transform may come from a link or from the field set in the editor; a link's
            // value replaces the field.
            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // This overload uses Vector3.up as the up direction, matching the other LookAt
                // node when its worldUp is left at zero.
                transform.LookAt(worldPosition);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformLookAtNode_v1))]
    public class TelraFen_TransformLookAtNode_v1Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("worldPosition"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
