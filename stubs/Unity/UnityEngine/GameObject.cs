// Stand-in for UnityEngine.GameObject: a named object in the open scene holding its components, with activation,
// tags, lookups, SendMessage and the play-mode messages Unity sends when components are added or objects activated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AttachComponent(new Transform());
            all.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!Application.isPlaying || wasActive == activeInHierarchy) return;
            foreach (var go in SelfAndDescendants())
            {
                if (value && go.activeInHierarchy) go.AwakeIfActive();
                else if (!value)
                    foreach (var b in go.components.OfType<Behaviour>().ToArray())
                        if (b.awoken && b.enabled) Messages.Send(b, "OnDisable");
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (var go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        // Unity's play-mode activation: Awake once, then OnEnable, for each enabled behaviour of active objects.
        internal void AwakeIfActive()
        {
            if (!Application.isPlaying) return;
            foreach (var go in SelfAndDescendants().ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var b in go.components.OfType<Behaviour>().ToArray())
                {
                    if (b.destroyed) continue;
                    if (!b.awoken) { b.awoken = true; Messages.Send(b, "Awake"); }
                    if (b.enabled && !b.destroyed) Messages.Send(b, "OnEnable");
                }
            }
        }

        void AttachComponent(Component c)
        {
            c.owner = this;
            c.name = name;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            if (componentType.IsAbstract)
            {
                Debug.LogError($"Cannot add component of type '{componentType.Name}' because it is abstract.");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Cloner.FillDefaults(c);
            AttachComponent(c);
            if ((Application.isPlaying || PlayerLoop.RunsInEditMode(componentType)) && activeInHierarchy && c is Behaviour b)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
                if (b.enabled && !b.destroyed) Messages.Send(b, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();

        IEnumerable<GameObject> Scope(bool includeInactive) => SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy);
        IEnumerable<GameObject> Ancestors()
        {
            for (var t = transform; t != null; t = t.parent) yield return t.gameObject;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Scope(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => Scope(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
        public T GetComponentInParent<T>() => Ancestors().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        public Component GetComponentInParent(Type type) => Ancestors().SelectMany(g => g.components.Where(type.IsInstanceOfType)).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
            => Ancestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var m = Messages.Find(c.GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(c.GetType(), methodName, 1);
                if (m == null) continue;
                received = true;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null);
        public void BroadcastMessage(string methodName, object parameter)
        {
            foreach (var go in Scope(false).ToArray()) go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in all.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        // A prefab asset lives in the asset database, not in the open scene.
        internal void RemoveFromScene() { foreach (var go in SelfAndDescendants()) all.Remove(go); }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, isStatic = isStatic, hideFlags = hideFlags };
            copy.activeSelfValue = activeSelfValue;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc);
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
                child.gameObject.CloneHierarchy(map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void DestroyGameObject()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyGameObject();
            bool wasActive = activeInHierarchy;
            foreach (var b in components.OfType<Behaviour>().ToArray())
            {
                if (b.awoken && b.enabled && wasActive) Messages.Send(b, "OnDisable");
                if (b.awoken) Messages.Send(b, "OnDestroy");
            }
            foreach (var c in components) c.destroyed = true;
            transform.SetParent(null);
            all.Remove(this);
            destroyed = true;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
