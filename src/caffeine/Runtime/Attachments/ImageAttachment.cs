/*
 * Inspector-edited image attachment: a texture with a title and description, grouped under one
 * Image box.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Caffeine.Runtime.Attachments
{
    [System.Serializable]
    public class ImageAttachment
    {
        [BoxGroup("Image")] public Texture2D image;

        [BoxGroup("Image")] [LabelText("Title")] public string imageTitleText;

        [BoxGroup("Image")] [LabelText("Description")] public string imageDescription;
    }
}
