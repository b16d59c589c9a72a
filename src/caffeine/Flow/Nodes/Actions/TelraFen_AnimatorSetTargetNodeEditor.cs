/*
 * Draws the SetTarget node: the base GUI, then the animator port, the targetIndex enum field and
 * the targetNormalizedTime port.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetTargetNode))]
    public class TelraFen_AnimatorSetTargetNodeEditor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            // Although targetIndex has no port, it is still drawn through PropertyField.
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("targetIndex"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("targetNormalizedTime"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
