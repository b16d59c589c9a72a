/*
 * Enumerations for course actions: attachment media kinds, completion behaviours and action kinds.
 * Each starts with NONE at 0, so an unset field means none.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Runtime.Course
{
    public enum ActionAttachmentType
    {
        NONE,
        TEXT,
        AUDIO,
        IMAGE,
        VIDEO,
        PDF,
        URL
    }

    public enum ActionCompletionType
    {
        NONE,
        AUDIO,
        HIDE,
        SHOW,
        TEXT,
        MATERIAL_SWAP
    }

    public enum ActionType
    {
        NONE,
        SELECTION
    }
}
