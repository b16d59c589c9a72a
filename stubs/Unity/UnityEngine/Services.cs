// Stand-in for UnityEngine's static services (Screen, Input, Cursor, Resources, SystemInfo, Physics, Gizmos) and the
// rendering namespace: the screen has a size the host may set, input holds the state the host feeds in, Resources loads
// what was registered under a path or the Resources folders of the project and its packages, physics casts against collider bounds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public struct Resolution { public int width, height, refreshRate; }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Input state as the host feeds it in; "held" keys and buttons stay down until released.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Count;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Names are parsed as KeyCode members, ignoring case, and unknown names give false; Unity
        /// takes its own key names, such as "left shift", and throws for unknown ones.
        /// </summary>
        public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyUp(k);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis never fed in reads 0 here; Unity throws for an axis not set up in the input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// A fixed figure, not the machine's memory as Unity reports.
        /// </summary>
        public static int systemMemorySize => 8192;
        public static int processorCount => Environment.ProcessorCount;
    }

    // Resources: objects registered under a path by the host, else text and images from the Resources folders of the
    // project's Assets and of its packages under Packages/.
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static void Register(string path, Object obj) => registered[path] = obj;
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out var o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            var root = Path.GetDirectoryName(Application.dataPath);
            var folders = new[] { Application.dataPath, Path.Combine(root, "Packages") }.Where(Directory.Exists)
                .SelectMany(f => Directory.GetDirectories(f, "Resources", new EnumerationOptions { RecurseSubdirectories = true, AttributesToSkip = 0 }));
            foreach (var dir in folders)
            {
                var folder = Path.GetDirectoryName(Path.Combine(dir, path)) ?? dir;
                var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file == null) continue;
                var rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                var loaded = UnityEditor.AssetDatabase.LoadAssetAtPath(rel, systemTypeInstance);
                if (loaded != null) return loaded;
                // A placeholder settings or skin asset loads as a blank one of the asked type.
                if (Path.GetExtension(file) is ".asset" or ".guiskin" && typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
                    return registered[path] = ScriptableObject.CreateInstance(systemTypeInstance);
            }
            return null;
        }
        // The loaded objects: the scene's and the editor's open windows.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true).Concat(UnityEditor.EditorWindow.open.OfType<T>()).ToArray();
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Vector2 textureCoord2 { get; set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.GetComponent<Rigidbody>();
    }

    // Casts test the rays against the colliders' bounds.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            direction = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && q == QueryTriggerInteraction.Ignore)) continue;
                if (!IntersectBox(c.bounds, origin, direction, out var t) || t > best) continue;
                best = t; hit = true;
                // The normal is always the reversed ray direction, not the normal of the face that
                // was hit.
                hitInfo = new RaycastHit { collider = c, point = origin + direction * t, distance = t, normal = -direction };
            }
            return hit;
        }
        static bool IntersectBox(Bounds b, Vector3 o, Vector3 d, out float t)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < b.min[i] || o[i] > b.max[i]) { t = 0; return false; } continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            // A ray starting inside the bounds hits at distance 0, where Unity does not report
            // colliders the ray starts inside.
            t = tmin;
            return tmax >= tmin;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9, ARGBFloat = 11 }
    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public bool Create() => true;
        public void Release() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything, BeforeReflections, AfterReflections, BeforeHaloAndLensFlares, AfterHaloAndLensFlares }
    public enum LightEvent { BeforeShadowMap, AfterShadowMap, BeforeScreenspaceMask, AfterScreenspaceMask, BeforeShadowMapPass, AfterShadowMapPass }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public class RenderPipelineAsset : ScriptableObject { }
    public static class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline { get; set; }
        public static RenderPipelineAsset renderPipelineAsset { get => defaultRenderPipeline; set => defaultRenderPipeline = value; }
        public static RenderPipelineAsset currentRenderPipeline => defaultRenderPipeline;
    }
    public class CommandBuffer { public string name { get; set; } }
}
