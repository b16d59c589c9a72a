// Stand-in for Unity's AssemblyReloadEvents (UnityEditor), raised around the stand-in's simulated domain reload.
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityEditor
{
    public static class AssemblyReloadEvents
    {
        public delegate void AssemblyReloadCallback();
        public static event AssemblyReloadCallback beforeAssemblyReload;
        public static event AssemblyReloadCallback afterAssemblyReload;

        // The domain reload Unity does after a package is installed: the scripts' subscriptions to the editor's events
        // go with the old domain, then their [InitializeOnLoad] static constructors and [InitializeOnLoadMethod]
        // methods run again.
        internal static void Reload()
        {
            beforeAssemblyReload?.Invoke();
            var types = UnityAssemblies.LoadedTypes().ToList();
            var classes = types.Where(t => t.IsDefined(typeof(InitializeOnLoadAttribute), false)).ToList();
            var methods = types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(InitializeOnLoadMethodAttribute), false)).ToList();
            var scripts = classes.Select(t => t.Assembly).Concat(methods.Select(m => m.DeclaringType.Assembly)).ToHashSet();
            foreach (var field in typeof(AssemblyReloadEvents).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                         .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsLiteral))
                field.SetValue(null, Delegate.Combine(((Delegate)field.GetValue(null))?.GetInvocationList()
                    .Where(d => !scripts.Contains(d.Method.DeclaringType?.Assembly)).ToArray() ?? new Delegate[0]));
            foreach (var type in classes.Where(t => t.TypeInitializer != null))
                Run(() =>
                {
                    // The static constructor's body is called again (reflection would only see that it has run).
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    var rerun = new DynamicMethod("Reload", null, Type.EmptyTypes, type.Module, true);
                    var il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                });
            foreach (var method in methods) Run(() => method.Invoke(null, null));
            afterAssemblyReload?.Invoke();
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}
