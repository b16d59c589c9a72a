/*
 * Binds the publish footer's Start, Reset and Cancel buttons to PublishNode's PrePublishCheck,
 * ResetButtonPressed and CancelButtonPressed, and controls which of them are visible. Cancel stays
 * hidden until PublishProcessStarted, which hides Reset instead, and PublishProcessFinished swaps
 * them back. Any button missing from the element stays null and is skipped everywhere.
 */
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows {
    public class PublishNodeFooter : IView {
        private VisualElement _root;
        private PublishNode _parent;

        private Button StartButton;
        private Button ResetButton;

        private Button CancelButton;
        
        public PublishNodeFooter(VisualElement element, PublishNode parentView) {
            _root = element;
            _parent = parentView;

            Button start = _root.Q<Button>("StartButton");
            Button reset = _root.Q<Button>("ResetButton");
            Button cancel = _root.Q<Button>("CancelButton");

            if (start != null) {
                StartButton = start;
            }

            if (reset != null) {
                ResetButton = reset;
            }

            if (cancel != null) {
                CancelButton = cancel;
            }
            
            Init();
        }
        
        /// <summary>
        /// Handlers are added once, at construction; Update then hides Cancel so the footer starts
        /// in its idle layout.
        /// </summary>
        private void Init() {
            if (StartButton != null) {
                StartButton.clicked +=  () => {
                    _parent?.PrePublishCheck();
                };
            }
            
            if (ResetButton != null) {
                ResetButton.clicked +=  () => {
                    _parent?.ResetButtonPressed();
                };
            }
            
            if (CancelButton != null) {
                CancelButton.clicked +=  () => {
                    _parent?.CancelButtonPressed();
                };
            }
            
            Update();
        }

        /// <summary>
        /// Show whatever is in this element
        /// </summary>
        public void Show()
        {
            if (_root == null) return;
            
            _root.style.display = DisplayStyle.Flex;
            Update();
        }

        /// <summary>
        /// Hides whatever is in this element
        /// </summary>
        public void Hide()
        {
            if (_root == null) return;
            
            _root.style.display = DisplayStyle.None;
        }

        /// <summary>
        /// Only Start and Reset are toggled, so Cancel stays clickable while a publish runs.
        /// </summary>
        public void EnableControls() {
            StartButton?.SetEnabled(true);
            ResetButton?.SetEnabled(true);
        }

        public void DisableControls() {
            StartButton?.SetEnabled(false);
            ResetButton?.SetEnabled(false);
        }

        /// <summary>
        /// Only hides Cancel, so calling Show puts the footer back in its idle layout even during a
        /// publish.
        /// </summary>
        private void Update() {
            if (CancelButton != null) {
                CancelButton.style.display = DisplayStyle.None;
            }
        }

        /// <summary>
        /// Reset and Cancel swap places for the length of a publish, leaving Cancel as the only
        /// visible way to act on the run.
        /// </summary>
        public void PublishProcessStarted() {
            if (ResetButton != null) {
                ResetButton.style.display = DisplayStyle.None;
            }

            if (CancelButton != null) {
                CancelButton.style.display = DisplayStyle.Flex;
            }
        }

        public void PublishProcessFinished() {
            if (ResetButton != null) {
                ResetButton.style.display = DisplayStyle.Flex;
            }

            if (CancelButton != null) {
                CancelButton.style.display = DisplayStyle.None;
            }
        }

        public void ToggleFoldoutState() {
            
        }
    }
}
