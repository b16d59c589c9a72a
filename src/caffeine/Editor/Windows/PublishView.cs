/*
 * Switches the publish area between a selection list and a detail view for one node. The
 * constructor wraps the PublishSelection and PublishNode child elements when they exist. Update
 * then shows the list while no node is selected and the detail view otherwise. PublishSelection
 * reports a choice through NodeSelectedForPublish, which stores the node and switches to the
 * detail view; SwitchToPublishSelectionView clears the node and goes back to the list.
 */
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Windows.UI;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    public class PublishView : IView
    {
        // Editor Window
        private CaffeineWindow _window;

        // Views and Visual Elements
        private VisualElement _root;
        private PublishSelection _publishSelection;

        // Node Publish
        public PublishNode _publishNode;

        // Selected Course or Template
        private Node selectedNode = null;

        public PublishView(VisualElement element, CaffeineWindow window)
        {
            _root = element;
            _window = window;

            var selection = _root.Q<VisualElement>("PublishSelection");
            var node = _root.Q<VisualElement>("PublishNode");

            if (selection != null)
            {
                _publishSelection = new PublishSelection(selection, this);
            }

            if (node != null)
            {
                _publishNode = new PublishNode(node, this, null);
            }

            Update();
        }

        public void Show()
        {
            if (_root == null)
                return;

            _root.style.display = UnityEngine.UIElements.DisplayStyle.Flex;

            Update();
        }
        public void Hide()
        {
            if (_root == null)
                return;

            _root.style.display = UnityEngine.UIElements.DisplayStyle.None;
        }

        public void EnableControls()
        {
            // In UI Toolkit, enabling or disabling the root also applies to every child element.
            _root?.SetEnabled(true);
        }

        public void DisableControls()
        {
            _root?.SetEnabled(false);
        }

        public void ToggleFoldoutState()
        {
            
        }

        /// <summary>
        /// The node is handed to PublishNode before it is shown.
        /// </summary>
        private void SwitchToPublishNodeView()
        {
            _publishSelection?.Hide();

            _publishNode?.SetSelectedNode(selectedNode);
            _publishNode?.Show();
        }

        public void SwitchToPublishSelectionView()
        {
            selectedNode = null;
            // Showing the selection view also rebuilds its list.
            _publishSelection?.Show();
            _publishNode?.Hide();
        }

        private void Update()
        {
            // selectedNode alone decides which child view is visible, and null means the list.
            if(selectedNode == null)
            {
                SwitchToPublishSelectionView();
            }
            else
            {
                SwitchToPublishNodeView();
            }
        }

        public void NodeSelectedForPublish(Node node)
        {
            selectedNode = node;
            SwitchToPublishNodeView();
        }

        /// <summary>
        /// Clears the selection without changing views; the list comes back on the next Show.
        /// </summary>
        public void SetSelectedNodeNull()
        {
            selectedNode = null;
        }
    }
}
