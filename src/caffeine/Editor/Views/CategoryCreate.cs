/*
 * Opens an editor window that asks for a name and creates a category node under a given parent
 * node. NewCategoryCreate opens the window at a fixed rect, keeps the parent on the instance and
 * keeps the completion callback in a static field. OnImGUI builds the styles on first draw, then
 * draws a label, a text field and a Create button. The button defers CreatePressed, which checks
 * the session, creates the node through Nodes.CreateNewCategoryNode, writes it with
 * CategoryNodeUpdater and then invokes the callback. On each failure it shows a dialog, drops the
 * callback and closes the window.
 */
using System;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.UI;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Sockets;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Views
{
    public class CategoryCreate : OdinEditorWindow
    {
        /// <summary>
        /// Gives both the window size and the GUILayout area, 325x115.
        /// </summary>
        private static Rect _thisRect = new Rect(Vector2.zero, new Vector2(325, 115));
        
        [HideInInspector]
        [SerializeField]
        Node _categoryNode = null;

        [HideInInspector] public Node NewNode;

        private static GUIStyle _titleStyle;
        private static GUIStyle _submitStyle;
        private static GUIStyle _inputStyle;

        /// <summary>
        /// Static, so it is shared by every open instance, and Init resets it to empty.
        /// </summary>
        private static string _categoryName;
        private bool _initalized = false;

        /// <summary>
        /// Static and not serialized: opening a second window replaces the first window's callback,
        /// and a script reload clears it.
        /// </summary>
        [NonSerialized] private static Action _completion = null;
        
        public static CategoryCreate NewCategoryCreate(Node categoryNode, Action completion)
        {
            var window = GetWindowWithRect<CategoryCreate>(_thisRect, true, "Create");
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

            _categoryName = string.Empty;

            _inputStyle = new GUIStyle(GUI.skin.textField)
            {
                fixedWidth = 275
            };

            _submitStyle = new GUIStyle(GUI.skin.button)
            {
                fixedWidth = 275,
                alignment = TextAnchor.MiddleCenter
            };
            
            // Init reads GUI.skin, so it is called from OnImGUI on the first draw and not when the
            // window is constructed.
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
            GUILayout.Label("Category Name", _titleStyle);
            GUILayout.Space(5);
            
            GUILayout.BeginHorizontal();
            // Left padding that centres the 275-pixel controls: 325/2 - 137.5 = 25, and 25 + 275 +
            // 25 = 325.
            GUILayout.Space((_thisRect.width / 2) - 137.5f); 
            // Input is capped at 255 characters.
            _categoryName = GUILayout.TextField(_categoryName, 255, _inputStyle);
            GUILayout.EndHorizontal();
            GUILayout.Space(10);
            
            GUILayout.BeginHorizontal();
            GUILayout.Space((_thisRect.width / 2) - 137.5f); 
            if (GUILayout.Button("Create", _submitStyle))
            {
                // Deferred so that the dialogs and Close in CreatePressed run after this GUI pass,
                // not between the layout Begin/End calls; the returned task is discarded.
                EditorApplication.delayCall += () => { CreatePressed(); };
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        private async Task CreatePressed()
        {
            // With no active session the callback is cleared before Close, so the caller is never
            // notified.
            if (!Session.Active)
            {
                EditorUtility.DisplayDialog("Error", "Unable to create category at this time. Please check your internet connection and try again.", "Ok");
                _completion = null;
                Close();
                return;
            }
            
            Node result = await Editor.Utilities.Nodes.CreateNewCategoryNode(_categoryName, _categoryNode);
            if (result == null)
            {
                EditorUtility.DisplayDialog("Error", "Unable to create category at this time. Please check your internet connection and try again.", "Ok");
                _completion = null;
                Close();
                return;    
            }

            NewNode = result;
            if (NewNode == null)
            {
                EditorUtility.DisplayDialog("Error", "Unable to update category at this time. Please check your internet connection and try again.", "Ok");
                _completion = null;
                Close();
                return;
            }

            // Update our category nodes to ensure that, on any reload, we have all changes appropriately
            await CategoryNodeUpdater.WriteNode(NewNode);

            // On success the window stays open; only the callback, if one is set, is invoked.
            _completion?.Invoke();
        }
    }
}
