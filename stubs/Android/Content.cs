// Plain stand-in of Xamarin's Mono.Android (see README): Android.Content (contexts, broadcasts, preferences).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content;

public enum FileCreationMode { Private = 0 }

public abstract class Context : Java.Lang.Object
{
    public const string ConnectivityService = "connectivity";
    static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers = new();
    internal readonly ViewTreeObserver TreeObserver = new ViewTreeObserver();

    // The device's data folder: env ANDROID_DATA, default "android-data" under the working directory.
    static Java.IO.File Dir(string sub)
    {
        string root = System.Environment.GetEnvironmentVariable("ANDROID_DATA");
        string path = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Directory.GetCurrentDirectory(), "android-data") : root, sub);
        Directory.CreateDirectory(path);
        return new Java.IO.File(path);
    }

    public virtual Java.IO.File CacheDir => Dir("cache");
    public virtual Java.IO.File ExternalCacheDir => Android.OS.Environment.ExternalStorageState == Android.OS.Environment.MediaMounted ? Dir("sdcard/cache") : null;
    public virtual Context ApplicationContext => Android.App.Application.Instance;
    public virtual AssetManager Assets => AssetManager.Instance;
    public virtual Resources Resources => Resources.System;

    /// <summary>
    /// Only the connectivity service exists in this stub, and every other name gives null, while
    /// Android returns a service object for each of its known service names.
    /// </summary>
    public virtual Java.Lang.Object GetSystemService(string name) => name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;

    public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
    {
        lock (receivers) receivers.Add((receiver, filter, this));
        return null;
    }

    // Delivered later on the main thread, as Android does.
    public virtual void SendBroadcast(Intent intent)
    {
        lock (receivers)
            foreach (var r in receivers.Where(r => r.Filter.HasAction(intent.Action)))
                Looper.MainLooper.Post(() => r.Receiver.OnReceive(r.Context, intent));
    }

    /// <summary>
    /// A new object that reads the file on every GetBoolean is made for each call here, while
    /// Android hands out one in-memory instance per name.
    /// </summary>
    public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
        new SharedPreferences(Path.Combine(Dir("shared_prefs").AbsolutePath, name + ".xml"));
}

public class ContextWrapper : Context { }

public abstract class BroadcastReceiver : Java.Lang.Object
{
    public abstract void OnReceive(Context context, Intent intent);
}

public class Intent : Java.Lang.Object
{
    public Intent(string action) { Action = action; }
    public string Action { get; set; }
}

public class IntentFilter : Java.Lang.Object
{
    readonly List<string> actions = new();
    public void AddAction(string action) => actions.Add(action);
    public bool HasAction(string action) => actions.Contains(action);
}

public interface ISharedPreferences
{
    bool GetBoolean(string key, bool defValue);
    ISharedPreferencesEditor Edit();
}

public interface ISharedPreferencesEditor
{
    ISharedPreferencesEditor PutBoolean(string key, bool value);
    bool Commit();
}

// Kept as Android keeps them: shared_prefs/NAME.xml, <map><boolean name=".." value=".."/></map>.
sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
{
    readonly string path;
    public SharedPreferences(string path) { this.path = path; }

    Dictionary<string, bool> Load() => File.Exists(path)
        ? XDocument.Load(path).Root.Elements("boolean").ToDictionary(e => (string)e.Attribute("name"), e => (bool)e.Attribute("value"))
        : new Dictionary<string, bool>();

    public bool GetBoolean(string key, bool defValue) => Load().TryGetValue(key, out var v) ? v : defValue;
    public ISharedPreferencesEditor Edit() => new Editor(this);

    sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
    {
        readonly SharedPreferences prefs;
        readonly Dictionary<string, bool> changes = new();
        public Editor(SharedPreferences prefs) { this.prefs = prefs; }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }

        public bool Commit()
        {
            var all = prefs.Load();
            foreach (var c in changes) all[c.Key] = c.Value;
            File.WriteAllText(prefs.path, new XElement("map", all.Select(kv => new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", kv.Value)))).ToString());
            // Always true here, and a failed write throws instead, while Android's Commit returns
            // false when the write fails.
            return true;
        }
    }
}
