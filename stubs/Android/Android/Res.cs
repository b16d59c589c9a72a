// Stand-in for android.content.res.Resources: the app's own resources, read from the XML files it ships
// (embedded in its assembly under Resources/) and numbered by its designer class ResourceConstant.
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        private readonly Assembly app;
        private readonly Dictionary<int, (string Type, string Name)> names = new();
        private readonly Dictionary<string, XElement> values = new();

        internal Resources(Assembly app)
        {
            this.app = app;
            var designer = app.GetType("_Microsoft.Android.Resource.Designer.ResourceConstant", true);
            foreach (var type in designer.GetNestedTypes())
                foreach (var field in type.GetFields())
                    names[(int)field.GetRawConstantValue()] = (type.Name.ToLowerInvariant(), field.Name);
            foreach (var file in app.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values/")))
                foreach (var e in Load(file).Root.Elements())
                    values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e;
        }

        /// <summary>An attribute by its local name, whatever its namespace (android:, app:).</summary>
        internal static string Attr(XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        internal XDocument Load(string file)
        {
            using var stream = app.GetManifestResourceStream(file) ?? throw new FileNotFoundException(file);
            return XDocument.Load(stream);
        }

        /// <summary>A file resource (layout, xml) by its id.</summary>
        internal XElement Xml(int id) => Load($"Resources/{names[id].Type}/{names[id].Name}.xml").Root;

        internal int Id(string type, string name) => names.First(n => n.Value == (type, name)).Key;

        internal string GetString(int id) => values["string/" + names[id].Name].Value;

        /// <summary>"@string/name" resolved to its text; any other text as it is.</summary>
        internal string Resolve(string text) => text != null && text.StartsWith("@string/") ? values[text[1..]].Value : text;

        internal int GetColor(int id)
        {
            var hex = values["color/" + names[id].Name].Value.TrimStart('#');
            return unchecked((int)(Convert.ToUInt32(hex, 16) | (hex.Length == 6 ? 0xFF000000 : 0)));
        }

        /// <summary>English plural rules ("one" for 1, else "other"), formatted as java.util.Formatter does %d and %s.</summary>
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs)
        {
            var items = values["plurals/" + names[id].Name].Elements("item").ToList();
            var text = (items.FirstOrDefault(i => (string)i.Attribute("quantity") == (quantity == 1 ? "one" : "other")) ?? items.Last()).Value;
            var next = 0;
            return Regex.Replace(text, @"%(\d+\$)?[ds]", m => formatArgs[m.Groups[1].Success ? int.Parse(m.Groups[1].Value.TrimEnd('$')) - 1 : next++].ToString());
        }
    }
}
