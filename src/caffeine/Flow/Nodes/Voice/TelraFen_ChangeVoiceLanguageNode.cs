/*
 * Flow node that, when run, has the assigned VoiceBot request its voice implementation if it is
 * not yet initialized, then sets the bot's language to the chosen member's name and tells it to
 * switch.
 */
using Caffeine.Flow.Nodes.Actions;
using Caffeine.Runtime.Voice;
using XNode;

namespace Caffeine.Flow.Nodes.Voice
{
    /// <summary>
    /// Flow action node that changes the voice bot's language
    /// </summary>
    [CreateNodeMenu( "Flow/Voice/Change Language Voice" )]
    public class TelraFen_ChangeVoiceLanguageNode : TelraFen_UpdatableNode
    {
        /// <summary>
        /// Unity saves the selected member as its integer value, so inserting or reordering members
        /// changes which language existing nodes select.
        /// </summary>
        public enum Languages
        {
            English,
            Spanish,
            Italian,
            Dutch,
            French,
            German,
            Polish,
            Portuguese,
            Swedish,
            Russian,
        }

        [NodeEnum]
        public Languages language;

        public VoiceBot voiceBot;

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
            
            // ToString gives the member name, so Spanish becomes "Spanish"; it is assigned before
            // ChangeLanguage so the bot already holds the new value when that call runs.
            voiceBot.language = language.ToString();
            voiceBot.ChangeLanguage();
        } 
    }
}
