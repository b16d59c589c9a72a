#if UNITY_EDITOR
using Caffeine.Editor;
using Caffeine.Runtime.Interactions;
using Sirenix.OdinInspector.Editor;
using UnityEditor.IMGUI.Controls;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor {
    [CustomEditor(typeof(MovableJoint))]
    public class MovableJointEditor : OdinEditor
    {
        MovableJoint joint;
        private JointAngularLimitHandle m_Handle = new JointAngularLimitHandle();

        public override void OnInspectorGUI()
        {
            DrawDefaultInspector();
        }

        protected virtual void OnSceneGUI()
        {
            joint = target as MovableJoint;
            if (joint == null)
                return;

            Vector3 worldAxis = joint.axisofRotation.x * joint.transform.right + joint.axisofRotation.y * joint.transform.up + joint.axisofRotation.z * joint.transform.forward;
            Vector3 min = Vector3.Cross(worldAxis, (Vector3.up + 0.97432f * Vector3.right)).normalized;
            min = Quaternion.AngleAxis(joint.origin, worldAxis) * min;
            Vector3 lowerLimit;
            lowerLimit = Quaternion.AngleAxis(joint.axisLowerAngularLimit, worldAxis) * min;
            
            Handles.color = Color.red;
            Handles.DrawDottedLine(joint.transform.position, joint.transform.position + min * 2.0f * HandleUtility.GetHandleSize(joint.transform.position), 4.0f);
            
            Handles.color = new Color(0.0f, 1.0f, 0.0f, 0.2f);
            Handles.DrawSolidArc(joint.transform.position, worldAxis, lowerLimit, joint.axisHigherAngularLimit - joint.axisLowerAngularLimit, 1.5f * HandleUtility.GetHandleSize(joint.transform.position));
        }

    }
}
#endif
