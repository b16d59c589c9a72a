/*
 * Orbits a Transform about a world-space point and axis by an angle, as a graph node with an
 * editor for all four inputs. Main pulls each linked input into its field, then applies the
 * rotation in place; nothing happens without a live Transform. The rotation is added to the
 * current state, so every Main call moves the Transform by another angle step.
 */
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Actions
{
    [CreateNodeMenu("Flow/Actions/Transform/Transform RotateAround (point, axis, angle)")]
    public class TelraFen_TransformRotateAroundNode : TelraFen_UpdatableNode
    {
        [Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Transform transform;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 point;

        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public Vector3 axis;

        /// <summary>
        /// Angle in degrees, applied anew on each Main call, so a run repeated every frame gives
        /// continuous turning.
        /// </summary>
        [Input(backingValue = ShowBackingValue.Always, connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public float angle;

        public override void Main()
        {
            var pointNode = GetInputPort("point").Connection;
            if (pointNode != null)
            {
                point = GetInputValue("point", point);
            }

            var axisNode = GetInputPort("axis").Connection;
            if (axisNode != null)
            {
                axis = GetInputValue("axis", axis);
            }

            var angleNode = GetInputPort("angle").Connection;
            if (angleNode != null)
            {
                angle = GetInputValue("angle", angle);
            }

            var transformNode = GetInputPort("transform").Connection;
            if (transformNode != null)
            {
                transform = GetInputValue("transform", transform);
            }

            if (transform != null)
            {
                // Changes both position and rotation: starting at (1,0,0), with the point at the
                // origin, axis (0,1,0) and angle 90, the Transform ends at (0,0,-1) and also turns
                // 90 degrees about Y.
                transform.RotateAround(point, axis, angle);
            }
        }
    }

    [CustomNodeEditor(typeof(TelraFen_TransformRotateAroundNode))]
    public class TelraFen_TransformRotateAroundNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();

            // Edits made in the drawn fields are written back to the node by
            // ApplyModifiedProperties.
            serializedObject.Update();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("transform"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("point"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("axis"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("angle"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
