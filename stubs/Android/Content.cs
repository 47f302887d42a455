// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents, receivers, service
// connections, shared preferences, the package manager and the app's resources (read from its Resources folder).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
    /// <summary>The app's environment. Every context shares the one stand-in platform (AndroidPlatform).</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string ConnectivityService = "connectivity";

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Context ApplicationContext => Application.Context;
        public virtual Resources Resources => Resources.App;
        public virtual string PackageName => AndroidPlatform.Package.PackageName;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        /// <summary>
        /// Gives null here, where Android returns the context's theme.
        /// </summary>
        public virtual Resources.Theme Theme => null;
        public virtual Looper MainLooper => Looper.MainLooper;
        public virtual Java.IO.File FilesDir => AndroidPlatform.Folder("files");
        public virtual Java.IO.File CacheDir => AndroidPlatform.Folder("cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => AndroidPlatform.Folder(type == null ? "external" : System.IO.Path.Combine("external", type));

        LayoutInflater inflater;

        /// <summary>
        /// Only the inflater, Bluetooth, input method and window names are served. The location and
        /// connectivity names declared above give null here, where Android returns its location and
        /// connectivity managers.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return inflater ??= new LayoutInflater(this);
                case BluetoothService: return Android.Bluetooth.BluetoothManager.Instance;
                case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
                case WindowService: return Android.Views.WindowManager.Instance;
                default: return null;
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public virtual void StartActivity(Intent intent) => AndroidPlatform.StartActivity(this as Activity, intent, -1, null);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void SendBroadcast(Intent intent) => AndroidPlatform.SendBroadcast(this, intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => AndroidPlatform.RegisterReceiver(this, receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidPlatform.UnregisterReceiver(receiver);
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => AndroidPlatform.BindService(service, conn, flags);
        public virtual void UnbindService(IServiceConnection conn) => AndroidPlatform.UnbindService(conn);
        public virtual ComponentName StartService(Intent service) => AndroidPlatform.StartService(service);
        public virtual bool StopService(Intent service) => AndroidPlatform.StopService(service);
        /// <summary>
        /// The mode is ignored and each name maps to one shared object, where Android uses the mode
        /// for the file's access rights.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
        /// <summary>
        /// Every permission reads as granted, where Android returns Denied for one the app does not
        /// hold.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;
    }

    /// <summary>
    /// Only GetSystemService and Resources go to the base context here, where Android's
    /// ContextWrapper hands every call to its base.
    /// </summary>
    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; private set; }
        /// <summary>
        /// Replaces any earlier base, where Android throws if a base is already set.
        /// </summary>
        protected virtual void AttachBaseContext(Context @base) => BaseContext = @base;
        internal void Attach(Context @base) => AttachBaseContext(@base);
        public override Java.Lang.Object GetSystemService(string name) => BaseContext != null ? BaseContext.GetSystemService(name) : base.GetSystemService(name);
        public override Resources Resources => BaseContext != null ? BaseContext.Resources : base.Resources;
    }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
        DebugUnbind = 2,
        NotForeground = 4,
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ReorderToFront = 0x00020000,
        ClearTask = 0x00008000,
        GrantReadUriPermission = 0x00000001,
    }

    /// <summary>A component class of this app; the activity manager creates it by its type.</summary>
    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) : this(AndroidPlatform.Package.PackageName, type) { }
        internal ComponentName(string package, Type type) { PackageName = package; Type = type; }
        public string PackageName { get; }
        public string ClassName => Type.FullName;
        internal Type Type { get; }
        /// <summary>
        /// Compares only the type, where Android compares both package and class.
        /// </summary>
        public override bool Equals(object obj) => obj is ComponentName c && c.Type == Type;
        public override int GetHashCode() => Type.GetHashCode();
        public override string ToString() => $"ComponentInfo{{{PackageName}/{ClassName}}}";
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent other)
        {
            Action = other.Action; Component = other.Component; Data = other.Data; Type = other.Type; Flags = other.Flags;
            if (other.extras != null) extras = new Bundle(other.extras);
        }

        public string Action { get; set; }
        public ComponentName Component { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        Bundle Values => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }
        public Intent PutExtras(Bundle bundle) { Values.PutAll(bundle); return this; }
        public Intent PutExtra(string name, string value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, int value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, long value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, double value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Values.PutValue(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { Values.PutValue(name, value); return this; }
        public bool HasExtra(string name) => extras?.ContainsKey(name) == true;
        public string GetStringExtra(string name) => extras?.GetValue(name) as string;
        public int GetIntExtra(string name, int defaultValue) => extras?.GetValue(name) is int i ? i : defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras?.GetValue(name) is long l ? l : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetValue(name) is bool b ? b : defaultValue;
        public byte[] GetByteArrayExtra(string name) => extras?.GetValue(name) as byte[];
        public Bundle GetBundleExtra(string name) => extras?.GetValue(name) as Bundle;

        /// <summary>The component that would handle this intent: its own component, else the phone's app that
        /// answers it (its camera or gallery, PhoneApps), else none.</summary>
        public ComponentName ResolveActivity(PackageManager pm) => Component ?? PhoneApps.Resolve(this);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public void AddAction(string action) { if (!actions.Contains(action)) actions.Add(action); }
        public int CountActions() => actions.Count;
        public string GetAction(int index) => actions[index];
        public bool HasAction(string action) => actions.Contains(action);
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>Preferences kept in memory, and in a JSON file per name when the host set a data folder.</summary>
    sealed class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> all = new Dictionary<string, SharedPreferences>();
        readonly string name;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Numbers reload as an int when they fit, else as a long, else as a float, while Android
        /// keeps each stored type. A long 5 or a float 2.0 saved here comes back as the int 5 or 2,
        /// so GetLong or GetFloat on it then gives the default.
        /// </summary>
        SharedPreferences(string name)
        {
            this.name = name;
            var file = File;
            if (file != null && System.IO.File.Exists(file))
                foreach (var kv in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, System.Text.Json.JsonElement>>(System.IO.File.ReadAllText(file)))
                    values[kv.Key] = kv.Value.ValueKind switch
                    {
                        System.Text.Json.JsonValueKind.String => kv.Value.GetString(),
                        System.Text.Json.JsonValueKind.True => true,
                        System.Text.Json.JsonValueKind.False => false,
                        _ => kv.Value.TryGetInt32(out var i) ? i : kv.Value.TryGetInt64(out var l) ? (object)l : (float)kv.Value.GetDouble(),
                    };
        }

        string File => AndroidPlatform.DataDirectory == null ? null : System.IO.Path.Combine(AndroidPlatform.Folder("shared_prefs").Path, name + ".json");

        internal static SharedPreferences Get(string name)
        {
            lock (all)
            {
                if (!all.TryGetValue(name, out var prefs))
                    all[name] = prefs = new SharedPreferences(name);
                return prefs;
            }
        }

        internal static void Reset() { lock (all) all.Clear(); }

        T Read<T>(string key, T def) { lock (values) return values.TryGetValue(key, out var v) && v is T t ? t : def; }
        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public string GetString(string key, string defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            bool clear;
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            /// <summary>
            /// Writes the file at once on the calling thread, where Android's Apply writes it in
            /// the background.
            /// </summary>
            public void Apply() => Commit();
            public bool Commit()
            {
                lock (prefs.values)
                {
                    if (clear) prefs.values.Clear();
                    foreach (var kv in changes)
                        if (kv.Value == null) prefs.values.Remove(kv.Key); else prefs.values[kv.Key] = kv.Value;
                    var file = prefs.File;
                    if (file != null)
                        System.IO.File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(prefs.values));
                }
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
        Activities = 1,
        MetaData = 128,
    }

    [Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    /// <summary>Knows this one app, from its AndroidManifest.xml.</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";
        /// <summary>
        /// Returns this app's package for any name, where Android throws NameNotFoundException for
        /// a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => AndroidPlatform.Package;
        public Permission CheckPermission(string permName, string pkgName) => Permission.Granted;
        /// <summary>
        /// True only for the two Bluetooth features, where Android answers from the device's real
        /// features.
        /// </summary>
        public bool HasSystemFeature(string name) => name == FeatureBluetoothLe || name == "android.hardware.bluetooth";
    }
}

namespace Android.Content.Res
{
    public sealed class Configuration : Java.Lang.Object
    {
        public Android.Content.Res.Orientation Orientation { get; set; } = Android.Content.Res.Orientation.Landscape;
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] states;
        readonly int[] colors;
        public ColorStateList(int[][] states, int[] colors) { this.states = states; this.colors = colors; }
        /// <summary>
        /// Takes the last color, or 0 when there are none. Android instead takes the color of the
        /// last empty state set, else the first color.
        /// </summary>
        public int DefaultColor => colors.Length > 0 ? colors[colors.Length - 1] : 0;
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < states.Length; i++)
                if (states[i].All(s => s < 0 ? !stateSet.Contains(-s) : stateSet.Contains(s)))
                    return colors[i];
            return defaultColor;
        }
    }

    /// <summary>The app's resources: values from Resources/values/*.xml, files from the other folders, ids from
    /// the app's Resource class (see ResourceTable).</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources App = new Resources();

        public sealed class Theme : Java.Lang.Object { }

        /// <summary>
        /// Returns the app's own resources, where Android returns the framework's.
        /// </summary>
        public static Resources System => App;

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id) => ResourceTable.GetValue(id, "string") ?? throw new NotFoundException(id);
        public string GetString(int id, params object[] formatArgs) => JavaFormat.Format(GetString(id), formatArgs);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(GetString(id));
        public string[] GetStringArray(int id) => ResourceTable.GetArray(id) ?? throw new NotFoundException(id);
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(ResourceTable.GetColor(id));
        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Android.Graphics.Drawables.Drawable.FromResource(id);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);
        public float GetDimension(int id) => ResourceTable.GetDimension(ResourceTable.GetValue(id, "dimen") ?? throw new NotFoundException(id));
        /// <summary>
        /// Math.Round rounds halves to even and can give 0, where Android rounds halves away from
        /// zero and gives at least one pixel for a nonzero size. For 2.5 this gives 2, where
        /// Android gives 3; for 0.3 this gives 0, where Android gives 1.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetInteger(int id) => int.Parse(ResourceTable.GetValue(id, "integer") ?? throw new NotFoundException(id));
        public bool GetBoolean(int id) => bool.Parse(ResourceTable.GetValue(id, "bool") ?? throw new NotFoundException(id));
        public int GetIdentifier(string name, string defType, string defPackage) => ResourceTable.GetId(defType, name, false);
        public string GetResourceEntryName(int id) => ResourceTable.Name(id)?.Name ?? throw new NotFoundException(id);
        public string GetResourceTypeName(int id) => ResourceTable.Name(id)?.Type ?? throw new NotFoundException(id);
        public string GetResourceName(int id) => AndroidPlatform.Package.PackageName + ":" + GetResourceTypeName(id) + "/" + GetResourceEntryName(id);

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(int id) : base($"Resource ID #0x{id:x}") { }
            public NotFoundException(string message) : base(message) { }
        }
    }

    /// <summary>Java's String.format for the specifiers resource strings use (%s, %d, %1$s ...).</summary>
    static class JavaFormat
    {
        /// <summary>
        /// Flags, width and precision are matched but dropped, so "%5d" prints no padding. "%f" of
        /// 1.5 gives "1.5" where Java gives "1.500000", and a missing argument prints empty where
        /// Java throws.
        /// </summary>
        public static string Format(string format, object[] args)
        {
            int next = 0;
            return global::System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.\d+)?([sdfxXc%n])", m =>
            {
                var conv = m.Groups[2].Value;
                if (conv == "%") return "%";
                if (conv == "n") return "\n";
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                var arg = index < args.Length ? args[index] : null;
                // Formats a 64-bit value, so -1 gives sixteen f digits where Java gives eight for
                // an int.
                return conv == "x" || conv == "X" ? Convert.ToInt64(arg).ToString(conv) : Convert.ToString(arg, global::System.Globalization.CultureInfo.InvariantCulture);
            });
        }
    }
}
