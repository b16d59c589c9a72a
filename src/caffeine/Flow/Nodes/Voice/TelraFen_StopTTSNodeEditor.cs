/*
 * Draws the stop-speech node's body: the inherited updatable-node UI, then the voiceBot field,
 * wrapped in Update and ApplyModifiedProperties so edits reach the node.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Voice
{
    /// <summary>
    /// Editor for the TelraFen_StopTTSNode.
    /// </summary>
    [CustomNodeEditor( typeof( TelraFen_StopTTSNode ) )]
    public class TelraFen_StopTTSNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("voiceBot"), true);
            
            serializedObject.ApplyModifiedProperties();
        }
    }
}
