// Stand-in for UnityEngine.SceneManagement: one open scene holding every GameObject; loading keeps the name only,
// and opening a scene file in the editor its path. A scene that is not open is not valid; the open one is dirty
// when changed in the editor since it was opened or saved.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName, scenePath;
        public string name => sceneName ?? "SampleScene";
        public string path => scenePath ?? $"Assets/Scenes/{name}.unity";
        public bool isLoaded => IsValid();
        public bool isDirty => IsValid() && UnityEditor.SceneManagement.EditorSceneManager.IsDirty(this);
        public bool IsValid() => this == SceneManager.GetActiveScene();
        public GameObject[] GetRootGameObjects() => GameObject.all.Where(g => g.transform.parent == null).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name.GetHashCode();
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        public static int sceneCount => 1;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => active;
        /// <summary>
        /// The index is ignored and every index gives the open scene; Unity throws for an index out
        /// of range.
        /// </summary>
        public static Scene GetSceneAt(int index) => active;
        public static Scene GetSceneByPath(string scenePath) => active.path == scenePath ? active : new Scene { sceneName = "", scenePath = "" };
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.transform.SetParent(null);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// The build index is ignored and the open scene reloads, where Unity loads the scene at
        /// that index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadScene(active.name, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(new Scene { sceneName = sceneName }, mode);
        internal static void Load(Scene scene, LoadSceneMode mode)
        {
            var old = active;
            active = scene;
            sceneLoaded?.Invoke(active, mode);
            activeSceneChanged?.Invoke(old, active);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { LoadScene(sceneName, mode); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { sceneUnloaded?.Invoke(scene); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(active);
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1 : 0;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed { add => value(this); remove { } }
    }
}
