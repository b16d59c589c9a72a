using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using UnityEngine;

namespace Doppio.Utils
{
    /// <summary>
    /// Checks the last compiled Caffeine+ scripts for code a course must not run in the viewer
    /// (processes, files, native calls, emitted code) and for code worth a warning (reflection,
    /// networking). Each finding is logged with its place in the script.
    /// </summary>
    public static class AccessPolicy
    {
        private static readonly string[] Restricted =
            { "System.Diagnostics.Process", "System.IO.File", "System.IO.Directory", "System.Runtime.InteropServices", "System.Reflection.Emit", "DllImport" };
        private static readonly string[] Warned = { "System.Reflection", "System.Net", "UnityEngine.Networking" };

        /// <returns>Item1: restricted code found; Item2: code that only warns found</returns>
        public static Tuple<bool, bool> CheckForRestrictedCode()
        {
            bool restricted = false, warned = false;
            string root = Path.GetDirectoryName(Application.dataPath);
            foreach (var script in Compiler.LastCompiledScripts)
            {
                var tree = CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(root, script)), path: script);
                var names = tree.GetRoot().DescendantNodes()
                    .Where(n => n is UsingDirectiveSyntax || n is QualifiedNameSyntax || n is MemberAccessExpressionSyntax || n is AttributeSyntax || n is IdentifierNameSyntax);
                foreach (var node in names)
                {
                    string text = node is UsingDirectiveSyntax u ? u.Name.ToString() : node.ToString();
                    string where = script + ":" + (node.GetLocation().GetLineSpan().StartLinePosition.Line + 1);
                    if (Restricted.Any(r => Matches(text, r)))
                    {
                        restricted = true;
                        Debug.LogError("Restricted code " + text + " at " + where);
                    }
                    else if (Warned.Any(w => Matches(text, w)))
                    {
                        warned = true;
                        Debug.LogWarning("Potential issue " + text + " at " + where);
                    }
                }
            }
            return Tuple.Create(restricted, warned);
        }

        private static bool Matches(string text, string name)
        {
            var last = name.Split('.').Last();
            return text == name || text.StartsWith(name + ".") || text.StartsWith(last + ".");
        }
    }
}
