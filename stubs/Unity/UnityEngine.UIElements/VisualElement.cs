// Stand-in for UI Toolkit (UnityEngine.UIElements): a tree of named elements with classes, queries and values;
// nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public partial class VisualElement
    {
        readonly List<VisualElement> children = new List<VisualElement>();
        readonly HashSet<string> classes = new HashSet<string>();
        public string name { get; set; } = "";
        public VisualElement parent { get; private set; }
        public object userData { get; set; }
        public string tooltip { get; set; }
        /// <summary>
        /// Kept apart from style.visibility here; in Unity, setting visible writes style.visibility
        /// and reading it follows the resolved visibility.
        /// </summary>
        public bool visible { get; set; } = true;
        public bool enabledSelf { get; private set; } = true;
        public bool enabledInHierarchy => enabledSelf && (parent?.enabledInHierarchy ?? true);
        public int childCount => children.Count;
        public VisualElement this[int index] => children[index];
        public IEnumerable<VisualElement> Children() => children;
        public VisualElement hierarchy => this;
        public void SetEnabled(bool value) => enabledSelf = value;
        public void Add(VisualElement child)
        {
            child.parent?.Remove(child);
            child.parent = this;
            children.Add(child);
        }
        public void Insert(int index, VisualElement child)
        {
            child.parent?.Remove(child);
            child.parent = this;
            children.Insert(Math.Min(index, children.Count), child);
        }
        public void Remove(VisualElement child) { if (children.Remove(child)) child.parent = null; }
        public void RemoveAt(int index) => Remove(children[index]);
        public void RemoveFromHierarchy() => parent?.Remove(this);
        public void Clear() { foreach (var c in children.ToArray()) Remove(c); }
        public int IndexOf(VisualElement element) => children.IndexOf(element);
        public bool Contains(VisualElement child) { for (var e = child; e != null; e = e.parent) if (e == this) return true; return false; }
        public void AddToClassList(string className) => classes.Add(className);
        public void RemoveFromClassList(string className) => classes.Remove(className);
        public bool ClassListContains(string cls) => classes.Contains(cls);

        internal IEnumerable<VisualElement> Descendants()
        {
            foreach (var c in children)
            {
                yield return c;
                foreach (var d in c.Descendants()) yield return d;
            }
        }
        internal IEnumerable<VisualElement> SelfAndDescendants() => new[] { this }.Concat(Descendants());
        internal static bool Matches(VisualElement e, string name, string className)
            => (name == null || e.name == name) && (className == null || e.classes.Contains(className));
        public T Q<T>(string name = null, string className = null) where T : VisualElement
            => SelfAndDescendants().OfType<T>().FirstOrDefault(e => Matches(e, name, className));
        public VisualElement Q(string name = null, string className = null) => Q<VisualElement>(name, className);
        public List<T> QueryAll<T>(string name = null, string className = null) where T : VisualElement
            => SelfAndDescendants().OfType<T>().Where(e => Matches(e, name, className)).ToList();
    }
}

namespace UnityEngine.UIElements
{
    public static class UQueryExtensions
    {
        // The form that names its class list.
        public static VisualElement Q(this VisualElement e, string name = null, params string[] classList)
            => e.SelfAndDescendants().FirstOrDefault(x => (name == null || x.name == name) && classList.All(x.ClassListContains));
    }
}
