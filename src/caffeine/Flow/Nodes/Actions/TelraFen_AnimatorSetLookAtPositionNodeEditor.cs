/*
 * Draws the look-at-position node's body by calling the base node GUI first and then the animator
 * and lookAtPosition ports. Edits are synced through the serialized object between Update and
 * ApplyModifiedProperties.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetLookAtPositionNode))]
    public class TelraFen_AnimatorSetLookAtPositionNodeEditor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("lookAtPosition"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
