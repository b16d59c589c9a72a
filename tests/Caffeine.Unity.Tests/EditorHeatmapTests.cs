using Caffeine.Auth.Tools;
using Caffeine.Editor;
using Caffeine.Editor.Heatmaps;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Utilities;
using Caffeine.Runtime.Course;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Application = UnityEngine.Application;

namespace Caffeine.Unity.Tests
{
    /// <summary>
    /// The heatmap geometry export of an open course scene, against the backend stand-in.
    /// </summary>
    [Collection("Services")]
    public class EditorHeatmapTests
    {
        public EditorHeatmapTests(ServicesServer server)
        {
            Session.DeleteJwt();
            Nodes.InitPaths();
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
        }

        [Fact]
        public async Task HeatmapExportWritesAnObjFilePerStepAndSubmitsItForTheCourseNode()
        {
            Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));
            SceneManager.LoadScene("theatre");
            var scenePath = SceneManager.GetActiveScene().path;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(scenePath)));
            File.WriteAllText(scenePath, "%YAML 1.1");
            var node = await Nodes.CreateNewCourseNode("theatre", await Nodes.CreateNewCategoryNode("Surgery", null), null);
            node.MetaData.IdString = AssetDatabase.AssetPathToGUID(scenePath);
            Nodes.CourseNodes.Add(node);

            var room = new GameObject("Theatre").transform;
            var course = new GameObject("Course").AddComponent<Course>();
            course.transform.SetParent(room);
            course.steps = new List<Step> { new Step { idString = "incision", stepIndex = 0, titleText = "Incision" }, new Step { idString = "suture", stepIndex = 1, titleText = "Suture" } };
            var table = new GameObject("Table");
            table.transform.SetParent(room);
            table.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, triangles = new[] { 0, 1, 2 } };
            table.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) };

            // Signed out, the submit fails and each step's OBJ file stays for a retry; signed in, the
            // stand-in creates a heatmap scene per step and takes its OBJ, after which the file is deleted.
            var heatmaps = CourseHelper.Instance.HeatmapsPathForNode(node);
            Session.DeleteJwt();
            Assert.False(Export(course));
            foreach (var index in new[] { 0, 1 })
                Assert.Contains("f 1//1 2//2 3//3", File.ReadAllText(Path.Combine(heatmaps, index + ".obj")));

            Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));
            Assert.True(Export(course));
            Assert.Empty(Directory.GetFiles(heatmaps));

            // A course without steps still completes its export; two syncs before an editor update share one save.
            course.steps.Clear();
            Assert.True(Export(course));
            course.SyncHeatmapSteps();
            var firstSync = course.GetHeatmapSyncTask();
            course.SyncHeatmapSteps();
            EditorApplication.Tick();
            EditorApplication.Tick();
            Assert.True(firstSync.IsCompleted);
        }

        /// <summary>
        /// Runs the export off the editor loop's thread while this one pumps editor updates, as it must.
        /// </summary>
        static bool Export(Course course)
        {
            var export = Task.Run(() => HeatmapObjStepsRetriever.ExportAndSubmitAsync(course));
            for (var i = 0; i < 500 && !export.IsCompleted; i++, Thread.Sleep(20)) EditorApplication.Tick();
            Assert.True(export.IsCompleted);
            return export.Result;
        }
    }
}
