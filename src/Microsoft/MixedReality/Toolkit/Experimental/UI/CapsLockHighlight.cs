using UnityEngine;
using UnityEngine.UI;

namespace Microsoft.MixedReality.Toolkit.Experimental.UI
{
    /// <summary>
    /// This component is required to display an optional visual effect when the keyboard caps lock is on
    /// </summary>
    public class CapsLockHighlight : MonoBehaviour
    {
        [SerializeField]
        private Image m_Highlight = null;

        private NonNativeKeyboard m_Keyboard;
        private void Start()
        {
            m_Keyboard = GetComponentInParent<NonNativeKeyboard>();
            UpdateState();
        }

        /// <summary>
        /// Polled every frame because the keyboard exposes caps lock only as a property.
        /// </summary>
        private void Update()
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // With no keyboard found in the parents, the highlight stays off.
            bool capsLockOn = false;

            if (m_Keyboard != null)
            {
                capsLockOn = m_Keyboard.IsCapsLocked;
            }

            if (m_Highlight != null)
            {
                m_Highlight.enabled = capsLockOn;
            }
        }
    }
}
