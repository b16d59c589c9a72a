/*
 * Draws the single-weight look-at node: the base GUI first, then the animator and weight ports,
 * with edits written back through the serialized object.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLookAtWeightNode))]
    public class TelraFen_AnimatorSetLookAtWeightNodeEditor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("weight"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
