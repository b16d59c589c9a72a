using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using UnityEngine;

namespace Doppio.Utils
{
    /// <summary>
    /// Compiles the Caffeine+ scripts into one assembly (Library/CaffeinePlus/CaffeinePlus.dll)
    /// against the assemblies the editor has loaded, as the viewer will load them.
    /// </summary>
    public static class Compiler
    {
        public const string AssemblyName = "CaffeinePlus";

        /// <summary>Paths of the scripts last compiled successfully.</summary>
        public static List<string> LastCompiledScripts { get; private set; } = new List<string>();

        private static string ProjectRoot => Path.GetDirectoryName(Application.dataPath);

        /// <returns>the compiled assembly's path, or null when the scripts have errors (they are logged)</returns>
        public static string CompileScripts(List<string> scripts)
        {
            var trees = scripts.Select(s => CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(ProjectRoot, s)),
                new CSharpParseOptions(LanguageVersion.CSharp9), s)).ToList();
            var references = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
                .Select(a => MetadataReference.CreateFromFile(a.Location));
            var compilation = CSharpCompilation.Create(AssemblyName, trees, references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

            string outputPath = Path.Combine(ProjectRoot, "Library", AssemblyName, AssemblyName + ".dll");
            Directory.CreateDirectory(Path.GetDirectoryName(outputPath));
            using (var output = File.Create(outputPath))
            {
                var result = compilation.Emit(output);
                foreach (var diagnostic in result.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error))
                    Debug.LogError(diagnostic.ToString());
                if (!result.Success)
                {
                    output.Close();
                    File.Delete(outputPath);
                    return null;
                }
            }
            LastCompiledScripts = scripts.ToList();
            return outputPath;
        }
    }
}
