// Stand-in for the Unity editor: its editor and engine assemblies are this one, so a type named by its
// assembly ("UnityEditor.GameView,UnityEditor") is found here; the Game view and the Project Settings window are plain
// windows.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEditor
{
    internal class GameView : EditorWindow { }
    internal class SettingsWindow : EditorWindow { }

    internal static class UnityAssemblies
    {
        [ModuleInitializer]
        internal static void Resolve() => AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            new AssemblyName(args.Name).Name is "UnityEditor" or "UnityEngine" ? typeof(UnityAssemblies).Assembly : null;
    }
}
