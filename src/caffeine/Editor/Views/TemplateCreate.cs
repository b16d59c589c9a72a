/*
 * Shows a small fixed-size editor window where the user types a template name and presses Create.
 * The press is handled on a later editor update: it checks the session, then scans the active
 * scene for any object carrying a Course component. If one exists, the user chooses between saving
 * that scene as the template or making an empty one; otherwise an empty scene is made. Both paths
 * request a new template node, fill its metadata, push it back and write it locally before
 * producing the scene file. They then close the window, and on success the main window's data is
 * refreshed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caffeine.Runtime.Core.Models;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Helpers;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Windows;
using Caffeine.Runtime.Course;
using Sirenix.OdinInspector.Editor;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Caffeine.Editor.Views
{
    using Nodes = Caffeine.Editor.Utilities.Nodes;
    public class TemplateCreate : OdinEditorWindow
    {
        private static GUIStyle _titleStyle;
        private static GUIStyle _submitStyle;
        private static GUIStyle _inputStyle;
        /// <summary>
        /// Static, so the typed name is shared by every instance of this window and cleared
        /// whenever Init runs.
        /// </summary>
        private static string _courseName;

        /// <summary>
        /// Serves as both the window size and the GUI area; with 325 wide and 275-wide controls,
        /// the offset 325/2 - 137.5 gives 25 pixels of left padding, centring them.
        /// </summary>
        private static Rect _thisRect = new Rect(Vector2.zero, new Vector2(325, 125));
        
        /// <summary>
        /// Per instance, unlike the styles, so each new window rebuilds the shared styles on its
        /// first GUI pass.
        /// </summary>
        private bool _initialized = false;

        public static void NewTemplateCreate()
        {
            var window = GetWindowWithRect<TemplateCreate>(_thisRect, true, "Create");
            
            window.Show();
        }

        /// <summary>
        /// Called from the first OnImGUI pass, where GUI.skin is available to copy the text field
        /// and button styles from.
        /// </summary>
        private void Init()
        {
            _titleStyle = new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                normal = new GUIStyleState
                {
                    textColor = Color.white
                }
            };
            
            _courseName = string.Empty;
            _inputStyle = new GUIStyle(GUI.skin.textField) { fixedWidth = 275 };
            _submitStyle = new GUIStyle(GUI.skin.button) { fixedWidth = 275, alignment = TextAnchor.MiddleCenter };
            
            _initialized = true;
        }
        
        [Sirenix.OdinInspector.OnInspectorDispose]
        private void Cleanup() {
            // Clean up references to the styles or other objects here
            _titleStyle = null;
            _submitStyle = null;
            _inputStyle = null;
        }
        
        protected override void OnImGUI()
        {
            base.OnImGUI();

            if (!_initialized)
                Init();
            
            GUILayout.BeginArea(_thisRect);
            GUILayout.BeginVertical();
            
            GUILayout.Space(10);
            GUILayout.Label("Template Name", _titleStyle);
            GUILayout.Space(5);
            GUILayout.BeginHorizontal();
            GUILayout.Space(_thisRect.width/2 - 137.5f);
            // Input is capped at 255 characters.
            _courseName = GUILayout.TextField(_courseName, 255, _inputStyle);
            GUILayout.EndHorizontal();
            GUILayout.Space(25);
            GUILayout.BeginHorizontal();
            GUILayout.Space(_thisRect.width/2 - 137.5f);
            if(GUILayout.Button("Create", _submitStyle))
            {
                // Deferred so the dialogs and scene work happen after this GUI pass, not between
                // its Begin and End layout calls.
                EditorApplication.delayCall += CreatePressed;
            }
            GUILayout.EndHorizontal();
            
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
        
        
        private void CreatePressed()
        {
            if (!Session.Active) {
                EditorUtility.DisplayDialog("Error", "Unable to create template at this time. Please check your internet connection and try again.", "Ok");
                Close();
                return;
            }

            var scene = SceneManager.GetActiveScene();
            // Returns without a message and leaves the window open.
            if (!scene.isLoaded) return;

            var gameObjectList = new List<GameObject>();
            var rootObjects = scene.GetRootGameObjects().ToList();
            // Flattens every root's hierarchy, inactive children included, into one list;
            // GetComponentsInChildren on a root also returns the root's own Transform, so roots
            // are counted too.
            var include = (from obj in rootObjects select obj.GetComponentsInChildren<Transform>(true) into allTs select allTs.Where(t => t != null) into allChildren select allChildren.Select(t => t.gameObject).ToList()).Aggregate(gameObjectList, (current, children) => current.Concat(children).ToList());
            
            bool includesCourse = include.Where(obj => obj != null).Select(obj => obj.GetComponent<Course>()).Any(course => course != null);

            if (includesCourse)
            {
                // Let's let the user decide.
                var create = EditorUtility.DisplayDialog("Create", "Would you like to use the loaded scene or create an empty scene.", "Loaded Scene", "New Scene");
                // DisplayDialog returns true for the first button, "Loaded Scene".
                if (create)
                {
                    // The continuation runs on the captured editor context so it can touch the
                    // main window; faults are only logged.
                    CreateFromExistingScene().ContinueWith(task =>
                    {
                        if (task.Exception != null)
                        {
                            Debug.LogError($"Error occurred: {task.Exception}");
                        }
                        else
                        {
                            // Refresh Data
                            if (CaffeineWindow.Instance != null)
                            {
                                CaffeineWindow.Instance.RefreshDataEvent();
                            }
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    // Stops here so an empty scene is not also created.
                    return;
                }
            }
            
            // Reached when no Course exists in the scene or the user picked "New Scene".
            CreateNewScene().ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    Debug.LogError($"Error occurred: {task.Exception}");
                }
                else
                {
                    // Refresh Data
                    if (CaffeineWindow.Instance != null)
                    {
                        CaffeineWindow.Instance.RefreshDataEvent();
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task CreateNewScene()
        {
            var result = await Nodes.CreateNewTemplateNode(_courseName);
            if (result?.MetaData == null)
            {
                EditorUtility.DisplayDialog("Error", "Unable to create template at this time. Please check your internet connection and try again.", "Ok");
                Close();
                return;
            }
            
            // Set course assembly name
            result.MetaData.CourseAssemblyName = "Caffeine";
            // Stored in local time.
            result.MetaData.LastExportOn = DateTime.Now;
            result.MetaData.LastExportBy = Session.JwtClaims.Email;
            
            // Make sure there is not a name issue.
            var invalidChars = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
            // Removes every character invalid in file names on this platform, e.g. "My/Template"
            // becomes "MyTemplate".
            var sceneName = invalidChars.Aggregate(result.Name, (current, stringCharacter) => current.Replace(stringCharacter, ""));
            result.MetaData.SceneName = sceneName;
            
            // The node returned from the update is the one written locally and used to name and
            // link the scene.
            var updated = await result.UpdateNodeAsync();

            await updated.WriteLoadedNodeAsync();

            // The GUID is only corrected when the helper reports the scene was created.
            if (SceneHelper.CreateEmptySceneWithName(updated.MetaData.SceneName))
            {
                // Scene was created, correct the scene meta data guid;
                SceneHelper.CorrectSceneMetaGUIDForNode(updated);
            }
            
            // Closes whether or not the scene was created.
            Close();
        }

        private async Task CreateFromExistingScene()
        {
            var currentScene = SceneManager.GetActiveScene();

            // Checked again because the scene may have changed since the press.
            if (!currentScene.isLoaded)
            {
                EditorUtility.DisplayDialog("Error", 
                    "There was an issue attempting to create a template from loaded scene. Please make sure there are no pending changes and/or restart Unity.",
                    "Ok");
                return;
            }
            
            var result = await Nodes.CreateNewTemplateNode(_courseName);
            if (result == null) {
                EditorUtility.DisplayDialog("Error", "Unable to create template at this time. Please check your internet connection and try again.", "Ok");
                Close();
                return;
            }
            
            // Set course assembly name
            result.MetaData.CourseAssemblyName = "Caffeine";
            result.MetaData.LastExportOn = DateTime.Now;
            result.MetaData.LastExportBy = Session.JwtClaims.Email;

            // Make sure there is not a name issue.
            var invalidChars = Path.GetInvalidFileNameChars().Select(c => c.ToString()).ToArray();
            var sceneName = invalidChars.Aggregate(result.Name, (current, stringCharacter) => current.Replace(stringCharacter, ""));
            result.MetaData.SceneName = sceneName;
            
            var updated = await result.UpdateNodeAsync();
            
            await updated.WriteLoadedNodeAsync();
            
            // Built from the sanitized name, e.g. "Assets/MyTemplate.unity".
            var scenePath = "Assets/" + result?.MetaData.SceneName + ".unity";

            // Deferred to a later editor update, so this method's task, and the data refresh after
            // it, finish before the scene is saved.
            EditorApplication.delayCall += () =>
            {
                // Saving to a new path stores the loaded scene as a new asset there; opening that
                // path then makes it the active scene before its GUID is corrected.
                EditorSceneManager.SaveScene(currentScene, scenePath);
                AssetDatabase.Refresh();
                EditorSceneManager.OpenScene(scenePath);
                
                // Scene was created, correct the scene meta data guid;
                SceneHelper.CorrectSceneMetaGUIDForNode(updated);
                
                Close();
            };
        }
    }
}
