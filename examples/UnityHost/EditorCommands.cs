// The Unity editor's part for the package's editor tooling: the project folder, the package linked into it,
// the start-up pass, menu items by path, the editor loop, and the open window's elements filled and clicked
// by name. Given Unity's batch-mode arguments it is the child editor the builder code spawns: it runs the
// -executeMethod method in the -projectPath project and exits with the code that method gave.
using System.Reflection;
using UnityEditor;
using UnityEditor.AssetImporters;
using UnityEngine;
using UnityEngine.UIElements;

namespace UnityHost
{
    public static class EditorCommands
    {
        static Assembly Package => Editor.Package;

        public static int Run(string[] args)
        {
            // This thread is the editor's main thread: await continuations come back to it through the loop.
            UnitySynchronizationContext.InitializeSynchronizationContext();
            if (args.Contains("-batchmode")) return RunBatch(args);

            SetUpProject();
            Application.isBatchMode = false;
            Editor.Startup();
            Editor.Pump(50);
            // "-" reads the commands that follow from standard input, one a line, as the user types them.
            foreach (var command in args.SelectMany(arg => arg == "-" ? Lines() : new[] { arg }))
            {
                Console.WriteLine("> " + command);
                Execute(command);
            }
            return EditorApplication.exitCode ?? 0;
        }

        static IEnumerable<string> Lines()
        {
            for (string line; (line = Console.ReadLine()) != null;) yield return line;
        }

        // The project folder is the current directory (the package uses project-relative paths), the package is
        // linked into it as Unity installs it (Library/PackageCache, reachable as Packages/com.caffeine), and child
        // editors are this host.
        static void SetUpProject()
        {
            var root = Editor.UseProject();
            Directory.SetCurrentDirectory(root);
            Editor.LinkPackage(root);
            var launcher = Path.Combine(AppContext.BaseDirectory, "UnityHost");
            EditorApplication.applicationPath = File.Exists(launcher) ? launcher : Environment.ProcessPath;
        }

        static int RunBatch(string[] args)
        {
            string Arg(string name)
            {
                var index = Array.IndexOf(args, name);
                return index >= 0 && index + 1 < args.Length ? args[index + 1] : null;
            }

            var created = Arg("-createProject");
            var root = Editor.UseProject(Path.GetFullPath(created ?? Arg("-projectPath") ?? Directory.GetCurrentDirectory()));
            if (created != null)
            {
                // A new project as Unity creates it: its folders and the editor version it was made with.
                foreach (var folder in new[] { "Library", "Packages", "ProjectSettings" }) Directory.CreateDirectory(Path.Combine(root, folder));
                File.WriteAllText(Path.Combine(root, "ProjectSettings", "ProjectVersion.txt"), "m_EditorVersion: " + Application.unityVersion + "\n");
                return 0;
            }
            Directory.SetCurrentDirectory(root);
            Application.isBatchMode = true;
            Editor.Startup();

            var method = Arg("-executeMethod");
            if (method != null)
            {
                var split = method.LastIndexOf('.');
                var type = Package.GetType(method.Substring(0, split)) ?? throw new ArgumentException("no class " + method);
                type.GetMethod(method.Substring(split + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
            Editor.Pump(10);
            // Without -quit the editor stays open until the method calls EditorApplication.Exit, as Unity does.
            while (!args.Contains("-quit") && EditorApplication.exitCode == null) Editor.Pump(1);
            return EditorApplication.exitCode ?? 0;
        }

        static void Execute(string command)
        {
            var parts = command.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1] : "";
            var split = rest.Split(' ', 2);
            switch (parts[0])
            {
                case "menu":
                    inspectors = null;
                    if (!EditorApplication.ExecuteMenuItem(rest)) throw new ArgumentException("no menu item " + rest);
                    Editor.Pump(50);
                    break;
                case "pump":
                    Editor.Pump(rest == "" ? 50 : int.Parse(rest));
                    break;
                case "set":
                    SetValue(Element(split[0]), split.Length > 1 ? split[1] : "");
                    Editor.Pump(10);
                    break;
                case "click":
                    Element(rest).SendEvent(new ClickEvent());
                    Editor.Pump(50);
                    break;
                case "add":
                    // GameObject > Create Empty (unless the scene has one of that name), then Add Component: the scene is changed.
                    EditorUtility.SetDirty((GameObject.Find(split[0]) ?? new GameObject(split[0])).AddComponent(TypeNamed(split[1], typeof(Component))));
                    break;
                case "paste":
                    // The component's context menu > Paste Component Values, from JSON of its fields.
                    var target = (GameObject.Find(split[0]) ?? throw new ArgumentException("no object " + split[0])).GetComponents<Component>()
                        .First(c => c.GetType().Name == split[1].Split(' ')[0]);
                    EditorJsonUtility.FromJsonOverwrite(split[1].Substring(split[1].IndexOf(' ') + 1), target);
                    EditorUtility.SetDirty(target);
                    break;
                case "inspect":
                    // The object selected in the Hierarchy, or an asset selected in the Project window: 'press' and 'dump' go to
                    // its inspectors until a window is used, and the other commands to their UI Toolkit elements, if any.
                    Selection.activeObject = (UnityEngine.Object)GameObject.Find(rest) ?? AssetDatabase.LoadMainAssetAtPath(rest) ?? throw new ArgumentException("no object " + rest);
                    inspectors = (Selection.activeGameObject?.GetComponents<Component>() ?? new[] { Selection.activeObject })
                        .Select(c => UnityEditor.Editor.CreateEditor(c)).Where(e => e != null).ToList();
                    var guis = inspectors.Select(inspector => inspector.CreateInspectorGUI()).Where(gui => gui != null).ToList();
                    inspected = guis.Count == 0 ? null : new VisualElement();
                    guis.ForEach(gui => inspected.Add(gui));
                    Editor.Pump(10);
                    break;
                case "window":
                    inspectors = null;
                    // Clicking an open window's tab: it becomes the focused window the other commands use.
                    // A window that is not open is opened from the Window menu.
                    (Resources.FindObjectsOfTypeAll<EditorWindow>().LastOrDefault(w => w.GetType().Name == rest || w.titleContent.text == rest)
                        ?? EditorWindow.GetWindow(TypeNamed(rest, typeof(EditorWindow)))).Focus();
                    break;
                case "settings":
                    // Edit > Project Settings, at the page with that path.
                    SettingsService.OpenProjectSettings(rest);
                    Editor.Pump(10);
                    break;
                case "open":
                    // A scene opened from the Project window.
                    UnityEditor.SceneManagement.EditorSceneManager.OpenScene(rest);
                    Editor.Pump(10);
                    break;
                case "answer":
                    // How the user answers the dialogs that follow: yes (their OK button) or no; or the path the next
                    // file panel returns.
                    if (rest is "yes" or "no") EditorUtility.dialogAnswer = rest == "yes";
                    else EditorUtility.panelAnswer = rest;
                    break;
                case "type":
                    GUIUtility.QueueText(rest);
                    break;
                case "press":
                    // An IMGUI button or popup option of the focused window, or of the inspected object's inspectors:
                    // they are drawn with it pressed.
                    GUIUtility.PressButton(rest);
                    if (inspectors != null) inspectors.ForEach(inspector => inspector.OnInspectorGUI());
                    else Window().GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, Type.EmptyTypes, null)?.Invoke(Window(), null);
                    Editor.Pump(50);
                    break;
                case "wait":
                    Editor.Pump(1000, () => Text(Element(split[0])).Contains(split.Length > 1 ? split[1] : ""));
                    break;
                case "show":
                    Console.WriteLine(Text(Element(rest)));
                    break;
                case "dump" when inspectors != null && inspected != null:
                    Dump(inspected, 0);
                    break;
                case "dump" when inspectors != null:
                    // The inspected object's components (or the asset) with their public fields.
                    foreach (var component in Selection.activeGameObject?.GetComponents<Component>() ?? new[] { Selection.activeObject })
                        Console.WriteLine(component.GetType().Name + string.Concat(component.GetType().GetFields().Where(f => f.DeclaringType != typeof(Component))
                            .Select(f => $"\n  {f.Name}: {f.GetValue(component)}")));
                    break;
                case "dump":
                    Dump(Window().rootVisualElement, 0);
                    break;
                case "import":
                    Console.WriteLine(ScriptedImporter.Import(rest)?.GetType().Name ?? "no importer");
                    break;
                default:
                    throw new ArgumentException("unknown command " + command);
            }
        }

        static List<UnityEditor.Editor> inspectors;
        static VisualElement inspected;

        // A type of the package or of the editor, by its name.
        static Type TypeNamed(string name, Type baseType) => Package.GetTypes().Concat(typeof(EditorWindow).Assembly.GetTypes())
            .FirstOrDefault(t => t.Name == name && baseType.IsAssignableFrom(t)) ?? throw new ArgumentException("no " + baseType.Name + " " + name);

        static EditorWindow Window() => EditorWindow.focusedWindow ?? Resources.FindObjectsOfTypeAll<EditorWindow>().LastOrDefault()
            ?? throw new InvalidOperationException("no window is open");

        // The first element of that name that is shown (as the user sees it), else the first of that name.
        static VisualElement Element(string name) => Root().QueryAll<VisualElement>(name).FirstOrDefault(Shown)
            ?? Root().Q(name) ?? throw new ArgumentException("no element " + name);

        // The inspected object's UI Toolkit inspectors, else the focused window.
        static VisualElement Root() => inspectors != null && inspected != null ? inspected : Window().rootVisualElement;

        static bool Shown(VisualElement element) => element == null || element.style.display != DisplayStyle.None && Shown(element.parent);

        static void SetValue(VisualElement element, string value)
        {
            switch (element)
            {
                case Toggle toggle: toggle.value = bool.Parse(value); break;
                case INotifyValueChanged<string> field: field.value = value; break;
                default: throw new ArgumentException(element.name + " takes no value");
            }
        }

        static string Text(VisualElement element) => element switch
        {
            TextElement t => t.text,
            INotifyValueChanged<string> f => f.value,
            Toggle t => t.value.ToString(),
            ProgressBar p => $"{p.title} {p.value}",
            _ => ""
        } ?? "";

        // The visible elements with a name or a text, indented by depth.
        static void Dump(VisualElement element, int depth)
        {
            if (element.style.display == DisplayStyle.None) return;
            var text = Text(element);
            if (element.name != "" || text != "")
                Console.WriteLine($"{new string(' ', depth * 2)}{element.GetType().Name}#{element.name} {text}".TrimEnd());
            foreach (var child in element.Children()) Dump(child, depth + 1);
        }
    }
}
