// Stand-in for UnityEngine's Time, Debug, Application, coroutines, HideFlags and ISerializationCallbackReceiver.
// Debug writes to the console and raises Application.logMessageReceived; Application's folders point at the folder
// the setting CAFFEINE_UNITY_PROJECT names (default: caffeine-unity in the temp folder); play mode is set by the host.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; set; }
        public static float unscaledTime { get; set; }
        public static float fixedTime { get; set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; set; }
        public static float realtimeSinceStartup => (float)(DateTime.Now - start).TotalSeconds;
        static readonly DateTime start = DateTime.Now;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : $"{type}: {text}");
            Application.RaiseLog(text, Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing here, unlike Unity, which draws the
        /// lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        /// <summary>
        /// Unity pauses the editor here; this stub does nothing.
        /// </summary>
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 43 }

    public static class Application
    {
        static string root = Environment.GetEnvironmentVariable("CAFFEINE_UNITY_PROJECT")
            ?? Path.Combine(Path.GetTempPath(), "caffeine-unity");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        // The project folder: Assets/ is dataPath, Library/ and the persistent folders lie beside it.
        public static string projectPath
        {
            get => root;
            set => root = value;
        }
        public static bool isPlaying { get; set; }
        /// <summary>
        /// This is always true here, whereas Unity reports whether the player window has focus.
        /// </summary>
        public static bool isFocused => true;
        public static bool isBatchMode { get; set; } = true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxEditor;
        public static string dataPath => Path.Combine(root, "Assets");
        public static string persistentDataPath => Dir(Path.Combine(root, "Persistent"));
        public static string temporaryCachePath => Dir(Path.Combine(root, "Temp"));
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string companyName { get; set; } = "Caffeine";
        public static string identifier { get; set; } = "com.caffeine.unity";
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "2022.3.54f1";
        public static void OpenURL(string url) => Console.WriteLine($"[Application.OpenURL] {url}");
        public static void Quit() => Quit(0);
        /// <summary>
        /// Unity asks the wantsToQuit handlers first, and they can cancel the quit. This stub never
        /// raises wantsToQuit and always raises quitting.
        /// </summary>
        public static void Quit(int exitCode) { quitting?.Invoke(); isPlaying = false; }
        static string Dir(string path) { Directory.CreateDirectory(path); return path; }
    }

    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    // A coroutine runs its first step at once and the rest once a frame, as Unity's player loop does.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        float waitUntil = -1;
        IEnumerator nested;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            if (done) return;
            if (waitUntil >= 0 && Time.time < waitUntil) return;
            waitUntil = -1;
            if (nested != null) { if (nested.MoveNext()) return; nested = null; }
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; owner.coroutines.Remove(this); return; }
            switch (routine.Current)
            {
                case WaitForSeconds w: waitUntil = Time.time + w.seconds; break;
                case Coroutine c: nested = Wait(c); break;
                case IEnumerator e: nested = e; break;
            }
        }
        static IEnumerator Wait(Coroutine c) { while (!c.done) yield return null; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static float value => (float)rng.NextDouble();
        /// <summary>
        /// Unity's float Range can return max itself. NextDouble stays below 1, so this stub never
        /// returns max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}

namespace UnityEngine
{
    // Unity's JSON: public and [SerializeField] fields, as Unity's serializer sees them (Newtonsoft does the writing).
    public static class JsonUtility
    {
        sealed class FieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override System.Collections.Generic.List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
                => new System.Collections.Generic.List<System.Reflection.MemberInfo>(Cloner.SerializedFields(objectType));
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(obj, prettyPrint ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Newtonsoft.Json.JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }
}

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}

// The device-specific views of SystemInfo, Screen and Application: on this host they are the same as the plain ones.
namespace UnityEngine.Device
{
    public static class SystemInfo
    {
        public static string deviceName => UnityEngine.SystemInfo.deviceName;
        public static string deviceModel => UnityEngine.SystemInfo.deviceModel;
        public static string deviceUniqueIdentifier => UnityEngine.SystemInfo.deviceUniqueIdentifier;
        public static DeviceType deviceType => UnityEngine.SystemInfo.deviceType;
        public static string operatingSystem => UnityEngine.SystemInfo.operatingSystem;
    }
}
