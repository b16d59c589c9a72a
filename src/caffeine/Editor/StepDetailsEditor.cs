/*
 * Edit-mode panel for step details: once all three references are set, it hides its children from
 * the hierarchy, and on validation it copies height into the layout's minimum height.
 */
using TMPro;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Caffeine.Editor
{
    [ExecuteInEditMode]
    [SelectionBase]
    public class StepDetailsEditor : MonoBehaviour
    {
        public TextMeshProUGUI TitleStep;
        public TextMeshProUGUI StepText;

        /// <summary>
        /// The range only limits the inspector slider; values set in code are not clamped.
        /// </summary>
        [Range(200, 700)]
        public float height = 600;

        public LayoutElement layout;

        
        public void Start()
        {
            if (TitleStep == null || StepText == null || layout == null)
                return;
            
            var stepDetails = GetComponentsInChildren<Transform>(true);
            
            foreach (var child in stepDetails)
            {
                if (child != transform) child.gameObject.hideFlags = HideFlags.HideInHierarchy;
            }
        }

        /// <summary>
        /// The reverse of OnValidate: it reads the layout's current minHeight back into height.
        /// </summary>
        public void UpdateHeight()
        {
            if (layout == null)
                return;
            
            height = layout.minHeight;
        }

        void OnValidate()
        {
            if (layout == null)
                return;

            layout.minHeight = height;
        }
    }
}
