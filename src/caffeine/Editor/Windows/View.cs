/*
 * Editor-window views built on UI Toolkit. OrganizationSelections fills a dropdown with
 * organizations from Nodes and passes the user's pick to CaffeineWindow. TemplatesView lists
 * template nodes as recycled cells, with a text search and an installed-only filter. UserView
 * shows the session's claims and forwards logout to the window. Each view finds its controls by
 * name under a root element. TemplatesView rebuilds its list through Update, while _displayedNodes
 * tracks which nodes should be visible. The organization list is rebuilt whenever NodesUpdater
 * raises OrgsOnLoad.
 */
using System.Collections.Generic;
using System.Linq;
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using Caffeine.Editor.Windows.UI;
using Caffeine.Editor.Views;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine.Events;

namespace Caffeine.Editor.Windows
{
    using Nodes = Caffeine.Editor.Utilities.Nodes;
	using UnityEngine.UIElements;
	using System;

	/// <summary>
	/// Pairs a display string with its source object, so a chosen dropdown string can be mapped
	/// back to what it stands for.
	/// </summary>
	public class DropdownEntry
	{
		// used in a contextual menu
		public string DisplayText;
		
		// associated Organization or Template
		public object AssociatedObject;
	}

	public class OrganizationSelections
	{
		private readonly VisualElement _root;
		private readonly CaffeineWindow _window;
		private readonly DropdownField _dropdown;
		/// <summary>
		/// Kept parallel to _orgDropdown.choices: entry i has the same DisplayText as choices[i],
		/// because AddOrganization appends to both and both are cleared together.
		/// </summary>
		private readonly List<DropdownEntry> _entries = new List<DropdownEntry>();
		private DropdownField _orgDropdown;

		public OrganizationSelections(VisualElement element, CaffeineWindow window)
		{
			_root = element;
			_window = window;

			var orgDropdown = _root.Q<DropdownField>("OrganizationDropdown");
			if (orgDropdown != null)
			{
				_orgDropdown = orgDropdown;
				// The value-changed handler is only attached when the named dropdown exists in the
				// tree.
				_orgDropdown.RegisterValueChangedCallback(OrganizationValueChanged);
			}

			SetupOrganizations();
		}

		public void SetupOrganizations()
		{
			if (_orgDropdown == null) return;
			// Removing before adding leaves a single handler when SetupOrganizations runs more
			// than once, so one load event does not rebuild the list twice.
			NodesUpdater.OrgsOnLoad -= DelayedSetupOrganizations;
			NodesUpdater.OrgsOnLoad += DelayedSetupOrganizations;
			// Fills the dropdown now with whatever organizations are already loaded; later loads
			// arrive through OrgsOnLoad.
			DelayedSetupOrganizations();
		}

		public void Reset()
		{
			_orgDropdown?.choices?.Clear();
			_entries?.Clear();
		}

		private void DelayedSetupOrganizations()
		{
			_orgDropdown.choices.Clear();
			_entries.Clear();
			

			// With no organizations, or no active session, the dropdown is left with no choices.
			if (Nodes.Organizations.Count <= 0 || !Session.Active)
			{
				return;
			}

			// Sorted by name, so organizations named "Beta" and "Alpha" appear as Alpha, then
			// Beta.
			foreach (var org in Nodes.Organizations.OrderBy(org => org.Name))
			{
				AddOrganization(org);
			}

			_orgDropdown.focusable = true;
			// Preselects the organization whose OrganizationID equals the one in the session's JWT
			// claims; if none matches, the selection is not touched.
			var activeOrg = Nodes.Organizations.FirstOrDefault(account => account.OrganizationID == Session.JwtClaims.OrganizationId);

			if (activeOrg != null)
			{
				SetSelectionToOrganization(activeOrg);
			}
		}

		public void Hide()
		{
			if (_root != null)
			{
				// Uses visibility rather than display, so the hidden element keeps its space in
				// the layout.
				_root.style.visibility = Visibility.Hidden;
			}
		}

		public void Show()
		{
			if (_root != null)
			{
				_root.style.visibility = Visibility.Visible;
			}
		}

		public void EnableControls()
		{
			_root?.SetEnabled(true);
		}

		public void DisableControls()
		{
			_root?.SetEnabled(false);
		}

		public void AddOrganization(global::Caffeine.Auth.Models.Organization org)
		{
			if (org == null || _orgDropdown == null) return;
			_entries.Add(new DropdownEntry { DisplayText = org.Name, AssociatedObject = org });
			_orgDropdown.choices.Add(org.Name);
		}

		public void SetSelectionToOrganization(global::Caffeine.Auth.Models.Organization org)
		{
			// AssociatedObject is typed object, so == compares references; an Organization
			// instance that was not added through AddOrganization gives -1 and nothing changes.
			var index = _entries.FindIndex(entry => entry.AssociatedObject == org);

			if (index != -1)
			{
				// SetValueWithoutNotify keeps OrganizationValueChanged from firing, so setting the
				// selection in code does not call back into the window.
				_orgDropdown.SetValueWithoutNotify(_orgDropdown.choices[index]);
			}
		}

		private void OrganizationValueChanged(ChangeEvent<string> evt)
		{
			if(_window == null || _orgDropdown == null) return;
			// Maps the chosen string back by display text; if two organizations share a name, the
			// first one in sorted order is used.
			var entry = _entries.FirstOrDefault(entry => entry.DisplayText == evt.newValue);
			if (entry?.AssociatedObject is not global::Caffeine.Auth.Models.Organization org) return;
			SetSelectionToOrganization(org);
			_window.OrganizationWasSelected(org);
		}
	}

	public class TemplatesView : IView, INodeCell
	{
		private readonly CaffeineWindow _window;
		private readonly VisualElement _root;
		private readonly ScrollView _scrollView;
		public readonly VisualElement _contentView;
		public readonly VisualElement _subHeaderElement;
		private VisualTreeAsset _cellTemplate;
		private List<Node> _templates = new List<Node>();
		private Label _subTitleText;

		/// <summary>
		/// Nodes the view currently means to show. Every change runs OnModified, which hides all
		/// cells; AddNodeToView then shows the ones still wanted.
		/// </summary>
		private ObservableList<Node> _displayedNodes = new ObservableList<Node>();
		
		private TextField _filterInput;
		private Button _backButton;
		private Button _clearFilterButton;
		private Button _newCourseButton;
		private Toggle _installedToggle;
		/// <summary>
		/// Cells created so far. Each wraps a cloned tree added to _contentView, and can be rebound
		/// to another node instead of being rebuilt.
		/// </summary>
		private List<NodeCell> _reusableCells = new List<NodeCell>();
		/// <summary>
		/// Lowercased search text. When empty, leaving the installed filter calls Update; otherwise
		/// it reapplies this search.
		/// </summary>
		private string _currentSearchFilterContents = "";
		
		public TemplatesView(VisualElement element, CaffeineWindow window)
		{
			_root = element;
			_window = window;

			var contentView = _root.Q<VisualElement>("NodeContent");
			var clearFilterButton = _root.Q<Button>("ClearFilterButton");
			var filterInput = _root.Q<TextField>("FilterInput");
			var newTemplateButton = _root.Q<Button>("NewTemplateButton");
			var installedToggle = _root.Q<Toggle>("InstalledToggle");
			var subHeaderElement = _root.Q<VisualElement>("SubHeader");
			var subTitleText = _root.Q<Label>("SubTitle");
			var scrollView = _root.Q<ScrollView>("ScrollView");
			if (scrollView != null)
			{
				_scrollView = scrollView;
			}
			if (subHeaderElement != null)
			{
				_subHeaderElement = subHeaderElement;
			}
			if (subTitleText != null)
			{
				_subTitleText = subTitleText;
			}
			if (contentView != null)
			{
				_contentView = contentView;
			}
			if (installedToggle != null)
			{
				_installedToggle = installedToggle;
				_installedToggle.RegisterValueChangedCallback(InstalledToggleChanged);
			}

			if (filterInput != null)
			{
				_filterInput = filterInput;
				_filterInput.RegisterValueChangedCallback(FilterValueChanged);
			}

			if (clearFilterButton != null)
			{
				_clearFilterButton = clearFilterButton;
				_clearFilterButton.clicked += () =>
				{
					if (_filterInput != null)
					{
						// Emptying the field raises FilterValueChanged, which rebuilds the full
						// list.
						_filterInput.value = "";
					}
				};
			}

			if (newTemplateButton != null)
			{
				_newCourseButton = newTemplateButton;
				_newCourseButton.clicked += NewTemplateButtonSelected;
			}
			
			// Here we observe changes to the list.
			// Cells are hidden whenever the list changes; the ones still displayed are shown again when they are added to the view.
			_displayedNodes.OnModified += ()=>
			{
				if (_reusableCells == null) return;
				foreach (var reusableCell in _reusableCells)
				{
					reusableCell._element.style.display = DisplayStyle.None;
				}
			};
			
			// Subscribes to sceneClosing despite the handler's name. Removing first keeps one
			// subscription for this instance's handler.
			EditorSceneManager.sceneClosing -= EditorSceneManagerOnsceneOpened;
			EditorSceneManager.sceneClosing += EditorSceneManagerOnsceneOpened;
			
			Update();
		}

		public void Show()
		{
			if (_root == null) return;
			_root.style.display = DisplayStyle.Flex;
			Update();
		}

		public void Hide()
		{
			if (_root != null)
			{
				_root.style.display = DisplayStyle.None;
				ResetView();
			}
		}

		private void EditorSceneManagerOnsceneOpened(UnityEngine.SceneManagement.Scene scene, bool closing)
		{
			// Runs only while the view is displayed. It finds the cell bound to each displayed
			// node by Id and asks it to redraw.
			if (_root.style.display != DisplayStyle.Flex) return;
			foreach (var node in _displayedNodes.Select(displayedNode => _reusableCells.FirstOrDefault(c => c._node?.Id == displayedNode.Id)))
			{
				node?.UpdateUI();
			}
		}

		public void Reset()
		{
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

		private void Update()
		{
			if (_cellTemplate == null)
				_cellTemplate = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Editor/Windows/CaffeineWindow/NodeCell.uxml");
			if (_cellTemplate == null) return;

			ResetView();
			
			// Initial values
			SetRootView();
		}

		private void SetRootView()
		{
			_displayedNodes.Clear();
			// The list is sorted by name. _displayedNodes is filled before any cell is added, so
			// the reuse checks in AddNodeToView see the full set.
			_templates = Nodes.TemplateNodes.OrderBy(n => n.Name).ToList();
			_displayedNodes.AddRange(_templates);

			if (_templates != null)
			{
				foreach (var node in _templates)
				{
					AddNodeToView(node);
				}
			}

			// An empty list shows one of two messages, depending on whether NodesUpdater is still
			// updating.
			if (_templates?.Count <= 0)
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
			
			// If the installed filter is applied, set the filter to show the installed nodes only.
			if (_installedToggle.value)
			{
				// Reapplies the installed-only filter after a rebuild, so a refresh keeps what the
				// toggle shows.
				FilterOnInstalled(true);
			}
		}

		private void ResetView()
		{
			if (_subHeaderElement != null)
			{
				_subHeaderElement.style.display = DisplayStyle.None;
			}

			if (_subTitleText != null)
			{
				_subTitleText.text = "";
			}

			DisableSearchField(false);
			// Clearing _reusableCells together with the container means no cell survives a reset;
			// the next fill clones new ones.
			_templates.Clear();
			_reusableCells.Clear();
			// Removes every cloned cell tree from the visual hierarchy.
			_contentView.Clear();
			_displayedNodes.Clear();
		}

		private void DisableSearchField(bool yes)
		{
			if (_filterInput == null || _clearFilterButton == null)
			{
				return;
			}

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

		private void AddNodeToView(Node node)
		{
			if (_contentView == null || node == null) return;

			// Cells are tried in this order: one already bound to a node with the same Id, then
			// one with no node, then one whose node is no longer in _displayedNodes, and only then
			// a fresh clone added to both _contentView and _reusableCells.
			var existingNodeCell = _reusableCells
				.FirstOrDefault(nC => nC._node != null && nC._node.Id == node.Id);

			// First, see if we've already created a NodeCell for the node before and can reuse it.
			if (existingNodeCell != null)
			{
				// The style display gets hidden during Update before being enabled again here so it shows up in a new place.
				// Get rid of the placeholder that we hide it with during update.
				existingNodeCell._element.style.display = DisplayStyle.Flex;
				return;
			}
			else
			{
				// If we can't re-use one, see if there's an unused one to use again.
				var unusedNodeCell = _reusableCells.FirstOrDefault(cell => cell._node == null);

				if (unusedNodeCell != null)
				{
					unusedNodeCell.UpdateWithNode(node);
				}
				else
				{
					// If we can't re-use one that's got a node, see if there's one with a node not currently being displayed so it can be reused.
					var oldNodeCell = _reusableCells.FirstOrDefault(cell =>
						cell._node != null && _displayedNodes.All(dN => dN.Id != cell._node.Id));

					// If we can use an old one, reuse it.
					if (oldNodeCell != null)
					{
						oldNodeCell.UpdateWithNode(node);
					}
					else
					{
						// If we have neither an unused, nor obsolete old ones to reuse, create a new one and add it to the list.
						var newCell = _cellTemplate.CloneTree();
						var nodeCell = new NodeCell(node, newCell, this, false);
						_reusableCells.Add(nodeCell);
						_contentView.Add(newCell);
					}
				}
			}
		}

		private void ShowSubTitle(bool yes)
		{
			if (_subHeaderElement == null) return;
			// The subheader holds the subtitle label, so showing or hiding it also shows or hides
			// the message.
			_subHeaderElement.style.display = yes ? DisplayStyle.Flex : DisplayStyle.None;
		}

		private void SetSubTitleText(string text)
		{
			// A null text is ignored, so the label keeps its current message.
			if (_subTitleText == null || text == null)
			{
				return;
			}

			_subTitleText.text = text;
		}

		private void NewTemplateButtonSelected()
		{
			TemplateCreate.NewTemplateCreate();
		}

		private static CourseCreate _courseCreate;

		private void FilterValueChanged(ChangeEvent<string> value)
		{
			// Clearing the search text rebuilds the full, name-sorted list through Update.
			if (string.IsNullOrEmpty(value.newValue))
			{
				_currentSearchFilterContents = "";
				Update();
			}
			else
			{
				ApplySearchValue(value.newValue);
			}
		}

		private void ApplySearchValue(string value)
		{
			// Both sides are lowercased, so the match ignores case: "intro" matches a template
			// named "Unity Intro". Matches keep the order of Nodes.TemplateNodes and are not
			// sorted by name.
			_currentSearchFilterContents = value.ToLower();
			// Clearing fires OnModified, which hides every cell before the matches are shown
			// again.
			_displayedNodes.Clear();
			var fN = Nodes.TemplateNodes
				.Where(n => n.Name.ToLower().Contains(_currentSearchFilterContents))
				.ToList();
			_displayedNodes.AddRange(fN);
			SetFilteredList(fN);
			// Returns the scroll view to the top, so the first match is visible.
			_scrollView.scrollOffset = new UnityEngine.Vector2(0, 0);
		}

		private void SetFilteredList(List<Node> filteredNodes)
		{
			_displayedNodes.AddRange(filteredNodes);
			foreach (var node in filteredNodes)
			{
				// Each node goes through the reuse logic in AddNodeToView, which shows an existing
				// cell or binds or creates one.
				AddNodeToView(node);
			}
		}

		private void InstalledToggleChanged(ChangeEvent<bool> value)
		{
			FilterOnInstalled(value.newValue);
		}

		private void FilterOnInstalled(bool installed)
		{
			if (installed)
			{
				ShowSubTitle(true);
				// Installed mode disables the search controls but keeps
				// _currentSearchFilterContents, so the search can be restored when the toggle is
				// turned off.
				DisableSearchField(true);
				_displayedNodes.Clear();
				var iN = Nodes.TemplateNodesInstalled()
					.OrderBy(n => n.Name)
					.ToList();
				// Installed nodes are sorted by name; with none, only the "No Installed Templates"
				// subtitle shows, because every cell was hidden when _displayedNodes was cleared.
				if (iN?.Count <= 0)
				{
					SetSubTitleText("No Installed Templates");
				}
				else
				{
					SetSubTitleText("Installed Templates");
					SetFilteredList(iN);
				}
			}
			else
			{
				ShowSubTitle(false);
				DisableSearchField(false);
				// Leaving installed mode brings back either the full list or the previous search
				// results.
				if (string.IsNullOrEmpty(_currentSearchFilterContents))
				{
					Update();
				}
				else
				{
					ApplySearchValue(_currentSearchFilterContents);
				}
			}
		}

		public void RefreshUI()
		{
			// Update is queued on EditorApplication.delayCall, so it runs on a later editor update
			// rather than inside the current call.
			EditorApplication.delayCall += Update; //we have to wait for the nodes to load...
		}

		public void CategorySelected(Node categoryNode)
		{
		
		}

		public void NodeSelectedForPublish(Node Node)
		{
		}
	}

	public class UserView : IView
	{
		private readonly CaffeineWindow _window;
		private readonly VisualElement _root;
		private readonly Label _emailLabel;
		private readonly Label _firstNameLabel;
		private readonly Label _lastNameLabel;
		private readonly Button _logoutButton;
		private DisplayStyle _defaultInfoStyle;
		private DisplayStyle _defaultLoginStyle;

		public UserView(VisualElement element, CaffeineWindow window)
		{
			_window = window;
			_root = element;

			_emailLabel = _root.Q<Label>("EmailValue");
			_firstNameLabel = _root.Q<Label>("FirstNameValue");
			_lastNameLabel = _root.Q<Label>("LastNameValue");
			_logoutButton = _root.Q<Button>("LogoutButton");
			if (_logoutButton != null)
			{
				_logoutButton.clicked += Logout;
			}
		}

		/// <summary>
		/// Copies Email, FirstName and LastName from Session.JwtClaims into the labels that exist;
		/// call it once the session holds claims.
		/// </summary>
		public void SetupUserPage()
		{
			if (_emailLabel != null)
			{
				_emailLabel.text = Session.JwtClaims.Email;
			}

			if (_firstNameLabel != null)
			{
				_firstNameLabel.text = Session.JwtClaims.FirstName;
			}

			if (_lastNameLabel != null)
			{
				_lastNameLabel.text = Session.JwtClaims.LastName;
			}
		}

		private void Logout()
		{
			// Logout is handled by the window; this view only forwards the button click.
			_window.Logout();
		}

		public void Show()
		{
			if (_root != null)
			{
				_root.style.display = DisplayStyle.Flex;
			}
		}

		public void Hide()
		{
			if (_root != null)
			{
				_root.style.display = DisplayStyle.None;
			}
		}

		public void ToggleFoldoutState()
		{
		}
	}
}
