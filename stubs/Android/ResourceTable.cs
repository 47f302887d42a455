// Part of the Android stand-in: maps the app's resource ids to names through its Resource class (found by reflection)
// and reads values and files from its Resources folder (beside the app's assembly unless the host names another).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;

namespace Android.Content.Res
{
    internal sealed class ResourceName
    {
        public ResourceName(string type, string name, bool framework) { Type = type; Name = name; Framework = framework; }
        public string Type { get; }
        public string Name { get; }
        public bool Framework { get; }
        public override string ToString() => (Framework ? "@android:" : "@") + Type + "/" + Name;
    }

    internal static class ResourceTable
    {
        static readonly Dictionary<string, string> typeNames = new Dictionary<string, string>
        {
            ["Animation"] = "anim", ["Animator"] = "animator", ["Array"] = "array", ["Attribute"] = "attr", ["Boolean"] = "bool",
            ["Color"] = "color", ["Dimension"] = "dimen", ["Drawable"] = "drawable", ["Font"] = "font", ["Id"] = "id",
            ["Integer"] = "integer", ["Layout"] = "layout", ["Menu"] = "menu", ["Mipmap"] = "mipmap", ["Plurals"] = "plurals",
            ["Raw"] = "raw", ["String"] = "string", ["Style"] = "style", ["Xml"] = "xml", ["Transition"] = "transition",
        };

        static readonly object gate = new object();
        static bool loaded;
        static readonly Dictionary<int, ResourceName> byId = new Dictionary<int, ResourceName>();
        static readonly Dictionary<string, int> byName = new Dictionary<string, int>(StringComparer.Ordinal);
        static readonly Dictionary<string, int> frameworkByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
        static int nextGenerated = 0x7f3f0000;
        static string folder;

        internal static string Folder { get { Load(); return folder; } }

        /// <summary>Forgets what was read, so the next lookup reads the (new) app's resources.</summary>
        internal static void Reset()
        {
            lock (gate)
            {
                loaded = false;
                byId.Clear(); byName.Clear(); frameworkByName.Clear(); values.Clear(); arrays.Clear();
            }
        }

        static void Load()
        {
            lock (gate)
            {
                if (loaded) return;
                loaded = true;
                Reflect(typeof(Android.Resource), true);
                var resourceClass = FindResourceClass();
                if (resourceClass != null)
                    Reflect(resourceClass, false);
                folder = AndroidPlatform.ResourcesDirectory
                    ?? (resourceClass != null ? Path.Combine(Path.GetDirectoryName(resourceClass.Assembly.Location) ?? ".", "Resources") : null);
                // Only the unqualified values folder is read, so qualified folders such as
                // values-de or values-night never supply a value, unlike Android, which picks by
                // the device's configuration.
                if (folder != null && Directory.Exists(Path.Combine(folder, "values")))
                    foreach (var file in Directory.GetFiles(Path.Combine(folder, "values"), "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                        ReadValues(XDocument.Load(file));
            }
        }

        /// <summary>The app's Resource class: named by the host (AndroidPlatform.AppAssembly), else by a
        /// ResourceDesigner attribute, else the first loaded class called Resource with a nested Layout or Id class.</summary>
        static Type FindResourceClass()
        {
            IEnumerable<Assembly> assemblies = AndroidPlatform.AppAssembly != null ? new[] { AndroidPlatform.AppAssembly } : AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                if (assembly == typeof(ResourceTable).Assembly || assembly.IsDynamic) continue;
                var designer = assembly.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                if (designer != null && assembly.GetType(designer.FullName) is Type named) return named;
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var found = types.FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedTypes().Any(n => n.Name == "Layout" || n.Name == "Id"));
                if (found != null) return found;
            }
            return null;
        }

        static void Reflect(Type resourceClass, bool framework)
        {
            foreach (var nested in resourceClass.GetNestedTypes())
            {
                if (!typeNames.TryGetValue(nested.Name, out var type)) continue;
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int id = (int)field.GetValue(null);
                    if (framework)
                    {
                        frameworkByName[type + "/" + field.Name] = id;
                        byId[id] = new ResourceName(type, field.Name, true);
                    }
                    else
                    {
                        byName[type + "/" + field.Name] = id;
                        if (!byId.ContainsKey(id)) byId[id] = new ResourceName(type, field.Name, false);
                    }
                }
            }
        }

        static void ReadValues(XDocument doc)
        {
            foreach (var e in doc.Root.Elements())
            {
                var name = (string)e.Attribute("name");
                if (name == null) continue;
                var kind = e.Name.LocalName;
                if (kind == "item") kind = (string)e.Attribute("type") ?? "item";
                // Styles, attributes and plurals are not stored, so lookups of them give null.
                // String, integer and other arrays all share the array/ key.
                if (kind.EndsWith("array"))
                    arrays["array/" + name] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray();
                else if (kind != "style" && kind != "declare-styleable" && kind != "public" && kind != "attr" && kind != "plurals")
                    values[kind + "/" + name] = kind == "string" ? Unescape(string.Concat(e.Nodes().Select(n => n is XElement x ? x.Value : n.ToString()))) : e.Value.Trim();
            }
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            // Only these escapes are undone. Unlike Android's resource compiler, runs of
            // whitespace in unquoted text are not collapsed and backslash-u escapes are left as
            // they are.
            return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\\\", "\\");
        }

        public static ResourceName Name(int id)
        {
            Load();
            lock (gate) return byId.TryGetValue(id, out var n) ? n : null;
        }

        /// <summary>The id of a resource by type and name; a name the Resource class lacks gets an id of its own
        /// when <paramref name="create"/> (ids declared with @+id in a layout), else 0.</summary>
        public static int GetId(string type, string name, bool create)
        {
            Load();
            lock (gate)
            {
                if (byName.TryGetValue(type + "/" + name, out var id)) return id;
                // For types other than id, a name that differs only in case still matches, unlike
                // Android's case-sensitive lookup.
                if (type != "id")
                    foreach (var kv in byName)
                        if (string.Equals(kv.Key, type + "/" + name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
                if (!create) return 0;
                // Unknown names get ids counted up from 0x7f3f0000 at run time, in the order they
                // are first asked for, rather than ids fixed when the app is built.
                id = nextGenerated++;
                byName[type + "/" + name] = id;
                byId[id] = new ResourceName(type, name, false);
                return id;
            }
        }

        static int FrameworkId(string type, string name)
        {
            Load();
            // Underscores are dropped and case is ignored to match the C# field names, so
            // @android:id/text1 finds Text1. A framework resource not listed in Android.Resource
            // gives 0.
            return frameworkByName.TryGetValue(type + "/" + name.Replace("_", ""), out var id) ? id : 0;
        }

        /// <summary>The id a reference such as "@+id/x", "@layout/x" or "@android:id/x" names (0 when none).</summary>
        public static int ParseReference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
            var body = reference.Substring(1);
            bool create = body.StartsWith("+");
            if (create) body = body.Substring(1);
            bool framework = body.StartsWith("android:");
            if (framework) body = body.Substring("android:".Length);
            int slash = body.IndexOf('/');
            if (slash < 0) return 0;
            var type = body.Substring(0, slash);
            var name = body.Substring(slash + 1);
            return framework ? FrameworkId(type, name) : GetId(type, name, create || type == "id");
        }

        /// <summary>A value with references followed: "@string/x" gives the string, a literal stays as it is.</summary>
        public static string Resolve(string raw)
        {
            for (int depth = 0; depth < 10 && raw != null && raw.StartsWith("@") && !raw.StartsWith("@+"); depth++)
            {
                var name = Name(ParseReference(raw));
                if (name == null) return raw;
                var next = Value(name);
                if (next == null) return raw;
                raw = next;
            }
            return raw;
        }

        static string Value(ResourceName name)
        {
            // Of the framework values, only the colors White, Black and Transparent resolve; any
            // other framework reference gives null.
            if (name.Framework)
                return name.Type == "color" ? FrameworkColor(name.Name) : null;
            lock (gate) return values.TryGetValue(name.Type + "/" + name.Name, out var v) ? v : null;
        }

        static string FrameworkColor(string name) =>
            name == "White" ? "#ffffffff" : name == "Black" ? "#ff000000" : name == "Transparent" ? "#00000000" : null;

        public static string GetValue(int id, string type)
        {
            var name = Name(id);
            if (name == null || name.Type != type) return null;
            var v = Value(name);
            return v == null ? null : Resolve(v);
        }

        public static string[] GetArray(int id)
        {
            var name = Name(id);
            if (name == null) return null;
            lock (gate) return arrays.TryGetValue("array/" + name.Name, out var a) ? a.Select(Resolve).ToArray() : null;
        }

        public static int GetColor(int id)
        {
            var v = GetValue(id, "color");
            if (v == null)
            {
                var file = FindFile(id);
                if (file != null && file.EndsWith(".xml"))
                {
                    // a color state list: its default (last) item
                    var item = XDocument.Load(file).Root.Elements("item").LastOrDefault();
                    v = Resolve(item?.Attributes().FirstOrDefault(a => a.Name.LocalName == "color")?.Value);
                }
            }
            if (v == null) throw new Resources.NotFoundException(id);
            return ParseColor(v);
        }

        public static int ParseColor(string s)
        {
            s = Resolve(s).Trim();
            if (!s.StartsWith("#")) throw new ArgumentException("Unknown color: " + s);
            var hex = s.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "ff" + hex;
            return unchecked((int)uint.Parse(hex, NumberStyles.HexNumber));
        }

        public static float GetDimension(string s)
        {
            s = Resolve(s).Trim();
            var metrics = Resources.App.DisplayMetrics;
            foreach (var (unit, factor) in new[] { ("dip", metrics.Density), ("dp", metrics.Density), ("sp", metrics.ScaledDensity), ("px", 1f), ("pt", metrics.Xdpi / 72f), ("in", metrics.Xdpi), ("mm", metrics.Xdpi / 25.4f) })
                if (s.EndsWith(unit))
                    return float.Parse(s.Substring(0, s.Length - unit.Length), CultureInfo.InvariantCulture) * factor;
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>The file of a file resource (layout, xml, anim, drawable, menu, raw), or null.</summary>
        public static string FindFile(int id)
        {
            var name = Name(id);
            if (name == null || name.Framework || Folder == null || !Directory.Exists(Folder)) return null;
            // Folders are tried shortest name first, so drawable wins over drawable-hdpi whatever
            // the screen density, where Android picks the folder that best fits the device. File
            // names are matched without their extension and ignoring case.
            foreach (var dir in Directory.GetDirectories(Folder).OrderBy(d => d.Length))
            {
                var dirName = Path.GetFileName(dir);
                if (dirName != name.Type && !dirName.StartsWith(name.Type + "-")) continue;
                var file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileName(f).Split('.')[0], name.Name, StringComparison.OrdinalIgnoreCase));
                if (file != null) return file;
            }
            return null;
        }

        public static XDocument LoadXml(int id)
        {
            var file = FindFile(id);
            if (file == null || !file.EndsWith(".xml"))
                throw new Resources.NotFoundException(id);
            return XDocument.Load(file);
        }
    }
}
