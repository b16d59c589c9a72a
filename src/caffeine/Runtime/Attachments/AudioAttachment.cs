using UnityEngine;
using Sirenix.OdinInspector;

namespace Caffeine.Runtime.Attachments
{
    /// <summary>
    /// Inspector-edited audio attachment: a clip with a title and description, plus flags for
    /// playing it as soon as the attachment opens and for looping it, all grouped under one Audio
    /// box.
    /// </summary>
    [System.Serializable]
    public class AudioAttachment
    {
        [BoxGroup("Audio")] public AudioClip audioClip;

        [BoxGroup("Audio")] [LabelText("Title")] public string audioTitleText;

        [BoxGroup("Audio")] [LabelText("Description")] public string audioDescription;

        [BoxGroup("Audio")]
        [Tooltip("This allows the audio to play the moment that the attachment is opened.")]
        [LabelText("Auto-Play")]
        public bool autoPlayAudio;

        [BoxGroup("Audio")]
        [Tooltip("This allows the audio to be looped if checked.")]
        [LabelText("Loop Audio")]
        public bool loopAudio;
    }
}
