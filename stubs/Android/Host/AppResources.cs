// Part of the Android stand-in: the app's resources (ids from its generated Resource class, values/layout/menu XML).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    sealed class AppResources
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly string dir;
        readonly Dictionary<int, (string Kind, string Name)> names = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string Kind, string Name), int> ids = new Dictionary<(string, string), int>();
        readonly Dictionary<(string Kind, string Name), XElement> values = new Dictionary<(string, string), XElement>();
        readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>();

        public AppResources(Assembly app, string dir)
        {
            this.dir = dir;
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            foreach (var nested in resource?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                var kind = nested.Name.ToLowerInvariant();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    ids[(kind, field.Name)] = id;
                    if (kind != "styleable")
                    {
                        names.TryAdd(id, (kind, field.Name));
                    }
                }
            }
            var valuesDir = Path.Combine(dir, "values");
            if (Directory.Exists(valuesDir))
            {
                foreach (var file in Directory.GetFiles(valuesDir, "*.xml"))
                {
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        var kind = e.Name.LocalName switch
                        {
                            "string-array" or "integer-array" => "array",
                            "item" => (string)e.Attribute("type"),
                            var k => k,
                        };
                        if ((string)e.Attribute("name") is string name)
                        {
                            values[(kind, name)] = e;
                        }
                    }
                }
            }
        }

        public string Name(int id) => names.TryGetValue(id, out var n) ? n.Name : null;

        public string Kind(int id) => names.TryGetValue(id, out var n) ? n.Kind : null;

        public int? Id(string kind, string name) => ids.TryGetValue((kind, name), out var id) ? id : null;

        /// <summary>The id of a reference like "@+id/name" or "@drawable/name".</summary>
        public int? IdOfReference(string reference)
        {
            if (reference == null || !reference.StartsWith("@"))
            {
                return null;
            }
            if (reference.StartsWith("@android:id/"))
            {
                // Only text1 and home are known from the android namespace; any other
                // "@android:id/" reference gives null, though Android defines ids for many more.
                return reference == "@android:id/text1" ? Resource.Id.Text1 : reference == "@android:id/home" ? Resource.Id.Home : null;
            }
            var parts = reference.TrimStart('@', '+').Split('/');
            return parts.Length == 2 ? Id(parts[0], parts[1]) : null;
        }

        XElement Value(int id) => names.TryGetValue(id, out var n) && values.TryGetValue(n, out var e) ? e : null;

        /// <summary>A string value by id, with references and Android's escapes resolved.</summary>
        public string String(int id) => Value(id) is XElement e ? Resolve(e.Value) : throw new Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));

        public List<string> Array(int id) => Value(id) is XElement e ? e.Elements("item").Select(i => Resolve(i.Value)).ToList() : throw new Content.Res.Resources.NotFoundException("Array resource ID #0x" + id.ToString("x"));

        /// <summary>Resolves "@string/x" style references (recursively) and unescapes literal text; other references stay as written.</summary>
        public string Resolve(string raw)
        {
            if (raw == null)
            {
                return null;
            }
            if (raw.StartsWith("@") && !raw.StartsWith("@+"))
            {
                var parts = raw.TrimStart('@').Split('/');
                if (parts.Length == 2 && values.TryGetValue((parts[0], parts[1]), out var e))
                {
                    return Resolve(e.Value);
                }
                return raw;
            }
            var text = raw.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\\\", "\\");
        }

        /// <summary>A colour written as "#RRGGBB"/"#AARRGGBB" or a "@color/x" reference.</summary>
        public Graphics.Color Color(string raw) => Graphics.Color.ParseColor(Resolve(raw));

        /// <summary>A colour resource by id.</summary>
        public Graphics.Color Color(int id) => Value(id) is XElement e ? Color(e.Value) : throw new Content.Res.Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));

        /// <summary>The root element of Resources/&lt;folder&gt;/&lt;name&gt;.xml for a resource id.</summary>
        public XElement File(string folder, int id)
        {
            var name = Name(id) ?? throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            var path = Path.Combine(dir, folder, name + ".xml");
            lock (files)
            {
                if (!files.TryGetValue(path, out var root))
                {
                    files[path] = root = XDocument.Load(path).Root;
                }
                return root;
            }
        }
    }
}
