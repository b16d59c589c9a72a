using UnityEngine;

namespace Caffeine
{
    /// <summary>
    /// <para>Namespace: Caffeine</para>
    /// <para>Class: <c>TransformConstraint</c></para>
    /// <para>Description: Makes the transform of this game object
    /// not editable while the component is enabled, and editable
    /// again when it is disabled.
    /// </para>
    /// </summary>
    [ExecuteInEditMode]
    public class TransformConstraint : MonoBehaviour
    {
        /// <summary>
        /// Runs in edit mode too, so the lock applies in the editor.
        /// </summary>
        private void OnEnable()
        {
            // Every GameObject has a Transform, so this always succeeds; it locks the Inspector
            // fields.
            if (TryGetComponent<Transform>(out var transform))
                transform.hideFlags = HideFlags.NotEditable;
        }

        private void OnDisable()
        {
            // Clears all hide flags, not only NotEditable.
            if (TryGetComponent<Transform>(out var transform))
                transform.hideFlags = HideFlags.None;
        }
    }
}
