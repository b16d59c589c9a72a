/*
 * Draws the integer-trigger node: the base GUI, then the animator and id ports, with edits applied
 * back to the node.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetTriggerNode_v1))]
    public class TelraFen_AnimatorSetTriggerNode_v1Editor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("id"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
