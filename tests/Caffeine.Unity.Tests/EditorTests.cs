using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Caffeine.Auth.Tools;
using Caffeine.Editor;
using Caffeine.Editor.Management;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.SO;
using Caffeine.Editor.Views;
using Caffeine.Editor.Views.Courses;
using Caffeine.Editor.Windows;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Utilities.Errors;
using Caffeine.Runtime.Assets;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Course;
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.Transfers;
using Caffeine.RenderPipeline;
using Caffeine.Scriptables.Cache;
using Newtonsoft.Json;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using Xunit;
using Application = UnityEngine.Application;

namespace Caffeine.Unity.Tests
{
    /// <summary>
    /// The editor tooling's jobs, each started as the editor starts it (menu item, importer, window)
    /// against the backend stand-in.
    /// </summary>
    [Collection("Services")]
    public class EditorTests
    {
        readonly string projectRoot = Path.GetDirectoryName(Application.dataPath);
        readonly ServicesServer server;

        public EditorTests(ServicesServer server)
        {
            this.server = server;
            Session.DeleteJwt();
            Nodes.InitPaths();
            TemplatesNodeUpdater.Init();
            Directory.SetCurrentDirectory(projectRoot);
        }

        /// <summary>
        /// Runs editor updates and delayed calls until the condition holds, as the editor loop does.
        /// </summary>
        internal static void PumpUntil(Func<bool> condition) => Assert.True(UnityHost.Editor.Pump(500, condition));

        static async Task SignIn() => Assert.True(await Session.LoginWithEmailAsync(ServicesServer.Email, ServicesServer.Password));

        /// <summary>
        /// Runs the method behind a menu item, as the editor does when the item is chosen.
        /// </summary>
        internal static void Menu(string path) => Assert.True(EditorApplication.ExecuteMenuItem(path));

        /// <summary>
        /// A course scene open in the editor: the scene file, and a course node of the organization
        /// whose IdString is the scene's GUID, imported into its work folder.
        /// </summary>
        async Task<Node> OpenCourseScene(string name)
        {
            SceneManager.LoadScene(name);
            var scenePath = SceneManager.GetActiveScene().path;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(projectRoot, scenePath)));
            File.WriteAllText(Path.Combine(projectRoot, scenePath), "%YAML 1.1");

            var node = await Nodes.CreateNewCourseNode(name, await Nodes.CreateNewCategoryNode("Cardiology", null), null);
            node.MetaData.IdString = AssetDatabase.AssetPathToGUID(scenePath);
            Nodes.CourseNodes.Add(node);
            await LocalCourseNodeUpdater.WriteNodeLocally(node);
            return node;
        }

        [Fact]
        public async Task CaffeineWindowSignsInAndListsTheCourses()
        {
            var email = $"window{Guid.NewGuid():N}@example.com";
            Assert.True(await Session.CreateAccountAsync(email, "Window", "Author", "password1", "Window Org"));
            Assert.True(await Session.ValidateAccountAsync(email, server.Pin(email)));
            Assert.True(await Session.LoginWithEmailAsync(email, "password1"));
            var category = await Nodes.CreateNewCategoryNode("Respiratory", null);
            await Nodes.CreateNewCourseNode("Lungs", category, null);
            Session.DeleteJwt();
            UnityHost.Editor.LinkPackage(projectRoot);

            EditorThread.Run(() =>
            {
                // A domain with several sign-on providers leads to their step, which Back leaves again.
                var root = EnterEmailInTheCaffeineWindow("author@clinic.test");
                PumpUntil(() => root.Q<Button>("LBackButton").style.display == DisplayStyle.Flex);
                root.Q<Button>("LBackButton").SendEvent(new ClickEvent());
                root.Q<TextField>("UserEmail").value = email;
                root.Q<Button>("Next").SendEvent(new ClickEvent());
                PumpUntil(() => root.Q<TextField>("UserPassword").style.display == DisplayStyle.Flex);
                root.Q<TextField>("UserPassword").value = "password1";
                root.Q<Button>("Next").SendEvent(new ClickEvent());

                PumpUntil(() => root.Q<Label>("EmailValue").text == email && root.Q<Button>("Courses").enabledInHierarchy);
                root.Q<Button>("Courses").SendEvent(new ClickEvent());

                PumpUntil(() => root.Q("CoursesView").QueryAll<Label>().Any(l => l.name == "NodeName" && l.text == "Respiratory"));
            });
        }

        [Fact]
        public void NewCategoryIsShownAgainWhenTheCourseSearchIsErased()
        {
            UnityHost.Editor.LinkPackage(projectRoot);
            var tree = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Editor/Windows/CaffeineWindow/CaffeineWindow.uxml").CloneTree();
            var view = new CoursesView(tree.Q("CoursesView"));
            view.RefreshUI();
            var newCategory = tree.Q<Button>("ButtonNewCategory");
            Assert.Equal(DisplayStyle.Flex, newCategory.style.display.value);

            tree.Q<TextField>("FilterInput").value = "lung";
            Assert.Equal(DisplayStyle.None, newCategory.style.display.value);
            tree.Q<TextField>("FilterInput").value = "";

            Assert.Equal(DisplayStyle.Flex, newCategory.style.display.value);
        }

        /// <summary>
        /// The Caffeine window opened from its menu item, signed out, with the e-mail entered and Next
        /// clicked: the step the account leads to comes next.
        /// </summary>
        static VisualElement EnterEmailInTheCaffeineWindow(string email)
        {
            if (EditorWindow.HasOpenInstances<CaffeineWindow>()) EditorWindow.GetWindow<CaffeineWindow>().Close();
            Menu("Caffeine/Windows/Caffeine Window");
            var root = EditorWindow.GetWindow<CaffeineWindow>().rootVisualElement;
            PumpUntil(() => root.Q<TextField>("UserPassword") is { } password && password.style.display == DisplayStyle.None);
            root.Q<TextField>("UserEmail").value = email;
            root.Q<Button>("Next").SendEvent(new ClickEvent());
            return root;
        }

        [Fact]
        public void AWrongPasswordKeepsTheAuthorAtThePasswordStep()
        {
            UnityHost.Editor.LinkPackage(projectRoot);
            ApiErrorHandler.Init();
            SessionState.SetBool("AlreadyLoggedOut", false);
            Application.isBatchMode = false;
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                EditorThread.Run(() =>
                {
                    var root = EnterEmailInTheCaffeineWindow(ServicesServer.Email);
                    PumpUntil(() => root.Q<TextField>("UserPassword").style.display == DisplayStyle.Flex);
                    root.Q<TextField>("UserPassword").value = "wrongpassword";
                    root.Q<Button>("Next").SendEvent(new ClickEvent());
                    PumpUntil(() => output.ToString().Contains("Invalid Login or Password"));
                    for (var i = 0; i < 10; i++) EditorApplication.Tick();

                    Assert.Equal(DisplayStyle.Flex, root.Q<TextField>("UserPassword").style.display);
                    EditorWindow.GetWindow<CaffeineWindow>().Close();
                });
            }
            finally
            {
                Console.SetOut(console);
                Application.isBatchMode = true;
            }
            Assert.False(Session.Active);
            Assert.DoesNotContain("session has expired", output.ToString());
        }

        [Fact]
        public void ANewAuthorRegistersValidatesAndSignsInFromTheCaffeineWindow()
        {
            var email = $"registered{Guid.NewGuid():N}@example.com";
            UnityHost.Editor.LinkPackage(projectRoot);

            EditorThread.Run(() =>
            {
                var root = EnterEmailInTheCaffeineWindow(email);
                var registration = root.Q("RegistrationView");
                PumpUntil(() => registration.style.display == DisplayStyle.Flex);
                registration.Q<TextField>("rFirstName").value = "Ann";
                registration.Q<TextField>("rLastName").value = "Lee";
                registration.Q<TextField>("rOrganization").value = "Ward 7";
                registration.Q<TextField>("rPassword").value = "password2";
                registration.Q<Button>("RegisterButton").SendEvent(new ClickEvent());

                PumpUntil(() => root.Q<TextField>("PIN").style.display == DisplayStyle.Flex);
                root.Q<TextField>("PIN").value = server.Pin(email);
                root.Q<Button>("Next").SendEvent(new ClickEvent());
                PumpUntil(() => root.Q<TextField>("UserPassword").style.display == DisplayStyle.Flex);
                root.Q<TextField>("UserPassword").value = "password2";
                root.Q<Button>("Next").SendEvent(new ClickEvent());

                PumpUntil(() => root.Q<Label>("EmailValue").text == email);
                EditorWindow.GetWindow<CaffeineWindow>().Close();
            });
            Assert.Equal("Ward 7", Session.JwtClaims.OrganizationName);
        }

        [Fact]
        public void BuildSettingsChangedInProjectSettingsAreSavedAndReloaded()
        {
            UnityHost.Editor.LinkPackage(projectRoot);
            var provider = (SettingsProvider)typeof(BuilderSettings).GetMethod(nameof(BuilderSettings.CreateMyCustomSettingsProvider)).Invoke(null, null);
            var page = new VisualElement();
            provider.OnActivate("", page);
            var parallel = page.Q<Toggle>("ParallelBuild");
            var before = BuilderSettings.Instance.SerializedData.ParallelBuild;
            Assert.Equal(before, parallel.value);
            EditorApplication.Tick();

            parallel.value = !before;

            BuilderSettings.Instance.LoadState();
            Assert.Equal(!before, BuilderSettings.Instance.SerializedData.ParallelBuild);
        }

        [Fact]
        public void URPIsAppliedAgainAfterASwitchToBuiltIn()
        {
            UnityHost.Editor.LinkPackage(projectRoot);
            var course = new GameObject("Course").AddComponent<Course>();
            // Installing URP ends with the editor's reload, after which the package sets the pipeline up.
            PipelineSetter.SetURPipeline();
            PumpUntil(() => UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset != null);

            PipelineSetter.SetStandardPipeline();
            PipelineSetter.SetURPipeline();

            Assert.NotNull(UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset);
            PipelineSetter.SetStandardPipeline();
            UnityEngine.Object.DestroyImmediate(course.gameObject);
        }

        [Fact]
        public async Task CloudBackupOfACourseSceneIsImportedBack()
        {
            await SignIn();
            var node = await OpenCourseScene("liver");
            var scenePath = Path.Combine(projectRoot, SceneManager.GetActiveScene().path);
            File.WriteAllText(scenePath, "%YAML 1.1\n--- !u!1 &1\nGameObject: Liver");

            var backup = new CloudBackup(new VisualElement(), new PublishNode(new VisualElement(), null, node));
            await backup.StartArchiveForExport();
            await backup.StartCloudBackup(CancellationToken.None);
            File.Delete(scenePath);

            var imported = new TaskCompletionSource<bool>();
            Import.NewImport(node, () => imported.TrySetResult(true));
            PumpUntil(() => File.Exists(scenePath));

            Assert.Contains("GameObject: Liver", File.ReadAllText(scenePath));
            Assert.Contains((await node.GetNodeAssets()), a => a.MetaData.DataType == "SCENE_ZIP");
        }

        [Fact]
        public async Task ACloudBackupUploadTheServiceNoLongerKnowsIsNotContinued()
        {
            await SignIn();
            var node = await OpenCourseScene("spleen");
            var export = ScriptableObject.CreateInstance<Export>();
            export.Init(ref node);
            await export.ArchiveForExport();
            // The resume point an earlier, interrupted backup of this package left.
            var package = new FileInfo(SceneZip.PackageDestination).FullName;
            var token = JsonConvert.SerializeObject(new UploadToken { Key = "gone", UploadId = "gone", Size = 1, Parts = new[] { new UploadTokenPart { partNumber = 1, size = 1 } } });
            await TransferTokens.SaveTransferToken(token, package);

            await export.StartArchiveExport(CancellationToken.None);

            Assert.True(export.DidError());
            Assert.Null(TransferTokens.GetTransferToken(package));

            // The next backup with the same asset starts clean.
            export.Init(ref node);
            await export.ArchiveForExport();
            await export.StartArchiveExport(CancellationToken.None);
            Assert.False(export.DidError());
        }

        [Fact]
        public async Task PublishUploadsTheCloudBackupAndTheWindowsBuildOfTheCourse()
        {
            await SignIn();
            var node = await OpenCourseScene("kidney");
            File.WriteAllText(Path.Combine(projectRoot, SceneManager.GetActiveScene().path), "%YAML 1.1\n--- !u!1 &1\nGameObject: Kidney");
            UnityHost.Editor.LinkPackage(projectRoot);
            // The editor is examples/UnityHost, laid out as a Unity installation with its build modules.
            var build = Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'));
            EditorApplication.applicationPath = Path.Combine(UnityHost.Editor.Repository(), "examples", "UnityHost", "bin", Path.GetFileName(build), "Editor", "UnityHost");
            BuilderSettings.Instance.SerializedData.EnableWindows = true;
            BuilderSettings.Instance.SerializedData.BuildOptions = new Caffeine.Scriptables.Cache.Builder.BuildOptions { Win = true };
            BuilderProjectManager.ProjectRoot = projectRoot;

            // The Platforms view's Fix: the Windows builder project is created by a child editor. The package
            // is linked into it as SymlinkUtility does on macOS; it links nothing on Linux.
            Assert.True(await BuilderProjectManager.CheckForAndEnableBuildSupportFor(BuilderProjectManager.Platforms.Win));
            var link = Path.Combine(BuilderProjectManager.WinBuildProjectPath, "Packages", "caffeine");
            if (!Directory.Exists(link)) Directory.CreateSymbolicLink(link, PackageManager.GetCaffeinePackagePath());
            Assert.Equal(BuilderProjectManager.BuildAvailabilityReason.Available, BuilderProjectManager.IsWindowsBuildProjectAvailable());

            EditorThread.Run(() =>
            {
                // The course's first step, whose view becomes the thumbnail.
                var course = new GameObject("Course").AddComponent<Course>();
                course.steps = new List<Step> { new Step { idString = "first", cameraSettings = new CameraStepSettings() } };
                var inspector = UnityEditor.Editor.CreateEditor(course.gameObject.AddComponent<CachedStateSystem>());
                var finished = false;
                PublishNode.PublishInProgress += running => finished |= !running;
                var tree = AssetDatabase.LoadAssetAtPath<VisualTreeAsset>("Packages/com.caffeine/Editor/Windows/CaffeineWindow/CaffeineWindow.uxml").CloneTree();
                new PublishView(tree.Q("PublishView"), null).NodeSelectedForPublish(node);
                tree.Q<Button>("StartButton").SendEvent(new ClickEvent());
                for (var i = 0; i < 3000 && !finished; i++)
                {
                    EditorApplication.Tick();
                    Thread.Sleep(20);
                }
                // Its scene view overlay goes with the course, as when the system is destroyed in play.
                inspector.GetType().GetMethod("UnregisterSceneUI", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inspector, null);
                UnityEngine.Object.DestroyImmediate(course.gameObject);
                Assert.True(finished);
            });

            var workPath = Path.Combine(projectRoot, LocalCourseNodeUpdater.COURSES_NODE_PATH, node.Id.ToString());
            var bundle = new FileInfo(Path.Combine(workPath, "kidney_standalonewindows64.bundle"));
            Assert.True(bundle.Exists);
            var assets = await node.GetNodeAssets();
            Assert.Contains(assets, a => a.MetaData.DataType == "SCENE_ZIP");
            Assert.Contains(assets, a => a.MetaData.DataType == "THUMBNAIL");
            Assert.Contains(assets, a => a.MetaData.DataType == BundleStandaloneWinMetaData.DataType && a.Length == bundle.Length);
        }

        [Fact]
        public void ABuilderProjectIsOpenedForItsOwnPlatformWhereverTheProjectLies()
        {
            // The user's folder "Winston" holds "Win".
            var androidBuilder = Path.Combine("/home", "Winston", "Cardiology", "Builders", "Android");

            Assert.Equal(BuildTarget.Android, BuilderProjectManager.GetBuildTargetForProjectPath(androidBuilder));
        }

        [Fact]
        public async Task CategoryCreatedFromItsWindowIsAddedToTheCatalogue()
        {
            await SignIn();
            var created = new TaskCompletionSource<bool>();
            var window = CategoryCreate.NewCategoryCreate(null, () => created.TrySetResult(true));

            GUIUtility.QueueText("Neurology");
            GUIUtility.PressButton("Create");
            window.GetType().GetMethod("OnGUI", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy).Invoke(window, null);
            PumpUntil(() => created.Task.IsCompleted);

            var category = Assert.Single(Nodes.CategoryNodes, n => n.Name == "Neurology" && n.Id == window.NewNode.Id);
            Assert.True(File.Exists(Path.Combine(CategoryNodeUpdater.CATEGORIES_NODE_PATH, category.Id + Nodes.NODE_EXT)));
        }

        [Fact]
        public void DroppedPdfBecomesAPdfAsset()
        {
            var bytes = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x2d, 0x31, 0x2e, 0x34 };
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Docs"));
            File.WriteAllBytes(Path.Combine(Application.dataPath, "Docs", "manual.pdf"), bytes);

            AssetDatabase.ImportAsset("Assets/Docs/manual.pdf");

            Assert.Equal(bytes, AssetDatabase.LoadAssetAtPath<PDFAsset>("Assets/Docs/manual.pdf").Bytes);
        }

        [Fact]
        public async Task BuildAndRunCopiesTheBundleAndNodeForTheViewer()
        {
            await SignIn();
            var node = await OpenCourseScene("heart");
            var workPath = Path.Combine(projectRoot, LocalCourseNodeUpdater.COURSES_NODE_PATH, node.Id.ToString());
            File.WriteAllText(Path.Combine(workPath, "heart_standalonewindows64.bundle"), "bundle");
            var home = Directory.CreateTempSubdirectory("caffeine-home-").FullName;
            var previousHome = Environment.GetEnvironmentVariable("HOME");
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                Menu("Caffeine/Build/2D/Run");
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", previousHome);
            }

            var viewerBuild = Path.Combine(home, "AppData", "LocalLow", "Bratator", "BriraDor", "Build");
            Assert.Equal("bundle", File.ReadAllText(Path.Combine(viewerBuild, "bundle.bundle")));
            Assert.Contains($"\"Id\":{node.Id}", File.ReadAllText(Path.Combine(viewerBuild, "node.node_data~")).Replace(" ", ""));
        }
    }

    /// <summary>
    /// The editor's main thread for the tests: the first to touch the Caffeine window class (which keeps
    /// its main thread's id) and the one whose loop runs the continuations of the window's awaits, as in
    /// the Unity editor. Editor steps of a test run on it.
    /// </summary>
    static class EditorThread
    {
        static readonly BlockingCollection<Action> Work = new();
        static readonly ManualResetEventSlim Ready = new();

        // Started as the test assembly loads, before any test touches the window class; it must not wait
        // here, as its thread runs this assembly's code only once loading is done.
        [ModuleInitializer]
        internal static void Start() => new Thread(() =>
        {
            RuntimeHelpers.RunClassConstructor(typeof(CaffeineWindow).TypeHandle);
            UnitySynchronizationContext.InitializeSynchronizationContext();
            Ready.Set();
            foreach (var action in Work.GetConsumingEnumerable()) action();
        }) { IsBackground = true }.Start();

        public static void Run(Action action)
        {
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            Ready.Wait();
            done.Wait();
            if (error != null) ExceptionDispatchInfo.Throw(error);
        }
    }
}
