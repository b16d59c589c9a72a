/*
 * Draws the five-weight look-at node: the base GUI, then the animator port and all five weight
 * ports.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLookAtWeightNode_v4))]
    public class TelraFen_AnimatorSetLookAtWeightNode_v4Editor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            // Update runs after the base GUI and before any property is drawn.
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("weight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("bodyWeight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("headWeight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("eyesWeight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("clampWeight"));
            // Without this call, edits made in the node body would not be written back to the
            // node.
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
