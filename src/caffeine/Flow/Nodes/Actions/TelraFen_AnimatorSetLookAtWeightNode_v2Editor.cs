/*
 * Draws the three-weight look-at node: the base GUI, then the animator, weight, bodyWeight and
 * headWeight ports.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLookAtWeightNode_v2))]
    public class TelraFen_AnimatorSetLookAtWeightNode_v2Editor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            // Update brings the serialized copy in line with fields that Main may have overwritten
            // from connections.
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("weight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("bodyWeight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("headWeight"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
