// Stand-in for the Unity editor's ObjectChangeEvents: objects created by InstantiatePrefab or Undo, and objects
// destroyed through Undo, are recorded and published to changesPublished on the editor's next tick.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    public enum ObjectChangeKind { None, ChangeScene, CreateGameObjectHierarchy, ChangeGameObjectStructureHierarchy, ChangeGameObjectStructure, ChangeGameObjectParent, ChangeGameObjectOrComponentProperties, DestroyGameObjectHierarchy }

    public struct CreateGameObjectHierarchyEventArgs { public int instanceId; public UnityEngine.SceneManagement.Scene scene; }
    public struct DestroyGameObjectHierarchyEventArgs { public int instanceId, parentInstanceId; public UnityEngine.SceneManagement.Scene scene; }

    public struct ObjectChangeEventStream
    {
        internal List<(ObjectChangeKind kind, int id, int parentId)> events;
        public int length => events?.Count ?? 0;
        public ObjectChangeKind GetEventType(int eventIdx) => events[eventIdx].kind;
        /// <summary>
        /// The scene is always the active one here; Unity reports the object's own scene.
        /// </summary>
        public void GetCreateGameObjectHierarchyEvent(int eventIdx, out CreateGameObjectHierarchyEventArgs data)
            => data = new CreateGameObjectHierarchyEventArgs { instanceId = events[eventIdx].id, scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene() };
        public void GetDestroyGameObjectHierarchyEvent(int eventIdx, out DestroyGameObjectHierarchyEventArgs data)
            => data = new DestroyGameObjectHierarchyEventArgs { instanceId = events[eventIdx].id, parentInstanceId = events[eventIdx].parentId, scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene() };
    }

    public static class ObjectChangeEvents
    {
        public delegate void ObjectChangeEventsHandler(ref ObjectChangeEventStream stream);
        public static event ObjectChangeEventsHandler changesPublished;
        static List<(ObjectChangeKind, int, int)> pending = new List<(ObjectChangeKind, int, int)>();

        internal static void Record(ObjectChangeKind kind, GameObject go, GameObject parent)
        {
            if (Application.isPlaying) return;
            pending.Add((kind, go.GetInstanceID(), parent != null ? parent.GetInstanceID() : 0));
        }
        internal static void Publish()
        {
            if (pending.Count == 0) return;
            var stream = new ObjectChangeEventStream { events = pending };
            pending = new List<(ObjectChangeKind, int, int)>();
            changesPublished?.Invoke(ref stream);
        }
    }
}
