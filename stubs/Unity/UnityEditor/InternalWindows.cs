// Stand-in for the Unity editor: its editor and engine assemblies are this one, so a type named by its
// assembly ("UnityEditor.GameView,UnityEditor") is found here, and the types of the loaded scripts are listed once;
// the Game view and the Project Settings window are plain windows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEditor
{
    internal class GameView : EditorWindow { }
    internal class SettingsWindow : EditorWindow { }

    internal static class UnityAssemblies
    {
        // The types of the loaded scripts: this assembly's and those of the assemblies compiled against it.
        internal static IEnumerable<Type> LoadedTypes()
        {
            var self = typeof(UnityAssemblies).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == self || a.GetReferencedAssemblies().Any(r => r.Name == self.GetName().Name))
                .SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException) { return Type.EmptyTypes; }
                });
        }

        [ModuleInitializer]
        internal static void Resolve() => AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            new AssemblyName(args.Name).Name is "UnityEditor" or "UnityEngine" ? typeof(UnityAssemblies).Assembly : null;
    }
}
