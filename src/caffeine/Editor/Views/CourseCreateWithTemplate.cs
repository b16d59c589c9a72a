/*
 * Opens an editor window that creates a course from a template node. The user types a name, picks
 * a category from a hierarchical popup and presses Create. Create makes the course node, asks
 * Socket to copy the template into it and waits with a progress bar. It then updates and writes
 * the node and starts an Import whose callback finishes the flow. CaptureCategories flattens the
 * category tree into parallel lists for the popup. The window passes itself to the socket call and
 * waits on its public copyTaskFinished and copyProgress fields, while _creating keeps the form
 * disabled from the start of creation until ClearDownload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor;
using Caffeine.Editor.Helpers;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.UI;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Views.Courses;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Sockets;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Views
{
    public class CourseCreateWithTemplate : OdinEditorWindow
    {
        private static Rect _thisRect = new Rect(Vector2.zero, new Vector2(325, 175));
        
        [HideInInspector]
        [SerializeField]
        Node _templateNode;
        
        [HideInInspector]
        [SerializeField]
        Node _categoryNode = null;

        private List<Node> _categories;
        private string[] _categoryOptions;

        /// <summary>
        /// -1 means nothing is chosen yet: the popup shows blank and SetCategory ignores it.
        /// </summary>
        private int _selectedIndex = -1;
        
        [HideInInspector] public Node NewNode;
        
        /// <summary>
        /// Holds the running import until ClearDownload releases it.
        /// </summary>
        Import Import;

        /// <summary>
        /// Captured in Init during a GUI call on the editor's main thread and handed to the socket
        /// copy.
        /// </summary>
        static SynchronizationContext _context;
        
        /// <summary>
        /// Drives the disabled group around the whole form.
        /// </summary>
        bool _creating = false;
        
        /// <summary>
        /// Shown as the 0 to 1 value of the progress bar while the copy is awaited.
        /// </summary>
        [HideInInspector]
        public float copyProgress = 0f;
        [HideInInspector]
        public bool copyTaskFinished = false;

        private static GUIStyle _titleStyle;
        private static GUIStyle _submitStyle;
        private static GUIStyle _inputStyle;
        
        /// <summary>
        /// Absolute rect, because EditorGUI.Popup is placed by rect and not by GUILayout.
        /// </summary>
        private static Rect _popupRect;

        private static string _courseName;
        private bool _initialized = false;

        #region Utility Methods

        [NonSerialized] private static Action _completion = null;
        
        #endregion
        
        [OnInspectorInit]
        private void CaptureCategories()
        {
            var allNodes = Editor.Utilities.Nodes.Organizations != null ? Editor.Utilities.Nodes.CategoryNodes : new List<Node>();
            
            // Maps each parent id to its children, in the order they appear in allNodes.
            var childMap = new Dictionary<uint, List<Node>>();
            foreach (var node in allNodes)
            {
                if (node.ParentId.HasValue)
                {
                    if (!childMap.ContainsKey(node.ParentId.Value))
                        childMap[node.ParentId.Value] = new List<Node>();
                    
                    childMap[node.ParentId.Value].Add(node);
                }
            }
            
            _categories = new List<Node>();
            var categoryNames = new List<string>();
            foreach (var node in allNodes)
            {
                // Only nodes without a parent start a branch; a node whose parent id matches no
                // listed node is never reached and never shown.
                if (!node.ParentId.HasValue)
                {
                    AddCategoryName(node, categoryNames, "", childMap, _categories);
                }
            }
            // The lists stay parallel in depth-first order, so popup index i selects
            // _categories[i].
            _categoryOptions = categoryNames.ToArray();
        }
        
        private void AddCategoryName(
            Node node,
            List<string> categoryNames,
            string prefix,
            Dictionary<uint, List<Node>> childrenMap,
            List<Node> categorizedNodes)
        {
            const string FolderIcon = "📁";
            
            // Each level extends its parent's label: root "Science" gives "📁 Science", and its
            // child "Physics" gives "📁 Science -> 📁 Physics".
            string currentName = string.IsNullOrEmpty(prefix) ? $"{FolderIcon} {node.Name}" : $"{prefix} -> {FolderIcon} {node.Name}";
            categoryNames.Add(currentName);
            categorizedNodes.Add(node);

            // Recurses depth-first, so each parent comes right before its subtree.
            if (childrenMap.TryGetValue(node.Id, out var children))
            {
                foreach (var child in children)
                {
                    AddCategoryName(child, categoryNames, currentName, childrenMap, categorizedNodes);
                }
            }
        }

        public static CourseCreateWithTemplate NewCourseCreate(Node templateNode, Action completion)
        {
            // The template is checked here; the category is chosen later in the popup.
            if (templateNode == null || string.IsNullOrEmpty(templateNode.MetaData.DataType))
                return null;
            
            var window = GetWindowWithRect<CourseCreateWithTemplate>(_thisRect, true, "Create");
            window._templateNode = templateNode;
            _completion = completion;
            window.Show();
            return window;
        }

        private void Init()
        {
            _context = SynchronizationContext.Current;
            
            _titleStyle = new GUIStyle
            {
                alignment = TextAnchor.MiddleCenter,
                normal = new GUIStyleState { textColor = Color.white }
            };

            _courseName = string.Empty;

            _inputStyle = new GUIStyle(GUI.skin.textField)
            {
                fixedWidth = 275
            };

            _submitStyle = new GUIStyle(GUI.skin.button)
            {
                fixedWidth = 275,
                alignment = TextAnchor.MiddleCenter
            };
            // xPos = 325/2 - 137.5 = 25, which lines the popup up with the 275-pixel fields; it
            // sits at y 80 with size 275x40.
            var xPos = (_thisRect.width / 2) - 137.5f;
            _popupRect = new Rect(new Vector2(xPos, 80), new Vector2(275, 40));
            
            _initialized = true;
        }
        
        [OnInspectorDispose]
        private void Cleanup()
        {
            _titleStyle = null;
            _submitStyle = null;
            _inputStyle = null;
        }
        
        private void SetCategory() {
            // Guards against the initial -1 and against an index past the captured list.
            if (_selectedIndex >= 0 && _selectedIndex < _categories.Count) {
                _categoryNode = _categories[_selectedIndex];
            }
        }
        
        protected override void OnImGUI()
        {
            base.OnImGUI();
            
            if (!_initialized)
            {
                Init();
            }

            // While _creating is true, every control, including Create, is greyed out.
            EditorGUI.BeginDisabledGroup(_creating);
            GUILayout.BeginArea(_thisRect);
            GUILayout.BeginVertical();
            GUILayout.Space(10);
            GUILayout.Label("Course Name", _titleStyle);
            GUILayout.Space(5);
            
            GUILayout.BeginHorizontal();
            GUILayout.Space((_thisRect.width / 2) - 137.5f); 
            _courseName = GUILayout.TextField(_courseName, 255, _inputStyle);
            GUILayout.EndHorizontal();
            GUILayout.Space(10);
            
            GUILayout.BeginVertical();
            GUILayout.Label("Category", _titleStyle);
            GUILayout.Space(5);

            GUILayout.BeginHorizontal();
            GUILayout.Space((_thisRect.width / 2) - 137.5f);
            EditorGUI.BeginChangeCheck();
            // Drawn at _popupRect regardless of the surrounding layout, so the Space(50) below
            // reserves its room.
            _selectedIndex = EditorGUI.Popup(_popupRect, "", _selectedIndex, _categoryOptions);
            if (EditorGUI.EndChangeCheck()) {
                SetCategory();
            }
            GUILayout.EndHorizontal();
            
            GUILayout.EndVertical();
            
            GUILayout.Space(50);
            GUILayout.BeginHorizontal();
            GUILayout.Space((_thisRect.width / 2) - 137.5f); 
            if (GUILayout.Button("Create", _submitStyle))
            {
                // Subscribed as a method group, so CreatePressed runs after this GUI pass.
                EditorApplication.delayCall += CreatePressed;
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndArea();
            EditorGUI.EndDisabledGroup();
        }

        void CreatePressed()
        {
            if (!Session.Active)
            {
                EditorUtility.DisplayDialog("Error", "Unable to create course at this time. Please check your internet connection and try again.", "Ok");
                _completion = null;
                Close();
                return;
            }

            Create();
        }

        private async void Create()
        {
            // _creating becomes true only when both nodes are set, so a missing category leaves
            // the form usable.
            _creating = _templateNode != null && _categoryNode != null;
            
            // Nothing happens without both a template and a category, and _creating stays false,
            // keeping the form enabled.
            if (_templateNode != null && _categoryNode != null)
            {
                // Fixed at 0.5 because the creation request reports no progress.
                EditorUtility.DisplayProgressBar("Course Creation", "Please wait while your course is created...", 0.5f);
                Node result = await Editor.Utilities.Nodes.CreateNewCourseNode(_courseName, _categoryNode, _templateNode);
                if (result == null)
                {
                    EditorUtility.ClearProgressBar();
                    EditorUtility.DisplayDialog("Error", "Unable to create course at this time. Please check your internet connection and try again.", "Ok");
                    _completion = null;
                    Close();
                    return;
                }

                // Asks for the template's contents to be copied into the new course node.
                NodeCopy nodeCopyRequest = new NodeCopy()
                {
                    srcNodeID = _templateNode.Id,
                    destNodeID = result.Id
                };

                EditorUtility.ClearProgressBar();

                // Reset before starting the copy, so a flag left from an earlier run cannot end
                // the wait early.
                copyTaskFinished = false;
                copyProgress = 0;
                
                // The returned task is not awaited, so the method moves straight on to the wait
                // loop; the progress callback passed here does nothing.
                Socket.OpenSocketForNodeCopy(
                    nodeCopyRequest,
                    this,
                    (s) => {
                    },
                    _context).ConfigureAwait(true);

                // Waits on the calling thread, yielding each pass until the flag is set, redrawing
                // the progress bar each pass.
                while (!copyTaskFinished)
                {
                    EditorUtility.DisplayProgressBar("Copying", "Please wait while your assets are being copied", copyProgress);
                    // Yields back through the captured main-thread context, so the editor keeps
                    // running between progress bar redraws.
                    await Task.Yield();
                }
                
                EditorUtility.ClearProgressBar();

                // Set before the update so that the update sends it.
                result.MetaData.CourseAssemblyName = "Caffeine";
                NewNode = await result.UpdateNodeAsync();
                
                await NewNode.WriteLoadedNodeAsync();
                
                // Update our course node to ensure that, on any reload, we have all changes appropriately
                Editor.Nodes.CourseNodeUpdater.UpdateNode(NewNode);
                // ClearDownload is passed as the import's completion, so the form stays disabled
                // until the import calls it.
                Import = Import.NewImport(NewNode, ClearDownload);
            }
        }

        private void ClearDownload()
        {
            // Clears the progress bar, enables the form again, releases the import and notifies
            // the caller; the window itself stays open.
            EditorUtility.ClearProgressBar();
            _creating = false;
            Import = null;
            _completion?.Invoke();
        }
    }
}
