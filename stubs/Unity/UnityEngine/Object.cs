// Stand-in for the Unity engine's object model (UnityEngine.Object, ScriptableObject, Component, Behaviour,
// MonoBehaviour, GameObject): a plain engine that keeps GameObjects with their components, copies objects the way
// Unity's serializer does on Instantiate, and sends the MonoBehaviour messages. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        static readonly Dictionary<int, WeakReference<Object>> byId = new Dictionary<int, WeakReference<Object>>();
        readonly int instanceId;
        public Object() { instanceId = ++nextInstanceId; byId[instanceId] = new WeakReference<Object>(this); }
        internal static Object FromInstanceID(int id) => byId.TryGetValue(id, out var w) && w.TryGetTarget(out var o) && !IsNull(o) ? o : null;
        internal bool destroyed;
        string objectName = "";

        public string name { get => objectName; set => objectName = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Unity destroys at the end of the frame; the stand-in destroys at once.
        public static void Destroy(Object obj) => DestroyImmediate(obj);
        /// <summary>
        /// The delay t is ignored in this stub and the object goes at once, unlike Unity, which
        /// destroys it t seconds later.
        /// </summary>
        public static void Destroy(Object obj, float t) => DestroyImmediate(obj);
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (!allowDestroyingAssets && UnityEditor.AssetDatabase.Contains(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            switch (obj)
            {
                case GameObject go: go.DestroyGameObject(); break;
                case Component c: c.DestroyComponent(); break;
                default:
                    if (obj is ScriptableObject) Messages.Send(obj, "OnDisable");
                    if (obj is ScriptableObject) Messages.Send(obj, "OnDestroy");
                    obj.destroyed = true;
                    break;
            }
        }
        /// <summary>
        /// This does nothing in this stub, unlike Unity, which keeps the target alive across scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Instantiate(original, parent, false);
            var t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = Cloner.CloneObject(original, null);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Messages.Send(copy, "Awake"); Messages.Send(copy, "OnEnable"); }
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = go.CloneHierarchy(map);
            clone.name = go.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, instantiateInWorldSpace);
            foreach (var pair in map) Cloner.CopySerializedFields(pair.Key, pair.Value, map);
            clone.AwakeIfActive();
            return original is Component c ? map[c] : clone;
        }
        public static Object Instantiate(Object original) => Instantiate(original, null, false);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        /// <summary>
        /// The sort mode is ignored in this stub, unlike Unity, which orders results by instance id
        /// when asked for InstanceID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
            => FindObjectsOfType<T>(findObjectsInactive == FindObjectsInactive.Include);
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? UnityEditor.UnityAssemblies.LoadedTypes().FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t));
            return type == null ? null : CreateInstance(type);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
        public void SetDirty() { }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public Component GetComponent(string type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => owner.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => owner.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => owner.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => owner.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => owner.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);

        internal void DestroyComponent()
        {
            if (this is Transform) throw new InvalidOperationException("Can't destroy Transform component.");
            if (owner != null)
            {
                if (this is Behaviour b && b.enabled && owner.activeInHierarchy && b.awoken) Messages.Send(this, "OnDisable");
                if ((this as Behaviour)?.awoken ?? false) Messages.Send(this, "OnDestroy");
                owner.components.Remove(this);
            }
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || owner == null || !owner.activeInHierarchy) return;
                Messages.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Messages.Send(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) => coroutines.Where(c => c.routine == routine).ToList().ForEach(StopCoroutine);
        /// <summary>
        /// This does nothing in this stub, unlike Unity, which stops the coroutines started under
        /// that method name.
        /// </summary>
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() => coroutines.ToList().ForEach(StopCoroutine);
        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time, -1));
        /// <summary>
        /// This stops every coroutine on the behaviour in this stub, unlike Unity, where
        /// CancelInvoke touches only Invoke calls.
        /// </summary>
        public void CancelInvoke() => StopAllCoroutines();
        /// <summary>
        /// The method name is ignored in this stub and every coroutine stops, unlike Unity, which
        /// cancels only pending Invoke calls of that name.
        /// </summary>
        public void CancelInvoke(string methodName) => StopAllCoroutines();
        IEnumerator InvokeLater(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            do { Messages.Send(this, methodName); if (repeatRate >= 0) yield return new WaitForSeconds(repeatRate); } while (repeatRate >= 0);
        }
    }

    // Calls Unity's messages (Awake, OnEnable, Update, ...) by name, public or not, as the engine does.
    internal static class Messages
    {
        public static MethodInfo Find(Type type, string name, int parameterCount = 0)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameterCount && !x.IsGenericMethodDefinition);
                if (m != null) return m;
            }
            return null;
        }

        public static object Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator e && target is MonoBehaviour mb && name != "StartCoroutine" && m.ReturnType == typeof(IEnumerator) && name == "Start")
                    mb.StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }
    }

    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
