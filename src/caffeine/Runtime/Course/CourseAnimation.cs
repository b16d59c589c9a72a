/*
 * Serializable animation settings for a course element, plus the runtime state for playing a
 * blend-shape animation. Changing the type flips the blend and Mecanim sub-settings so that only
 * the matching one is in use, and target is shown only for blend shapes. For playback,
 * SetRenderersForAnimation captures the renderers and UpdateAnimation writes one shared weight to
 * every blend shape; Reset clears that state. Nothing here advances playTime, so it has to be
 * moved forward before each UpdateAnimation.
 */
using System.Collections.Generic;
using Caffeine.Runtime.Attachments;
using Caffeine.Runtime.Interactions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [System.Serializable]
    public class CourseAnimation
    {
        [FoldoutGroup("Animation")]
        [OnValueChanged("AnimationTypeChanged")]
        public Animation_Type type = Animation_Type.NONE;

        /// <summary>
        /// Private copy of the renderers to animate. It is null until SetRenderersForAnimation runs
        /// and again after Reset, and while it is null UpdateAnimation does nothing.
        /// </summary>
        private List<SkinnedMeshRenderer> _renderers;

        /// <summary>
        /// Total number of blend shapes across the captured renderers' shared meshes, recomputed by
        /// SetRenderersForAnimation.
        /// </summary>
        public int blendCount = 0;
        public bool isLoop = false;
        public float duration = 0.0f;
        public bool isFinished = false;
        public float playTime = 0.0f;

        [SceneObjectsOnly]
        [PreviewField(ObjectFieldAlignment.Left)]
        [Required]
        [PropertySpace(SpaceBefore = 5)]
        [ShowIf("AnimationTypeCheck", true)]
        [OnValueChanged("AttachmentTargetChanged")]
        public GameObject target;

        [FoldoutGroup("Animation")]
        [ShowIf("BlendCheck", true)]
        public BlendAnimation blendAnimation = new BlendAnimation();

        [FoldoutGroup("Animation")]
        [ShowIf("MecCheck", true)]
        public MecAnimation mecAnimation = new MecAnimation();
        
        [Tooltip("Should the animation loop.")]
        [FoldoutGroup("Animation")]
        public bool loopAnimation = true;

        /// <summary>
        /// Visibility check for target that also clears target whenever the type is Mechanim or
        /// None. A target left over from a blend-shape setup is therefore dropped as soon as the
        /// inspector evaluates this check.
        /// </summary>
        private bool AnimationTypeCheck()
        {
            var returnValue = false;
            switch (type)
            {
                case Animation_Type.BLENDSHAPE:
                    returnValue = true;
                    break;
                case Animation_Type.MECHANIM:
                    target = null;
                    returnValue = false;
                    break;
                case Animation_Type.NONE:
                    target = null;
                    returnValue = false;
                    break;
                default:
                    break;
            }

            return returnValue;
        }

        private bool BlendCheck() => blendAnimation is {useBlendAnimation: true};
        private bool MecCheck() => mecAnimation is {useMecAnimation: true};

        public void AttachmentTargetChanged()
        {
            if (target == null)
            {
                return;
            }
        }

        /// <summary>
        /// Keeps the two use flags in step with type. Mechanim and None also clear target, while
        /// BlendShape keeps it. Null sub-settings are left alone.
        /// </summary>
        public void AnimationTypeChanged()
        {
            switch (type)
            {
                case Animation_Type.NONE:
                    if (blendAnimation != null)
                    {
                       blendAnimation.useBlendAnimation = false;
                    }

                    if (mecAnimation != null)
                    {
                        mecAnimation.useMecAnimation = false;
                    }
                    target = null;
                    break;
                case Animation_Type.BLENDSHAPE:
                    if (blendAnimation != null)
                    {
                        blendAnimation.useBlendAnimation = true;
                    }

                    if (mecAnimation != null)
                    {
                        mecAnimation.useMecAnimation = false;
                    }
                    break;
                case Animation_Type.MECHANIM:
                    if (blendAnimation != null)
                    {
                        blendAnimation.useBlendAnimation = false;
                    }

                    if (mecAnimation != null)
                    {
                        mecAnimation.useMecAnimation = true;
                    }
                    target = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the list so that later changes to the caller's list do not affect playback. Two
        /// meshes with 3 and 5 blend shapes give blendCount 8.
        /// </summary>
        public void SetRenderersForAnimation(List<SkinnedMeshRenderer> renderers)
        {
            _renderers = new List<SkinnedMeshRenderer>(renderers);

            blendCount = 0;
            foreach (var renderer in _renderers)
            {
                var mesh = renderer.sharedMesh;
                blendCount += mesh.blendShapeCount;
            }
        }

        public void Reset()
        {
            _renderers = null;
            isLoop = false;
            duration = 0;
            isFinished = false;
            playTime = 0;
        }

        public void UpdateAnimation()
        {
            if (_renderers == null) return;

            // The weight is the percentage of duration elapsed; playTime 1.5 of a duration of 3
            // gives 50.
            var weight = playTime / duration * 100;

            // The animation is playing while _weight is less than 100.0
            if (weight >= 100.0f)
            {
                // If the animation is played as a Loop we start again to show the first mesh.
                // Otherwise we enable the animationFinished flag
                if (isLoop)
                {
                    // Restarting writes weight 0 in this same call, so the first mesh shows
                    // immediately.
                    playTime = 0f;
                    weight = 0f;
                }
                else
                {
                    // Returns before writing, so the shapes keep the last weight written.
                    // isFinished stays true until Reset.
                    isFinished = true;
                    return;
                }
            }

            foreach (var renderer in _renderers)
            {
                var mesh = renderer.sharedMesh;
                // Every shape on every mesh gets the same weight, so all shapes move together.
                for (var blendShape = 0; blendShape < mesh.blendShapeCount; blendShape++)
                {
                    renderer.SetBlendShapeWeight(blendShape, weight);
                }
            }
        }
    }
}
