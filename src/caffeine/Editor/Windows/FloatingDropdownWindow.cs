/*
 * Shows a borderless popup editor window just below a GUI rect, with one button per option;
 * clicking a button passes that option to the callback and closes the window. ShowDropdown sets
 * the options and callback before showing the window, because OnGUI reads both.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    public class FloatingDropdownWindow : EditorWindow
    {
        private Action<string> _onOptionSelected;
        private List<string> _options;

        public static void ShowDropdown(Rect buttonRect, List<string> options, Action<string> onOptionSelected)
        {
            var window = ScriptableObject.CreateInstance<FloatingDropdownWindow>();
            // Converts from GUI coordinates to screen coordinates so the popup lines up under the
            // button.
            Rect screenPos = GUIUtility.GUIToScreenRect(buttonRect);
            float windowHeight = options.Count * 20f; // 20 px per option
            float windowWidth = Mathf.Max(screenPos.width, 100f); // Min width 100
            // For 3 options the window is 3 × 20 + 5 = 65 pixels tall.
            window.position = new Rect(screenPos.x, screenPos.y + screenPos.height, windowWidth, windowHeight + 5); // Add slight padding
            window._options = options;
            window._onOptionSelected = onOptionSelected;
            window.ShowPopup();
            window.Focus();
        }

        private void OnGUI()
        {
            foreach (var option in _options)
            {
                if (GUILayout.Button(option))
                {
                    _onOptionSelected?.Invoke(option);
                    Close();
                }
            }
        }

        /// <summary>
        /// Clicking elsewhere dismisses the dropdown without calling the callback.
        /// </summary>
        private void OnLostFocus()
        {
            Close();
        }
    }
}
