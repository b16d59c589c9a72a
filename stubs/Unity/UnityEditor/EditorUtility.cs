// Stand-in for the Unity editor's services: EditorUtility, Undo, AssetDatabase (assets kept in memory under their
// paths, plain files read from and written to the project folder), EditorApplication (update and delayCall pumped by
// the host), EditorPrefs and SessionState (kept in memory; EditorPrefs saved to a file in the project folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class EditorUtility
    {
        internal static readonly HashSet<Object> dirty = new HashSet<Object>();
        // The answer the stand-in's dialogs give; the host sets it for the user.
        public static bool dialogAnswer { get; set; }
        public static void SetDirty(Object target) { if (target) dirty.Add(target); }
        public static bool DisplayDialog(string title, string message, string ok) { Console.WriteLine($"[Dialog] {title}: {message}"); return true; }
        public static bool DisplayDialog(string title, string message, string ok, string cancel)
        {
            Console.WriteLine($"[Dialog] {title}: {message} [{ok}/{cancel}] -> {(dialogAnswer ? ok : cancel)}");
            return dialogAnswer;
        }
        public static int DisplayDialogComplex(string title, string message, string ok, string cancel, string alt)
        {
            Console.WriteLine($"[Dialog] {title}: {message}");
            // Only 0 or 1 comes back here, never 2, unlike Unity, which returns 2 when the alt
            // button is chosen.
            return dialogAnswer ? 0 : 1;
        }
        /// <summary>
        /// The progress bar shows nothing in this stub, unlike Unity, which shows it until
        /// ClearProgressBar.
        /// </summary>
        public static void DisplayProgressBar(string title, string info, float progress) { }
        public static void ClearProgressBar() { }
        // The next panel answers the path the host sets, the others nothing (the user cancelled).
        public static string panelAnswer { get; set; } = "";
        static string Panel(string title)
        {
            var path = panelAnswer;
            panelAnswer = "";
            Console.WriteLine($"[Panel] {title} -> {(path == "" ? "Cancel" : path)}");
            return path;
        }
        public static string OpenFilePanel(string title, string directory, string extension) => Panel(title);
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) => Panel(title);
        public static string SaveFilePanelInProject(string title, string defaultName, string extension, string message) => Panel(title);
        public static string SaveFilePanelInProject(string title, string defaultName, string extension, string message, string path) => Panel(title);
        public static Object InstanceIDToObject(int instanceID) => Object.FromInstanceID(instanceID);
    }

    public static class Undo
    {
        public delegate void UndoRedoCallback();
        public static UndoRedoCallback undoRedoPerformed;
        /// <summary>
        /// Nothing is recorded in this stub, so an undo cannot restore the object, unlike Unity,
        /// which stores its state for Undo.
        /// </summary>
        public static void RecordObject(Object objectToUndo, string name) { }
        public static T AddComponent<T>(GameObject gameObject) where T : Component => gameObject.AddComponent<T>();
        public static Component AddComponent(GameObject gameObject, Type type) => gameObject.AddComponent(type);
    }

    // The project settings assets the package reads through SerializedObject: the tag manager's 32 layers and the
    // graphics settings' lightmap stripping mode.
    internal class ProjectSettings : Object
    {
        public List<string> layers;
        public List<string> tags;
        public int m_LightmapStripping;
        internal static ProjectSettings TagManager { get; } = new ProjectSettings
        {
            name = "TagManager",
            layers = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.Concat(Enumerable.Repeat("", 26)).ToList(),
            tags = new List<string>()
        };
        internal static Object Create(string path)
        {
            if (path == "ProjectSettings/TagManager.asset") return TagManager;
            if (path == "ProjectSettings/GraphicsSettings.asset") return new ProjectSettings { name = "GraphicsSettings" };
            return null;
        }
    }

    public class AssetPostprocessor { public string assetPath { get; internal set; } }

    // Importers keep the settings the code sets on them, one per asset path.
    public class AssetImporter : Object
    {
        static readonly Dictionary<string, AssetImporter> importers = new Dictionary<string, AssetImporter>();
        public string assetPath { get; private set; }
        public string userData { get; set; }
        public static AssetImporter GetAtPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !AssetDatabase.Contains(AssetDatabase.LoadMainAssetAtPath(path)) && !File.Exists(Path.Combine(Path.GetDirectoryName(Application.dataPath), path))) return null;
            if (!importers.TryGetValue(path, out var importer))
                importers[path] = importer = path.EndsWith(".obj", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".fbx", StringComparison.OrdinalIgnoreCase)
                    ? new ModelImporter() : new AssetImporter();
            importer.assetPath = path;
            return importer;
        }
    }
    public class ModelImporter : AssetImporter
    {
        public bool isReadable { get; set; }
    }

    [Flags] public enum ExportPackageOptions { Default = 0, Interactive = 1, Recurse = 2, IncludeDependencies = 4, IncludeLibraryAssets = 8 }
    public enum ImportAssetOptions { Default = 0, ForceUpdate = 1, ForceSynchronousImport = 8, ImportRecursive = 256, DontDownloadFromCacheServer = 8192, ForceUncompressedImport = 16384 }

    public static class AssetDatabase
    {
        // Assets created in this session: path -> main asset, then its sub-assets.
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> guids = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static string FullPath(string path) => Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
        static string PathOf(Object o) => o == null ? null : assets.FirstOrDefault(p => p.Value.Contains(o)).Key;

        public static bool Contains(Object obj) => PathOf(obj) != null;
        public static bool Contains(int instanceID) => assets.Values.Any(l => l.Any(o => o.GetInstanceID() == instanceID));
        public static string GetAssetPath(Object assetObject) => PathOf(assetObject) ?? "";
        public static string GetAssetPath(int instanceID) => assets.FirstOrDefault(p => p.Value.Any(o => o.GetInstanceID() == instanceID)).Key ?? "";

        public static void CreateAsset(Object asset, string path)
        {
            assets[path] = new List<Object> { asset };
            asset.name = Path.GetFileNameWithoutExtension(path);
            AssetPathToGUID(path);
        }
        public static void AddObjectToAsset(Object objectToAdd, string path) { if (assets.TryGetValue(path, out var l)) l.Add(objectToAdd); }
        public static void AddObjectToAsset(Object objectToAdd, Object assetObject) { var p = PathOf(assetObject); if (p != null) assets[p].Add(objectToAdd); }
        public static void SetMainObject(Object mainObject, string assetPath)
        {
            if (!assets.TryGetValue(assetPath, out var l)) return;
            l.Remove(mainObject); l.Insert(0, mainObject);
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : Object => (T)LoadAssetAtPath(assetPath, typeof(T));
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            if (string.IsNullOrEmpty(assetPath)) return null;
            if (assets.TryGetValue(assetPath, out var l)) return l.FirstOrDefault(type.IsInstanceOfType);
            var full = FullPath(assetPath);
            if (!File.Exists(full)) return null;
            Object loaded = null;
            if (assetPath.EndsWith(".asset", StringComparison.OrdinalIgnoreCase) && ScriptClass(full) is Type script && type.IsAssignableFrom(script))
                loaded = ScriptableObject.CreateInstance(script);
            else if (type.IsAssignableFrom(typeof(TextAsset))) loaded = new TextAsset(File.ReadAllText(full)) { bytesValue = File.ReadAllBytes(full) };
            else if (type.IsAssignableFrom(typeof(Texture2D))) loaded = new Texture2D(2, 2) { encoded = File.ReadAllBytes(full) };
            else if (type.IsAssignableFrom(typeof(UnityEngine.UIElements.VisualTreeAsset)) && assetPath.EndsWith(".uxml", StringComparison.OrdinalIgnoreCase))
                loaded = UnityEngine.UIElements.VisualTreeAsset.FromFile(full);
            if (loaded == null) return null;
            loaded.name = Path.GetFileNameWithoutExtension(assetPath);
            assets[assetPath] = new List<Object> { loaded };
            return loaded;
        }
        // The class of a placeholder .asset as its YAML names it (m_EditorClassIdentifier: Assembly::Namespace.Class).
        static Type ScriptClass(string file)
        {
            var name = File.ReadLines(file).Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("m_EditorClassIdentifier:"))?.Split("::").Last().Trim();
            return UnityAssemblies.LoadedTypes().FirstOrDefault(t => t.FullName == name && typeof(ScriptableObject).IsAssignableFrom(t));
        }
        public static Object LoadMainAssetAtPath(string assetPath) => LoadAssetAtPath<Object>(assetPath);
        public static Object[] LoadAllAssetsAtPath(string assetPath)
        {
            if (!assets.ContainsKey(assetPath) && ProjectSettings.Create(assetPath) is Object settings) assets[assetPath] = new List<Object> { settings };
            return assets.TryGetValue(assetPath, out var l) ? l.ToArray() : new Object[0];
        }

        // As in Unity, an asset's GUID is kept in the .meta file beside it, written when the asset is imported.
        public static string AssetPathToGUID(string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            var meta = FullPath(path) + ".meta";
            if (File.Exists(meta) && MetaGuid(meta) is string kept) return guids[path] = kept;
            if (!guids.TryGetValue(path, out var g)) guids[path] = g = Guid.NewGuid().ToString("N");
            return g;
        }
        static string MetaGuid(string metaFile) => File.ReadLines(metaFile).FirstOrDefault(l => l.StartsWith("guid:"))?.Substring(5).Trim();
        public static GUID GUIDFromAssetPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !assets.ContainsKey(path) && !File.Exists(FullPath(path)) && !Directory.Exists(FullPath(path))) return new GUID();
            return new GUID(AssetPathToGUID(path));
        }
        public static string GUIDToAssetPath(GUID guid) => GUIDToAssetPath(guid.ToString());
        public static bool IsAssetImportWorkerProcess() => false;
        public static bool DeleteAssets(string[] paths, List<string> outFailedPaths)
        {
            bool all = true;
            foreach (var p in paths) if (!DeleteAsset(p)) { all = false; outFailedPaths?.Add(p); }
            return all;
        }
        public static string GUIDToAssetPath(string guid)
        {
            var known = guids.FirstOrDefault(p => p.Value == guid).Key;
            if (known != null || !Directory.Exists(Application.dataPath)) return known ?? "";
            var meta = Directory.EnumerateFiles(Application.dataPath, "*.meta", SearchOption.AllDirectories).FirstOrDefault(f => MetaGuid(f) == guid);
            return meta == null ? "" : Path.GetRelativePath(Path.GetDirectoryName(Application.dataPath), meta[..^5]).Replace('\\', '/');
        }

        // Finds assets by "t:Type" and name words, among the session's assets and the files under the given folders.
        public static string[] FindAssets(string filter) => FindAssets(filter, null);
        public static string[] FindAssets(string filter, string[] searchInFolders)
        {
            var words = (filter ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var types = words.Where(w => w.StartsWith("t:")).Select(w => w.Substring(2)).ToList();
            var names = words.Where(w => !w.Contains(':')).ToList();
            var paths = new List<string>();
            foreach (var pair in assets)
            {
                if (searchInFolders != null && !searchInFolders.Any(f => pair.Key.StartsWith(f, StringComparison.OrdinalIgnoreCase))) continue;
                var main = pair.Value.FirstOrDefault();
                if (main == null) continue;
                if (types.Count > 0 && !types.Any(t => IsOfType(main.GetType(), t))) continue;
                if (names.Any(n => main.name.IndexOf(n, StringComparison.OrdinalIgnoreCase) < 0)) continue;
                paths.Add(pair.Key);
            }
            return paths.Select(AssetPathToGUID).ToArray();
        }
        static bool IsOfType(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType) if (t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// Nothing is written in this stub, unlike Unity, which saves modified assets to disk.
        /// </summary>
        public static void SaveAssets() { }
        static int refreshLocks;
        public static void DisallowAutoRefresh() => refreshLocks++;
        public static void AllowAutoRefresh() => refreshLocks = Math.Max(0, refreshLocks - 1);
        // A .unitypackage: a gzip'd tar holding, per asset, <guid>/asset, <guid>/asset.meta and <guid>/pathname.
        public static void ExportPackage(string[] assetPathNames, string fileName)
        {
            if (File.Exists(fileName)) File.Delete(fileName);
            using var gz = new System.IO.Compression.GZipStream(File.Create(fileName), System.IO.Compression.CompressionLevel.Optimal);
            using var tar = new System.Formats.Tar.TarWriter(gz, System.Formats.Tar.TarEntryFormat.Ustar, false);
            foreach (var p in assetPathNames.Where(p => File.Exists(FullPath(p))))
            {
                var g = AssetPathToGUID(p);
                tar.WriteEntry(FullPath(p), g + "/asset");
                if (File.Exists(FullPath(p) + ".meta")) tar.WriteEntry(FullPath(p) + ".meta", g + "/asset.meta");
                tar.WriteEntry(new System.Formats.Tar.UstarTarEntry(System.Formats.Tar.TarEntryType.RegularFile, g + "/pathname")
                    { DataStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(p)) });
            }
        }
        public static void ExportPackage(string assetPathName, string fileName) => ExportPackage(new[] { assetPathName }, fileName);
        /// <summary>
        /// The flags are ignored here, so Recurse and IncludeDependencies add nothing, unlike
        /// Unity.
        /// </summary>
        public static void ExportPackage(string[] assetPathNames, string fileName, ExportPackageOptions flags) => ExportPackage(assetPathNames, fileName);
        public static void ImportPackage(string packagePath, bool interactive)
        {
            var files = new Dictionary<string, byte[]>();
            using (var tar = new System.Formats.Tar.TarReader(new System.IO.Compression.GZipStream(File.OpenRead(packagePath), System.IO.Compression.CompressionMode.Decompress)))
                for (System.Formats.Tar.TarEntry e; (e = tar.GetNextEntry(true)) != null;)
                    if (e.DataStream != null) { var m = new MemoryStream(); e.DataStream.CopyTo(m); files[e.Name] = m.ToArray(); }
            foreach (var name in files.Keys.Where(n => n.EndsWith("/pathname")))
            {
                var dir = name.Substring(0, name.Length - "pathname".Length);
                var target = FullPath(System.Text.Encoding.UTF8.GetString(files[name]).Trim());
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (files.TryGetValue(dir + "asset", out var a)) File.WriteAllBytes(target, a);
                if (files.TryGetValue(dir + "asset.meta", out var meta)) File.WriteAllBytes(target + ".meta", meta);
            }
        }
        // Files new under Assets (not in hidden or ~ folders) get their .meta.
        public static void Refresh()
        {
            if (!Directory.Exists(Application.dataPath)) return;
            var root = Path.GetDirectoryName(Application.dataPath);
            foreach (var file in Directory.EnumerateFiles(Application.dataPath, "*", SearchOption.AllDirectories))
            {
                var path = Path.GetRelativePath(root, file).Replace('\\', '/');
                if (file.EndsWith(".meta") || File.Exists(file + ".meta") || path.Split('/').Any(p => p.StartsWith(".") || p.EndsWith("~"))) continue;
                File.WriteAllText(file + ".meta", "fileFormatVersion: 2\nguid: " + AssetPathToGUID(path) + "\n");
            }
        }
        public static void Refresh(ImportAssetOptions options) => Refresh();
        // Importing runs the scripted importer that claims the file's extension, if any.
        public static void ImportAsset(string path) => ImportAsset(path, ImportAssetOptions.Default);
        public static void ImportAsset(string path, ImportAssetOptions options) => UnityEditor.AssetImporters.ScriptedImporter.Import(path);
        /// <summary>
        /// Imports are not held back here, unlike Unity, which defers them until StopAssetEditing.
        /// </summary>
        public static void StartAssetEditing() { }
        public static void StopAssetEditing() { }
        public static bool DeleteAsset(string path)
        {
            bool had = assets.Remove(path);
            var full = FullPath(path);
            // Only the asset file goes here and its .meta stays on disk, unlike Unity, which
            // deletes the .meta as well.
            if (File.Exists(full)) { File.Delete(full); had = true; }
            else if (Directory.Exists(full)) { Directory.Delete(full, true); had = true; }
            return had;
        }
        public static bool CopyAsset(string path, string newPath)
        {
            // As in Unity, nothing is copied over an asset that exists.
            if (assets.ContainsKey(newPath) || File.Exists(FullPath(newPath))) return false;
            if (assets.TryGetValue(path, out var l)) { assets[newPath] = l.Select(Object.Instantiate).ToList(); return true; }
            var full = FullPath(path);
            if (!File.Exists(full)) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(FullPath(newPath)));
            File.Copy(full, FullPath(newPath), true);
            return true;
        }
        public static string MoveAsset(string oldPath, string newPath)
        {
            if (assets.TryGetValue(oldPath, out var l)) { assets.Remove(oldPath); assets[newPath] = l; return ""; }
            var full = FullPath(oldPath);
            if (!File.Exists(full)) return "Asset not found";
            Directory.CreateDirectory(Path.GetDirectoryName(FullPath(newPath)));
            File.Move(full, FullPath(newPath), true);
            return "";
        }
        public static string RenameAsset(string pathName, string newName)
            => MoveAsset(pathName, Path.Combine(Path.GetDirectoryName(pathName) ?? "", newName + Path.GetExtension(pathName)).Replace('\\', '/'));
        /// <summary>
        /// Only the path itself is listed here, unlike Unity, which also lists the assets it
        /// depends on.
        /// </summary>
        public static string[] GetDependencies(string pathName) => new[] { pathName };
        public static string[] GetDependencies(string pathName, bool recursive) => new[] { pathName };
        public static Type GetMainAssetTypeAtPath(string assetPath) => assets.TryGetValue(assetPath, out var l) ? l.FirstOrDefault()?.GetType()
            : assetPath != null && assetPath.EndsWith(".unity") && File.Exists(FullPath(assetPath)) ? typeof(SceneAsset) : null;
    }

    public static class EditorApplication
    {
        public static bool ExecuteMenuItem(string menuItemPath) => MenuItems.Execute(menuItemPath);
        public delegate void CallbackFunction();
        public static CallbackFunction update;
        public static CallbackFunction delayCall;
        public static event Action hierarchyChanged;
        public static event Action<PlayModeStateChange> playModeStateChanged;
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public delegate void HierarchyWindowItemCallback(int instanceID, Rect selectionRect);
        public static HierarchyWindowItemCallback hierarchyWindowItemOnGUI;
        public static void OpenProject(string projectPath, params string[] args) => Console.WriteLine($"[EditorApplication.OpenProject] {projectPath}");
        public static bool isPlaying { get => Application.isPlaying; set => Application.isPlaying = value; }
        public static bool isPlayingOrWillChangePlaymode => Application.isPlaying;
        public static bool isPaused { get; set; }
        public static bool isCompiling => false;
        public static double timeSinceStartup => Time.realtimeSinceStartup;
        public static string applicationPath { get; set; } = "/opt/unity/Editor/Unity";
        public static void RepaintHierarchyWindow() { }
        public static void DirtyHierarchyWindowSorting() { }
        public static int? exitCode { get; private set; }
        public static void Exit(int returnValue) { exitCode = returnValue; quitting?.Invoke(); }
        // Play mode runs on the open scene itself: entering sends Awake/OnEnable, Step() runs one frame, and
        // leaving destroys the scene's objects (Unity reloads the edited scene; the stand-in keeps no copy of it).
        public static void EnterPlaymode()
        {
            if (Application.isPlaying) return;
            playModeStateChanged?.Invoke(PlayModeStateChange.ExitingEditMode);
            UnityEngine.PlayerLoop.Enter();
            playModeStateChanged?.Invoke(PlayModeStateChange.EnteredPlayMode);
        }
        public static void Step() { if (Application.isPlaying) UnityEngine.PlayerLoop.Frame(); }
        public static void ExitPlaymode()
        {
            if (!Application.isPlaying) return;
            playModeStateChanged?.Invoke(PlayModeStateChange.ExitingPlayMode);
            UnityEngine.PlayerLoop.Exit();
            playModeStateChanged?.Invoke(PlayModeStateChange.EnteredEditMode);
        }

        // Runs the pending delayCall callbacks, then one update: what the editor does once per tick.
        public static void Tick()
        {
            ObjectChangeEvents.Publish();
            var calls = delayCall;
            delayCall = null;
            calls?.Invoke();
            update?.Invoke();
            UnityEngine.PlayerLoop.EditModeTick();
        }
    }

    public enum PlayModeStateChange { EnteredEditMode, ExitingEditMode, EnteredPlayMode, ExitingPlayMode }
    public enum PauseState { Paused, Unpaused }

    // The [MenuItem] methods of the loaded assemblies, called by their path (EditorApplication.ExecuteMenuItem).
    internal static class MenuItems
    {
        static IEnumerable<(string path, System.Reflection.MethodInfo method)> All()
            => UnityAssemblies.LoadedTypes().SelectMany(t => t.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                .SelectMany(m => m.GetCustomAttributes(typeof(MenuItem), false).Cast<MenuItem>().Where(a => !a.validate).Select(a => (a.menuItem, m)));
        public static bool Execute(string path)
        {
            var item = All().FirstOrDefault(i => i.path == path || StripShortcut(i.path) == path);
            if (item.method == null) return false;
            var args = item.method.GetParameters().Length == 1 ? new object[] { new MenuCommand(null) } : null;
            item.method.Invoke(null, args);
            return true;
        }
        static string StripShortcut(string p) { var i = p.LastIndexOf(' '); return i > 0 && (p[i + 1] == '%' || p[i + 1] == '#' || p[i + 1] == '&' || p[i + 1] == '_') ? p.Substring(0, i) : p; }
    }

    // Editor preferences, kept in memory and saved as lines of key=value in EditorPrefs.txt in the project folder.
    public static class EditorPrefs
    {
        static Dictionary<string, string> values;
        /// <summary>
        /// Prefs are kept per project here, unlike Unity, whose EditorPrefs are shared by all of
        /// the user's projects.
        /// </summary>
        static string FilePath => Path.Combine(Application.projectPath, "Library", "EditorPrefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var i = line.IndexOf('=');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }
        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) => float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetBool(string key, bool value) => Set(key, value ? "1" : "0");
        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => Get(key) is string v ? v == "1" : defaultValue;
    }

    // Values that live until the editor closes: kept in memory.
    public static class SessionState
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public static void SetBool(string key, bool value) => values[key] = value;
        public static bool GetBool(string key, bool defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void EraseInt(string key) => values.Remove(key);
    }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string textValue;
        internal byte[] bytesValue;
        public TextAsset() : this("") { }
        public TextAsset(string text) { textValue = text; bytesValue = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text => textValue;
        public byte[] bytes => bytesValue;
        public override string ToString() => text;
    }
}
