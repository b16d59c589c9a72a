/*
 * Records at editor load whether this assembly was compiled into Library/ScriptAssemblies.
 */
using System;
using System.Reflection;
using UnityEditor;

namespace Caffeine.Editor
{
    public static class PackageUtilities
    {
        public static bool IsPackageSource;

        [InitializeOnLoadMethod]
        static void Init()
        {
            // Check if assembly was imported from package or source.
            Type type = typeof(PackageUtilities);
            Assembly assembly = type.Assembly;
            // True only when the assembly's file path contains that forward-slash folder text.
            IsPackageSource = assembly.Location.Contains("Library/ScriptAssemblies");
        }
    }
}
