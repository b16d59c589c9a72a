/*
 * Wires the header's menu buttons to the CaffeineWindow and keeps the pressed one marked with the
 * "selected" USS class. The constructor looks up five buttons by name. Each menu button it finds
 * is added to _buttons and, on click, becomes the only selected one and reports its index, 1 to 4,
 * through MenuButtonPressed. The refresh button stays out of _buttons, so it is never highlighted;
 * it triggers a node update and refreshes its tooltip on hover. SetButtonWithIndexActive restores
 * the highlight from a stored index, and EnableControls and DisableControls toggle all five
 * buttons together.
 */
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    using System.Collections.Generic;


    /// <summary>
    /// This class handles the header VisualElements for CaffeineWindow.
    /// </summary>
    public class CaffeineHeader
    {
        private CaffeineWindow _window;

        private VisualElement _root;
        private Button AuthUserButton;
        private Button CoursesButton;
        private Button TemplatesButton;
        private Button PublishButton;
        private Button RefreshButton;
        
        /// <summary>
        /// Menu buttons that take part in the selection highlight, in the order they were found;
        /// the refresh button is never added.
        /// </summary>
        private List<Button> _buttons;

        public CaffeineHeader(VisualElement element, CaffeineWindow window)
        {
            _root = element;
            _window = window;
            _buttons = new List<Button>();

            // Each lookup returns null when the UXML has no element of that name; that button's
            // block below is then skipped and its field stays null.
            var authUserButton = _root.Q<Button>("AuthUserButton");
            var courseButton = _root.Q<Button>("Courses");
            var templateButton = _root.Q<Button>("Templates");
            var publishButton = _root.Q<Button>("Publish");
            var refreshButton = _root.Q<Button>("RefreshButton");

            if (authUserButton != null)
            {
                AuthUserButton = authUserButton;
                _buttons.Add(AuthUserButton);
                // The index passed here is the one SetButtonWithIndexActive maps back to this
                // button, so the two must stay in step.
                AuthUserButton.clicked += () =>
                {
                    SetAllButtonsInactiveExceptButton(AuthUserButton);
                    _window.MenuButtonPressed(1);
                };
            }

            if (courseButton != null)
            {
                CoursesButton = courseButton;
                _buttons.Add(CoursesButton);
                CoursesButton.clicked += () =>
                {
                    SetAllButtonsInactiveExceptButton(CoursesButton);
                    _window.MenuButtonPressed(2);
                };
            }

            if (templateButton != null)
            {
                TemplatesButton = templateButton;
                _buttons.Add(TemplatesButton);
                TemplatesButton.clicked += () =>
                {
                    SetAllButtonsInactiveExceptButton(TemplatesButton);
                    _window.MenuButtonPressed(3);
                };
            }

            if (publishButton != null)
            {
                PublishButton = publishButton;
                _buttons.Add(PublishButton);
                PublishButton.clicked += () =>
                {
                    SetAllButtonsInactiveExceptButton(PublishButton);
                    _window.MenuButtonPressed(4);
                };
            }

            if (refreshButton != null)
            {
                RefreshButton = refreshButton;
                RefreshButton.clicked += () =>
                    {
                        // A refresh is ignored while the window reports a publish in progress or
                        // when no auth session is active, and is also guarded against a null
                        // window.
                        if (_window != null && !_window._isPublishing && Auth.Tools.Session.Active)
                        {
                            Utilities.NodesUpdater.Update(true);
                        }
                    };
                // The tooltip is rebuilt on each hover rather than set once, so it shows the
                // latest refresh stamp.
                RefreshButton.RegisterCallback<MouseEnterEvent>(OnMouseEnter);
            }

            // ButtonState is read from the window, so the window must not be null here. An index
            // outside 1 to 4 leaves every button unhighlighted.
            SetButtonWithIndexActive(_window.ButtonState);
        }

        void OnMouseEnter(MouseEnterEvent evt)
        {
            if (RefreshButton != null)
            {
                string newTooltip = $"Last Refreshed: {NodesUpdater._lastUpdatedStamp}";
                RefreshButton.tooltip = newTooltip;
            }
        }

        /// <summary>
        /// Maps 1 to Auth, 2 to Courses, 3 to Templates and 4 to Publish; any other value changes
        /// nothing. If the mapped button was not found and is null, no list entry matches it, so
        /// every button loses the highlight.
        /// </summary>
        public void SetButtonWithIndexActive(int index)
        {
            switch (index)
            {
                case 1:
                    SetAllButtonsInactiveExceptButton(AuthUserButton);
                    break;
                case 2:
                    SetAllButtonsInactiveExceptButton(CoursesButton);
                    break;
                case 3:
                    SetAllButtonsInactiveExceptButton(TemplatesButton);
                    break;
                case 4:
                    SetAllButtonsInactiveExceptButton(PublishButton);
                    break;
            }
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

        /// <summary>
        /// Null-conditional calls skip buttons missing from the UXML; the refresh button is
        /// included here even though it is not in _buttons.
        /// </summary>
        public void EnableControls()
        {
            AuthUserButton?.SetEnabled(true);
            CoursesButton?.SetEnabled(true);
            TemplatesButton?.SetEnabled(true);
            PublishButton?.SetEnabled(true);
            RefreshButton?.SetEnabled(true);
        }

        public void DisableControls()
        {
            AuthUserButton?.SetEnabled(false);
            CoursesButton?.SetEnabled(false);
            TemplatesButton?.SetEnabled(false);
            PublishButton?.SetEnabled(false);
            RefreshButton?.SetEnabled(false);
        }

        /// <summary>
        /// Buttons are compared by reference, so exactly the given button gains the "selected"
        /// class and every other one in _buttons loses it. Passing null, or a button not in the
        /// list, clears all highlights.
        /// </summary>
        private void SetAllButtonsInactiveExceptButton(Button button)
        {
            foreach(Button b in _buttons)
            {
                if(b == button)
                {
                    b.AddToClassList("selected");
                }
                else
                {
                    b.RemoveFromClassList("selected");
                }
            }
        }
    }
}
