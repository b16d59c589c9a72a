using System.Text;
using Caffeine.Auth.Models;
using Caffeine.Auth.Tools;
using Caffeine.Editor;
using Caffeine.Editor.Nodes;
using Caffeine.Editor.Utilities;
using Caffeine.Editor.Utilities.Errors;
using Caffeine.Runtime.Core.Analytics;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Models;
using Caffeine.Runtime.Tools;
using Caffeine.Runtime.Transfers;
using Caffeine.Services;
using Caffeine.Services.Auth.Requests;
using Caffeine.Services.Content.Requests;
using Newtonsoft.Json;
using UnityEditor;
using UnityEditor.SceneManagement;
using Xunit;
using AnalyticsSession = Caffeine.Runtime.Analytics.Session;
using Course = Caffeine.Runtime.Course.Course;
using Step = Caffeine.Runtime.Course.Step;
using TransportAPI = Caffeine.Runtime.Core.Utilities.API;
using Application = UnityEngine.Application;

namespace Caffeine.Unity.Tests
{
    /// <summary>
    /// The package's jobs against the backend stand-in, each through the classes the editor calls.
    /// </summary>
    [Collection("Services")]
    public class ServicesTests
    {
        readonly ServicesServer server;

        public ServicesTests(ServicesServer server)
        {
            this.server = server;
            Session.DeleteJwt();
        }

        static async Task SignIn(string email = ServicesServer.Email) =>
            Assert.True(await Session.LoginWithEmailAsync(email, ServicesServer.Password));

        /// <summary>
        /// The signed-in token with its access part replaced by one carrying the given expiry.
        /// </summary>
        static JwtToken WithAccessExpiry(long exp)
        {
            var claims = JsonConvert.SerializeObject(new { Session.JwtClaims.LoginId, Session.JwtClaims.OrganizationId, Session.JwtClaims.Email, Exp = exp, Session.JwtClaims.RefreshTokenExp });
            var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(claims)).TrimEnd('=');
            return new JwtToken { AccessToken = "eyJhbGciOiJIUzI1NiJ9." + payload + ".unsigned", RefreshToken = Session.JwtToken.RefreshToken };
        }

        [Fact]
        public async Task EditorStartFetchesTheDeploymentConfigAndKeepsItOnDisk()
        {
            var storage = Directory.CreateTempSubdirectory().FullName;
            await Config.InitEditorAsync(Application.dataPath, storage, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION);

            Assert.Equal(server.Address, Config.URIs.ContentURI);
            Assert.Contains(server.Address, File.ReadAllText(Path.Combine(storage, "deploymentData.json")));
        }

        [Fact]
        public async Task ConfigFallsBackToTheDiskCopyWhenTheServerIsDown()
        {
            Environment.SetEnvironmentVariable(TransportAPI.ConfigAddressVariable, "http://127.0.0.1:9");
            string error = null;
            Config.OnInitializeError = message => error = message;
            try
            {
                await Assert.ThrowsAnyAsync<Exception>(() => Config.InitEditorAsync(Application.dataPath, Application.persistentDataPath, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION));
            }
            finally
            {
                Environment.SetEnvironmentVariable(TransportAPI.ConfigAddressVariable, server.Address);
                Config.OnInitializeError = null;
            }
            Assert.NotNull(error);
            Assert.True(Config.IsInitialized);
            Assert.Equal(server.Address, Config.URIs.AuthURI);
        }

        [Fact]
        public async Task SignInWithEmailAndPasswordKeepsTheTokenAndItsClaims()
        {
            Assert.False(await Session.LoginWithEmailAsync(ServicesServer.Email, "wrong"));
            Assert.False(Session.Active);

            await SignIn();

            Assert.True(File.Exists(Session.FilePath));
            Assert.Equal(ServicesServer.Email, Session.JwtClaims.Email);
            Assert.NotNull(Session.JwtClaims.OrganizationId);
            Assert.True(Session.JwtClaims.Exp > DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
        }

        [Fact]
        public void ClaimsAreReadFromABase64UrlPayload()
        {
            // A JWT's payload is Base64url: this organization name gives it '-' and '_'.
            var claims = JsonConvert.SerializeObject(new { LoginId = 7, OrganizationName = "Γενικό Νοσοκομείο", Exp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600 });
            var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes(claims)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            Assert.Matches("[-_]", payload);

            Session.SaveJwt(new JwtToken { AccessToken = "eyJhbGciOiJIUzI1NiJ9." + payload + ".unsigned", RefreshToken = "r" });

            Assert.Equal("Γενικό Νοσοκομείο", Session.JwtClaims.OrganizationName);
        }

        [Fact]
        public async Task TokenIsRefreshedBeforeItExpires()
        {
            await SignIn();
            var fresh = Session.JwtToken.AccessToken;
            Assert.True((await new NodeListRequest { Datatypes = NodeDatatype.Course }.PerformAsync()).Success);
            Assert.Equal(fresh, Session.JwtToken.AccessToken);

            // Less than the minute of margin left: the next signed-in request refreshes first.
            Session.SaveJwt(WithAccessExpiry(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30));
            var response = await new NodeListRequest { Datatypes = NodeDatatype.Course }.PerformAsync();

            Assert.True(response.Success);
            Assert.NotEqual(fresh, Session.JwtToken.AccessToken);
            Assert.True(Session.JwtClaims.Exp > DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
        }

        [Fact]
        public async Task ARefusedRefreshTokenIsNotRefreshed()
        {
            await SignIn();
            Session.SaveJwt(new JwtToken { AccessToken = WithAccessExpiry(0).AccessToken, RefreshToken = "revoked" });

            Assert.False(await Session.RefreshAsync());
        }

        [Fact]
        public async Task OrganizationSwitchIssuesATokenForTheChosenOrganization()
        {
            await SignIn();
            var organizations = await Session.ListOrganizationsAsync(OrganizationListRequest.Scopes.Login);
            var other = organizations.Single(o => o.OrganizationID != Session.JwtClaims.OrganizationId);

            Assert.True(await Session.ChangeOrganizationAsync(other));

            Assert.Equal(other.OrganizationID, Session.JwtClaims.OrganizationId);
            Assert.Equal("Org B", Session.JwtClaims.OrganizationName);
        }

        [Fact]
        public async Task SignOutRevokesTheTokenAndDeletesIt()
        {
            await SignIn();
            var refreshToken = Session.JwtToken.RefreshToken;

            Assert.True(await Session.LogoutAsync());

            Assert.False(Session.Active);
            Assert.False(File.Exists(Session.FilePath));
            var refresh = await Adapter.ProcessRequestAsync(new TokenRefreshRequest { RefreshToken = refreshToken });
            Assert.Equal(401, (int)refresh.Result.StatusCode);
        }

        [Fact]
        public async Task AnUnauthorizedAnswerSignsTheAuthorOut()
        {
            ApiErrorHandler.Init();
            SessionState.SetBool("AlreadyLoggedOut", false);
            Application.isBatchMode = false;
            try
            {
                await SignIn();
                Session.SaveJwt(WithAccessExpiry(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600));

                var response = await new NodeListRequest { Datatypes = NodeDatatype.Course }.PerformAsync();
                Assert.Equal(401, (int)response.Result.StatusCode);
                EditorApplication.Tick();
                for (var wait = 0; wait < 50 && Session.Active; wait++) await Task.Delay(100);

                Assert.False(Session.Active);
            }
            finally
            {
                Application.isBatchMode = true;
            }
        }

        [Fact]
        public async Task SignInFromAnotherDeviceWithACode()
        {
            var code = await Session.CreateCode();
            Assert.Matches(@"^\d{4}$", code.Code);
            Assert.Null((await Session.ConfirmCode(code.Code)).Token);

            // The author approves the code on a device already signed in.
            await SignIn(ServicesServer.Other);
            Assert.True(await Session.AuthenticateCode(code.Code));
            Session.DeleteJwt();

            var passive = await Session.ConfirmCode(code.Code);
            Assert.True(await Session.RedeemToken(passive));
            Assert.Equal(ServicesServer.Other, Session.JwtClaims.Email);
            Assert.False(await Session.RedeemToken(passive));
        }

        [Fact]
        public async Task RegisterAndValidateAnAccount()
        {
            var email = $"new{Guid.NewGuid():N}@example.com";
            Assert.True(await Session.CreateAccountAsync(email, "New", "Author", "pass", "New Org"));
            Assert.False(await Session.LoginWithEmailAsync(email, "pass"));

            Assert.False(await Session.ValidateAccountAsync(email, "x"));
            Assert.True(await Session.ValidateAccountAsync(email, server.Pin(email)));

            Assert.True(await Session.LoginWithEmailAsync(email, "pass"));
            Assert.Equal("New Org", Session.JwtClaims.OrganizationName);
        }

        [Fact]
        public async Task ACourseIsNotCreatedWithoutACategory()
        {
            await SignIn();
            Nodes.InitPaths();

            Assert.Null(await Nodes.CreateNewCourseNode("Orphan", null, null));
        }

        [Fact]
        public async Task CatalogueSyncWritesTheNodesOfTheOrganization()
        {
            await SignIn();
            Nodes.InitPaths();
            var category = await Nodes.CreateNewCategoryNode("Synced", null);
            var course = await Nodes.CreateNewCourseNode("Synced course", category, null);

            await NodesUpdater.LoggedIn();

            Assert.Contains(Nodes.CourseNodes, n => n.Id == course.Id);
            Assert.Contains(Nodes.CategoryNodes, n => n.Id == category.Id);
            Assert.True(File.Exists(Path.Combine(CourseNodeUpdater.COURSES_NODE_PATH, course.Id + Nodes.NODE_EXT)));
        }

        [Fact]
        public async Task UploadAndDownloadAFileThroughPresignedTransfers()
        {
            await SignIn();
            var category = await Nodes.CreateNewCategoryNode("Files", null);
            var course = await Nodes.CreateNewCourseNode("With thumbnail", category, null);
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "thumbnail.png");
            // 10,005 bytes in 1,000-byte parts: fewer bytes are left over than there are parts.
            File.WriteAllBytes(file, Enumerable.Range(0, 10_005).Select(i => (byte)(i * 7)).ToArray());

            await course.UploadImageAssetForPathForType(file, "THUMBNAIL");

            var asset = (await course.GetNodeAssets()).Single();
            var presign = await Runtime.Transfers.API.GetPresignedDownload(asset.Key);
            var copy = file + ".downloaded";
            var download = new Download(presign.url, copy, 1_000, 3, 4);
            await download.Start(_ => { });
            Assert.True(download.IsComplete);
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(copy));

            // A download retried after an attempt whose every pass failed (the file was held open) runs its passes again.
            var retried = new Download(presign.url, copy, 1_000, 0, 4);
            var token = JsonConvert.SerializeObject(new DownloadToken { Size = 10_005, Parts = new[] { new DownloadTokenPart() } });
            using (File.Open(copy, FileMode.Open, FileAccess.Read, FileShare.None))
                await retried.Continue(token, _ => { });
            await retried.Continue(token, _ => { });
            Assert.True(retried.IsComplete);
        }

        [Fact]
        public async Task AnalyticsCatalogueOfTheOpenCourseIsCachedOnDisk()
        {
            await SignIn();
            await NodesUpdater.LoggedIn();
            var course = Nodes.CourseNodes.Single(n => n.Id == 100);
            // The open scene is the course's scene: its asset GUID is the node's.
            const string scenePath = "Assets/Scenes/Seeded course.unity";
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Scenes"));
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(Application.dataPath), scenePath), "");
            course.MetaData.IdString = AssetDatabase.AssetPathToGUID(scenePath);
            EditorSceneManager.OpenScene(scenePath);
            var loaded = new TaskCompletionSource();
            Action initialized = () => loaded.TrySetResult();
            Caffeine.Editor.Analytics.Cache.CacheInitialized += initialized;

            Caffeine.Editor.Analytics.Cache.Refresh();

            await loaded.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Caffeine.Editor.Analytics.Cache.CacheInitialized -= initialized;
            Assert.Equal("Vitals", Caffeine.Editor.Analytics.Cache.Topics.Single().Name);
            Assert.Equal("Heart rate", Caffeine.Editor.Analytics.Cache.Analytics.Single().Name);
            var folder = Path.Combine(Application.persistentDataPath, "Analytics", Session.JwtClaims.OrganizationId.ToString(), "100");
            Assert.True(File.Exists(Path.Combine(folder, "1.topic_data~")) && File.Exists(Path.Combine(folder, "1.analytic_data~")));
        }

        [Fact]
        public async Task AnalyticsSessionsAreStoredAndSentFromTheirCache()
        {
            await ViewerAnalyticsCache.StoreOrUpdateSessionAsync(new AnalyticsSession { NodeID = 7 });
            await ViewerAnalyticsCache.StoreOrUpdateSessionAsync(new AnalyticsSession { NodeID = 7 });
            await ViewerAnalyticsCache.ProcessCacheAsync();
            // Signed out, the service refuses them and they stay.
            Assert.Single(await ViewerAnalyticsCache.GetAnalyticsCacheAsync());

            await SignIn();
            await ViewerAnalyticsCache.ProcessCacheAsync();

            Assert.Empty(await ViewerAnalyticsCache.GetAnalyticsCacheAsync());
        }

        [Fact]
        public async Task HeatmapSessionsAreQueuedAndSent()
        {
            await SignIn();
            var player = new UnityEngine.GameObject("player");
            var recorder = player.AddComponent<Runtime.Heatmaps.Session>();
            recorder.Initialize(new Runtime.Heatmaps.MetaData { NodeId = 7 }, Guid.NewGuid().ToString(), player.transform, "1");
            recorder.StartRecording("scene", null);

            recorder.End();

            var cacheFile = new Runtime.Heatmaps.Cache().CacheStorageFilePath;
            for (var wait = 0; wait < 50 && (!File.Exists(cacheFile) || File.ReadAllText(cacheFile) != "[]"); wait++) await Task.Delay(100);
            Assert.Equal("[]", File.ReadAllText(cacheFile));
        }

        [Fact]
        public void APausedHeatmapRecordingCanBeStoppedAndAnotherStarted()
        {
            var player = new UnityEngine.GameObject("player");
            var recorder = player.AddComponent<Runtime.Heatmaps.Session>();
            recorder.Initialize(new Runtime.Heatmaps.MetaData { NodeId = 7 }, Guid.NewGuid().ToString(), player.transform, "1");
            recorder.StartRecording("scene", null);
            recorder.PauseRecording();

            recorder.StopRecording();
            recorder.StartRecording("next scene", null);

            Assert.Equal(Runtime.Heatmaps.SessionStatus.Recording, recorder.Status);
            UnityEngine.Object.DestroyImmediate(player);
        }

        [Fact]
        public void TheMainThreadDispatcherRunsActionsQueuedWhileItRunsInTheNextFrame()
        {
            var dispatcher = new UnityEngine.GameObject("dispatcher").AddComponent<Runtime.Threads.MainThreadDispatcher>();
            var ran = new List<string>();
            dispatcher.Invoke(() => { ran.Add("first"); dispatcher.Invoke(() => ran.Add("queued by first")); });
            // An action that waits for a worker thread queueing work.
            dispatcher.Invoke(() => ran.Add(Task.Run(() => dispatcher.Invoke(() => ran.Add("queued by a worker"))).Wait(5000) ? "waited" : "hung"));

            EditorApplication.EnterPlaymode();
            for (var frame = 0; frame < 3; frame++) EditorApplication.Step();
            EditorApplication.ExitPlaymode();

            Assert.Equal(new[] { "first", "waited", "queued by first", "queued by a worker" }, ran);
        }

        [Fact]
        public void StepRuntimeCachesAndLoadsTheStepsOfACourse()
        {
            var room = new UnityEngine.GameObject("course");
            var system = room.AddComponent<CachedStateSystem>();
            var course = room.AddComponent<Course>();
            course.steps = new List<Step> { new Step { idString = "first", stepIndex = 0 }, new Step { idString = "second", stepIndex = 1 } };
            var box = new UnityEngine.GameObject("box").AddComponent<CachedState>();
            system.UpdateSteps();

            box.transform.localPosition = new UnityEngine.Vector3(1, 0, 0);
            system.CacheStep(system.stepIds[0]);
            box.transform.localPosition = new UnityEngine.Vector3(2, 0, 0);
            box.gameObject.SetActive(false);
            system.CacheStep(system.stepIds[1]);
            system.LoadStep("first");

            Assert.Equal(1, box.transform.localPosition.x);
            Assert.True(box.gameObject.activeSelf);

            // A step the course no longer has loses its cached state.
            course.steps.RemoveAt(1);
            system.RemoveEmptySteps();
            Assert.Equal(new[] { "first" }, box.stepIDs);
            UnityEngine.Object.DestroyImmediate(room);
            UnityEngine.Object.DestroyImmediate(box.gameObject);
        }

        [Fact]
        public void StepRuntimeKeepsEachStepsTeleportParametersWhenAStepIsRemoved()
        {
            var room = new UnityEngine.GameObject("course");
            var system = room.AddComponent<CachedStateSystem>();
            var course = room.AddComponent<Course>();
            course.steps = new List<Step> { new Step { idString = "first", stepIndex = 0 }, new Step { idString = "second", stepIndex = 1 } };
            var spot = new UnityEngine.GameObject("spot").AddComponent<VRStepPosition>();
            system.UpdateSteps();
            system.CacheStep("first");
            system.CacheStep("second");
            spot.teleportParameters[1] = new TeleportParameters { fade = true };

            course.steps.RemoveAt(0);
            system.RemoveEmptySteps();

            Assert.Equal(new[] { "second" }, spot.stepIDs);
            Assert.True(Assert.Single(spot.teleportParameters).fade);
            UnityEngine.Object.DestroyImmediate(room);
            UnityEngine.Object.DestroyImmediate(spot.gameObject);
        }
    }
}
