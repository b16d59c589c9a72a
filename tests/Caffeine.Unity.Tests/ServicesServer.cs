using System.Diagnostics;
using System.Text.RegularExpressions;
using Caffeine.Auth.Tools;
using Caffeine.Runtime.Core.Config;
using Caffeine.Runtime.Core.Utilities;
using Xunit;

// The Unity stand-in keeps static state (project folder, delayCall, SessionState): tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Caffeine.Unity.Tests
{
    /// <summary>
    /// Starts the backend stand-in (stubs/Server, built beside the tests) on a free port of 127.0.0.1
    /// with two known users, points the package's config address at it, gives the Unity stand-in a
    /// fresh project folder and runs the editor's start-up config fetch once.
    /// </summary>
    public sealed class ServicesServer : IDisposable
    {
        public const string Email = "author@example.com", Password = "secret", Other = "other@example.com";

        readonly Process process;
        readonly List<string> output = new();

        public string Address { get; }

        public ServicesServer()
        {
            var testFolder = Path.GetDirectoryName(typeof(ServicesServer).Assembly.Location);
            var configuration = new DirectoryInfo(testFolder).Parent.Name;
            var server = Path.Combine(UnityHost.Editor.Repository(), "stubs", "Server", "bin", configuration, "net10.0", "Server.dll");
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(server)
            };
            // What the admin web would hold: a course of Org A with one analytic topic and one analytic.
            var seed = Path.GetTempFileName();
            File.WriteAllText(seed, @"{ ""node"": [ { ""Id"": 100, ""OrganizationId"": 1, ""Name"": ""Seeded course"", ""MetaData"": ""{\""DataType\"":\""COURSE\""}"" } ],
                ""analytic-topic"": [ { ""Id"": 1, ""ParentId"": ""100"", ""Name"": ""Vitals"" } ], ""analytic"": [ { ""Id"": 1, ""AnalyticTopicId"": 1, ""ParentId"": ""100"", ""Name"": ""Heart rate"" } ] }");
            foreach (var argument in new[] { server, "--urls", "http://127.0.0.1:0", $"--CAFFEINE_USER={Email}:{Password}:Org A,Org B;{Other}:{Password}", "--CAFFEINE_PROVIDERS=clinic.test=Clinic A;clinic.test=Clinic B", "--CAFFEINE_SERVER_SEED=" + seed })
                start.ArgumentList.Add(argument);
            var listening = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            process = Process.Start(start);
            process.OutputDataReceived += (_, line) =>
            {
                if (line.Data == null) return;
                lock (output) output.Add(line.Data);
                var match = Regex.Match(line.Data, @"Now listening on: (http://\S+)");
                if (match.Success) listening.TrySetResult(match.Groups[1].Value);
            };
            process.BeginOutputReadLine();
            if (!listening.Task.Wait(TimeSpan.FromSeconds(30))) throw new Exception("stubs/Server did not start: " + server);
            Address = listening.Task.Result;

            Environment.SetEnvironmentVariable(API.ConfigAddressVariable, Address);
            UnityEngine.Application.projectPath = Directory.CreateTempSubdirectory("caffeine-services-").FullName;
            Session.FileLocation = UnityEngine.Application.persistentDataPath;
            Config.InitEditorAsync(UnityEngine.Application.dataPath, UnityEngine.Application.persistentDataPath, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION).Wait();
        }

        /// <summary>
        /// The PIN the real service would e-mail, as the stand-in prints it.
        /// </summary>
        public string Pin(string email)
        {
            for (var wait = 0; wait < 50; wait++, Thread.Sleep(100))
            {
                lock (output)
                {
                    var line = output.LastOrDefault(l => l.EndsWith(" for " + email) && l.Contains("PIN "));
                    if (line != null) return Regex.Match(line, @"PIN (\d+)").Groups[1].Value;
                }
            }
            throw new Exception("no PIN printed for " + email);
        }

        public void Dispose()
        {
            process.Kill(true);
            process.Dispose();
        }
    }

    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServicesServer>
    {
    }
}
