using System.Reflection;
using Caffeine.Auth.Tools;
using Caffeine.Editor;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Views;
using Caffeine.Editor.Windows;
using Caffeine.Flow.Graphs;
using Caffeine.Flow.Graphs.SceneGraphs;
using Caffeine.Flow.Nodes.Variables;
using Caffeine.Flow.Serialization;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.Transfers;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using Xunit;
using static Caffeine.Unity.Tests.EditorTests;
using Application = UnityEngine.Application;

namespace Caffeine.Unity.Tests
{
    /// <summary>
    /// More of the editor tooling's jobs, each started from the package's own window or inspector.
    /// </summary>
    [Collection("Services")]
    public class EditorJobsTests
    {
        readonly ServicesServer server;

        public EditorJobsTests(ServicesServer server)
        {
            this.server = server;
            // Each test starts signed out with the node paths and template updater set up. Later
            // file checks use node paths without the project root, so they resolve against the
            // working directory set here.
            Session.DeleteJwt();
            Nodes.InitPaths();
            TemplatesNodeUpdater.Init();
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
        }

        /// <summary>
        /// OnGUI is non-public, so it is found by reflection. Text and button presses queued before
        /// the call are consumed by this single GUI pass.
        /// </summary>
        static void Draw(EditorWindow window) =>
            window.GetType().GetMethod("OnGUI", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy).Invoke(window, null);

        [Fact]
        public async Task CourseCreatedFromItsWindowIsAddedToTheCatalogue()
        {
            Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));
            var category = await Nodes.CreateNewCategoryNode("Oncology", null);
            var created = new TaskCompletionSource<bool>();
            var window = CourseCreate.NewCourseCreate(category, () => created.TrySetResult(true));

            GUIUtility.QueueText("Tumours/Intro");
            GUIUtility.PressButton("Create");
            Draw(window);
            // Creation finishes asynchronously, and the callback passed to the window signals it.
            PumpUntil(() => created.Task.IsCompleted);

            var course = Assert.Single(Nodes.CourseNodes, n => n.Id == window.NewNode.Id);
            // The scene name is the entered text without its "/": "Tumours/Intro" becomes
            // "TumoursIntro".
            Assert.Equal("TumoursIntro", course.MetaData.SceneName);
            Assert.True(File.Exists(Path.Combine(LocalCourseNodeUpdater.COURSES_NODE_PATH, course.Id.ToString(), course.Id + Nodes.NODE_EXT)));
        }

        [Fact]
        public async Task CourseCreatedFromATemplateGetsCopiesOfTheTemplatesAssets()
        {
            Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));
            // The GUID suffix keeps this category's name from clashing with categories other tests
            // created.
            var category = await Nodes.CreateNewCategoryNode($"Renal {Guid.NewGuid():N}", null);
            // The window lists known categories as buttons by name, so the new category must be in
            // CategoryNodes before the window is drawn.
            Nodes.CategoryNodes.Add(category);
            var template = await Nodes.CreateNewTemplateNode("Ward");
            var layout = Path.GetTempFileName();
            File.WriteAllText(layout, "ward layout");
            var asset = await new AssetCreate((int)template.Id, "layout.txt", new FileInfo(layout).Length, new AssetMetaData { DataType = "OTHER" }).CreateAssetAsync();
            await new Upload(asset.Key, layout).Start(t => { });

            CourseCreateWithTemplate window = null;
            var created = new TaskCompletionSource<bool>();
            // The window's awaits continue on the editor thread, so the window is created and
            // pumped there.
            EditorThread.Run(() =>
            {
                window = CourseCreateWithTemplate.NewCourseCreate(template, () => created.TrySetResult(true));
                GUIUtility.QueueText("Ureter");
                // Pressing the category's button picks the parent the new course goes under.
                GUIUtility.PressButton(category.Name);
                GUIUtility.PressButton("Create");
                Draw(window);
                PumpUntil(() => created.Task.IsCompleted);
            });

            Assert.Equal(category.Id, window.NewNode.ParentId);
            var copy = Assert.Single(await window.NewNode.GetNodeAssets());
            // The course gets its own copy of the asset, with a new key and the template's
            // content.
            Assert.NotEqual(asset.Key, copy.Key);
            var downloaded = Path.GetTempFileName();
            await new Download((await Caffeine.Runtime.Transfers.API.GetPresignedDownload(copy.Key)).url, downloaded).Start(t => { });
            Assert.Equal("ward layout", File.ReadAllText(downloaded));
        }

        [Fact]
        public async Task TemplateCreatedFromItsWindowIsAddedToTheCatalogue()
        {
            Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));
            var name = $"Ward {Guid.NewGuid():N}";
            EditorThread.Run(() =>
            {
                SceneManager.LoadScene("ward");
                TemplateCreate.NewTemplateCreate();
                var window = EditorWindow.GetWindow<TemplateCreate>();
                GUIUtility.QueueText(name);
                GUIUtility.PressButton("Create");
                Draw(window);
                // The template appears in LoadedTemplateNodes only after the service call
                // completes, so the pump waits for it. Its scene name must equal the entered name.
                PumpUntil(() => Nodes.LoadedTemplateNodes.Any(n => n.Name == name && n.MetaData.SceneName == name));
            });

            var template = Nodes.LoadedTemplateNodes.Single(n => n.Name == name);
            Assert.True(File.Exists(Path.Combine(LocalTemplateNodeUpdater.TEMPLATES_NODE_PATH, template.Id.ToString(), template.Id + Nodes.NODE_EXT)));
        }

        [Fact]
        public async Task TemplatesViewIsRebuiltWhenACellAsksForARefresh()
        {
            Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));
            var template = await Nodes.CreateNewTemplateNode($"Ward {Guid.NewGuid():N}");
            // Linking the package makes the Packages/com.caffeine view layout loadable.
            UnityHost.Editor.LinkPackage(Path.GetDirectoryName(Application.dataPath));
            EditorThread.Run(() =>
            {
                var view = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Editor/Windows/CaffeineWindow/CaffeineWindow.uxml").CloneTree().Q("TemplatesView");
                var templates = new TemplatesView(view, null);
                // The template is added after the view is built, so only RefreshUI can make it
                // appear.
                Nodes.TemplateNodes.Add(template);

                templates.RefreshUI();

                PumpUntil(() => view.QueryAll<Label>().Any(l => l.name == "NodeName" && l.text == template.Name));
            });
        }

        [Fact]
        public void NewGraphButtonOfTheSceneGraphInspectorCreatesAFlowGraph()
        {
            var sceneGraph = new GameObject("Doors").AddComponent<TelraFen_SceneGraph>();
            var inspector = UnityEditor.Editor.CreateEditor(sceneGraph);
            Assert.IsType<TelraFen_SceneGraphEditor>(inspector);

            // The press is queued first and consumed by the next inspector pass. The graph is
            // named after its GameObject plus "-graph".
            GUIUtility.PressButton("New graph");
            inspector.OnInspectorGUI();

            var graph = Assert.IsType<TelraFen_Graph>(sceneGraph.graph);
            Assert.Equal("Doors-graph", graph.name);
        }

        [Fact]
        public void SceneGraphInspectorDeletesVariablesOfAComponentWithoutAGraph()
        {
            var sceneGraph = new GameObject("Lights").AddComponent<TelraFen_SceneGraph>();
            sceneGraph.graphVariables = new List<TelraFen_GraphVariable> { new TelraFen_GraphVariable { Name = "level", Type = SerializedType.Float, value = new SerializedParameter(typeof(float)) } };
            sceneGraph.graphGameObjectVariables = new List<TelraFen_GraphGameObjectVariable> { new TelraFen_GraphGameObjectVariable { Name = "lamp" } };
            var inspector = UnityEditor.Editor.CreateEditor(sceneGraph);

            // The first pass only draws. Each Delete press takes effect in the following pass and
            // removes one variable, so two presses empty both lists.
            inspector.OnInspectorGUI();
            GUIUtility.PressButton("Delete");
            inspector.OnInspectorGUI();
            GUIUtility.PressButton("Delete");
            inspector.OnInspectorGUI();

            Assert.Empty(sceneGraph.graphVariables);
            Assert.Empty(sceneGraph.graphGameObjectVariables);
        }
        [Fact]
        public void StepOverlayOfTheCachedStateSystemMovesBetweenStepsAndLoadsTheirCachedStates()
        {
            // The overlay's skins and settings are the package's own placeholder assets.
            UnityHost.Editor.LinkPackage(Path.GetDirectoryName(Application.dataPath));
            SceneManager.LoadScene("steps");
            var courseObject = new GameObject("Course");
            var course = courseObject.AddComponent<Course>();
            course.steps = new List<Step> { new Step { idString = "first", stepIndex = 0, cameraSettings = new CameraStepSettings() }, new Step { idString = "second", stepIndex = 1, cameraSettings = new CameraStepSettings() } };
            var system = courseObject.AddComponent<CachedStateSystem>();
            new GameObject("Details").AddComponent<StepDetailsEditor>();
            var scalpel = new GameObject("Scalpel").AddComponent<CachedState>().transform;
            // The static flag is cleared so that the editor created below starts from an unloaded
            // state, whatever earlier tests did.
            CachedStateSystemEditor.loaded = false;
            UnityEditor.Editor.CreateEditor(system);
            var sceneView = ScriptableObject.CreateInstance<SceneView>();
            // Each press is followed by a scene view pass, in which the overlay handles the
            // button.
            void Press(string button)
            {
                GUIUtility.PressButton(button);
                Draw(sceneView);
            }

            Press("Next");
            Assert.Equal(("second", 1), (CachedStateSystem.currentStepId, CachedStateSystem.currentStepIndex));
            // The object is moved while on the second step. Going back restores the first step's
            // cached position (zero), and going forward again restores the moved one.
            scalpel.localPosition = new Vector3(1, 2, 3);
            Press("Prev");
            Assert.Equal(("first", 0), (CachedStateSystem.currentStepId, CachedStateSystem.currentStepIndex));
            Assert.Equal(Vector3.zero, scalpel.localPosition);
            Press("Next");
            Assert.Equal(new Vector3(1, 2, 3), scalpel.localPosition);
            // From the second step, Go to Step lands on the first step and restores its cached
            // state.
            Press("Go to Step");
            Assert.Equal(("first", 0), (CachedStateSystem.currentStepId, CachedStateSystem.currentStepIndex));
            Assert.Equal(Vector3.zero, scalpel.localPosition);
        }

        [Fact]
        public void StepWindowOpenedFromItsMenuInspectsTheCurrentStep()
        {
            SceneManager.LoadScene("step-window");
            var course = new GameObject("Course").AddComponent<Course>();
            course.steps = new List<Step> { new Step { idString = "first" }, new Step { idString = "second" } };
            // The window's target follows CachedStateSystem.currentStepId, matched against each
            // step's idString.
            CachedStateSystem.currentStepId = "second";

            EditorTests.Menu("Caffeine/Windows/Step Window");

            Assert.True(EditorWindow.HasOpenInstances<StepWindow>());
            var window = EditorWindow.GetWindow<StepWindow>();
            Assert.Equal("Current Step", window.titleContent.text);
            object Target() => typeof(StepWindow).GetMethod("GetTarget", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, null);
            Draw(window);
            Assert.Same(course.steps[1], Target());
            CachedStateSystem.currentStepId = "first";
            StepWindow.Redraw();
            Assert.Same(course.steps[0], Target());
            window.Close();
            // The course is destroyed so that later tests looking up a Course in the scene do not
            // find this one.
            UnityEngine.Object.DestroyImmediate(course.gameObject);
        }
    }
}
