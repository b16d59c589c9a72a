// Stand-in for Unity's background-task progress (UnityEditor.Progress): tasks kept by id with their last
// report; nothing is shown.
using System.Collections.Generic;

namespace UnityEditor
{
    public static class Progress
    {
        public enum Options { None = 0, Sticky = 1, Indefinite = 2, Synchronous = 4, Managed = 8, Unmanaged = 16 }
        static readonly Dictionary<int, (string name, string description, float progress)> tasks = new Dictionary<int, (string, string, float)>();
        static int next;
        /// <summary>
        /// Ignores options and parentId; Unity nests tasks under parentId.
        /// </summary>
        public static int Start(string name, string description = null, Options options = Options.None, int parentId = -1)
        {
            tasks[++next] = (name, description, 0f);
            return next;
        }
        public static bool Exists(int id) => tasks.ContainsKey(id);
        public static void Report(int id, float progress, string description = null)
        {
            if (tasks.TryGetValue(id, out var t)) tasks[id] = (t.name, description ?? t.description, progress);
        }
        public static int Remove(int id) { tasks.Remove(id); return id; }
    }
}
