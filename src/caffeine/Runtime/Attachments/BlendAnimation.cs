using UnityEngine;

namespace Caffeine.Runtime.Attachments
{
    /// <summary>
    /// Settings for a blendshape animation; useBlendAnimation is hidden because the owning
    /// attachment sets it from its type.
    /// </summary>
    [System.Serializable]
    public class BlendAnimation
    {
        [HideInInspector] public bool useBlendAnimation;

        [Tooltip("Include children in animation")]
        public bool includeChildren = true;

        [Tooltip("The duration for animation to play.")]
        public float duration = 1.0f;
    }
}
