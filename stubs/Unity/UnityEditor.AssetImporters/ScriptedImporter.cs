// Stand-in for Unity's scripted importers (UnityEditor.AssetImporters): Import(path) runs the [ScriptedImporter]
// class registered for the file's extension, as the editor does when such a file lands in the project, and keeps
// the objects it produced in the AssetDatabase under that path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEditor.AssetImporters
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptedImporterAttribute : Attribute
    {
        public int version; public string[] fileExtensions;
        public ScriptedImporterAttribute(int version, string ext) : this(version, new[] { ext }) { }
        public ScriptedImporterAttribute(int version, string[] exts) { this.version = version; fileExtensions = exts; }
    }

    public class AssetImportContext
    {
        internal readonly List<UnityEngine.Object> objects = new List<UnityEngine.Object>();
        internal UnityEngine.Object main;
        public string assetPath { get; internal set; }
        public void AddObjectToAsset(string identifier, UnityEngine.Object obj) => AddObjectToAsset(identifier, obj, null);
        public void AddObjectToAsset(string identifier, UnityEngine.Object obj, Texture2D thumbnail) { obj.name ??= identifier; objects.Add(obj); }
        public void SetMainObject(UnityEngine.Object obj) => main = obj;
    }

    public abstract class ScriptedImporter
    {
        public string assetPath { get; private set; }
        public abstract void OnImportAsset(AssetImportContext ctx);

        // Imports the file at a project path (e.g. "Assets/Docs/a.pdf") with the importer for its extension;
        // returns the main object, or null when no importer claims the extension.
        public static UnityEngine.Object Import(string path)
        {
            var ext = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
            var type = UnityAssemblies.LoadedTypes().FirstOrDefault(t => typeof(ScriptedImporter).IsAssignableFrom(t) && !t.IsAbstract &&
                    t.GetCustomAttributes(typeof(ScriptedImporterAttribute), false).Cast<ScriptedImporterAttribute>().Any(a => a.fileExtensions.Contains(ext)));
            if (type == null) return null;
            var importer = (ScriptedImporter)Activator.CreateInstance(type);
            var full = Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
            importer.assetPath = path;
            var ctx = new AssetImportContext { assetPath = full };
            importer.OnImportAsset(ctx);
            var main = ctx.main ?? ctx.objects.FirstOrDefault();
            if (main == null) return null;
            AssetDatabase.CreateAsset(main, path);
            foreach (var o in ctx.objects.Where(o => o != main)) AssetDatabase.AddObjectToAsset(o, path);
            return main;
        }
    }
}
