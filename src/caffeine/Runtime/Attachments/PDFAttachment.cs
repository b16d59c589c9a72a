/*
 * PDF attachment whose file, title and description are serialized private fields. The inspector
 * can edit them, but other code can only read them: the setters are private, so values come only
 * from the inspector or the constructor.
 */
using Caffeine.Runtime.Assets;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Runtime.Attachments
{
    [System.Serializable]
    public class PDFAttachment
    {
        [BoxGroup("PDF"), SerializeField] private PDFAsset _file;

        public PDFAsset File
        {
            get => _file;
            private set => _file = value;
        }

        [BoxGroup("PDF"), LabelText("Title"), SerializeField] private string _title;

        public string Title
        {
            get => _title;
            private set => _title = value;
        }

        [BoxGroup("PDF"), LabelText("Description"), SerializeField]
        private string _description;

        public string Description
        {
            get => _description;
            private set => _description = value;
        }

        /// <summary>
        /// All parameters default to null, so a call with no arguments gives an empty attachment.
        /// </summary>
        public PDFAttachment(PDFAsset file = null,
            string title = null,
            string description = null)
        {
            File = file;
            Title = title;
            Description = description;
        }
    }
}
