using Caffeine.Viewer.Events.New;
using UnityEngine;

namespace Caffeine.Runtime.Voice
{
    /// <summary>
    /// Event channel asset ("VoiceBotEventSO" in Resources) through which a VoiceBot asks for a
    /// voice implementation; whoever provides one subscribes to Event.
    /// </summary>
    [CreateAssetMenu(fileName = "VoiceBotEventSO", menuName = "Caffeine/Events/New/EventVoiceBotSO")]
    public class EventVoiceBotSO : EventSO<VoiceBot>
    {
        public void Raise(VoiceBot voiceBot)
        {
            Event?.Invoke(voiceBot);
        }
    }
}
