/*
 * Holds one attachment of each kind, and the type field picks which one the inspector shows. Only
 * the matching field is edited, while the others stay serialized alongside it. VRPaneltransform is
 * hidden from the inspector.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.VR.Tools;

namespace Caffeine.Runtime.Attachments
{
    [System.Serializable]
    public class ObjectiveAttachment
    {
        /// <summary>
        /// Each ShowIf below compares against this value.
        /// </summary>
        public ActionAttachmentType type;

        [ShowIf("type", ActionAttachmentType.TEXT)]
        public TextAttachment textAttachment;

        [ShowIf("type", ActionAttachmentType.IMAGE)]
        public ImageAttachment imageAttachment;

        [ShowIf("type", ActionAttachmentType.VIDEO)]
        public VideoAttachment videoAttachment;

        [ShowIf("type", ActionAttachmentType.AUDIO)]
        public AudioAttachment audioAttachment;

        [ShowIf("type", ActionAttachmentType.PDF)]
        public PDFAttachment pdfAttachment;

        [ShowIf("type", ActionAttachmentType.URL)]
        public URLAttachment urlAttachment;

        [HideInInspector]
        public VRPanelTransform VRPaneltransform = new VRPanelTransform();
    
    }
}
