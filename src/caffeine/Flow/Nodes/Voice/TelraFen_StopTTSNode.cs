/*
 * Flow node that, when run, has the assigned VoiceBot request its voice implementation if it is
 * not yet initialized, then tells it to stop speaking.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.Voice;
using XNode;

namespace Caffeine.Flow.Nodes.Voice
{
    /// <summary>
    /// Stops the voice bot's text-to-speech process.
    /// </summary>
    public class TelraFen_StopTTSNode : TelraFen_UpdatableNode
    {
        public VoiceBot voiceBot;


        /// <summary>
        /// Does nothing without a bot; otherwise it requests the implementation only while the bot
        /// reports it is not initialized.
        /// </summary>
        void VoiceInit()
        {
            
            if( voiceBot == null )
                return;
            if( !voiceBot.initialized )
                voiceBot.RequestVoiceImplementation();
        }

        public override void Main()
        {
            if( !voiceBot.initialized)
                VoiceInit();

            voiceBot.StopSpeaking();
        }
    }
}
