/*
 * Course event that animates a scene object either through blendshapes or through Mecanim, with
 * optional on-screen controls and a VR panel placement. In the editor, Odin calls
 * AnimationTypeChanged when the type changes; it sets the nested use flags that BlendCheck and
 * MecCheck read so that only one settings group is shown. At run time, the blendshape path first
 * needs SetRenderersForAnimation to collect renderers. Repeated UpdateAnimation calls then read
 * playTime, duration and isLoop and set isFinished. Reset clears this state so the event can be
 * reused. This class never advances playTime itself.
 */
using System;
using System.Collections.Generic;
using Caffeine.Runtime.Interactions;
using UnityEngine;
using Sirenix.OdinInspector;
using Caffeine.Runtime.VR.Tools;
using UnityEngine.Serialization;

namespace Caffeine.Runtime.Attachments
{
    [Serializable]
    public class CourseAnimationEvent
    {
        [PropertySpace(5)]
        [OnValueChanged("AttachmentTargetChanged")]
        [Required]
        [PreviewField(Alignment = ObjectFieldAlignment.Left)]
        [SceneObjectsOnly]
        [ShowIf("AnimationTypeCheck")]
        public GameObject target;

        [FoldoutGroup("Animation")]
        [OnValueChanged("AnimationTypeChanged")] public Animation_Type type = Animation_Type.NONE;

        [FoldoutGroup("Animation")]
        [ShowIf("BlendCheck")]
        public BlendAnimation blendAnimation = new BlendAnimation();

        [FoldoutGroup("Animation")]
        [ShowIf("MecCheck")]
        public MecAnimation mecAnimation = new MecAnimation();


        [FoldoutGroup("Animation")]
        [Tooltip("This will open a window with controls for the animation.")]
        [LabelText("Display Controls")]
        public bool displayControls;

        [FoldoutGroup("Animation")]
        [ShowIf("DisplayControlsCheck")]
        [LabelText("Title")]
        public string animationTitle;

        [FoldoutGroup("Animation")]
        [ShowIf("DisplayControlsCheck")]
        [LabelText("Description")]
        public string animationDescription;

        [FoldoutGroup("Animation")]
        [ShowIf("DisplayControlsCheck")]
        [Tooltip("This allows the animation to play the moment that the attachment is opened.")]
        [LabelText("Auto-Play")]
        public bool autoPlayAnimation;

        [FoldoutGroup("Animation")]
        [Tooltip("Should the animation loop.")]
        public bool loopAnimation;

        [HideInInspector]
        public VRPanelTransform VRPaneltransform = new VRPanelTransform();

        private List<SkinnedMeshRenderer> _renderers;

        public int blendCount;
        public bool isLoop;
        public float duration;
        public bool isFinished;
        public float playTime;

        /// <summary>
        /// Returns true for all three named types, so the target field is hidden only for a value
        /// outside them.
        /// </summary>
        private bool AnimationTypeCheck()
        {
            bool showme = false;
            switch (type)
            {
                case Animation_Type.BLENDSHAPE:
                    showme = true;
                    break;
                case Animation_Type.MECHANIM:
                    showme = true;
                    break;
                case Animation_Type.NONE:
                    showme = true;
                    break;
            }
            return showme;
        }

        private bool BlendCheck()
        {
            return blendAnimation.useBlendAnimation;
        }

        private bool MecCheck()
        {
            return mecAnimation.useMecAnimation;
        }


        /// <summary>
        /// If the user attempt to selectg a target for an animation sequence and the "none" option has been selected
        /// </summary>
        public void AttachmentTargetChanged()
        {
            if (target == null)
            {
                return;
            }
        }

        /// <summary>
        /// When course animation target GameObject has been changed.
        /// </summary>
        public void AnimationTypeChanged()
        {
            // NONE and MECHANIM also clear target, so switching to either one drops any chosen
            // object, while BLENDSHAPE keeps it. A value outside the three cases changes nothing.
            switch (type)
            {
                case Animation_Type.NONE:
                    blendAnimation.useBlendAnimation = false;
                    mecAnimation.useMecAnimation = false;
                    target = null;
                    break;
                case Animation_Type.BLENDSHAPE:
                    mecAnimation.useMecAnimation = false;

                    blendAnimation.useBlendAnimation = true;
                    break;
                case Animation_Type.MECHANIM:
                    blendAnimation.useBlendAnimation = false;
                    mecAnimation.useMecAnimation = true;
                    target = null;
                    break;
            }
        }

        /// <summary>
        /// Used to show or hide the VR Panel features.
        /// </summary>
        /// <returns></returns>
        private bool DisplayControlsCheck()
        {
            return displayControls;
        }

        //BLENDSHAPES-------------------

        /// <summary>
        /// Sets the control renderers for this course event so that it can change
        /// just the blendshapes on them instead of them all.
        /// </summary>
        /// <param name="renderers"></param>
        public void SetRenderersForAnimation(List<SkinnedMeshRenderer> renderers)
        {
            // Copies the list, so later changes to the caller's list do not change which renderers
            // are animated here.
            _renderers = new List<SkinnedMeshRenderer>(renderers);
            // blendCount is rebuilt as the total number of blendshapes across all given renderers;
            // for example, two meshes with 3 and 5 shapes give 8.
            blendCount = 0;

            foreach (SkinnedMeshRenderer skinnedMesh in _renderers)
            {
                Mesh sharedMesh = skinnedMesh.sharedMesh;
                blendCount += sharedMesh.blendShapeCount;
            }
        }

        /// <summary>
        /// Resets the animation if it's used again.
        /// </summary>
        public void Reset()
        {
            // With _renderers cleared, UpdateAnimation returns at once until
            // SetRenderersForAnimation is called again; blendCount is left as it was.
            _renderers = null;
            isLoop = false;
            duration = 0.0f;
            isFinished = false;
            playTime = 0f;
        }

        /// <summary>
        /// Update the animation if there is any blendshape renderers added, must be called from a blendshape CourseAnimationEvent.
        /// </summary>
        public void UpdateAnimation()
        {
            if (_renderers == null)
                return;

            // Turns playTime into a percentage of duration, which is also the 0 to 100 blendshape
            // weight range; for example, playTime 0.5 with duration 2 gives 25. With duration 0,
            // as after Reset, any playTime above 0 gives infinity, which counts as finished.
            float percentage = playTime / duration * 100f;

            // At or past the end, a looping event restarts from weight 0 in this same call. A
            // non-looping event sets isFinished and returns, leaving the weights as last set
            // rather than forcing them to 100.
            if (percentage >= 100f)
            {
                if (isLoop)
                {
                    playTime = 0f;
                    percentage = 0f;
                }
                else
                {
                    isFinished = true;
                    return;
                }
            }

            // Every blendshape on every renderer gets the same weight, so all shapes move
            // together.
            foreach (var skinnedMesh in _renderers)
            {
                var mesh = skinnedMesh.sharedMesh;
                for (var bshape = 0; bshape < mesh.blendShapeCount; bshape++)
                {
                    skinnedMesh.SetBlendShapeWeight(bshape, percentage);
                }
            }
        }
        //BLENDSHAPES-------------------
    }
}
