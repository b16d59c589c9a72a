// The editor's start-up: the project folder, then the package's [InitializeOnLoad] static constructors and
// [InitializeOnLoadMethod] methods, as the Unity editor runs them after loading the package.
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEditor;
using UnityEngine;

namespace UnityHost
{
    public static class Editor
    {
        public static Assembly Package => typeof(Caffeine.Flow.Graphs.TelraFen_Graph).Assembly;

        // The project folder: the setting CAFFEINE_UNITY_PROJECT, else caffeine-unity in the temp folder.
        public static string UseProject(string root = null)
        {
            root ??= Environment.GetEnvironmentVariable("CAFFEINE_UNITY_PROJECT") ?? Path.Combine(Path.GetTempPath(), "caffeine-unity");
            Directory.CreateDirectory(Path.Combine(root, "Assets"));
            Application.projectPath = root;
            return root;
        }

        // The checkout this host was built in (the folder of Caffeine.slnx).
        public static string Repository()
        {
            var repository = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repository, "Caffeine.slnx"))) repository = Path.GetDirectoryName(repository);
            return repository;
        }

        // The package linked into the project as Unity installs it (Library/PackageCache, reachable as
        // Packages/com.caffeine), so the windows find their UXML and the package's resources.
        public static void LinkPackage(string root)
        {
            foreach (var link in new[] { Path.Combine(root, "Packages", "com.caffeine"), Path.Combine(root, "Library", "PackageCache", "com.caffeine@local") })
            {
                if (Directory.Exists(link)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(link));
                Directory.CreateSymbolicLink(link, Path.Combine(Repository(), "src", "caffeine"));
            }
        }

        // The editor loop: updates and delayed calls, with time for await continuations between rounds, for the
        // given rounds or until the condition holds; tells whether it holds.
        public static bool Pump(int rounds, Func<bool> until = null)
        {
            for (var i = 0; i < rounds && until?.Invoke() != true; i++)
            {
                EditorApplication.Tick();
                Thread.Sleep(20);
            }
            return until?.Invoke() ?? true;
        }

        static bool started;
        public static void Startup()
        {
            if (started) return;
            started = true;
            var types = Package.GetTypes();
            foreach (var type in types.Where(t => t.GetCustomAttribute<InitializeOnLoadAttribute>() != null))
                Try(type.FullName, () => RuntimeHelpers.RunClassConstructor(type.TypeHandle));
            foreach (var method in types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.GetCustomAttribute<InitializeOnLoadMethodAttribute>() != null))
                Try(method.DeclaringType.FullName + "." + method.Name, () => method.Invoke(null, null));
        }

        static void Try(string what, Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogWarning($"start-up {what}: {(e.InnerException ?? e).Message}"); }
        }
    }
}
