/*
 * Flow node that resets an AIBot by passing it a prompt when the node's Main runs; its editor
 * draws the bot and prompt fields.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.AI;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.AI {

    [CreateNodeMenu("")]
    public class TelraFen_ResetAIBotConversationNode : TelraFen_UpdatableNode {

        public AIBot bot;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public string prompt;

        public override void Main() {
            // Passes the value stored in the prompt field; a link into the prompt port is not read
            // here.
            bot.InitializeBot(prompt);
        }
    }

    [NodeEditor.CustomNodeEditor(typeof(TelraFen_ResetAIBotConversationNode))]
    public class TelraFen_ResetAIBotConversationNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI() {

            // Update pulls the node's current values before drawing, and ApplyModifiedProperties
            // writes edits back, so the two must bracket the fields.
            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("bot"), true);
            EditorGUILayout.Space(20);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("prompt"), true);
            serializedObject.ApplyModifiedProperties();
        }
    }
}
