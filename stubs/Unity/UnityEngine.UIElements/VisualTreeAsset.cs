// Stand-in for UI Toolkit's VisualTreeAsset: a .uxml file read as XML; CloneTree makes one element per tag
// (the tag's local name is the element type), with its name, classes and attributes (kebab-case attribute names
// set the matching property: text, label, value, is-password-field...). <Template src> / <Instance> are expanded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public class VisualTreeAsset : Object
    {
        XElement document;
        string path;

        public static VisualTreeAsset FromFile(string fullPath)
            => new VisualTreeAsset { document = XDocument.Load(fullPath).Root, path = fullPath, name = Path.GetFileNameWithoutExtension(fullPath) };

        public TemplateContainer Instantiate() => CloneTree();
        public TemplateContainer CloneTree()
        {
            var container = new TemplateContainer { templateId = name };
            CloneTree(container);
            return container;
        }
        public void CloneTree(VisualElement target)
        {
            var templates = document.Elements().Where(e => e.Name.LocalName == "Template")
                .ToDictionary(e => (string)e.Attribute("name"), e => Path.Combine(Path.GetDirectoryName(path), (string)e.Attribute("src")));
            foreach (var child in document.Elements()) Build(child, target, templates);
        }

        static void Build(XElement xml, VisualElement parent, Dictionary<string, string> templates)
        {
            var tag = xml.Name.LocalName;
            // Style sheets named by Style tags are not loaded; Unity attaches them to the cloned
            // tree.
            if (tag == "Template" || tag == "Style") return;
            VisualElement element;
            if (tag == "Instance")
            {
                element = FromFile(templates[(string)xml.Attribute("template")]).CloneTree();
            }
            else
            {
                var type = Type.GetType("UnityEngine.UIElements." + tag) ?? throw new NotSupportedException("UXML element " + tag);
                element = (VisualElement)Activator.CreateInstance(type);
            }
            foreach (var attribute in xml.Attributes().Where(a => !a.IsNamespaceDeclaration))
                Apply(element, attribute.Name.LocalName, attribute.Value);
            parent.Add(element);
            foreach (var child in xml.Elements()) Build(child, element, templates);
        }

        static void Apply(VisualElement element, string attribute, string text)
        {
            switch (attribute)
            {
                case "class":
                    foreach (var c in text.Split(' ', StringSplitOptions.RemoveEmptyEntries)) element.AddToClassList(c);
                    return;
                case "style":
                    // Only display:none is taken from an inline style; Unity applies every
                    // property the style attribute sets.
                    if (text.Replace(" ", "").Contains("display:none")) element.style.display = DisplayStyle.None;
                    return;
                case "template":
                    return;
            }
            var propertyName = string.Concat(attribute.Split('-').Select((p, i) => i == 0 ? p : char.ToUpperInvariant(p[0]) + p.Substring(1)));
            var property = element.GetType().GetProperty(propertyName);
            if (property == null || !property.CanWrite) return;
            var type = property.PropertyType;
            object value = type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            property.SetValue(element, value);
        }
    }
}
