/*
 * Draws the two-weight look-at node: the base GUI, then the animator, weight and bodyWeight ports,
 * in the same order as the fields are declared.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLookAtWeightNode_v1))]
    public class TelraFen_AnimatorSetLookAtWeightNode_v1Editor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("weight"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("bodyWeight"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
