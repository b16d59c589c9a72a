/*
 * Draws the language node's body: the inherited updatable-node UI first, then the voiceBot and
 * language fields, between Update and ApplyModifiedProperties so the fields show current values
 * and edits are saved.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEditor;
using UnityEngine;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Voice
{
    /// <summary>
    /// Editor for the TelraFen_ChangeVoiceLanguageNode.
    /// </summary>
    [CustomNodeEditor( typeof( TelraFen_ChangeVoiceLanguageNode ) )]
    public class TelraFen_ChangeVoiceLanguageNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();
            
            base.OnBodyGUI();

            // FindProperty looks fields up by their name strings, so renaming voiceBot or language
            // on the node needs the same change here.
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("voiceBot"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("language"), true);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
