/*
 * Attachment and trigger-action kinds, plus a serializable pairing of a Unity event with a vector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Caffeine.Runtime.Interactions
{
    /// <summary>
    /// Same names as the course attachment enum in a different order: AUDIO is 1 here and 2 there.
    /// </summary>
    public enum Attachment_Type
    {
        NONE,
        AUDIO,
        VIDEO,
        IMAGE,
        TEXT,
        PDF,
        URL
    }

    public enum TriggerAction
    {
        UNITYEVENT,
        OBJECTIVE,
        ANIMATION_ATTACHMENT,
        MEDIA_ATTACHMENT,
        MEDIA,
        ANIMATION
    }

    [Serializable]
	public struct VectorEvent
	{
		public VectorUnityEvent VectorUnityEvent;
		public Vector3 Vector;
	}
}
