/*
 * Adds an Euler rotation to a Transform in either its own axes or world axes, as a graph node
 * whose editor shows the Transform, the angles and the space choice. Main refreshes the linked
 * inputs and applies the rotation in place, once per call.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform Rotate (eulers, relativeTo)")]
    public class TelraFen_TransformRotateNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 eulers;
        
        /// <summary>
        /// This field is not a port, so it can only be set in the editor; its default is
        /// Space.World, the enum's zero value.
        /// </summary>
        [NodeEnum]
        public Space relativeTo;

        public override void Main()
        {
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
                // Adds to the current rotation rather than setting it, so eulers of (0,90,0)
                // applied twice leave a 180 degree turn about Y.
                transform.Rotate(eulers, relativeTo);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformRotateNode))]
    public class TelraFen_TransformRotateNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("eulers"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("relativeTo"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
