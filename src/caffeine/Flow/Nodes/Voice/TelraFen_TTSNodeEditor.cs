/*
 * Draws the speech node's body: the inherited updatable-node UI, then the voiceBot, textToSpeak
 * and speakComplete fields, and finally an arrow icon placed on the speakComplete row.
 */
using Caffeine.Flow.Nodes.Actions;
using UnityEngine;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.Voice
{
    /// <summary>
    /// Editor for the TelraFen_TTSNode.
    /// </summary>
    [CustomNodeEditor(typeof(TelraFen_TTSNode))]
    public class TelraFen_TTSNodeEditor : TelraFen_UpdatableNodeEditor
    {
        public override void OnBodyGUI()
        {
            serializedObject.Update();

            base.OnBodyGUI();

            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("voiceBot"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("textToSpeak"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("speakComplete"), true);

            var port = ((TelraFen_TTSNode)target).GetOutputPort("speakComplete");

            // The last layout rect is the speakComplete row; widening it by the port style's right
            // padding shifts the anchor toward the port. Example: width 200 and padding 10 put the
            // 20 by 20 arrow at x 110, 2 pixels above the row's top.
            var bodyRect = GUILayoutUtility.GetLastRect();
            bodyRect.width += NodeEditorWindow.current.graphEditor.GetPortStyle(port).padding.right;

            var goRect = new Rect(bodyRect.width - 100, bodyRect.y - 2, 20, 20);
            
            GUI.DrawTexture(goRect, FlowEditorResources.entryArrow);

            serializedObject.ApplyModifiedProperties();
        }
    }
}
