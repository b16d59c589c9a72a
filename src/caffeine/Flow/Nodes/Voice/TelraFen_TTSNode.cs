/*
 * Flow node that has the assigned VoiceBot speak a string and, once the bot's implementation
 * raises OnFinishTTS, runs the node wired to the speakComplete output. Main prepares the bot,
 * subscribes SpeakComplete, takes the text from the connected input or else the stored field, and
 * calls Speak. SpeakComplete later fires the next node and unsubscribes itself, so each Main pairs
 * with one completion.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.Voice;
using XNode;

namespace Caffeine.Flow.Nodes.Voice
{
    /// <summary>
    /// Has the voice bot speak out a string of text.
    /// </summary>
    public class TelraFen_TTSNode : TelraFen_UpdatableNode
    {
        public VoiceBot voiceBot;

        [Input(ShowBackingValue.Unconnected, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)]
        public string textToSpeak;

        [Output(ShowBackingValue.Never, ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict, connectionType = ConnectionType.Override)]
        public EventPort speakComplete;

        /// <summary>
        /// Successor cached by SpeakCompleteNextNode: while it is null, every read looks the output
        /// connection up again, but once a node is found it stays cached even if speakComplete is
        /// later rewired.
        /// </summary>
        TelraFen_UpdatableNode _speakCompleteNextNode;

        TelraFen_UpdatableNode SpeakCompleteNextNode
        {
            get
            {
                if( _speakCompleteNextNode == null )
                {
                    var port = GetOutputPort( "speakComplete" ).Connection;
                    // Assumes the connected node derives from TelraFen_UpdatableNode. Any other
                    // node type makes the cast throw.
                    _speakCompleteNextNode = port == null ? null : (TelraFen_UpdatableNode)port.node;
                }

                return _speakCompleteNextNode;
            }
        }
        void VoiceInit()
        {
            if( voiceBot == null )
                return;
            if( !voiceBot.initialized )
                voiceBot.RequestVoiceImplementation();
        }

        /// <summary>
        /// Reacts only to the first OnFinishTTS after each Main: the next node's Event runs first,
        /// then the handler removes itself from the event.
        /// </summary>
        public void SpeakComplete()
        {
            if( SpeakCompleteNextNode != null )
                SpeakCompleteNextNode.Event();

            voiceBot.voiceImplementation.OnFinishTTS -= SpeakComplete;
        }

        public override void Main()
        {
            if( !voiceBot.initialized)
                VoiceInit();
            // Subscribes on every run. Any earlier handler is removed first, so overlapping runs
            // keep a single handler.
            voiceBot.voiceImplementation.OnFinishTTS -= SpeakComplete;
            voiceBot.voiceImplementation.OnFinishTTS += SpeakComplete;

            // With a connected input, the upstream value overwrites the stored field before
            // speaking; when unconnected, the text typed into the node is spoken.
            var tts_connection = GetInputPort("textToSpeak").Connection;
            if (tts_connection != null)
            {
                textToSpeak = GetInputValue<string>("textToSpeak");
            }

            voiceBot.Speak(textToSpeak);
        }
        
        private void OnDestroy()
        {
        }
    }
}
