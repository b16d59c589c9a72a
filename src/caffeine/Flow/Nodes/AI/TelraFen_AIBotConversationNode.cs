/*
 * Wraps an AIBot as a flow node. When the node's Event fires, it takes the question from the
 * connected port, or from the stored field if nothing is linked. It asks the bot, keeps the reply
 * in answer and passes control on with Next. Other nodes read the reply through the delegate from
 * GetDelegate, which returns whatever answer holds when called.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.AI;
using UnityEditor;
using XNode;
using XNodeEditor;

namespace Caffeine.Flow.Nodes.AI {

    [CreateNodeMenu("")]
    public class TelraFen_AIBotConversationNode : TelraFen_UpdatableNode {

        public AIBot bot;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public string question;
        [Output] public string answer;

        /// <summary>
        /// Built on the first request and reused afterwards, so every field name gets the same
        /// Answer delegate.
        /// </summary>
        private System.Func<string> answerOutput;

        public override System.Delegate GetDelegate(string fieldName) {
            if (answerOutput == null) {
                answerOutput = Answer;
            }
            return answerOutput;
        }

        public string Answer() {
            return answer; 
        }

        public override void Event() {
            NodePort connection = GetInputPort("question").Connection;
            if (connection != null) {
                question = GetInputValue<string>("question");
            }
            // The bot call returns its reply directly, so answer is already set when Next runs and
            // downstream nodes see the new reply.
            answer = AskQuestion(question);
            Next();
        }

        public override void Main() {
        }

        public string AskQuestion(string userInput) {
            return bot.AskQuestion(userInput);
        }
    }

    [NodeEditor.CustomNodeEditor(typeof(TelraFen_AIBotConversationNode))]
    public class TelraFen_AIBotConversationNodeEditor : TelraFen_UpdatableNodeEditor {
        public override void OnBodyGUI() {

            serializedObject.Update();
            base.OnBodyGUI();
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("bot"), true);
            EditorGUILayout.Space(20);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("question"), true);
            NodeEditorGUILayout.PropertyField(serializedObject.FindProperty("answer"), true);


            serializedObject.ApplyModifiedProperties();
        }
    }
}
