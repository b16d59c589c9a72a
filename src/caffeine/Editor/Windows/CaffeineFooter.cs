/*
 * Holds the footer's root VisualElement and its owning CaffeineWindow, and shows or hides the
 * footer by switching the root's display style between Flex and None. The constructor only stores
 * its two arguments, so no child elements are looked up or wired here. Show and Hide do nothing
 * when the root is null.
 */
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    using System.Collections.Generic;


    /// <summary>
    /// This class handles the footer VisualElements for CaffeineWindow.
    /// </summary>
    public class CaffeineFooter
    {
        private CaffeineWindow _window;

        private VisualElement _root;
        private Button _refreshButton;
        private Label _timeSinceLastUpdateLabel;
        
        private List<Button> _buttons;

        public CaffeineFooter(VisualElement element, CaffeineWindow window)
        {
            _root = element;
            _window = window;
        }

        public void Show()
        {
            if (_root != null)
            {
                _root.style.display = UnityEngine.UIElements.DisplayStyle.Flex;
            }
        }

        public void Hide()
        {
            if (_root != null)
            {
                _root.style.display = UnityEngine.UIElements.DisplayStyle.None;
            }
        }
    }
}
