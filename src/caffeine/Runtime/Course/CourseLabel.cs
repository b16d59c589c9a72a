/*
 * Serializable label settings: the scene object the text is attached to, and the text itself. A
 * target chosen in the inspector is rejected with a dialog when it has no collider.
 */
using System;
using Sirenix.OdinInspector;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Runtime.Course
{
    [Serializable]
    public class CourseLabel
    {
        /// <summary>
        /// The Game Object that the label should be attached to and face towards the camera.
        /// </summary>
        [SceneObjectsOnly]
        [PreviewField(ObjectFieldAlignment.Center)]
        [Required]
        [OnValueChanged("ValidateLabelTarget")]
        [FoldoutGroup("Label")]
        public GameObject target;

        [Tooltip("The text to display on the label.")]
        [LabelText("Text")]
        [PropertySpace(0.5f)]
        [FoldoutGroup("Label")]
        [TextArea(1, 40)]
        public string text;

        /// <summary>
        /// The collider check runs only while the target's transform has its changed flag set, so a
        /// target whose flag is already clear is kept without being checked. A target that passes
        /// has the flag cleared.
        /// </summary>
        private void ValidateLabelTarget()
        {
            if (target == null)
            {
                return;
            }

            if (target.transform.hasChanged)
            {
                var collider = target.GetComponent<Collider>();
                if (collider == null)
                {
                    target = null;
                    EditorUtility.DisplayDialog("Invalid Target", "Please provide a valid target with a collider.", "Close");
                }
                else
                {
                    target.transform.hasChanged = false;
                }
            }
        }
    }
}
