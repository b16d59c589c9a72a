using UnityEditor;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using Sirenix.Utilities.Editor;

namespace Caffeine.Editor
{
    /// <summary>
    /// Base UI for the TelraFen which should be inherited by all UI that is part of the Training
    /// </summary>
    public class CaffeineBase : OdinEditorWindow
    {
        bool _isVisible;

        void OnBecameInvisible() {
            _isVisible = false;
        }

        void OnBecameVisible() {
            _isVisible = true;
        }
       
        /// <summary>
        /// Requests a repaint on each inspector pass while visible, so the window keeps redrawing
        /// without input.
        /// </summary>
        [OnInspectorGUI]
        void DoRepaint() {
            // Batch mode has no windows to redraw, so repaint requests are skipped there.
            if (Application.isBatchMode) return;
            if (!_isVisible) return;
            GUIHelper.RequestRepaint();
        }
    }
}
