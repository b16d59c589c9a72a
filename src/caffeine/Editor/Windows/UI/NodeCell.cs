/*
 * Drives one card in the editor's course gallery: it binds a Node to a UI template element, works
 * out whether the node is installed locally, has an update or is missing its scene, and sets
 * border colour, tooltip, options menu and click handlers to match. UpdateUI is the single refresh
 * path. It clears earlier handlers and options in ResetState, then DetectAvailableOptions fills
 * _loadedNode, _sceneFileFound and _installed, which the status, tooltip and click wiring read
 * afterwards. Menu choices and clicks are deferred through EditorApplication.delayCall into
 * install, update, reimport, uninstall, publish, template-copy or settings flows. These end by
 * opening the node's scene or asking the parent view to refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Helpers;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Views;
using Caffeine.Editor.Views.Courses;
using Caffeine.Editor.Windows.UI;
using Caffeine.Runtime.Core.Models;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.SceneManagement;


namespace Caffeine.Editor.Windows.UI
{
    using Nodes = Caffeine.Editor.Utilities.Nodes;
    /// <summary>
    /// One card bound to a single Node. The same instance is reused for other nodes through
    /// UpdateWithNode, so all per-node state is recomputed on each UpdateUI.
    /// </summary>
    public class NodeCell
    {
        /// <summary>
        /// Owner view that receives category selection, publish selection and refresh requests from
        /// this card.
        /// </summary>
        private INodeCell _parentView;

        /// <summary>
        /// Node the card displays. In publish mode it is derived from the loaded node passed in,
        /// otherwise it is the node passed in directly.
        /// </summary>
        public Node _node;
        
        /// <summary>
        /// Local installed record for _node, or null when nothing is installed.
        /// DetectAvailableOptions re-reads it on every UpdateUI, and it is compared against _node
        /// to detect updates.
        /// </summary>
        private Node _loadedNode;

        /// <summary>
        /// Root element of the card template. Children are looked up by name from it, and the
        /// tooltip is added to it.
        /// </summary>
        public VisualElement _element;
        private VisualElement _contentImage;
        private VisualElement _contentVisual;
        private VisualElement _footerVisual;

        private Label _nodeName;
        private Button _optionsButton;
        private Button _nodeContentButton;
        private Button _nodeFooterButton;

        /// <summary>
        /// True when CourseHelper reports a local scene for the node. It is set in
        /// DetectAvailableOptions and decides the missing-scene state, Reimport/Uninstall options
        /// and file deletion.
        /// </summary>
        private bool _sceneFileFound;
        /// <summary>
        /// Only assigned when _sceneFileFound is true, and used by reimport and uninstall to remove
        /// the scene.
        /// </summary>
        private string _sceneFilePath;
        
        /// <summary>
        /// Holds the import started by DownloadAndLaunch.
        /// </summary>
        private Import _courseImport;
        
        /// <summary>
        /// Publish mode. Clicks publish instead of open, Install/Reimport/Uninstall/New Course are
        /// not offered, and the tooltip is shown for every non-category type.
        /// </summary>
        private bool _markedForPublish;

        //states
        private const string _updateAvailable = "Scene Update Available";
        /// <summary>
        /// Tooltip texts chosen by GetTooltipTextForStatusOfNode; _updateAvailable, _readyToOpen
        /// and _needsInstalled are not referenced in this class.
        /// </summary>
        private const string _sceneFileMissing = "Scene File Missing";
        private const string _readyToOpen = "Scene Is Ready To Open";
        private const string _needsInstalled = "Scene Needs Installed";
        private const string _clickToOpen = "Click To Open";
        private const string _clickToPublish = "Click To Publish";

        /// <summary>
        /// Handlers are stored as fields so ResetState can unsubscribe the exact same delegate
        /// instances; a freshly created lambda or method-group delegate would not match a
        /// field-held lambda.
        /// </summary>
        private Action _categorySelectedAction;
        private Action _optionsAction;
        private Action _categoryOptionsAction;
        private Action _courseOrTemplateOpenAction;
        private Action _courseOrTemplatePublishAction;

        /// <summary>
        /// Options shown by the generic dropdown, rebuilt on each UpdateUI after ResetState clears
        /// it.
        /// </summary>
        private List<string> _defaultOptions = new List<string>();
        /// <summary>
        /// Replaced in the constructor with the template's own background, and restored by
        /// ClearImage between nodes.
        /// </summary>
        private StyleBackground _defaultStyleBackground = (Texture2D)null;

        /// <summary>
        /// Border colours applied by the four SetBorderColorsFor* methods, one per node state.
        /// </summary>
        private Color _defaultBorderColor = new Color(0.47843137f, 0.47843137f, 0.47843137f, 1f);
        private Color _yellowBorderColor = new Color(1f, 0.8392157f, 0.3019608f, 1f);
        private Color _redBorderColor = new Color(1f, 0.3529412f, 0.3529412f, 1f);
        private Color _greenBorderColor = new Color(0.4f, 0.84313726f, 0.47843137f, 1f);

        /// <summary>
        /// True only when both a local scene and a loaded node exist. It gates whether content and
        /// footer clicks open or publish the node.
        /// </summary>
        public bool _installed;
        /// <summary>
        /// Written as a side effect of UpdateAvailable.
        /// </summary>
        public bool _updates;

        /// <summary>
        /// Hover handlers kept as fields so the same instances can be registered in
        /// SetToolTipForNode and unregistered in ResetState.
        /// </summary>
        private EventCallback<MouseEnterEvent> _mouseEnterCallback;
        private EventCallback<MouseLeaveEvent> _mouseLeaveCallback;

        /// <summary>
        /// Static, so it is shared by every card. The completion callback in CopyTemplateSelected
        /// reads this field, which holds the most recently created template window.
        /// </summary>
        private static CourseCreateWithTemplate _courseCreateWithTemplate;
        
        //constructor
        public NodeCell(Node node, VisualElement element, INodeCell view, bool markedForPublish)
        {
            // If the node, element or view is null, nothing is initialised and the card is left
            // untouched. In publish mode the node argument is treated as a loaded node and the
            // displayed node is looked up from it.
            if (node != null && element != null && view != null)
            {
                if (markedForPublish)
                {
                    _loadedNode = node;
                    _node = Nodes.GetNodeFromLoadedNode(_loadedNode);
                }
                else
                {
                    _node = node;
                }
                _element = element;
                _parentView = view;

                _markedForPublish = markedForPublish;

                //base style
                _element.style.marginLeft = 5;
                _element.style.marginRight = 5;
                _element.style.marginBottom = 10;
                _element.style.width = 200;
                _element.style.height = 150;

                // Children are looked up by name in the template. Any that are missing stay null,
                // and later code checks most of them before use.
                VisualElement contentImage = _element.Q<VisualElement>("NodeImage");
                Label nodeName = _element.Q<Label>("NodeName");
                Button optionsButton = _element.Q<Button>("OptionsButton");
                VisualElement nodeContent = _element.Q<VisualElement>("NodeContent");
                VisualElement nodeFooter = _element.Q<VisualElement>("NodeFooter");
                Button nodeContentButton = _element.Q<Button>("NodeContentButton");
                Button nodeFooterButton = _element.Q<Button>("NodeFooterButton");

                if (nodeContent != null)
                {
                    _contentVisual = nodeContent;
                }
                if (nodeFooter != null)
                {
                    _footerVisual = nodeFooter;
                }
                if (contentImage != null)
                {
                    _contentImage = contentImage;
                    
                    if (_contentImage != null) // set default img
                    {
                        // Captures the template's initial background so ClearImage can restore it
                        // after a snapshot has been shown.
                        _defaultStyleBackground = _contentImage.style.backgroundImage;
                    }
                }
                if (nodeName != null)
                {
                    _nodeName = nodeName;
                }
                if (nodeContentButton != null)
                {
                    _nodeContentButton = nodeContentButton;
                }
                if (nodeFooterButton != null)
                {
                    _nodeFooterButton = nodeFooterButton;
                }
                if (optionsButton != null)
                {
                    _optionsButton = optionsButton;
                    // The options button is always styled as a link, unlike the content and footer
                    // buttons, which only get the class when they are clickable.
                    _optionsButton.AddToClassList("node-link");
                }

                // The lambda reads _node when clicked, so after UpdateWithNode it selects the new
                // node without being rebuilt.
                _categorySelectedAction = () => _parentView.CategorySelected(_node);
                _courseOrTemplateOpenAction = OpenOptionSelected;
                _courseOrTemplatePublishAction = PublishOptionSelected;
                _optionsAction = SetupOptionsDropdown;
                _categoryOptionsAction = SetupCategoryOptionsDropdown;

                _mouseEnterCallback = ShowTooltip;
                _mouseLeaveCallback = HideTooltip;

                if (_node != null)
                {
                    UpdateUI();
                }
                else
                {
                    // A publish-mode lookup that yields no node hides the card instead of showing
                    // stale content.
                    _element.style.display = DisplayStyle.None;
                }
            }
        }

        /// <summary>
        /// Rebinds the card to another node. A null argument is ignored and keeps the current
        /// binding.
        /// </summary>
        public void UpdateWithNode(Node node)
        {
            if (node != null)
            {
                // Restores the default image first, so the previous node's snapshot is not shown
                // while the new one loads.
                ClearImage();
                if (_markedForPublish)
                {
                    _loadedNode = node;
                    _node = Nodes.GetNodeFromLoadedNode(_loadedNode);
                }
                else
                {
                    _node = node;
                    // Clears the old record so the new node starts without one;
                    // DetectAvailableOptions looks it up again during UpdateUI.
                    _loadedNode = null;
                }
                if (_node != null)
                {
                    UpdateUI();
                }
                else
                {
                    _element.style.display = DisplayStyle.None;
                }
            } 
        }

        /// <summary>
        /// Undoes everything UpdateUI wires up, so repeated refreshes do not stack click or hover
        /// handlers or duplicate menu entries. Removing a delegate that was never added is a no-op,
        /// so every handler can be removed unconditionally.
        /// </summary>
        private void ResetState()
        {
            // Content and footer handlers are only removed when both buttons exist, matching how
            // UpdateUI only adds them when both exist.
            if (_nodeContentButton != null && _nodeFooterButton != null)
            {
                _nodeContentButton.RemoveFromClassList("node-link");
                _nodeContentButton.clicked -= _categorySelectedAction;
                _nodeContentButton.clicked -= _courseOrTemplateOpenAction;
                _nodeContentButton.clicked -= _courseOrTemplatePublishAction;
                _nodeFooterButton.RemoveFromClassList("node-link");
                _nodeFooterButton.clicked -= _categorySelectedAction;
                _nodeFooterButton.clicked -= _courseOrTemplateOpenAction;
                _nodeFooterButton.clicked -= _courseOrTemplatePublishAction;
            }
            
            if (_optionsButton != null)
            {
                _optionsButton.clickable.clicked -= _optionsAction;
                _optionsButton.clickable.clicked -= _categoryOptionsAction;
            }
            if (_nodeName != null)
            {
                _nodeName.UnregisterCallback(_mouseEnterCallback);
                _nodeName.UnregisterCallback(_mouseLeaveCallback);
            }
            if (_contentVisual != null)
            {
                _contentVisual.UnregisterCallback(_mouseEnterCallback);
                _contentVisual.UnregisterCallback(_mouseLeaveCallback);
            }

            VisualElement tooltip = _element.Q<VisualElement>("ToolTip");
            // Removing the tooltip makes AddTooltip build a fresh one with new text on the next
            // SetToolTipForNode.
            tooltip?.RemoveFromHierarchy();
            _defaultOptions.Clear();
        }

        /// <summary>
        /// Full refresh: reset, recompute state and options, then apply border, tooltip, icon,
        /// click wiring and image in that order. The status steps depend on fields set in
        /// DetectAvailableOptions.
        /// </summary>
        public void UpdateUI()
        {
            ResetState();
            
            if (_node != null && _element != null)
            {
                _element.style.display = DisplayStyle.Flex;
                _nodeName.text = _node.Name;
                
                // Not awaited. Its code up to the first await runs now, so _loadedNode,
                // _sceneFileFound and _installed are set before the steps below. When no loaded
                // node exists but a scene does, the rest of the options list is filled after the
                // awaited write finishes.
                DetectAvailableOptions();
                
                UpdateCourseStatusUI();
                SetToolTipForNode();

                // Categories get a folder icon and a settings-only menu, and clicking their body
                // selects the category in the parent view. All other types get the generic menu.
                if (_node.MetaData.DataType.ToLower() == "category")
                {
                    _optionsButton.style.backgroundImage =
                        new StyleBackground((Texture2D)TextureUtility.GetFolderTexture());
                    if (_optionsButton != null)
                    {
                        _optionsButton.clicked += _categoryOptionsAction;
                    }

                    if (_nodeContentButton != null && _nodeFooterButton != null)
                    {
                        _nodeContentButton.AddToClassList("node-link");
                        _nodeFooterButton.AddToClassList("node-link");
                        _nodeContentButton.clicked += _categorySelectedAction;
                        _nodeFooterButton.clicked += _categorySelectedAction;
                    }
                }
                else
                {
                    _optionsButton.style.backgroundImage =
                        new StyleBackground((Texture2D)TextureUtility.GetOptionsTexture());
                    if (_optionsButton != null)
                    {
                        _optionsButton.clicked += _optionsAction;
                    }

                    // Uninstalled items get no body click, and are only reachable through the
                    // Install option in the menu.
                    if (_installed)
                    {
                        if (_nodeContentButton != null && _nodeFooterButton != null)
                        {
                            _nodeContentButton.AddToClassList("node-link");
                            _nodeFooterButton.AddToClassList("node-link");
                            if (_markedForPublish)
                            {
                                _nodeContentButton.clicked += _courseOrTemplatePublishAction;
                                _nodeFooterButton.clicked += _courseOrTemplatePublishAction;
                            }   
                            else
                            {
                                _nodeContentButton.clicked += _courseOrTemplateOpenAction;
                                _nodeFooterButton.clicked += _courseOrTemplateOpenAction;
                            }                            
                        }
                    }
                }
                
                // Not awaited. The snapshot arrives later, and RefreshContentTexture discards it
                // if the card has been rebound meanwhile.
                RefreshContentTexture(_node);
            }
        }
        
        //Galleries async img pull
        private async Task RefreshContentTexture(Node requestingNode)
        {
            // The snapshot request receives the whole card. After the await, the node captured at
            // call time is compared with the current one. For example, if the card showed A, then
            // UpdateWithNode(B) ran before A's image arrived, the ids differ and A's image is
            // dropped.
            Texture nodeImage = await TextureUtility.GetSnapshotForNode(this);

            if(requestingNode.Id != _node.Id)
            {
                return;
            }

            if(nodeImage != null)
            {
                // The background is assigned on the next editor update rather than directly in the
                // continuation.
                EditorApplication.delayCall += () => {
                    _contentImage.style.backgroundImage = new StyleBackground((Texture2D)nodeImage);
                };
            }
        }

        /// <summary>
        /// Resets the image to the background captured from the template, or to null if the
        /// template had no image element.
        /// </summary>
        public void ClearImage()
        {
            if (_contentImage != null)
            {
                _contentImage.style.backgroundImage = _defaultStyleBackground;
            }
        }

        //options logic
        private void SetupOptionsDropdown()
        {
            // The dropdown is anchored to the options button's world rectangle and lists the
            // options collected for the current node.
            FloatingDropdownWindow.ShowDropdown(_optionsButton.worldBound, _defaultOptions, OptionSelected);
        }

        /// <summary>
        /// Categories only offer Settings, which routes through the same OptionSelected switch.
        /// </summary>
        private void SetupCategoryOptionsDropdown()
        {
            List<string> options = new List<string>{ "Settings" };
            FloatingDropdownWindow.ShowDropdown(_optionsButton.worldBound, options, OptionSelected);
        }
        
        /// <summary>
        /// Text depends only on whether a loaded record and a local scene exist. A missing loaded
        /// record gives an empty string, and SetToolTipForNode then adds no tooltip.
        /// </summary>
        private string GetTooltipTextForStatusOfNode()
        {
            if (_loadedNode != null && _sceneFileFound)
            {
                return _markedForPublish ? _clickToPublish : _clickToOpen;
            }
            else if (_loadedNode != null && !_sceneFileFound)
            {
                return _sceneFileMissing;
            }
            else
            {
                return "";
            }
        }
        
        /// <summary>
        /// Picks one border state in priority order: category or not installed gives default,
        /// installed without a scene gives missing, newer online export gives update, and anything
        /// else gives installed.
        /// </summary>
        private void UpdateCourseStatusUI()
        {
            if (_node.MetaData.DataType.ToLower() == "category")
            {
                SetBorderColorsForDefault();
            }
            else if (_loadedNode == null)
            {
                SetBorderColorsForDefault();
            }
            else if (_loadedNode != null && !_sceneFileFound) //installed but missing scene file
            {
                SetBorderColorsForMissing();
            }
            else if (UpdateAvailable()) //update is available
            {
                SetBorderColorsForUpdate();
            }
            else
            {
                SetBorderColorsForInstalled();
            }
        }

        /// <summary>
        /// True when the online node was exported after the installed copy. It also records the
        /// result in _updates.
        /// </summary>
        private bool UpdateAvailable()
        {
            if (_loadedNode == null || _node == null) return false;
            
            return _updates = _loadedNode.MetaData.LastExportOn < _node.MetaData.LastExportOn;
        }
        
        /// <summary>
        /// Each border setter does nothing unless both the footer and content elements were found
        /// in the template.
        /// </summary>
        private void SetBorderColorsForDefault()
        {
            if (_footerVisual == null || _contentVisual == null)
            {
                return;
            } 
            else
            {
                UpdateBorderColor(_footerVisual, _defaultBorderColor);
                UpdateBorderColor(_contentVisual, _defaultBorderColor);
            }
        }

        private void SetBorderColorsForUpdate()
        {
            if(_footerVisual == null || _contentVisual == null)
            {
                return;
            } 
            else
            {
                UpdateBorderColor(_footerVisual, _yellowBorderColor);
                UpdateBorderColor(_contentVisual, _yellowBorderColor);
            }

        }

        private void SetBorderColorsForMissing()
        {
            if(_footerVisual == null || _contentVisual == null)
            {
                return;
            } 
            else
            {
                UpdateBorderColor(_footerVisual, _redBorderColor);
                UpdateBorderColor(_contentVisual, _redBorderColor);
            }
        }

        private void SetBorderColorsForInstalled()
        {
            if(_footerVisual == null || _contentVisual == null)
            {
                return;
            } 
            else
            {
                UpdateBorderColor(_footerVisual, _greenBorderColor);
                UpdateBorderColor(_contentVisual, _greenBorderColor);
            }  
        }

        /// <summary>
        /// Only the left border colour is compared. When it already matches, all four sides are
        /// left as they are and no style writes occur.
        /// </summary>
        private void UpdateBorderColor(VisualElement element, Color newColor)
        {
            if (element.style.borderLeftColor.value != newColor)
            {
                element.style.borderLeftColor = new StyleColor(newColor);
                element.style.borderRightColor = new StyleColor(newColor);
                element.style.borderTopColor = new StyleColor(newColor);
                element.style.borderBottomColor = new StyleColor(newColor);
            }  
        }

        //tool tip logic

        private void ShowTooltip(MouseEnterEvent evt)
        {
            // Categories never show a tooltip, even though they share the hover callbacks' element
            // wiring.
            if (_node.MetaData.DataType.ToLower() == "category") return;
            
            VisualElement tooltip = AddTooltip();
            tooltip.style.display = DisplayStyle.Flex;
            tooltip.MarkDirtyRepaint();
            
            //calcuate pos
            tooltip.RegisterCallback<GeometryChangedEvent>(e =>
            {
                // Calculate position for the tooltip dynamically based on element's size and actual width/height
                float left = (_element.resolvedStyle.width - tooltip.resolvedStyle.width) / 2; // Center horizontally
                // Centres the tooltip on the card, then lifts it 25 units. For example, a 200 by
                // 150 card with a 120 by 30 tooltip gives left (200-120)/2 = 40 and top (150-30)/2
                // - 25 = 35.
                float top = (_element.resolvedStyle.height - tooltip.resolvedStyle.height) / 2 - 25; // Slightly above in middle
                
                // Apply the position to the tooltip
                tooltip.style.left = left;
                tooltip.style.top = top;
            });
        }

        /// <summary>
        /// Returns the card's single tooltip, creating it on first use. An existing one is hidden
        /// before being returned, so callers decide when it becomes visible.
        /// </summary>
        private VisualElement AddTooltip()
        {
            VisualElement tooltip = _element.Q<VisualElement>("ToolTip");
            
            if (tooltip != null)
            {
                tooltip.style.display = DisplayStyle.None;
                tooltip.pickingMode = PickingMode.Ignore;
                return tooltip;
            } 
            else
            {
                //create tooltip
                VisualElement toolTip = new VisualElement()
                {
                    style =
                    {
                        backgroundColor = new StyleColor(new Color(0, 0, 0, 0.8f)),
                        unityTextAlign = TextAnchor.MiddleCenter
                    },
                    name = "ToolTip",
                    pickingMode = PickingMode.Ignore
                };
                Label toolTipLabel = new Label("")
                {
                    name = "TipLabel",
                    style = {
                        color = new StyleColor(new Color(1, 1, 1, 1))
                    },
                    pickingMode = PickingMode.Ignore
                };
                toolTip.Add(toolTipLabel);
                _element.Add(toolTip);
                
                toolTip.style.paddingTop = 5;
                toolTip.style.paddingBottom = 5;
                toolTip.style.paddingLeft = 10;
                toolTip.style.paddingRight = 10;
                // Absolute positioning takes the tooltip out of the card's layout, so the left and
                // top values set in ShowTooltip place it over the content.
                toolTip.style.position = Position.Absolute;
                toolTip.style.display = DisplayStyle.None;

                return toolTip;
            }
        }

        /// <summary>
        /// Only courses, course templates, or any node in publish mode get a status tooltip. Hover
        /// callbacks are registered only when there is text to show.
        /// </summary>
        private void SetToolTipForNode()
        {
            if (_node.MetaData.DataType.ToLower() == "course" ||
                _node.MetaData.DataType.ToLower() == "course_template" ||
                _markedForPublish)
            {
                string tooltipText = GetTooltipTextForStatusOfNode();

                if (String.IsNullOrEmpty(tooltipText)) return;

                VisualElement toolTip = AddTooltip();

                Label toolTipLabel = toolTip.Q<Label>("TipLabel");
                
                // Covers a tooltip element that exists without its label; this label is built
                // without PickingMode.Ignore.
                if (toolTipLabel == null)
                {
                    toolTipLabel = new Label("")
                    {
                        name = "TipLabel",
                        style = {
                            color = new StyleColor(new Color(1, 1, 1, 1))
                        }
                    };

                    toolTip.Add(toolTipLabel);
                }
                
                toolTipLabel.text = tooltipText;

                // Calculate tooltip size based on the label's width and height and some padding
                float padding = 20f; // Assuming 10px padding on each side
                // Sizes the box from the label plus fixed padding. For example, a 100 by 16 label
                // gives a 120 by 26 tooltip.
                float toolTipWidth = toolTipLabel.resolvedStyle.width + padding;
                float toolTipHeight = toolTipLabel.resolvedStyle.height + 10;

                toolTip.style.width = toolTipWidth;
                toolTip.style.height = toolTipHeight;
                
                if (_contentVisual != null)
                {
                    _contentVisual.RegisterCallback(_mouseEnterCallback); 
                    _contentVisual.RegisterCallback(_mouseLeaveCallback);
                }

                if (_nodeName != null)
                {
                    _nodeName.RegisterCallback(_mouseEnterCallback); 
                    _nodeName.RegisterCallback(_mouseLeaveCallback);
                }
            }
        }

        private void HideTooltip(MouseLeaveEvent evt)
        {
            // Leaves the tooltip visible while the pointer is still inside its world rectangle.
            // Otherwise it is hidden but stays in the hierarchy for the next hover.
            VisualElement tooltip = _element.Q<VisualElement>("ToolTip");

            // Only hide the tooltip if the mouse is not within the tooltip's bounds
            if (tooltip != null && !tooltip.worldBound.Contains(evt.mousePosition))
            {
                tooltip.style.display = DisplayStyle.None;
            }
        }

        //detect options menu content

        private async Task DetectAvailableOptions()
        {
            // Recomputes install state from scratch each refresh. _installed needs both a local
            // scene and a loaded record.
            _loadedNode = Nodes.GetLoadedNodeFrom(_node);
            _sceneFileFound = CourseHelper.Instance.IsSceneLocalForNode(_node);
            _installed = _sceneFileFound && _loadedNode != null;

            // Evaluated before any await, so if a loaded record is written below, this stays false
            // for the rest of this pass.
            bool shouldUpdate = UpdateCheck();
            
            if (_loadedNode != null)
            {
                if (shouldUpdate)
                {
                    _defaultOptions.Add("Update");
                }
            }
            else
            {
                // A scene with no loaded record gets a record written from the online node, so
                // later status checks treat it as installed. Install is still listed for this
                // pass.
                if (_sceneFileFound)
                {
                    //pull in node data as loaded node
                    await _node.WriteLoadedNodeAsync();
                    _loadedNode = Nodes.GetLoadedNodeFrom(_node);
                }

                if (!_markedForPublish)
                {
                    _defaultOptions.Add("Install");
                }
            }

            // Option table, in the order added. Example: an installed course in normal mode with
            // no newer export yields Reimport, Uninstall, Settings. With a newer export it yields
            // Update, Uninstall, Settings.
            if (_sceneFileFound)
            {
                _sceneFilePath = CourseHelper.Instance.GetScenePathForNode(_node);

                if (!_markedForPublish)
                {
                    if (!shouldUpdate)
                    {
                        _defaultOptions.Add("Reimport");
                    }
                    _defaultOptions.Add("Uninstall");
                }
            }
            else
            {
                // A loaded record without its scene still offers Reimport, so the content can be
                // restored, but not Uninstall.
                if (!_markedForPublish && _loadedNode != null)
                {
                    if (!shouldUpdate)
                    {
                        _defaultOptions.Add("Reimport");
                    }
                }
            }

            // Only non-publish course templates can spawn a new course. Settings is appended last
            // for every node.
            if (_node?.MetaData?.DataType.ToLower() == "course_template" && !_markedForPublish)
            {
                _defaultOptions.Add("New Course");
            }

            _defaultOptions.Add("Settings");
        }
        
        //actions based on options menu content

        private void OptionSelected(string optionName)
        {
            // Each choice is queued on EditorApplication.delayCall, so its dialogs run on the next
            // editor update after the dropdown callback has returned. Unknown names are ignored.
            switch (optionName)
            {
                case "Reimport":
                    EditorApplication.delayCall += Reimport;
                    break;
                case "Install":
                    EditorApplication.delayCall += InstallCourse;
                    break;
                case "Update":
                    EditorApplication.delayCall += UpdateCoursePressed;
                    break;
                case "Uninstall":
                    EditorApplication.delayCall += UninstallCourse;
                    break;
                case "New Course":
                    EditorApplication.delayCall += CopyTemplateSelected;
                    break;
                case "Settings":
                    EditorApplication.delayCall += SettingsWasSelected;
                    break;
            }
        }
        
        /// <summary>
        /// With no loaded metadata nothing is installed, so there is nothing to update.
        /// </summary>
        private bool UpdateCheck()
        {
            //no loaded node, never installed, no update available
            if (_loadedNode?.MetaData == null)
            {
                return false;
            }
            else {
                // The ?. operators make this a lifted comparison, which yields false when either
                // export time is missing.
                return _node.MetaData?.LastExportOn > _loadedNode.MetaData?.LastExportOn; //ignores null since _loadedNode could explode
            }
        }
        
        /// <summary>
        /// Body-click handler for installed items in normal mode; it defers the open so the
        /// confirmation dialog runs outside the click event.
        /// </summary>
        private void OpenOptionSelected()
        {
            EditorApplication.delayCall += LoadCourse;
        }

        private void PublishOptionSelected()
        {
            EditorApplication.delayCall += PublishWasSelected;
        }
        
        /// <summary>
        /// Opening replaces the current scene with OpenSceneMode.Single, hence the confirmation.
        /// Cancel leaves everything unchanged.
        /// </summary>
        private void LoadCourse()
        {
            string message = "Opening will clear your current scene. Please remember to save.";
            bool proceed = EditorUtility.DisplayDialog(
                "Warning!",
                message,
                "Continue",
                "Cancel");

            if (proceed)
            {
                LoadCoursePressed();
            }
        }

        /// <summary>
        /// Install and update both go through DownloadAndLaunch's version and pipeline checks.
        /// </summary>
        private void InstallCourse()
        {
            DownloadAndLaunch();
        }

        /// <summary>
        /// Reimport is also reached from PublishWasSelected, so it always asks for its own
        /// confirmation.
        /// </summary>
        private void Reimport()
        {
            string message = "Your about to reset your local scene data. Are you sure you want to continue?";
            if (EditorUtility.DisplayDialog("Warning!", message, "Continue", "Cancel"))
            {
                ResetAndImport();
            }
        }

        /// <summary>
        /// Removes the loaded record and, when one was found, the scene file, then downloads again.
        /// Any exception from the file delete is discarded and the import still proceeds.
        /// </summary>
        private void ResetAndImport()
        {
            _loadedNode?.DeleteLoadedNode();

            if (_sceneFileFound)
            {
                try
                {
                    File.Delete(_sceneFilePath);
                }
                catch (Exception)
                {
                    
                }
            }
            DownloadAndLaunch();
        }

        /// <summary>
        /// Opens the template-based course creation window. When it completes, the new node is
        /// loaded and the shared window is closed.
        /// </summary>
        private void CopyTemplateSelected()
        {
            _courseCreateWithTemplate = CourseCreateWithTemplate.NewCourseCreate(_node, () =>
            {
                QuickLoadCourseForNode(_courseCreateWithTemplate.NewNode);
            });
        }

        /// <summary>
        /// With a newer online export, the Download answer (the dialog's true result) runs
        /// Reimport. Proceed publishes the installed copy as it is. Without an update, it publishes
        /// directly.
        /// </summary>
        private void PublishWasSelected()
        {
            if (UpdateAvailable())
            {
                bool proceed = EditorUtility.DisplayDialog(
                    "Update", 
                    "There is a newer version online. Would you like to proceed or download the newer version?", 
                    "Download", 
                    "Proceed");
                
                if (proceed)
                {
                    Reimport();
                }
                else
                {
                    _parentView.NodeSelectedForPublish(_loadedNode);
                }
            }
            else
            {
                _parentView.NodeSelectedForPublish(_loadedNode);   
            }
        }

        /// <summary>
        /// Stops when there is no node or its data type is empty. Otherwise it asks before handing
        /// off to the external browser.
        /// </summary>
        private void SettingsWasSelected()
        {
            if (_node == null) return;
            
            string nodeDataType = _node.MetaData.DataType;

            if (string.IsNullOrEmpty(nodeDataType)) return;
            
            string message = "Your about to open an external browser to view \"" + _node?.Name + "\".";
            bool proceed = EditorUtility.DisplayDialog("Settings", message, "Ok", "Cancel");
        
            if (proceed)
            {
                OpenNodeSettings();
            }
        }

        private void OpenNodeSettings()
        {
            if (_node == null) return;
            string path;
            
            // The admin edit URL is the configured base, the edit path and the node id. When the
            // session has a refresh token, it is appended as a final path segment.
            if (string.IsNullOrEmpty(Caffeine.Auth.Tools.Session.JwtToken.RefreshToken))
            {
                path  = Caffeine.Runtime.Core.Config.Config.AdminURL + Caffeine.Runtime.Core.Config.Config.CourseEdit + _node.Id;
            }
            else
            {
                path = Caffeine.Runtime.Core.Config.Config.AdminURL + Caffeine.Runtime.Core.Config.Config.CourseEdit + _node.Id + "/" + Caffeine.Auth.Tools.Session.JwtToken.RefreshToken;
            }
            
            Application.OpenURL(path);
        }

        /// <summary>
        /// The record write is started but not awaited before the scene is loaded.
        /// </summary>
        private void QuickLoadCourseForNode(Node node)
        {
            node.WriteLoadedNodeAsync();
            LoadSceneForNode(node);
            CloseCreateWindow();
        }

        /// <summary>
        /// Closes whichever template window the shared static field currently holds.
        /// </summary>
        private static void CloseCreateWindow()
        {
            if (_courseCreateWithTemplate != null)
            {
                _courseCreateWithTemplate.Close();
            }
        }

        /// <summary>
        /// The record is removed immediately. The scene deletion, the swap to an empty scene when
        /// the deleted scene is the active one, and the parent refresh run on the next editor
        /// update. Without a local scene, no refresh is requested here.
        /// </summary>
        private void UninstallCourse()
        {
            string message = "Are you sure you want to uninstall " + _loadedNode?.Name + " locally with it's assets?";
            if (EditorUtility.DisplayDialog("Warning!", message, "Yes", "No"))
            {
                if (_loadedNode != null)
                {
                    _loadedNode?.DeleteLoadedNode();
                    _loadedNode = null;
                }
			
                if (_sceneFileFound)
                {
                    EditorApplication.delayCall += () =>
                    {
                        SceneHelper.DeleteSceneAtPath(_sceneFilePath);

                        // Paths are compared after deletion, so an open copy of the removed scene
                        // is replaced by a new empty scene instead of staying open.
                        if (SceneManager.GetActiveScene().path == _sceneFilePath)
                        {
                            EditorSceneManager.NewScene(NewSceneSetup.EmptyScene, NewSceneMode.Single);
                        }

                        _parentView?.RefreshUI();
                    };
                }
            }
        }
        
        private void LoadCoursePressed()
        {
            LoadSceneForNode(_node);
        }
        
        /// <summary>
        /// A menu Update on a copy that is already current does nothing, with no dialog.
        /// </summary>
        private void UpdateCoursePressed()
        {
            if(_loadedNode.MetaData.LastExportOn >= _node.MetaData.LastExportOn) return;
            
            string message = "You are about to update and overwrite your local copy with a newer version. Are you sure?";
            if (EditorUtility.DisplayDialog("Confirm", message, "Yes", "No"))
            {
                DownloadAndLaunch();
            }
        }
        
        /// <summary>
        /// async void, so callers cannot await it. Any exception in the checks, the record write or
        /// starting the import is caught here, logged, and followed by deletion of the node's
        /// loaded record.
        /// </summary>
        private async void DownloadAndLaunch()
        {
            try
            {
                // Content made in a newer editor than the running one needs a confirmation. An
                // empty or missing target version always prompts as unknown.
                string currentVersion = Application.unityVersion;
                string targetVersion = _node?.MetaData?.EditorVersion;

                if (!string.IsNullOrEmpty(targetVersion) && !string.IsNullOrEmpty(currentVersion))
                {
                    if (IsVersionOlder(currentVersion, targetVersion))
                    {
                        string message = "This content was created with Unity " + _node?.MetaData?.EditorVersion + ", importing into a lower Unity version is not supported and might cause unexpected issues. We recommend updating your Unity version. Are you sure you want to continue?";
                        if (!EditorUtility.DisplayDialog("Warning", message, "Yes", "No"))
                            return;
                    }
                }
                else
                {
                    string message = "This content was created with an unknown version of Unity. Importing this might lead to unexpected issues. Are you sure you want to continue?";
                    if (!EditorUtility.DisplayDialog("Warning", message, "Yes", "No"))
                        return;
                }

                // A missing pipeline name counts as built-in. Any other name, compared
                // case-insensitively, requires the URP package, which is offered for install
                // before continuing.
                string renderPipeline = _node?.MetaData?.RenderPipeLineName;

                if (string.IsNullOrEmpty(renderPipeline))
                {
                    renderPipeline = "built-in";
                }

                if (renderPipeline.ToLower() != "built-in")
                {
                    if (!PackageManagement.PipelinePackageManager.IsPackageInstalled("com.unity.render-pipelines.universal"))
                    {
                        string message = "This course requires the Universal Render Pipeline (URP) package to be installed. Would you like to install URP now?";
                        if (!EditorUtility.DisplayDialog("Warning", message, "Yes", "No"))
                            return;

                        PackageManagement.PipelinePackageManager.InstallPackage("com.unity.render-pipelines.universal", null);
                    }
                }

                // The loaded record is written before the import starts, and the import's
                // completion callback opens the scene.
                await _node.WriteLoadedNodeAsync();
                
                _courseImport = Import.NewImport(_node, () =>
                {
                    LoadSceneForNode(_node);
                });
            }
            catch (Exception)
            {
                Debug.Log("Failure to import content. Please check your internet connection and/or try restarting Unity.");
                _node.DeleteLoadedNode();
            }
        }
        
        /// <summary>
        /// Example: current 2021.1.5f1 against target 2022.3.10f1 parses to 2021.1.5 and 2022.3.10,
        /// so current is older and the warning appears.
        /// </summary>
        private bool IsVersionOlder(String currentVersion, String targetVersion)
        {
            var currentParsedVersion = ParseUnityVersion(currentVersion);
            var targetParsedVersion = ParseUnityVersion(targetVersion);

            return currentParsedVersion < targetParsedVersion;
        }

        /// <summary>
        /// Splits into at most three parts. Fewer than three gives 0.0.0, which compares as older
        /// than any parsed version. Non-numeric major or minor parts, or a revision with no leading
        /// digits, make int.Parse throw.
        /// </summary>
        private Version ParseUnityVersion(string version)
        {
            var parts = version.Split(new[] { '.' }, 3);
            if (parts.Length < 3) return new Version(0, 0, 0);
            // Keeps only the leading digits of the third part. For example, 10f1 becomes 10, so
            // the release suffix is ignored in the comparison.
            string revision = new string(parts[2].TakeWhile(char.IsDigit).ToArray()); // Remove release type suffix for comparison
            return new Version(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(revision));
        }

        /// <summary>
        /// Opens the node's scene on the next editor update and then refreshes the parent view.
        /// When the file is absent, it shows an error and refreshes immediately.
        /// </summary>
        private void LoadSceneForNode(Node node)
        {       
            var scenePath = CourseHelper.Instance.GetScenePathForNode(node);
            
            if (File.Exists(scenePath))
            {
                EditorApplication.delayCall += () =>
                {
                    EditorSceneManager.OpenScene(scenePath, OpenSceneMode.Single);

                    _parentView?.RefreshUI();
                };
            }
            else //no scene, alert the user
            {
                string message = "Unable to locate scene file for course " + _node.Name + ". Verify that a scene for the course exists.";
                EditorUtility.DisplayDialog("Error", message, "Close");
                _parentView?.RefreshUI();
            }
        }

        /// <summary>
        /// Public entry for delivering a snapshot to this card. A null texture is ignored, and no
        /// node-id check is made before the deferred assignment.
        /// </summary>
        public void OnSnapshotDownload(Texture snapshotTexture)
        {
            if (_node == null || _contentImage == null) return;
            
            if (snapshotTexture != null)
            {
                EditorApplication.delayCall += () =>
                {
                    _contentImage.style.backgroundImage = new StyleBackground((Texture2D)snapshotTexture);
                };
            }
        }
        
        private static string GetCallbackString<T>(string methodName)
        {
            return typeof(T).FullName + "." + methodName;
        }
    }
}
