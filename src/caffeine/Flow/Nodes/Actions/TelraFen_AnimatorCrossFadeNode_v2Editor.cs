using UnityEngine;
using XNodeEditor;


namespace Caffeine.Flow.Nodes.Actions
{
    /// <summary>
    /// Panel for the v2 node; the three names below must match the public fields of
    /// TelraFen_AnimatorCrossFadeNode_v2 exactly, since FindProperty matches by string.
    /// </summary>
    [NodeEditor.CustomNodeEditorAttribute(typeof(TelraFen_AnimatorCrossFadeNode_v2))]
    public class TelraFen_AnimatorCrossFadeNode_v2Editor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            base.OnBodyGUI();
            // Pairs with ApplyModifiedProperties below; drawing without it would show stale
            // values.
            serializedObject.Update();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("animator"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("stateName"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("normalizedTransitionDuration"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }

}
