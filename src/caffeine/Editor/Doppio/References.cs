using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Doppio.Utils;

namespace Doppio.Scripts
{
    /// <summary>
    /// The scripts of the custom assembly that the active scene's components are made from, and
    /// whether they compile on their own.
    /// </summary>
    public class SceneScriptReferences
    {
        public List<string> scriptReferences = new List<string>();
        public bool willCompile;
        public bool exceededMaxAttempts;
    }

    public static class References
    {
        private const int MaxAttempts = 3;

        public static SceneScriptReferences CollectScriptDependenciesFromActiveScene()
        {
            var scripts = Assets.CollectAllScripts();
            var typeNames = new HashSet<string>(Object.FindObjectsOfType<MonoBehaviour>(true)
                .Where(b => b != null).Select(b => b.GetType().Name));
            var result = new SceneScriptReferences
            {
                scriptReferences = scripts.Where(s => typeNames.Contains(Path.GetFileNameWithoutExtension(s))).ToList()
            };
            if (result.scriptReferences.Count == 0) return result;

            for (int attempt = 0; attempt < MaxAttempts && !result.willCompile; attempt++)
            {
                result.willCompile = !string.IsNullOrEmpty(Compiler.CompileScripts(result.scriptReferences));
            }
            result.exceededMaxAttempts = !result.willCompile;
            return result;
        }
    }
}
