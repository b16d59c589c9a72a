/*
 * Inspector-edited attachment that pairs a title and text with an animation on a target
 * GameObject. When target or type is edited, Odin's OnValueChanged calls AnimationTypeChanged,
 * which sets the use flags on the nested BlendAnimation and MecAnimation. The BlendCheck and
 * MecCheck ShowIf handlers read those flags back, so only the matching settings group is shown.
 */
using UnityEditor;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using Caffeine.Runtime.Core;
using Caffeine.Runtime.Interactions;
using UnityEngine.Serialization;

namespace Caffeine.Runtime.Attachments
{
    /// <summary>
    /// Support two types of animations:
    /// Blendshape: It just adjust all blendshape weight (include children) to 100% within duration.
    /// Mecanim Animation: It just simply call Mecanim animation to play.
    /// </summary>
    [System.Serializable]
    public class AnimationAttachment
    {
        [TextArea(1, 40)] [LabelText("Title")] public string textTitleText;

        [TextArea(1, 40)] [LabelText("Text")] public string textString;

        [OnValueChanged("AnimationTypeChanged")]
        public GameObject target;

        [OnValueChanged("AnimationTypeChanged")]
        [FoldoutGroup("Animation")] public Animation_Type type = Animation_Type.NONE;

        [FoldoutGroup("Animation")] [ShowIf("BlendCheck")]
        public BlendAnimation blendAnimation = new BlendAnimation();

        [FoldoutGroup("Animation")]
        [ShowIf("MecCheck")]
        public MecAnimation mecAnimation = new MecAnimation();

        [FoldoutGroup("Animation")]
        [Tooltip("This allows the animation to play the moment that the attachment is opened.")]
        [LabelText("Auto-Play")]
        public bool autoPlayAnimation;

        [FoldoutGroup("Animation")]
        [Tooltip("Should the animation loop.")]
        public bool loopAnimation;

        /// <summary>
        /// ShowIf handler named in the blendAnimation attribute; AnimationTypeChanged keeps the
        /// flag it reads up to date.
        /// </summary>
        private bool BlendCheck()
        {
            return blendAnimation.useBlendAnimation;
        }

        private bool MecCheck()
        {
            return mecAnimation.useMecAnimation;
        }


        /// <summary>
        /// When course animation target GameObject has been changed.
        /// </summary>
        public void AnimationTypeChanged()
        {
            // Without a target, both use flags are cleared and an editor dialog is shown, whatever
            // type is chosen; the type itself stays as set.
            if (target == null)
            {
                blendAnimation.useBlendAnimation = false;
                mecAnimation.useMecAnimation = false;

                EditorUtility.DisplayDialog("Error",
                    "Animations require a valid target GameObject.  Please set one before attempting to attach animations", "Close");
                return;
            }
            // Each type sets at most one flag, so at most one settings group is visible; for
            // example, BLENDSHAPE clears the Mecanim flag and sets the blend flag.
            switch (type)
            {
                case Animation_Type.NONE:
                    blendAnimation.useBlendAnimation = false;
                    mecAnimation.useMecAnimation = false;
                    break;
                case Animation_Type.BLENDSHAPE:
                    mecAnimation.useMecAnimation = false;
                    blendAnimation.useBlendAnimation = true;
                    break;
                case Animation_Type.MECHANIM:
                    blendAnimation.useBlendAnimation = false;
                    mecAnimation.useMecAnimation = true;
                    break;
                default:
                    // Reached only for an Animation_Type value outside the three handled cases.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the title, which may be null.
        /// </summary>
        public override string ToString() { return textTitleText; }
    }
}
