// Stand-in for the xNode fork's editor resources, preferences and reflection helpers (namespace XNodeEditor): the
// node styles, per-key editor settings kept in memory, and the search for derived types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace XNodeEditor
{
    public static class NodeEditorResources
    {
        private static Styles _styles;
        public static Styles styles => _styles ??= new Styles();

        public class Styles
        {
            public GUIStyle nodeHeader = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontStyle = FontStyle.Bold };
            public GUIStyle nodeBody = new GUIStyle { padding = new RectOffset(16, 16, 4, 16) };
            public GUIStyle inputPort = new GUIStyle { padding = new RectOffset(16, 0, 0, 0) };
            public GUIStyle outputPort = new GUIStyle { padding = new RectOffset(0, 16, 0, 0) };
        }
    }

    public static class NodeEditorPreferences
    {
        private static readonly Dictionary<string, Settings> settings = new Dictionary<string, Settings>();

        [Serializable]
        public class Settings
        {
            public Color gridLineColor = new Color(0.45f, 0.45f, 0.45f);
            public Color gridBgColor = new Color(0.18f, 0.18f, 0.18f);
            public Color tintColor = new Color(0.35f, 0.35f, 0.35f);
        }

        /// <summary>The settings of the open graph editor's preferences key, starting from its defaults.</summary>
        public static Settings GetSettings()
        {
            NodeGraphEditor editor = NodeEditorWindow.current?.graphEditor;
            string key = editor?.GetType().GetCustomAttribute<NodeGraphEditor.CustomNodeGraphEditorAttribute>()?.editorPrefsKey ?? "xNode.Settings";
            if (!settings.TryGetValue(key, out Settings found))
                settings[key] = found = editor != null ? editor.GetDefaultPreferences() : new Settings();
            return found;
        }
    }

    public static class NodeEditorReflection
    {
        /// <summary>Every non-abstract class in the loaded assemblies that derives from baseType.</summary>
        public static Type[] GetDerivedTypes(Type baseType)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly =>
                {
                    try { return assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                })
                .Where(t => t.IsClass && !t.IsAbstract && t != baseType && baseType.IsAssignableFrom(t))
                .ToArray();
        }
    }
}
