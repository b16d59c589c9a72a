/*
 * Inspector-edited text attachment: a title and a body string, grouped under one Text box.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Caffeine.Runtime.Attachments
{
    [System.Serializable]
    public class TextAttachment
    {
        [BoxGroup("Text")]
        [LabelText("Title")]
        public string textTitleText;

        [BoxGroup("Text")]
        [LabelText("Description")]
        public string textString;
    }
}
