/*
 * Turns a Transform so its forward axis points at a world position, as a graph node whose editor
 * shows the Transform, the target and the up vector. Main has no output. It reads any linked
 * inputs into the fields and then rotates the Transform in place, doing nothing when the Transform
 * is missing or destroyed.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform LookAt (worldPosition, worldUp)")]
    public class TelraFen_TransformLookAtNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 worldPosition;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 worldUp;

        public override void Main()
        {
            var worldPositionNode = GetInputPort("worldPosition").Connection;
            if (worldPositionNode != null)
            {
                worldPosition = GetInputValue("worldPosition", worldPosition);
            }

            // Read from a link only when connected; otherwise the value typed in the editor is
            // used.
            var worldUpNode = GetInputPort("worldUp").Connection;
            if (worldUpNode != null)
            {
                worldUp = GetInputValue("worldUp", worldUp);
            }

            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // A zero worldUp, which is what a fresh serialized Vector3 holds, is replaced by
                // Vector3.up, so an unset up vector still gives an upright result. Any nonzero
                // value, such as (0,0,1), is passed through unchanged.
                transform.LookAt(worldPosition, worldUp == Vector3.zero ? Vector3.up : worldUp);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformLookAtNode))]
    public class TelraFen_TransformLookAtNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("worldPosition"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("worldUp"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
