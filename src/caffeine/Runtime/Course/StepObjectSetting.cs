/*
 * Pairs a scene object with an animation clip for a step's preview "Object Animations" list; both
 * fields are Required, so the inspector flags empty entries.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [Serializable]
    public class StepObjectSetting
    {
        [Title("Object Setting")]
        [Tooltip("Provide an animation clip used to animate the tracked object when the step loads.")]
        [PropertySpace(5, 5)]
        [LabelText("Tracked Object")]
        [Required]
        public GameObject target;

        [PropertySpace(5, 5)]
        [LabelText("Animation Clip")]
        [Required]
        public AnimationClip objectClip;
    }
}
