/*
 * Draws the string-trigger node: the base GUI, then the animator and nName ports, saved through
 * the serialized object.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorSetTriggerNode))]
    public class TelraFen_AnimatorSetTriggerNodeEditor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("nName"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
