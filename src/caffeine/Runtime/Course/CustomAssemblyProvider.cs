using System.IO;
using UnityEngine;

namespace Doppio.CustomAssembly
{
    /// <summary>
    /// The assembly definition that gathers the project's own scripts for Caffeine+ publishing.
    /// Init writes it under Assets/Scripts, RemoveCustomAssembly deletes it again.
    /// </summary>
    public static class CustomAssemblyProvider
    {
        const string AssemblyName = "CaffeinePlus.Scripts";

        public static string AssetPath()
        {
            return Path.Combine(Application.dataPath, "Scripts", AssemblyName + ".asmdef");
        }

        public static void Init()
        {
            if (File.Exists(AssetPath())) return;
            Directory.CreateDirectory(Path.GetDirectoryName(AssetPath()));
            File.WriteAllText(AssetPath(), "{\n    \"name\": \"" + AssemblyName + "\"\n}\n");
        }

        public static void RemoveCustomAssembly()
        {
            if (File.Exists(AssetPath())) File.Delete(AssetPath());
        }

        /// <summary>
        /// True when the assembly definition exists and scripts lie beside it.
        /// </summary>
        public static bool AreScriptsAssociatedWithAsmdef()
        {
            return File.Exists(AssetPath()) &&
                   Directory.GetFiles(Path.GetDirectoryName(AssetPath()), "*.cs", SearchOption.AllDirectories).Length > 0;
        }
    }
}
