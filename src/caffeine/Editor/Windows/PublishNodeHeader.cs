/*
 * Shows the name of the publish view's selected node and routes the Back button to
 * PublishNode.BackButtonPressed. The label is refreshed at construction and on each Show.
 */
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows {
    
    public class PublishNodeHeader : IView {
        
        private VisualElement _root;
        private PublishNode _parent;
        
        private Label _headerLabel;
        private Button _backButton;
        
        public PublishNodeHeader(VisualElement element, PublishNode parentView) {
            _root = element;
            _parent = parentView;

            Label header = _root.Q<Label>("PublishingForNodeLabel");
            Button back = _root.Q<Button>("BackButton");

            if (header != null) {
                _headerLabel = header;
            }
            
            if (back != null) {
                _backButton = back;

                _backButton.clicked +=  () => {
                    _parent?.BackButtonPressed();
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

        public void EnableControls() {
            _backButton?.SetEnabled(true);
        }

        /// <summary>
        /// Disabled by StartButtonPressed during a publish, so the user cannot leave the view while
        /// a run is in progress.
        /// </summary>
        public void DisableControls() {
            _backButton?.SetEnabled(false);
        }

        private void Update() {
            if (_parent == null) return;
            
            // The label is written only when a node is selected, so clearing the node leaves the
            // previous name showing.
            if (_headerLabel != null && _parent.SelectedNode != null) {
                _headerLabel.text = _parent.SelectedNode.Name;
            }
        }
        
        public void ToggleFoldoutState() {
            
        }
    }
}
