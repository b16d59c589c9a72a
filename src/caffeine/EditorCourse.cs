using System.Linq;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine.Rendering;
using Caffeine.Editor.Utilities;
using Caffeine.RenderPipeline;
using Caffeine.Runtime.Course;

namespace Caffeine
{
    /// <summary>
    /// <para>Namespace: Caffeine</para>
    /// <para>Class: <c>EditorCourse</c></para>
    /// <para>Description: This class detects the loading of new
    /// scenes, and checks if it belongs to any of the node paths in
    /// the course.
    /// </para>
    /// </summary>
    [InitializeOnLoad]
    public class EditorCourse
    {
        /// <summary>
        /// Runs on every editor domain reload, because of InitializeOnLoad.
        /// </summary>
        static EditorCourse()
        {
            // Removing the handler before adding it keeps reloads from subscribing it twice.
            EditorSceneManager.sceneOpened -= OnSceneOpened;
            EditorSceneManager.sceneOpened += OnSceneOpened;
            // Waits until the editor has finished loading, then handles the already open scene,
            // which raised no sceneOpened event.
            EditorApplication.delayCall += () =>
            {
                UnityEditor.SceneManagement.SceneSetup firstOrDefault = EditorSceneManager.GetSceneManagerSetup().FirstOrDefault();
                if (firstOrDefault == null) return;
                UnityEngine.SceneManagement.Scene s =
                    UnityEngine.SceneManagement.SceneManager.GetSceneByPath(firstOrDefault.path);

                if (!s.isLoaded) return;

                // Uses Single mode, although the handler reads only the active scene and ignores
                // both arguments.
                OnSceneOpened(s, OpenSceneMode.Single);
            };
        }

		/// <summary>
		/// <para>Name: OnSceneOpened.</para>
		/// <para>Description: When the scene is opened and is
		/// a node path in the course, the code checks to see if
		/// the pipeline asset is a built-in or URP. If it is URP
		/// then it configures the graphics however it does not
		/// work with HDRP.
		/// </para>
		/// <para><b>Parameters:</b> Scene scene, OpenSceneMode mode.</para>
		/// <para><b>Returns:</b> None.</para>
		/// <para><b>Exceptions:</b> None.</para>
		/// <para><b>Notes:</b> None.</para>
		/// </summary>
        private static void OnSceneOpened(UnityEngine.SceneManagement.Scene scene,
            OpenSceneMode mode)
        {
            // Check if this is a lesson or not
            Caffeine.Runtime.Core.Models.Node bs = Nodes.GetNodeFromScenePath(UnityEngine.SceneManagement.SceneManager.GetActiveScene().path);
            // Only scenes linked to a course node that carries metadata are handled.
            if (bs?.MetaData == null) return;

            // The course is looked up among the loaded scenes; without one nothing is changed.
            Course c = UnityEngine.Object.FindObjectOfType<Course>();

            if (c == null)
            {
                return;
            }

            const string defaultPipe = "built-in";
            string currentPipeline = defaultPipe;
            if (c.RenderPipeLine != null)
            {
                var type = c.RenderPipeLine.GetType();
                // Matching on the lowercased type name avoids a compile-time reference to the URP
                // package.
                var sType = type.Name.ToLower();

                if (sType.Contains("universalrenderpipelineasset"))
                {
                    currentPipeline = "urp";
                }
            }

            switch (currentPipeline)
            {
                // A course with no pipeline asset, or one that is not URP, switches the editor
                // back to the built-in pipeline.
                case defaultPipe:
                {
                    //if not built-in
                    if (UnityEngine.Rendering.GraphicsSettings.currentRenderPipeline != null)
                    {
                        PipelineSetter.SetStandardPipeline();
                        return;
                    }

                    return;
                }
                case "urp":
                {
                    // Checks only that some asset is set; a different SRP asset that is already
                    // assigned is left alone.
                    if (UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset == null)
                    {
                        PipelineSetter.SetURPipeline();
                        return;
                    }

                    return;
                }
                default:
                {
                    return;
                }
            }
        }
    }
}
