/*
 * Builds the list of courses and templates that can be published and reports the chosen one to its
 * PublishView. Each rebuild loads the NodeCell template, clears the current cells and adds one
 * NodeCell per loaded node whose scene is local to the project, sorted by name. The filter field
 * hides cells whose name does not contain the typed text, and a clear button empties the field.
 * Selections made in the cells come back through NodeSelectedForPublish and are forwarded to the
 * parent. Show rebuilds the list each time the view appears.
 */
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Views;
using Caffeine.Editor.Windows.UI;
using Caffeine.Runtime.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.UIElements;

namespace Caffeine.Editor.Windows
{
    using Nodes = Caffeine.Editor.Utilities.Nodes;
    public class PublishSelection : IView, INodeCell
    {
        // Main Editor Window
        private PublishView _parent;

        // Root Element and Tree
        private VisualElement _root;
        private VisualTreeAsset _cellTemplate;

        // Node Cells and Root Content
        public VisualElement _contentView;

        // Filter
        TextField _filterInput;

        // Buttons
        Button _clearFilterButton;
        Button _builderSettingsButton;

        // Labels
        Label _noCoursesLabel;

        // Popups
        static CourseCreate _courseCreate;

        // Data
        private List<Node> _coursesAndTemplates = new();
        /// <summary>
        /// The cells currently in _contentView, kept so the filter can reach each one's element and
        /// node; cleared together with the view on every rebuild.
        /// </summary>
        private List<NodeCell> _cells = new();

        public PublishSelection(VisualElement element, PublishView parent)
        {
            _root = element;
            _parent = parent;

            var contentView = _root.Q<VisualElement>("NodeContent");
            var clearFilterButton = _root.Q<Button>("ClearFilterButton");
            var filterInput = _root.Q<TextField>("FilterInput");
            var missingCoursesLabel = _root.Q<Label>("MissingCoursesLabel");
            var settingsButton = _root.Q<Button>("SettingsButton");

            if (contentView != null)
                _contentView = contentView;

            if (missingCoursesLabel != null)
            {
                _noCoursesLabel = missingCoursesLabel;
                _noCoursesLabel.text = "";
            }

            if (filterInput != null)
            {
                _filterInput = filterInput;
                _filterInput.RegisterValueChangedCallback(FilterValueChanged);
            }

            if (settingsButton != null)
            {
                _clearFilterButton = settingsButton;
                _clearFilterButton.clicked += () =>
                {
                    // Opens a page in the Project Settings window.
                    SettingsService.OpenProjectSettings("Project/BriraDor/Build Settings");
                };
            }

            if (clearFilterButton != null)
            {
                _clearFilterButton = clearFilterButton;
                // Setting the value to empty raises the change event when the text differs, so
                // FilterValueChanged then shows every cell.
                _clearFilterButton.clicked += () =>
                {
                    if(_filterInput != null)
                        _filterInput.value = "";
                };
            }

            // The list is built once here and again on each Show.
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
            if (_root != null)
            {
                _root.style.display = UnityEngine.UIElements.DisplayStyle.None;
            }
        }

        public void ToggleFoldoutState()
        {
            
        }

        void Update()
        {
            // The template is reloaded on each rebuild. If the asset is missing, the method
            // returns before clearing, so the previous cells stay in place.
            _cellTemplate = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Editor/Windows/CaffeineWindow/NodeCell.uxml");

            if (_cellTemplate == null)
                return;

            // Both collections are cleared before the rebuild so cells are not duplicated.
            _cells.Clear();
            _contentView.Clear();

            SetRootView();
        }

        public void RefreshUI()
        {
        }

        void SetRootView()
        {
            _coursesAndTemplates.Clear();
            // The field is replaced with a new list sorted by Name, so the Clear above only
            // empties the previous list.
            _coursesAndTemplates = Nodes.CombinedLoadedNodes().OrderBy(n => n.Name).ToList();

            // The label follows the count before the loaded and local-scene checks below, so it
            // can read "Available" even when no cell is added.
            if (_coursesAndTemplates != null && _coursesAndTemplates.Count >= 1)
            {
                if (_noCoursesLabel != null)
                    _noCoursesLabel.text = "Available Courses To Publish";

                foreach (Node node in _coursesAndTemplates)
                {
                    try
                    {
                        Node loadedNode = Nodes.GetLoadedNodeFrom(node);
                        var localScene = CourseHelper.Instance.IsSceneLocalForNode(node);
                        // A node is shown only if Nodes still returns a loaded copy of it and
                        // CourseHelper reports its scene as local; the cell is built from the
                        // original node, not from loadedNode.
                        if (loadedNode != null && localScene)
                        {
                            AddNodeToView(node);
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception is written out and rethrown, which ends the loop, so nodes
                        // after the failing one are not added.
                        Console.WriteLine(e);
                        throw;
                    }

                    
                }
            }
            else
            {
                if (_noCoursesLabel != null)
                    _noCoursesLabel.text = "No Available Courses To Publish";
            }
        }

        void AddNodeToView(Node node)
        {
            // Instantiate the UXML structure for this item
            var item = _cellTemplate.CloneTree();
            
            if (_contentView == null) return;
            // The cell is kept in _cells as well as added to the view so the filter can reach it.
            NodeCell control = new NodeCell(node, item, this, true);

            _cells.Add(control);
            // Add the instantiated item to the container
            _contentView.Add(item);
        }

        void FilterValueChanged(ChangeEvent<string> value)
        {
            // Both sides are lower-cased, so matching ignores case, and an empty filter matches
            // every name. Example: "ab" shows "Lab Basics" and hides "Intro". The filter runs only
            // on a change, so cells from a later rebuild start visible whatever text is in the
            // field.
            string filterText = value.newValue.ToLower();
            foreach (var cell in _cells)
            {
                cell._element.style.display = cell._node.Name.ToLower().Contains(filterText)
                    ? DisplayStyle.Flex
                    : DisplayStyle.None;
            }
        }

        public void CategorySelected(Node categoryNode)
        {
        }

        /// <summary>
        /// Forwarded so PublishView can switch to the detail view for this node; nothing happens
        /// when there is no parent.
        /// </summary>
        public void NodeSelectedForPublish(Node node)
        {
            _parent?.NodeSelectedForPublish(node);
        }
    }
}
