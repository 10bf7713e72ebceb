// Plain stand-in of Xamarin's Mono.Android (see README): Android.Content.Res (assets, resources) and Android.Content.PM.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.PM
{
    public enum ScreenOrientation { Landscape = 0 }
}

namespace Android.Content.Res
{
    public sealed class AssetManager
    {
        internal static readonly AssetManager Instance = new AssetManager();

        // Assets/ beside the assembly; a missing asset throws, as on Android.
        public Stream Open(string fileName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
            if (!File.Exists(path)) throw new FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
    }

    // Resource ids come off the app's Resource class (found by reflection); the XML files are Resources/ beside the assembly.
    public sealed class Resources
    {
        public class NotFoundException : Exception { public NotFoundException(string message) : base(message) { } }

        public static Resources System { get; } = new Resources();
        /// <summary>
        /// A fixed 1280 by 800 screen at density 1 is reported here, unlike Android, which reports
        /// the device's real size and density.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1280, HeightPixels = 800, Density = 1f };

        static Type app;
        static readonly ConcurrentDictionary<string, XDocument> files = new();
        static Dictionary<string, string> strings;

        internal static void Use(Assembly assembly) =>
            app ??= assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.Namespace != "Android");

        static IEnumerable<FieldInfo> Fields(string defType) =>
            app?.GetNestedTypes().Where(t => defType == null || t.Name.Equals(defType == "anim" ? "Animation" : defType, StringComparison.OrdinalIgnoreCase))
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)) ?? Enumerable.Empty<FieldInfo>();

        /// <summary>
        /// The android package always gives 0 here, unlike Android, which looks up its own
        /// framework resources; any other package name is ignored, and only a bare entry name
        /// matches, not the type/name form Android also accepts.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            defPackage == "android" ? 0 : Fields(defType).Where(f => f.Name == name).Select(f => (int)f.GetValue(null)).FirstOrDefault();

        public string GetResourceEntryName(int resid) =>
            Fields(null).FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resid)?.Name
            ?? throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));

        internal static string PathOf(string kind, int id) =>
            global::System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", kind, System.GetResourceEntryName(id) + ".xml");

        internal static XElement Xml(string kind, int id)
        {
            string path = PathOf(kind, id);
            if (!File.Exists(path)) throw new NotFoundException("File res/" + kind + "/" + global::System.IO.Path.GetFileName(path) + " not found");
            return files.GetOrAdd(path, XDocument.Load).Root;
        }

        // "@string/NAME" from Resources/values/*.xml, else the literal text.
        internal static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            strings ??= Directory.EnumerateFiles(global::System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements("string")).GroupBy(e => (string)e.Attribute("name")).ToDictionary(g => g.Key, g => g.First().Value);
            return strings.TryGetValue(value.Substring(8), out var s) ? s : throw new NotFoundException("String resource " + value);
        }

        // "@+id/NAME", "@drawable/NAME" ... to the id; "@android:..." to 0.
        internal static int Ref(string value)
        {
            if (value == null || value.StartsWith("@android:")) return 0;
            int slash = value.IndexOf('/');
            string kind = value.Substring(1, slash - 1).TrimStart('+');
            return System.GetIdentifier(value.Substring(slash + 1), kind, null);
        }
    }
}
