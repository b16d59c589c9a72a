/*
 * URL attachment with the same shape as the PDF one: a link, a title and a description held in
 * serialized private fields. The inspector or the constructor can set them, but other code can
 * only read them.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Runtime.Attachments
{
    [System.Serializable]
    public class URLAttachment
    {
        [BoxGroup("URL")] [SerializeField] private string _url;

        public string URL
        {
            get => _url;
            private set => _url = value;
        }

        [BoxGroup("URL")] [LabelText("Title")] [SerializeField] private string _title;

        public string Title
        {
            get => _title;
            private set => _title = value;
        }

        [BoxGroup("URL")] [LabelText("Description")] [SerializeField]
        private string _description;

        public string Description
        {
            get => _description;
            private set => _description = value;
        }

        /// <summary>
        /// Passes the values through the private setters; every argument defaults to null.
        /// </summary>
        public URLAttachment(string url = null, string title = null,
            string description = null)
        {
            URL = url;
            Title = title;
            Description = description;
        }
    }
}
