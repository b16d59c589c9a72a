using System;
using Caffeine.PackageManagement;
using Caffeine.Runtime.Course;
using UnityEditor;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UIElements;
using LayoutRebuilder = UnityEngine.UI.LayoutRebuilder;

namespace Caffeine.RenderPipeline
{
    using Cache = Caffeine.Scriptables.Cache;

    public class PipelineSetter
    {
        /// <summary>
        /// The text form of an empty GUID, which GUIDFromAssetPath gives when the path has no
        /// asset.
        /// </summary>
        static string AllZeroGUID = "00000000-0000-0000-0000-000000000000";

        static string DefaultURPAssetPath =
            "Packages/com.caffeine/Resources/EditorAssets/URPDefaultResources/URPAsset.asset";

        static string DefaultURPRendererAssetPath =
            "Packages/com.caffeine/Resources/EditorAssets/URPDefaultResources/URPAsset_Renderer.asset";

        static string DefaultHDPAssetPath =
            "Packages/com.caffeine/Resources/EditorAssets/HDRPDefaultResources/HDRPAsset.asset";

        static string DefaultHDPRendererAssetPath =
            "Packages/com.caffeine/Resources/EditorAssets/HDRPDefaultResources/HDRPAsset_Renderer.asset";

        /// <summary>
        /// Standard Pipeline Setter for the course
        /// </summary>
        public static void SetStandardPipeline()
        {
            //Lets grab the Unity Course
            Course course = UnityEngine.Object.FindObjectOfType<Course>();
            // The course is optional here; the built-in pipeline is set even when no course is in
            // the scene.
            if (course != null)
            {
                course.RenderPipeLine = null;
            }

            // A null pipeline asset makes Unity use the built-in renderer.
            UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = null;
            Cache.Graphics.GraphicSettings.Instance.SerializedData.EnabledPipelineName = "Built-In";
            Cache.Graphics.GraphicSettings.Instance.SaveData();
        }

        /// <summary>
        /// Universal Pipeline Setter for the course
        /// </summary>
        public static void SetURPipeline()
        {
            // Check if URP package is already installed
            if (!PipelinePackageManager.IsPackageInstalled("com.unity.render-pipelines.universal"))
            {
                // Install URP package with a callback to set up the pipeline after installation
                PipelinePackageManager.InstallPackage(
                    "com.unity.render-pipelines.universal",
                    GetCallbackString<PipelineSetter>(nameof(SetURPipeline)));
                return; // Exit the method to avoid continuing until the package is installed
            }

            // Ensure the course object is found in the scene
            Course course = UnityEngine.Object.FindObjectOfType<Course>();
            // Without a course nothing is changed, not even the graphics settings.
            if (course == null)
            {
                return;
            }

            // Check if the course already has a valid URP asset configured
            var currentPipelineAsset = course.RenderPipeLine;
            if (currentPipelineAsset != null)
            {
                // Compared by type name, so this compiles even when the URP assembly is not
                // referenced.
                string type = currentPipelineAsset.GetType().Name.ToLower();
                if (!string.IsNullOrEmpty(type))
                {
                    if (type == "universalrenderpipelineasset")
                    {
                        // Apply the existing URP asset
                        UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = currentPipelineAsset;
                        Cache.Graphics.GraphicSettings.Instance.SerializedData.EnabledPipelineName = "URP";
                        Cache.Graphics.GraphicSettings.Instance.SaveData();
                        return;
                    }
                }
            }

            // If no valid URP asset is found, generate a new one
            var rpAsset = GenerateURPAsset();
            if (rpAsset != null)
            {
                course.RenderPipeLine = rpAsset; // Assign the new URP asset to the course
                UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = rpAsset;
                Cache.Graphics.GraphicSettings.Instance.SerializedData.EnabledPipelineName = "URP";
                Cache.Graphics.GraphicSettings.Instance.SaveData();
                
                //When we set the RenderPipelineAsset we need to flush the scene to ensure the URP pulls true, Unity caches things silly!
                Scene currentScene = SceneManager.GetActiveScene(); // Get the currently active scene
                // Saved only when the active scene is valid, so the pipeline change is written to
                // disk.
                if (currentScene.IsValid())
                {
                    //There might be a rendering artifact where the terrain is not visible but the UI is, by magic I clicked somewhere else and it no longer appeared.
                    //It will require a manual scene save and refresh to fix that niche edge case.
                    UnityEditor.SceneManagement.EditorSceneManager.SaveScene(currentScene);
                }
            }
        }

        /// <summary>
        /// Generates a default Universal RenderPipeline into the filesystem
        /// </summary>
        static RenderPipelineAsset GenerateURPAsset()
        {
            string valid_project_path_RP = "Assets/CaffeineURP.asset";
            string valid_project_path_RP_Renderer = "Assets/CaffeineURP_Renderer.asset";

            // CopyAsset fails if the target exists, so copies already in Assets are reused.
            if (AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(valid_project_path_RP) == null &&
                !AssetDatabase.CopyAsset(DefaultURPAssetPath, valid_project_path_RP))
                return null;

            // If this copy fails, the pipeline asset copied above stays in Assets.
            if (AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(valid_project_path_RP_Renderer) == null &&
                !AssetDatabase.CopyAsset(DefaultURPRendererAssetPath, valid_project_path_RP_Renderer))
                return null;

            RenderPipelineAsset asset_RP =
                AssetDatabase.LoadAssetAtPath<RenderPipelineAsset>(valid_project_path_RP);
            UnityEngine.Object renderer =
                AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(valid_project_path_RP_Renderer);

            if (asset_RP == null || renderer == null)
                return null;

            // Access URP-specific properties using SerializedObject
            SerializedObject serializedAsset = new SerializedObject(asset_RP);
            // The first slot of the renderer list is pointed at the copied renderer.
            SerializedProperty rendererList = serializedAsset.FindProperty("m_RendererDataList.Array.data[0]");

            // Check if the serialized property exists and is valid
            if (rendererList != null && rendererList.propertyType == SerializedPropertyType.ObjectReference)
            {
                rendererList.objectReferenceValue = renderer;
                serializedAsset.ApplyModifiedProperties();
                EditorUtility.SetDirty(asset_RP);

                return asset_RP;
            }

            // If we can't access renderer data through m_RendererDataList, try direct property access
            SerializedProperty rendererData = serializedAsset.FindProperty("m_RendererData");
            if (rendererData != null && rendererData.propertyType == SerializedPropertyType.ObjectReference)
            {
                rendererData.objectReferenceValue = renderer;
                serializedAsset.ApplyModifiedProperties();
                EditorUtility.SetDirty(asset_RP);
            }

            return asset_RP;
        }

        /// <summary>
        /// High Definition Pipeline Setter for the course
        /// </summary>
        public static void SetHDRPipeline()
        {
            // Check if HDRP package is already installed
            if (!PipelinePackageManager.IsPackageInstalled("com.unity.render-pipelines.high-definition"))
            {
                // Install HDRP package with a callback to set up the pipeline after installation
                PipelinePackageManager.InstallPackage(
                    "com.unity.render-pipelines.high-definition",
                    GetCallbackString<Cache.Graphics.GraphicSettingsEditor>(nameof(SetHDRPipeline)));

                return; // Exit the method to avoid continuing until the package is installed
            }

            // Ensure the course object is found in the scene
            Course course = UnityEngine.Object.FindObjectOfType<Course>();
            if (course == null)
            {
                return;
            }

            // Check if the course already has a valid HDRP asset configured
            var currentPipelineAsset = course.RenderPipeLine;
            if (currentPipelineAsset != null)
            {
                // Compared by type name, so no HDRP type reference is needed.
                string type = currentPipelineAsset.GetType().Name.ToLower();
                if (!string.IsNullOrEmpty(type))
                {
                    if (type == "hdrenderpipelineasset")
                    {
                        // Apply the existing HDRP asset
                        UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = currentPipelineAsset;
                        Cache.Graphics.GraphicSettings.Instance.SerializedData.EnabledPipelineName = "HDRP";
                        Cache.Graphics.GraphicSettings.Instance.SaveData();
                        return;
                    }
                }
            }

            // If no valid HDRP asset is found, generate a new one
            var rpAsset = GenerateHDRPAsset();
            if (rpAsset != null)
            {
                course.RenderPipeLine = rpAsset; // Assign the new HDRP asset to the course
                UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = rpAsset;
                Cache.Graphics.GraphicSettings.Instance.SerializedData.EnabledPipelineName = "HDRP";
                Cache.Graphics.GraphicSettings.Instance.SaveData();

                //When we set the RenderPipelineAsset we need to flush the scene to ensure the HDRP pulls true, Unity caches things silly!
                Scene currentScene = SceneManager.GetActiveScene(); // Get the currently active scene
                if (currentScene.IsValid())
                {
                    //There might be a rendering artifact where the terrain is not visible but the UI is, by magic I clicked somewhere else and it no longer appeared.
                    //It will require a manual scene save and refresh to fix that niche edge case.
                    UnityEditor.SceneManagement.EditorSceneManager.SaveScene(currentScene);
                }
            }
        }

        /// <summary>
        /// Generates a default HighDefinition RenderPipeline into the filesystem
        /// </summary>
        static RenderPipelineAsset GenerateHDRPAsset()
        {
            // Only the pipeline asset is copied; the HDRP renderer path is not used here.
            string valid_project_path_RP = "Assets/CaffeineHDP.asset";

            if (AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(valid_project_path_RP) != null ||
                AssetDatabase.CopyAsset(DefaultHDPAssetPath, valid_project_path_RP))
            {
                var result = AssetDatabase.GUIDFromAssetPath(valid_project_path_RP);
                // An all-zero GUID means no asset was imported at the copied path.
                if (result.ToString() != AllZeroGUID)
                {
                    RenderPipelineAsset asset_RP =
                        AssetDatabase.LoadAssetAtPath<RenderPipelineAsset>(valid_project_path_RP);
                    if (asset_RP != null)
                    {
                        return asset_RP;
                    }
                }
            }


            return null;
        }

        /// <summary>
        /// Builds the "Namespace.Type.Method" form passed as the install callback, e.g.
        /// "Caffeine.RenderPipeline.PipelineSetter.SetURPipeline".
        /// </summary>
        static string GetCallbackString<T>(string methodName)
        {
            return typeof(T).FullName + "." + methodName;
        }
    }


}
