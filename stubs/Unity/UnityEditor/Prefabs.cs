// Stand-in for the Unity editor's prefabs, scenes, selection and scene view (PrefabUtility, UnityEditor.SceneManagement,
// Selection, SceneView, DragAndDrop): prefab assets are GameObject hierarchies kept in the asset database, instances
// remember the asset object each of their objects came from; no prefab stage is ever open.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public enum InteractionMode { AutomatedAction, UserAction }
    public enum PrefabUnpackMode { OutermostRoot, Completely }
    public enum PrefabAssetType { NotAPrefab, Regular, Model, Variant, MissingAsset }

    public static class PrefabUtility
    {
        // Instance object -> the asset object it was made from; instance roots -> asset roots.
        static readonly Dictionary<Object, Object> source = new Dictionary<Object, Object>();
        static readonly HashSet<GameObject> instanceRoots = new HashSet<GameObject>();

        public delegate void PrefabInstanceUpdated(GameObject instance);
        public static PrefabInstanceUpdated prefabInstanceUpdated;
        public static event Action<GameObject, PrefabUnpackMode> prefabInstanceUnpacked;

        static GameObject GameObjectOf(Object o) => o as GameObject ?? (o as Component)?.gameObject;
        static bool IsAssetObject(Object o)
        {
            var go = GameObjectOf(o);
            if (go != null) return AssetDatabase.Contains(go.transform.root.gameObject);
            return AssetDatabase.GetAssetPath(o).EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
        }

        public static GameObject SaveAsPrefabAsset(GameObject instanceRoot, string assetPath)
        {
            var map = new Dictionary<Object, Object>();
            var asset = instanceRoot.CloneHierarchy(map);
            asset.name = System.IO.Path.GetFileNameWithoutExtension(assetPath);
            foreach (var pair in map) Cloner.CopySerializedFields(pair.Key, pair.Value, map);
            asset.RemoveFromScene();
            AssetDatabase.CreateAsset(asset, assetPath);
            asset.name = System.IO.Path.GetFileNameWithoutExtension(assetPath);
            return asset;
        }

        public static Object InstantiatePrefab(Object assetComponentOrGameObject) => InstantiatePrefab(assetComponentOrGameObject, null);
        public static Object InstantiatePrefab(Object assetComponentOrGameObject, Transform parent)
        {
            var asset = GameObjectOf(assetComponentOrGameObject);
            var map = new Dictionary<Object, Object>();
            var instance = asset.CloneHierarchy(map);
            instance.name = asset.name;
            if (parent != null) instance.transform.SetParent(parent, false);
            foreach (var pair in map) Cloner.CopySerializedFields(pair.Key, pair.Value, map);
            foreach (var pair in map) source[pair.Value] = pair.Key;
            instanceRoots.Add(instance);
            ObjectChangeEvents.Record(ObjectChangeKind.CreateGameObjectHierarchy, instance, parent?.gameObject);
            instance.AwakeIfActive();
            return assetComponentOrGameObject is Component c ? map[c] : instance;
        }

        static void Link(GameObject assetRoot, GameObject instanceRoot)
        {
            var assets = assetRoot.SelfAndDescendants().ToList();
            var instances = instanceRoot.SelfAndDescendants().ToList();
            for (int i = 0; i < Math.Min(assets.Count, instances.Count); i++)
            {
                source[instances[i]] = assets[i];
                var ac = assets[i].components; var ic = instances[i].components;
                for (int k = 0; k < Math.Min(ac.Count, ic.Count); k++) source[ic[k]] = ac[k];
            }
            instanceRoots.Add(instanceRoot);
        }


        public static bool IsPartOfPrefabAsset(Object componentOrGameObject) => componentOrGameObject != null && IsAssetObject(componentOrGameObject);
        public static bool IsPartOfPrefabInstance(Object componentOrGameObject) => GetNearestPrefabInstanceRoot(componentOrGameObject) != null;
        public static bool IsPartOfNonAssetPrefabInstance(Object componentOrGameObject) => IsPartOfPrefabInstance(componentOrGameObject) && !IsPartOfPrefabAsset(componentOrGameObject);
        public static bool IsPartOfAnyPrefab(Object componentOrGameObject) => IsPartOfPrefabAsset(componentOrGameObject) || IsPartOfPrefabInstance(componentOrGameObject);
        public static bool IsAnyPrefabInstanceRoot(GameObject gameObject) => gameObject != null && instanceRoots.Contains(gameObject);
        public static bool IsAddedGameObjectOverride(GameObject gameObject)
            => gameObject != null && !source.ContainsKey(gameObject) && gameObject.transform.parent != null && IsPartOfPrefabInstance(gameObject.transform.parent);

        public static GameObject GetNearestPrefabInstanceRoot(Object componentOrGameObject)
        {
            for (var t = GameObjectOf(componentOrGameObject)?.transform; t != null; t = t.parent)
                if (instanceRoots.Contains(t.gameObject)) return t.gameObject;
            return null;
        }
        public static GameObject GetOutermostPrefabInstanceRoot(Object componentOrGameObject)
        {
            GameObject found = null;
            for (var t = GameObjectOf(componentOrGameObject)?.transform; t != null; t = t.parent)
                if (instanceRoots.Contains(t.gameObject)) found = t.gameObject;
            return found;
        }
        public static string GetPrefabAssetPathOfNearestInstanceRoot(Object instance)
        {
            var root = GetNearestPrefabInstanceRoot(instance);
            return root != null && source.TryGetValue(root, out var asset) ? AssetDatabase.GetAssetPath(asset) : "";
        }

        public static List<AddedGameObject> GetAddedGameObjects(GameObject prefabInstance)
            => prefabInstance.SelfAndDescendants().Where(IsAddedGameObjectOverride).Select(g => new AddedGameObject { instanceGameObject = g }).ToList();
        public static List<RemovedGameObject> GetRemovedGameObjects(GameObject prefabInstance)
        {
            if (!source.TryGetValue(prefabInstance, out var asset)) return new List<RemovedGameObject>();
            var present = new HashSet<Object>(prefabInstance.SelfAndDescendants().Where(source.ContainsKey).Select(g => source[g]));
            return ((GameObject)asset).SelfAndDescendants().Where(g => !present.Contains(g))
                .Select(g => new RemovedGameObject { assetGameObject = g, parentOfRemovedGameObjectInInstance = prefabInstance }).ToList();
        }

        /// <summary>
        /// Does nothing here; Unity records the object's changed properties as prefab instance
        /// overrides.
        /// </summary>
        public static void RecordPrefabInstancePropertyModifications(Object targetObject) { }
        public static void ApplyPrefabInstance(GameObject instanceRoot, InteractionMode action)
        {
            if (!source.TryGetValue(instanceRoot, out var asset)) return;
            var path = AssetDatabase.GetAssetPath(asset);
            AssetDatabase.DeleteAsset(path);
            Link(SaveAsPrefabAsset(instanceRoot, path), instanceRoot);
            prefabInstanceUpdated?.Invoke(instanceRoot);
        }
        /// <summary>
        /// Only component fields are copied back here; Unity also removes added objects and
        /// restores removed ones.
        /// </summary>
        public static void RevertPrefabInstance(GameObject instanceRoot, InteractionMode action)
        {
            foreach (var go in instanceRoot.SelfAndDescendants())
                foreach (var c in go.components)
                    if (source.TryGetValue(c, out var s)) Cloner.CopySerializedFields(s, c, null);
        }
    }

    public static class Selection
    {
        static Object[] selected = new Object[0];
        public static event Action selectionChanged;
        public static Object[] objects { get => selected; set { selected = value ?? new Object[0]; selectionChanged?.Invoke(); } }
        public static Object activeObject { get => selected.FirstOrDefault(); set => objects = value == null ? new Object[0] : new[] { value }; }
        public static GameObject activeGameObject { get => activeObject as GameObject ?? (activeObject as Component)?.gameObject; set => activeObject = value; }
        public static GameObject[] gameObjects => selected.OfType<GameObject>().ToArray();
        public static Transform[] transforms => gameObjects.Select(g => g.transform).ToArray();
        public static bool Contains(Object obj) => selected.Contains(obj);
    }

    public class SceneView : EditorWindow
    {
        public static SceneView lastActiveSceneView { get; set; }
        public static SceneView currentDrawingSceneView => lastActiveSceneView;
        public static event Action<SceneView> duringSceneGui;
        public static void RepaintAll() { }
        // The editor's repaint of this scene view: the overlays subscribed to duringSceneGui draw over it.
        void OnGUI() { lastActiveSceneView = this; duringSceneGui?.Invoke(this); }
        public Camera camera { get; } = new GameObject("SceneCamera").AddComponent<Camera>();
        public Vector3 pivot { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public float size { get; set; } = 10;
        public bool orthographic { get; set; }
        public CameraSettings cameraSettings { get; set; } = new CameraSettings();
        /// <summary>
        /// The view moves at once here; Unity animates the move unless instant is set.
        /// </summary>
        public void LookAt(Vector3 point) => pivot = point;
        public void LookAt(Vector3 point, Quaternion direction) { pivot = point; rotation = direction; }
        public void LookAt(Vector3 point, Quaternion direction, float newSize) { pivot = point; rotation = direction; size = newSize; }
        public void LookAt(Vector3 point, Quaternion direction, float newSize, bool ortho) { LookAt(point, direction, newSize); orthographic = ortho; }
        public void LookAt(Vector3 point, Quaternion direction, float newSize, bool ortho, bool instant) => LookAt(point, direction, newSize, ortho);
        public class CameraSettings
        {
            public float speed { get; set; } = 1;
            public float fieldOfView { get; set; } = 60;
            public float nearClip { get; set; } = 0.03f;
            public float farClip { get; set; } = 10000;
        }
    }

    public enum DragAndDropVisualMode { None = 0, Copy = 1, Link = 2, Move = 16, Generic = 4, Rejected = 32 }
    public static class DragAndDrop
    {
        static readonly Dictionary<string, object> data = new Dictionary<string, object>();
        public static Object[] objectReferences { get; set; } = new Object[0];
        public static string[] paths { get; set; } = new string[0];
        public static DragAndDropVisualMode visualMode { get; set; }
        public static void PrepareStartDrag() { data.Clear(); objectReferences = new Object[0]; paths = new string[0]; }
        public static void StartDrag(string title) { }
        public static void SetGenericData(string type, object value) => data[type] = value;
        public static object GetGenericData(string type) => data.TryGetValue(type, out var v) ? v : null;
        public static void AcceptDrag() { }
        public delegate DragAndDropVisualMode ProjectBrowserDropHandler(int dragInstanceId, string dropUponPath, bool perform);
        public static readonly List<ProjectBrowserDropHandler> projectBrowserDropHandlers = new List<ProjectBrowserDropHandler>();
        public static void AddDropHandler(ProjectBrowserDropHandler handler) => projectBrowserDropHandlers.Add(handler);
    }
}

namespace UnityEditor.SceneManagement
{
    public enum OpenSceneMode { Single, Additive, AdditiveWithoutLoading }
    public enum NewSceneSetup { EmptyScene, DefaultGameObjects }
    public enum NewSceneMode { Single, Additive }

    public class SceneSetup { public string path; public bool isLoaded, isActive, isSubScene; }
    public class AddedGameObject { public GameObject instanceGameObject; }
    public class RemovedGameObject { public GameObject assetGameObject, parentOfRemovedGameObjectInInstance; }

    public static class EditorSceneManager
    {
        public delegate void SceneOpenedCallback(Scene scene, OpenSceneMode mode);
        public delegate void SceneOpeningCallback(string path, OpenSceneMode mode);
        public delegate void SceneClosingCallback(Scene scene, bool removingScene);
        public delegate void SceneSavingCallback(Scene scene, string path);
        public delegate void SceneSavedCallback(Scene scene);
        public static event SceneOpenedCallback sceneOpened;
        public static event SceneOpeningCallback sceneOpening;
        public static event SceneClosingCallback sceneClosing;
        public static event SceneSavingCallback sceneSaving;
        public static event SceneSavedCallback sceneSaved;
        static readonly HashSet<string> dirty = new HashSet<string>();

        // Marked dirty, or holding an object changed in the editor (EditorUtility.SetDirty) since it was opened or saved.
        internal static bool IsDirty(Scene scene) => dirty.Contains(scene.name) || EditorUtility.dirty.Any(InScene);
        static bool InScene(Object o) => (o as GameObject ?? (o as Component)?.gameObject) is GameObject g && g && !AssetDatabase.Contains(g.transform.root.gameObject);
        static void Clean(Scene scene)
        {
            dirty.Remove(scene.name);
            EditorUtility.dirty.RemoveWhere(InScene);
        }
        /// <summary>
        /// Always false here; Unity returns true for preview scenes.
        /// </summary>
        public static bool IsPreviewScene(Scene scene) => false;
        public static bool MarkSceneDirty(Scene scene) { dirty.Add(scene.name); return true; }
        public static void MarkAllScenesDirty() => dirty.Add(SceneManager.GetActiveScene().name);
        public static bool SaveScene(Scene scene) => SaveScene(scene, scene.path);
        public static bool SaveScene(Scene scene, string dstScenePath) => SaveScene(scene, dstScenePath, false);
        /// <summary>
        /// Nothing is written and the result is always true; Unity returns false when saving fails.
        /// </summary>
        public static bool SaveScene(Scene scene, string dstScenePath, bool saveAsCopy)
        {
            sceneSaving?.Invoke(scene, dstScenePath);
            if (!saveAsCopy) Clean(scene);
            sceneSaved?.Invoke(scene);
            return true;
        }
        public static Scene OpenScene(string scenePath) => OpenScene(scenePath, OpenSceneMode.Single);
        /// <summary>
        /// Every mode replaces the open scene here; Unity keeps the scenes already open in the
        /// additive modes.
        /// </summary>
        public static Scene OpenScene(string scenePath, OpenSceneMode mode)
        {
            sceneOpening?.Invoke(scenePath, mode);
            sceneClosing?.Invoke(SceneManager.GetActiveScene(), mode != OpenSceneMode.Single);
            SceneManager.Load(new Scene { sceneName = System.IO.Path.GetFileNameWithoutExtension(scenePath), scenePath = scenePath }, LoadSceneMode.Single);
            var scene = SceneManager.GetActiveScene();
            Clean(scene);
            sceneOpened?.Invoke(scene, mode);
            return scene;
        }
        public static Scene NewScene(NewSceneSetup setup) => NewScene(setup, NewSceneMode.Single);
        /// <summary>
        /// Setup and mode are ignored; Unity adds a camera and light for DefaultGameObjects and
        /// keeps open scenes in Additive mode.
        /// </summary>
        public static Scene NewScene(NewSceneSetup setup, NewSceneMode mode)
        {
            SceneManager.LoadScene("Untitled");
            return SceneManager.GetActiveScene();
        }
        public static SceneSetup[] GetSceneManagerSetup()
            => new[] { new SceneSetup { path = SceneManager.GetActiveScene().path, isLoaded = true, isActive = true } };
    }

    public class PrefabStage : Stage
    {
        public static event Action<PrefabStage> prefabStageOpened;
        public static event Action<PrefabStage> prefabStageClosing;
        public GameObject prefabContentsRoot { get; }
        public string assetPath { get; }
        public Scene scene => SceneManager.GetActiveScene();
        PrefabStage() { }
    }
    public static class PrefabStageUtility
    {
        public static PrefabStage GetCurrentPrefabStage() => null;
        public static PrefabStage GetPrefabStage(GameObject gameObject) => null;
    }
    public class Stage : ScriptableObject { }
    public static class StageUtility
    {
        /// <summary>
        /// A new stage on every call here; Unity returns the same main stage each time.
        /// </summary>
        public static Stage GetCurrentStage() => new Stage();
        public static PrefabStage GetCurrentPrefabStage() => null;
        public static PrefabStage GetPrefabStage(GameObject gameObject) => null;
        public static void GoBackToPreviousStage() { }
    }
}
