/*
 * Opens an editor window that takes a course name and creates a course node under a category node,
 * then fills in its metadata, sends it back, writes it locally and creates an empty scene for it.
 * NewCourseCreate opens the window only for a non-null category whose metadata has a DataType.
 * OnImGUI draws the name field inside a single-line scroll view and a Create button that defers
 * CreatePressed. CreatePressed runs these steps in order: create the node, set the assembly name
 * and a file-safe scene name, update it remotely, write it to disk, refresh CourseNodeUpdater,
 * create the scene, fix the scene's meta GUID, and invoke the callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Helpers;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.UI;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Sockets;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Views
{
    public class CourseCreate : OdinEditorWindow
    {
        private static Rect _thisRect = new Rect(Vector2.zero, new Vector2(325, 115));
        
        [HideInInspector]
        [SerializeField]
        Node _categoryNode = null;

        private System.Collections.Generic.List<Node> _categories;
        private string[] _categoryOptions;

        [HideInInspector] public Node NewNode;

        private static GUIStyle _titleStyle;
        private static GUIStyle _submitStyle;
        private static GUIStyle _inputStyle;

        private static string _courseName;
        private bool _initalized = false;

        #region Utility Methods

        [NonSerialized] private static Action _completion = null;

        private Vector2 _textScroll;
        
        #endregion

        [OnInspectorInit]
        private void CaptureCategories()
        {
            // If Organizations is null an empty list is used, so the loop below adds no options.
            _categories = Editor.Utilities.Nodes.Organizations != null ? Editor.Utilities.Nodes.CategoryNodes : new System.Collections.Generic.List<Node>();
            // A parallel array: _categoryOptions[i] is the name of _categories[i].
            _categoryOptions = new string[_categories.Count];
            for (int i = 0; i < _categories.Count; i++)
            {
                _categoryOptions[i] = _categories[i].Name;
            }
        }
        
        public static CourseCreate NewCourseCreate(Node categoryNode, Action completion) 
        {
            // Returns null without opening a window, so callers must handle a null result;
            // MetaData itself must be non-null.
            if (categoryNode == null || string.IsNullOrEmpty(categoryNode.MetaData.DataType))
                return null;
            
            var window = GetWindowWithRect<CourseCreate>(_thisRect, true, "Create");
            window._categoryNode = categoryNode;
            _completion = completion;
            window.Show();
            return window;
        }

        private void Init()
        {
            _titleStyle = new GUIStyle
            {
                alignment = TextAnchor.MiddleCenter,
                normal = new GUIStyleState { textColor = Color.white }
            };

            _courseName = string.Empty;

            _inputStyle = new GUIStyle(GUI.skin.textField)
            {
                stretchWidth = true,
                wordWrap = false
            };

            _submitStyle = new GUIStyle(GUI.skin.button)
            {
                fixedWidth = 275,
                alignment = TextAnchor.MiddleCenter
            };
            
            _initalized = true;
        }
        
        [OnInspectorDispose]
        private void Cleanup()
        {
            _titleStyle = null;
            _submitStyle = null;
            _inputStyle = null;
        }

        protected override void OnImGUI()
        {
            base.OnImGUI();

            if (!_initalized)
            {
                Init();
            }
            
            GUILayout.BeginArea(_thisRect);
            GUILayout.BeginVertical();
            GUILayout.Space(10);
            GUILayout.Label("Course Name", _titleStyle);
            GUILayout.Space(5);
            
            GUILayout.BeginHorizontal();
            GUILayout.Space((_thisRect.width / 2) - 137.5f); 
            // Holds the text field in a viewport 275 pixels wide and one line high, plus 6 pixels.
            _textScroll = GUILayout.BeginScrollView(
                    _textScroll,
                    GUILayout.Width(275),
                    GUILayout.Height(EditorGUIUtility.singleLineHeight + 6)
                );
        
            // Unlike the category window, no length cap is passed here.
            _courseName = EditorGUILayout.TextField(_courseName, _inputStyle);
                
            GUILayout.EndScrollView();
            GUILayout.EndHorizontal();
            GUILayout.Space(10);
            
            GUILayout.BeginHorizontal();
            GUILayout.Space((_thisRect.width / 2) - 137.5f); 
            if (GUILayout.Button("Create", _submitStyle))
            {
                EditorApplication.delayCall += () => { CreatePressed(); };
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        private async Task CreatePressed()
        {
            if (!Session.Active)
            {
                EditorUtility.DisplayDialog("Error", "Unable to create course at this time. Please check your internet connection and try again.", "Ok");
                _completion = null;
                Close();
                return;
            }
            
            // A null category does nothing: no dialog, no callback, and the window stays open.
            if (_categoryNode != null)
            {
                Node result = await Editor.Utilities.Nodes.CreateNewCourseNode(_courseName, _categoryNode, null);
                if (result == null)
                {
                    EditorUtility.DisplayDialog("Error", "Unable to create course at this time. Please check your internet connection and try again.", "Ok");
                    _completion = null;
                    Close();
                    return;
                }
                
                // Set before UpdateNodeAsync so that the update sends it.
                result.MetaData.CourseAssemblyName = "Caffeine";

                // Each invalid filename character becomes a one-character string, so Replace can
                // remove it from the name.
                var invalidChars = Array.ConvertAll(System.IO.Path.GetInvalidFileNameChars(), c => c.ToString());
                // Strips every invalid character from the server-returned node name: on a system
                // where '/' is invalid, "Part 1/2" becomes "Part 12".
                string sceneName = invalidChars.Aggregate(result.Name, (current, stringCharacter) => current.Replace(stringCharacter, ""));
                result.MetaData.SceneName = sceneName;
                
                // NewNode is replaced by the node the update returns; null is treated as a failed
                // update.
                NewNode = await result.UpdateNodeAsync();
                if (NewNode == null)
                {
                    EditorUtility.DisplayDialog("Error", "Unable to update course at this time. Please check your internet connection and try again.", "Ok");
                    _completion = null;
                    Close();
                    return;
                }
                
                // Write the loaded node to disk
                await NewNode.WriteLoadedNodeAsync();
                
                // Update our course node to ensure that, on any reload, we have all changes appropriately
                Editor.Nodes.CourseNodeUpdater.UpdateNode(NewNode);
                
                // The GUID fix and the callback run only if the scene was created; if not, there
                // is no dialog and the window stays open.
                if (Editor.Helpers.SceneHelper.CreateEmptySceneWithName(NewNode.MetaData.SceneName))
                {
                    Editor.Helpers.SceneHelper.CorrectSceneMetaGUIDForNode(NewNode);
                    _completion?.Invoke();
                }
            }
        }
    }
}
