// Stand-in for Unity's AssemblyReloadEvents (UnityEditor): the host raises them around a simulated domain reload.
namespace UnityEditor
{
    public static class AssemblyReloadEvents
    {
        public delegate void AssemblyReloadCallback();
        public static event AssemblyReloadCallback beforeAssemblyReload;
        public static event AssemblyReloadCallback afterAssemblyReload;
        public static void RaiseBeforeAssemblyReload() => beforeAssemblyReload?.Invoke();
        public static void RaiseAfterAssemblyReload() => afterAssemblyReload?.Invoke();
    }
}
