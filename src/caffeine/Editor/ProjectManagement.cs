/*
 * Applies project-wide editor settings each time scripts load. Init clears a session flag,
 * initializes BuilderProjectManager and then runs CheckProjectSettings, which reads
 * BuilderProjectManager.IsParent, so that initialization must come first. Interactive sessions
 * also get a Unity version warning and a check of this assembly's .meta GUID. Every session gets
 * required layers, lightmap stripping and linear color space, and the parent project also gets the
 * Input System handler, which may schedule an editor restart.
 */
using System.Linq;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using Caffeine.Editor;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;

namespace Caffeine.Editor
{
    public class ProjectManagement
    {
        private static string _recommendedUnityVersion = "2022.3.54f1";

        [InitializeOnLoadMethod]
        public static void Init()
        {
            SessionState.SetBool("BuilderInitialization", false);

            BuilderProjectManager.Init();
            CheckProjectSettings();
        }

        private static void CheckProjectSettings()
        {
            // Only the parent project is switched to the .NET Framework API level for Standalone.
            if(BuilderProjectManager.IsParent)
            {
                PlayerSettings.SetApiCompatibilityLevel(BuildTargetGroup.Standalone, ApiCompatibilityLevel.NET_Unity_4_8);
            }
            
            // Dialogs are shown only outside batch mode, since they wait for a user.
            if (!Application.isBatchMode)
            {
                if(Application.unityVersion != _recommendedUnityVersion)
                {
                    string str1 = "Please use the recommended Unity " + _recommendedUnityVersion + " version..";
                    EditorUtility.DisplayDialog("Upgrade", str1, "Ok");
                }

                var expectedGuid = "8ac8e203a0bb13147b5a2edd731298a3";
                var assembly = typeof(BuilderProjectManager).Assembly;

                if (!string.IsNullOrEmpty(assembly.Location) && File.Exists(assembly.Location))
                {
                    string metaPath = assembly.Location + ".meta";

                    if (File.Exists(metaPath))
                    {
                        string[] lines = File.ReadAllLines(metaPath);

                        bool isUpdated = false;
                        // Only the first line starting with "guid:" is examined and rewritten in
                        // memory; if the file has none, isUpdated stays false and nothing happens.
                        for (int i = 0; i < lines.Length; i++)
                        {
                            string line = lines[i];
                            if (!line.StartsWith("guid:")) continue;

                            if(!line.Contains(expectedGuid))
                            {
                                isUpdated = true;
                            }
                            
                            lines[i] = "guid: " + expectedGuid;
                            break;
                        }

                        // The corrected lines are written only if the user agrees, and the current
                        // project is then reopened.
                        if(isUpdated)
                        {
                            bool restart = EditorUtility.DisplayDialog("Error", "A version mismatch with Caffeine has been detected that needs to be resolved. Until this is resolved courses may not work properly. To resolve this problem Unity will need to close. Would you like to continue?", "Yes", "No");
                            if(restart)
                            {
                                File.WriteAllLines(metaPath, lines);
                                EditorApplication.OpenProject(Directory.GetCurrentDirectory());
                            }
                        }
                    }
                }
            }
            
            string[] layers = new string[]
            {
                "Environment",
                "Dummy",
                "NetDummy",
                "VR_Only",
                "2D_Only",
                "VRHand",
                "Teleport",
            };

            string[] currentLayers = InternalEditorUtility.layers;
            // The layer table is rewritten only when at least one required name is missing.
            bool shouldSetLayers = layers.Any(layer => !currentLayers.Contains(layer));

            if (shouldSetLayers)
            {
                SerializedObject tagManager = new(AssetDatabase.LoadAllAssetsAtPath("ProjectSettings/TagManager.asset")[0]);
                SerializedProperty layersProp = tagManager.FindProperty("layers");

                for (int i = 0; i < layersProp.arraySize; i++)
                {
                    SerializedProperty sp = layersProp.GetArrayElementAtIndex(i);

                    // Slots 8 to 15 get fixed names, including "Models" in slot 8, which is not
                    // among the checked names; every other slot keeps its value.
                    sp.stringValue = i switch
                    {
                        8 => "Models",
                        9 => "Environment",
                        10 => "Dummy",
                        11 => "NetDummy",
                        12 => "VR_Only",
                        13 => "2D_Only",
                        14 => "VRHand",
                        15 => "Teleport",
                        _ => layersProp.GetArrayElementAtIndex(i).stringValue
                    };
                }

                tagManager.ApplyModifiedProperties();
                tagManager.Update();
            }

            // Lightmap stripping is set to enum index 1 on every load, whatever its current value.
            SerializedObject graphicsSettings = new(AssetDatabase.LoadAllAssetsAtPath("ProjectSettings/GraphicsSettings.asset")[0]);
            SerializedProperty lightmapStripProp = graphicsSettings.FindProperty("m_LightmapStripping");
            lightmapStripProp.enumValueIndex = 1;
            graphicsSettings.ApplyModifiedProperties();
            graphicsSettings.Update();

            PlayerSettings.colorSpace = ColorSpace.Linear;

            if(BuilderProjectManager.IsParent)
            {
                EnsureInputSystemEnabled();
            }
        }

        /// <summary>
        /// Edits ProjectSettings.asset as text so that activeInputHandler equals 2. If it already
        /// does, nothing else happens. Otherwise every matching entry is replaced, or the entry is
        /// appended when absent; then the asset database is refreshed and a dialog announces a
        /// restart that runs on the next delayCall. Example: "activeInputHandler: 0" becomes
        /// "activeInputHandler: 2".
        /// </summary>
        public static void EnsureInputSystemEnabled()
        {
            string path = "ProjectSettings/ProjectSettings.asset";

            if(!File.Exists(path))
            {
                return;
            }

            string text = File.ReadAllText(path);

            var match = Regex.Match(text, @"activeInputHandler:\s*(\d+)");
            if (match.Success)
            {
                int current = int.Parse(match.Groups[1].Value);
                if (current == 2)
                {
                    return; // Already set to Input System (New)
                }

                // Replace existing value
                text = Regex.Replace(text, @"activeInputHandler:\s*\d+", $"activeInputHandler: {2}");
                File.WriteAllText(path, text);
                AssetDatabase.Refresh();

                Debug.Log("Updated activeInputHandler to Input System Package (New).");
            }
            else
            {
                // Append value if not found
                text += $"\nactiveInputHandler: {2}\n";
                File.WriteAllText(path, text);
                AssetDatabase.Refresh();

                Debug.Log("Added activeInputHandler with value for Input System Package (New).");
            }
            
            EditorUtility.DisplayDialog("Warning", "A restart is required for the Input System Package (New) to take effect", "Ok");
            EditorApplication.delayCall += RestartUnityEditor;
        }
        
        /// <summary>
        /// Calls a non-public static EditorApplication method through reflection; if the method is
        /// not found, nothing happens and the editor keeps running.
        /// </summary>
        public static void RestartUnityEditor()
        {
            // Use reflection to access internal method
            var editorAppType = typeof(EditorApplication);
            var method = editorAppType.GetMethod("RequestCloseAndRelaunchWithCurrentArguments", BindingFlags.NonPublic | BindingFlags.Static);

            if (method != null)
            {
                method.Invoke(null, null);
            }
        }
    }
}
