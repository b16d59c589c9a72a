/*
 * Attachment animation modes, with NONE at 0 as the default for unset fields.
 */
using UnityEngine;

namespace Caffeine.Runtime.Attachments
{
    public enum Animation_Type
    {
        NONE,
        MECHANIM,
        BLENDSHAPE
    }
}
