/*
 * Inspector-edited video attachment: a clip with a title and description, plus flags to play it as
 * soon as the attachment opens and to loop it, grouped under one Video box.
 */
using UnityEngine;
using UnityEngine.Video;
using Sirenix.OdinInspector;

namespace Caffeine.Runtime.Attachments
{
    [System.Serializable]
    public class VideoAttachment
    {
        [BoxGroup("Video")] public VideoClip videoClip;

        [BoxGroup("Video")] [LabelText("Title")] public string videoTitleText;

        [BoxGroup("Video")] [LabelText("Description")] public string videoDescription;

        [BoxGroup("Video")]
        [Tooltip("This allows the video to play the moment that the attachment is opened.")]
        [LabelText("Auto-Play")]
        public bool autoPlayVideo;

        [BoxGroup("Video")]
        [Tooltip("This allows the video to be looped if checked.")]
        [LabelText("Loop Video")]
        public bool loopVideo;
    }
}
