/*
 * Draws the four-weight look-at node by rendering the base GUI and then each port in order:
 * animator, weight, bodyWeight, headWeight, eyesWeight.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLookAtWeightNode_v3))]
    public class TelraFen_AnimatorSetLookAtWeightNode_v3Editor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            // Fields are read into the serialized object before drawing so the inline values shown
            // match the node's current data.
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("weight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("bodyWeight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("headWeight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("eyesWeight"));
            // ApplyModifiedProperties writes edits back to the node, and they take effect on the
            // next Main run.
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
