/*
 * Drives an editor panel that lists course and category nodes, lets the user drill into
 * categories, search courses by name, filter to installed courses and create new ones. Navigation
 * is a stack of category nodes: Update empties everything through ResetView, then lists either the
 * top level or the children of the category on top of the stack. Each listing fills
 * _displayedNodes first and then calls AddNodeToView per node, which binds the node to a pooled
 * NodeCell cloned from a UXML template. Search and the installed filter rebuild only the displayed
 * list and reuse the pool, and every control callback leads into Update, ApplySearchValue or
 * FilterOnInstalled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Views;
using Caffeine.Editor.Windows.UI;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.UIElements;
using VisualElement = UnityEngine.UIElements.VisualElement;

namespace Caffeine.Editor.Windows
{
    using Nodes = Caffeine.Editor.Utilities.Nodes;
    /// <summary>
    /// Holds the navigation, filter and cell-pool state for one panel, and is handed to each
    /// NodeCell it creates as that cell's owner.
    /// </summary>
    public class CoursesView : IView, INodeCell
    {
        /// <summary>
        /// Every cell is cloned from this template. ResetView loads it lazily, and while it is null
        /// Update lists nothing.
        /// </summary>
        private VisualTreeAsset _cellTemplate;

        private VisualElement _root;

        private Label _selectedCategory;
        private Label _subTitleText;
        private TextField _filterInput;

        private Button _backButton;
        private Button _clearFilterButton;
        private Button _newCourseButton;
        private Button _newCategoryButton;

        private Toggle _installedToggle;

        /// <summary>
        /// The top of the stack is the category being viewed, and an empty stack means the top
        /// level. CategorySelected pushes onto it and BackButtonClicked pops from it.
        /// </summary>
        private Stack<Node> _navigationHistory = new Stack<Node>();

        /// <summary>
        /// Update sets this from the stack top, and the create dialogs receive it as their parent.
        /// It is null at the top level.
        /// </summary>
        private Node _selectedCategoryNode = null;

        private ScrollView _scrollView;

        private VisualElement _headerLeftTopRow;
        private VisualElement _subHeaderElement;

        private VisualElement _contentView;

        private List<Node> _categories = new List<Node>();
        private List<Node> _courses = new List<Node>();

        /// <summary>
        /// SetRootView sets this and SetSelectedView clears it, so it records which kind of listing
        /// was built last. The filter-clearing paths read it to restore header visibility.
        /// </summary>
        private bool _isRootView;

        /// <summary>
        /// These fields are static, so one pending dialog reference is shared by every instance of
        /// this view. The completion callbacks read it to close the dialog.
        /// </summary>
        private static CourseCreate _courseCreate;
        private static CategoryCreate _categoryCreate;

        /// <summary>
        /// Holds the nodes currently listed, in display order. It must be filled before the
        /// AddNodeToView loop runs, because AddNodeToView treats a pooled cell as free when its
        /// node is missing from this list.
        /// </summary>
        private ObservableList<Node> _displayedNodes = new ObservableList<Node>();

        /// <summary>
        /// Holds every cell created so far, each tied to one cloned element inside _contentView. A
        /// cell whose _node is null, or whose node is not in _displayedNodes, can be rebound to
        /// another node.
        /// </summary>
        private List<NodeCell> _reusableCells = new List<NodeCell>();

        /// <summary>
        /// Stores the search text in lowercase, so that turning the installed filter off can apply
        /// the same search again.
        /// </summary>
        private string _currentSearchFilterContents = "";

        /// <summary>
        /// Every element is looked up by name, so these names must match the UXML. A missing
        /// element leaves its field null and its callback unregistered.
        /// </summary>
        public CoursesView(VisualElement element)
        {
            _root = element;

            ScrollView scrollViewNode = _root.Q<ScrollView>("ScrollView");
            VisualElement nodeContent = _root.Q<VisualElement>("NodeContent");
            Button backButtonNode = _root.Q<Button>("BackButton");
            Label currentCategory = _root.Q<Label>("CurrentCategory");
            Button clearFilterButton = _root.Q<Button>("ClearFilterButton");
            TextField filterInput = _root.Q<TextField>("FilterInput");
            Button buttonNewCourse = _root.Q<Button>("ButtonNewCourse");
            Toggle installedToggle = _root.Q<Toggle>("InstalledToggle");
            Button buttonNewCategory = _root.Q<Button>("ButtonNewCategory");
            VisualElement headerLeftTopRow = _root.Q<VisualElement>("HeaderLeftTopRow");
            VisualElement subHeader = _root.Q<VisualElement>("SubHeader");
            Label subTitle = _root.Q<Label>("SubTitle");

            if (subHeader != null)
            {
                _subHeaderElement = subHeader;
            }

            if (subTitle != null)
            {
                _subTitleText = subTitle;
            }

            if (headerLeftTopRow != null)
            {
                _headerLeftTopRow = headerLeftTopRow;
            }

            if (scrollViewNode != null)
            {
                _scrollView = scrollViewNode;
            }

            if (nodeContent != null)
            {
                _contentView = nodeContent;
            }

            if (currentCategory != null)
            {
                _selectedCategory = currentCategory;
            }

            if (installedToggle != null)
            {
                _installedToggle = installedToggle;
                _installedToggle.RegisterValueChangedCallback(InstalledToggleChanged);
            }

            if (backButtonNode != null)
            {
                _backButton = backButtonNode;
                _backButton.clicked += BackButtonClicked;
            }

            if (filterInput != null)
            {
                _filterInput = filterInput;
                _filterInput.RegisterValueChangedCallback(FilterValueChanged);
            }

            if (clearFilterButton != null)
            {
                _clearFilterButton = clearFilterButton;
                // Clearing the text raises FilterValueChanged, which rebuilds the list. While the
                // installed filter is on, DisableSearchField has disabled this button. Otherwise
                // this handler restores the action buttons, hides the subtitle, sets the header
                // row from _isRootView and rebuilds again.
                _clearFilterButton.clicked += delegate
                {
                    if (_filterInput != null)
                    {
                        _filterInput.value = "";
                    }
                    
                    if (!_installedToggle.value)
                    {
                        ShowActionButtons(true);
                        ShowSubTitle(false);
                        ShowHeaderLeftTopRow(_isRootView);

                        Update();
                    }
                };
            }

            if (buttonNewCourse != null)
            {
                _newCourseButton = buttonNewCourse;
                // Opens the course dialog with the current category as parent, which is null at
                // the top level. When the dialog completes, the callback asks the window to reload
                // its data, closes the dialog and rebuilds this listing.
                _newCourseButton.clicked += () =>
                {
                    _courseCreate = CourseCreate.NewCourseCreate(_selectedCategoryNode, () =>
                    {
                        if (_courseCreate != null)
                        {
                            if (CaffeineWindow.Instance != null)
                            {
                                CaffeineWindow.Instance.RefreshDataEvent();
                            }

                            _courseCreate.Close();
                        }

                        RefreshUI();
                    });
                };
            }

            if (buttonNewCategory != null)
            {
                _newCategoryButton = buttonNewCategory;
                // Follows the same flow as the course button, but creates a category under the
                // current one.
                _newCategoryButton.clicked += () =>
                {
                    _categoryCreate = CategoryCreate.NewCategoryCreate(_selectedCategoryNode, () =>
                    {
                        if (_categoryCreate != null)
                        {
                            if (CaffeineWindow.Instance != null)
                            {
                                CaffeineWindow.Instance.RefreshDataEvent();
                            }

                            _categoryCreate.Close();
                        }

                        RefreshUI();
                    });
                };
            }

            // Any change to the displayed list hides every pooled cell. AddNodeToView sets a cell
            // back to Flex when it finds one already bound to the node, so only cells that are
            // listed again become visible.
            _displayedNodes.OnModified += () =>
            {
                if (_reusableCells == null) return;
                
                foreach (NodeCell cell in _reusableCells)
                {
                    cell._element.style.display = DisplayStyle.None;
                }
            };
            
            // The handler is registered on sceneClosing despite its name. Removing it before
            // adding it keeps this instance from holding two subscriptions.
            EditorSceneManager.sceneClosing -= EditorSceneManagerOnsceneOpened;
            EditorSceneManager.sceneClosing += EditorSceneManagerOnsceneOpened; 
            
            // Loads the cell template and leaves the panel empty. Nothing is listed until Show or
            // another trigger calls Update.
            ResetView();
        }
        
        /// <summary>
        /// When a scene is closing, refreshes the cells of the nodes currently listed. Each
        /// displayed node is matched to the pooled cell bound to the same Id. A node with no such
        /// cell yields null, which the null-conditional call skips.
        /// </summary>
        private void EditorSceneManagerOnsceneOpened(UnityEngine.SceneManagement.Scene scene, bool mode)
        {
            if (_root.style.display == DisplayStyle.Flex) // Only refresh visible views
            {
                foreach (NodeCell nodeCell in _displayedNodes.Select(displayedNode => _reusableCells.FirstOrDefault(c => c._node?.Id == displayedNode.Id)))
                {
                    nodeCell?.UpdateUI();
                }
            }
        }

        public void Show()
        {
            if (_root != null)
            {
                _root.style.display = DisplayStyle.Flex;
                Update();
            }
        }

        /// <summary>
        /// Hiding also empties the content and the pool through ResetView but keeps the navigation
        /// stack, so the next Show lists the same category again.
        /// </summary>
        public void Hide()
        {
            if (_root != null)
            {
                _root.style.display = DisplayStyle.None;
                
                ResetView();
            }
        }

        /// <summary>
        /// Returns to the top level with no search and no installed filter. Changing the field or
        /// the toggle raises their change callbacks, which can rebuild the listing, so the stack is
        /// cleared first and that rebuild shows the top level.
        /// </summary>
        public void Reset()
        {
            _navigationHistory.Clear();
            _selectedCategoryNode = null;

            if (_filterInput != null)
            {
                _filterInput.value = "";
            }

            if (_installedToggle != null)
            {
                _installedToggle.value = false;
            }
        }

        public void ToggleFoldoutState()
        {
        }

        /// <summary>
        /// Performs a full rebuild. ResetView runs first, so the pool starts empty and every listed
        /// node gets a freshly cloned cell. With an empty stack the top level is listed and New
        /// Course is hidden. With Art then Design pushed, the children of Design are listed and New
        /// Course is shown.
        /// </summary>
        private void Update()
        {
            ResetView();

            if (_cellTemplate == null)
            {
                return;
            }

            if (_navigationHistory.Count == 0)
            {
                _selectedCategoryNode = null;

                SetRootView();
                
                if (_newCourseButton != null) _newCourseButton.style.display = DisplayStyle.None;
            }
            else
            {
                _selectedCategoryNode = _navigationHistory.Peek();
                
                if (_selectedCategoryNode != null)
                {
                    if (_newCourseButton != null) _newCourseButton.style.display = DisplayStyle.Flex;    
                }
                
                SetSelectedView();
            }
        }

        /// <summary>
        /// Clears the header, subtitle, selection and every list, and enables the search field
        /// again. The template is loaded only on a call where it is still null.
        /// </summary>
        private void ResetView()
        {
            if (_cellTemplate == null)
                _cellTemplate =
                    UnityEditor.AssetDatabase
                        .LoadAssetAtPath<VisualTreeAsset>(
                            "Packages/com.caffeine/Editor/Windows/CaffeineWindow/NodeCell.uxml");

            if (_subHeaderElement != null)
            {
                _subHeaderElement.style.display = DisplayStyle.None;
            }

            if (_subTitleText != null)
            {
                _subTitleText.text = "";
            }

            DisableSearchField(false);

            _selectedCategoryNode = null;
            _selectedCategory.text = "";

            _categories.Clear();
            _courses.Clear();
            _reusableCells.Clear();

            _contentView.Clear();
            _displayedNodes.Clear();
        }

        /// <summary>
        /// Lists the nodes that have no ParentId, categories first and then courses, each group
        /// sorted by name.
        /// </summary>
        private void SetRootView()
        {
            _isRootView = true;
            
            DetectAndSetHeaderState();

            _displayedNodes.Clear();

            // If Nodes exposes no list the result is null, and the null checks below skip it.
            _categories = Nodes.CategoryNodes?.Where(n => !n.ParentId.HasValue).OrderBy(n => n.Name).ToList();
            _courses = Nodes.CourseNodes?.Where(n => !n.ParentId.HasValue).OrderBy(n => n.Name).ToList();

            if (_categories != null)
            {
                _displayedNodes.AddRange(_categories);
            }

            if (_courses != null)
            {
                _displayedNodes.AddRange(_courses);
            }

            if (_categories != null)
            {
                foreach (Node category in _categories)
                {
                    AddNodeToView(category);
                }
            }

            if (_courses != null)
            {
                foreach (Node course in _courses)
                {
                    AddNodeToView(course);
                }
            }

            // With the installed filter on, the listing just built is replaced by the installed
            // courses.
            if (_installedToggle.value) FilterOnInstalled(true);

            // A null list makes its comparison false, so the empty-state message appears only when
            // both lists exist and are empty. Its text depends on whether NodesUpdater reports an
            // update in progress.
            if (_categories?.Count <= 0 && _courses?.Count <= 0)
            {
                if (NodesUpdater.updateInProgress)
                {
                    ShowSubTitle(true);
                    SetSubTitleText("Update in progress, please wait...");
                }
                else
                {
                    ShowSubTitle(true);
                    SetSubTitleText("No content available, try refreshing...");
                }
            }
            else
            {
                ShowSubTitle(false);
                SetSubTitleText("");
            }
        }

        /// <summary>
        /// Lists the direct children of the selected category, categories before courses, each
        /// group sorted by name. For a category with Id 7, only nodes whose ParentId is 7 appear.
        /// </summary>
        private void SetSelectedView()
        {
            _isRootView = false;
            
            ShowHeaderLeftTopRow(true);
            ShowActionButtons(true);

            if (_selectedCategory != null)
            {
                _selectedCategory.text = _selectedCategoryNode.Name;
            }

            _displayedNodes.Clear();

            _categories = Nodes.CategoryNodes?.Where(n => n.ParentId.HasValue && n.ParentId == _selectedCategoryNode.Id).OrderBy(n => n.Name).ToList();
            _courses = Nodes.CourseNodes?.Where(n => n.ParentId.HasValue && n.ParentId == _selectedCategoryNode.Id).OrderBy(n => n.Name).ToList();

            if (_categories != null)
            {
                _displayedNodes.AddRange(_categories);
            }

            if (_courses != null)
            {
                _displayedNodes.AddRange(_courses);
            }

            if (_categories != null)
            {
                foreach (Node category in _categories)
                {
                    AddNodeToView(category);
                }
            }

            if (_courses != null)
            {
                foreach (Node course in _courses)
                {
                    AddNodeToView(course);
                }
            }

            if (_installedToggle.value) FilterOnInstalled(true);
        }

        /// <summary>
        /// Appends to _displayedNodes and to the view without clearing either, so callers clear the
        /// displayed list before calling it.
        /// </summary>
        private void SetFilteredList(List<Node> filteredNodes)
        {
            _displayedNodes.AddRange(filteredNodes);

            foreach (Node course in filteredNodes)
            {
                AddNodeToView(course);
            }
        }

        /// <summary>
        /// Looks for a reusable cell before creating one. A cell already bound to the same Id is
        /// shown again. Failing that, a cell with no node, or one whose node is gone from
        /// _displayedNodes, is rebound. Only when neither exists is a new element cloned and
        /// appended. Example: the pool holds A, B and C, and a search yields B and D. B's cell
        /// reappears, A's cell is rebound to D, and C's cell stays hidden.
        /// </summary>
        private void AddNodeToView(Node node)
        {
            if (_contentView == null || node == null) return;

            NodeCell existingCell = _reusableCells.FirstOrDefault(nC => nC._node != null && nC._node.Id == node.Id);
            if (existingCell != null)
            {
                existingCell._element.style.display = DisplayStyle.Flex;
            }
            else
            {
                NodeCell reusableCell = _reusableCells.FirstOrDefault(cell => cell._node == null);
                if (reusableCell != null)
                {
                    reusableCell.UpdateWithNode(node);
                }
                else
                {
                    reusableCell = _reusableCells.FirstOrDefault(cell => cell._node != null &&_displayedNodes.All(dN => dN.Id != cell._node.Id));
                    if (reusableCell != null)
                    {
                        reusableCell.UpdateWithNode(node);
                    }
                    else
                    {
                        VisualElement cellElement = _cellTemplate.CloneTree();

                        NodeCell newNodeCell = new NodeCell(node, cellElement, this, false);
                        _reusableCells.Add(newNodeCell);
                        _contentView.Add(cellElement);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when no category is selected. It hides the header row and makes New Category
        /// visible if it was hidden.
        /// </summary>
        private void DetectAndSetHeaderState()
        {
            if (_selectedCategoryNode == null)
            {
                ShowHeaderLeftTopRow(false);

                // The display check covers an element that is not shown.
                if (_newCategoryButton != null && _newCategoryButton.style.display == DisplayStyle.None)
                {
                    _newCategoryButton.style.display = DisplayStyle.Flex;
                }
            }
        }

        /// <summary>
        /// Clearing a non-empty search field raises FilterValueChanged, which rebuilds once before
        /// the push. Update then lists the children of the newly pushed category, scrolled to the
        /// top.
        /// </summary>
        public void CategorySelected(Node categoryNode)
        {
            if (_filterInput != null)
            {
                _filterInput.value = "";
            }

            _navigationHistory.Push(categoryNode);
            _scrollView.scrollOffset = new Vector2(0, 0);
            Update();
        }

        public void NodeSelectedForPublish(Node node)
        {
        }

        /// <summary>
        /// Gives callers a public full rebuild. The completion callbacks of both create dialogs
        /// call it.
        /// </summary>
        public void RefreshUI()
        {
            Update();
        }

        /// <summary>
        /// Goes up one level. At the top level the stack is already empty, so the top level is
        /// simply rebuilt.
        /// </summary>
        private void BackButtonClicked()
        {
            if (_filterInput != null)
            {
                _filterInput.value = "";
            }
            
            if (_navigationHistory.Count > 0)
            {
                _navigationHistory.Pop();
            }

            _scrollView.scrollOffset = new Vector2(0, 0);
            Update();
        }

        /// <summary>
        /// Empty text restores the normal listing for the current navigation state. Any other text
        /// switches to a flat search result.
        /// </summary>
        private void FilterValueChanged(ChangeEvent<string> value)
        {
            if (string.IsNullOrEmpty(value.newValue))
            {
                _currentSearchFilterContents = "";
                Update(); // Call Update() to display all nodes when filter is cleared
            }
            else
            {
                ApplySearchValue(value.newValue);
            }
        }
        
        // search value across all courses
        private void ApplySearchValue(string value)
        {
            // Matching lowercases both sides, so "Unity" matches a course named "Intro to Unity".
            // Categories are never included. ResetView is not called, so existing cells are
            // reused, and the action buttons and header row stay hidden while results are shown.
            ShowActionButtons(false);
            ShowHeaderLeftTopRow(false);
            
            _currentSearchFilterContents = value.ToLower();
            _displayedNodes.Clear();
            
            List<Node> filteredNodes = Nodes.CourseNodes.Where(n => n.Name.ToLower().Contains(_currentSearchFilterContents)).ToList();

            _displayedNodes.AddRange(filteredNodes);

            SetFilteredList(filteredNodes);
            
            _scrollView.scrollOffset = new Vector2(0, 0);
        }

        /// <summary>
        /// Changes neither button unless both create buttons exist.
        /// </summary>
        private void ShowActionButtons(bool yes)
        {
            if (_newCategoryButton == null || _newCourseButton == null) return;
            
            if (yes)
            {
                _newCategoryButton.style.display = DisplayStyle.Flex;
                _newCourseButton.style.display = DisplayStyle.Flex;
            }
            else
            {
                _newCategoryButton.style.display = DisplayStyle.None;
                _newCourseButton.style.display = DisplayStyle.None;
            }
        }

        /// <summary>
        /// Passing true disables the text field and the clear button together, and passing false
        /// enables both. Nothing changes unless both exist.
        /// </summary>
        private void DisableSearchField(bool yes)
        {
            if (_filterInput == null || _clearFilterButton == null) return;
            
            if (yes)
            {
                _filterInput.SetEnabled(false);
                _clearFilterButton.SetEnabled(false);
            }
            else
            {
                _filterInput.SetEnabled(true);
                _clearFilterButton.SetEnabled(true);
            }
        }

        private void ShowSubTitle(bool yes)
        {
            if (_subHeaderElement == null) return;

            _subHeaderElement.style.display = yes ? DisplayStyle.Flex : DisplayStyle.None;
        }

        /// <summary>
        /// Passing null text leaves the current subtitle unchanged.
        /// </summary>
        private void SetSubTitleText(string text)
        {
            if (_subTitleText == null || text == null) return; 

            _subTitleText.text = text;
        }

        /// <summary>
        /// Each toggle change goes straight to FilterOnInstalled with the new state.
        /// </summary>
        private void InstalledToggleChanged(ChangeEvent<bool> value)
        {
            FilterOnInstalled(value.newValue);
        }

        private void ShowHeaderLeftTopRow(bool yes)
        {
            if (_headerLeftTopRow == null) return;

            _headerLeftTopRow.style.display = yes ? DisplayStyle.Flex : DisplayStyle.None;
        }

        /// <summary>
        /// Turning the filter on replaces the listing with installed courses sorted by name, locks
        /// the search field and shows a subtitle saying whether any exist. Turning it off restores
        /// the buttons and the search field. It then applies the pending search again or rebuilds
        /// the normal listing.
        /// </summary>
        private void FilterOnInstalled(bool installed)
        {
            if (installed)
            {
                ShowActionButtons(false);
                ShowSubTitle(true);
                ShowHeaderLeftTopRow(false);
                DisableSearchField(true);
                
                // Clearing the list raises OnModified, which hides the old cells before
                // SetFilteredList shows the installed ones.
                _displayedNodes.Clear();
                
                List<Node> nodes = Nodes.CourseNodesInstalled().OrderBy(n => n.Name).ToList();

                if (nodes?.Count <= 0)
                {
                    SetSubTitleText("No Installed Courses");
                }
                else
                {
                    SetSubTitleText("Installed Courses");
                    SetFilteredList(nodes);    
                }
            }
            else
            {
                ShowActionButtons(true);
                ShowSubTitle(false);
                ShowHeaderLeftTopRow(_isRootView);
                DisableSearchField(false);

                if (string.IsNullOrEmpty(_currentSearchFilterContents))
                {
                    Update(); // Call Update() to display all nodes when filter is cleared
                }
                else
                {
                    ApplySearchValue(_currentSearchFilterContents);
                }
            }
        }
    }
}
