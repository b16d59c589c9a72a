/*
 * Draws the StartPlayback node: the base GUI and the single animator port.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    using UnityEditor;
    using XNodeEditor;

    [CustomNodeEditor(typeof(TelraFen_AnimatorStartPlaybackNode))]
    public class TelraFen_AnimatorStartPlaybackNodeEditor : TelraFen_UpdatableNodeEditor 
    {
        public override void OnBodyGUI() 
        {
            base.OnBodyGUI ();
            serializedObject.Update ();
            NodeEditorGUILayout.PropertyField (serializedObject.FindProperty ("animator"));
            serializedObject.ApplyModifiedProperties ();
        }
    }
}
