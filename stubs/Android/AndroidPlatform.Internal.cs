// Part of the Android stand-in: the activity manager (starts activities by type and runs their lifecycle on the
// UI thread, keeps the back stack and delivers results), bound and started services, broadcasts to registered
// receivers, the showing dialogs and toasts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public static partial class AndroidPlatform
    {
        sealed class ServiceRecord
        {
            public Service Service;
            public IBinder Binder;
            public bool Started;
            public readonly List<(IServiceConnection Connection, Intent Intent)> Bindings = new List<(IServiceConnection, Intent)>();
        }

        static readonly Dictionary<Type, ServiceRecord> services = new Dictionary<Type, ServiceRecord>();
        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        static string tempFolder;

        internal static Application Application
        {
            get
            {
                lock (gate)
                {
                    if (application == null)
                    {
                        application = new Application();
                        application.Attach(null);
                    }
                    return application;
                }
            }
        }

        static void CreateApplication(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            var app = ctor != null ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : (Application)Activator.CreateInstance(type, true);
            app.Attach(null);
            lock (gate) application = app;
            app.OnCreate();
        }

        internal static PackageInfo Package
        {
            get
            {
                lock (gate)
                {
                    if (package != null) return package;
                    var app = AppAssembly ?? Assembly.GetEntryAssembly();
                    package = new PackageInfo { PackageName = app?.GetName().Name?.ToLowerInvariant() ?? "app", VersionName = app?.GetName().Version?.ToString(2) ?? "1.0", VersionCode = 1 };
                    var dir = app == null ? null : Path.GetDirectoryName(app.Location);
                    var manifest = dir == null ? null : new[] { "AndroidManifest.xml", Path.Combine("Properties", "AndroidManifest.xml") }.Select(f => Path.Combine(dir, f)).FirstOrDefault(File.Exists);
                    if (manifest != null)
                    {
                        var root = XDocument.Load(manifest).Root;
                        XNamespace android = "http://schemas.android.com/apk/res/android";
                        package.PackageName = (string)root.Attribute("package") ?? package.PackageName;
                        package.VersionName = (string)root.Attribute(android + "versionName") ?? package.VersionName;
                        package.VersionCode = (int?)root.Attribute(android + "versionCode") ?? package.VersionCode;
                    }
                    return package;
                }
            }
        }

        internal static Java.IO.File Folder(string name)
        {
            string root;
            lock (gate) root = DataDirectory ?? (tempFolder ??= Directory.CreateTempSubdirectory("android-").FullName);
            var path = Path.Combine(root, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        internal static void OnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else Looper.MainLooper.Post(action);
        }

        internal static void ReportUncaught(Exception e)
        {
            lock (gate) errors.Add(e);
            // The exception is only recorded and written to the error stream, and the app keeps
            // running, where Android would end its process.
            Console.Error.WriteLine("Uncaught on the UI thread: " + e);
        }

        internal static void AddToast(string text) { lock (gate) toasts.Add(text); }
        internal static void AddDialog(Dialog dialog) { lock (gate) { dialogs.Remove(dialog); dialogs.Add(dialog); } }
        internal static void RemoveDialog(Dialog dialog) { lock (gate) dialogs.Remove(dialog); }

        internal static void ExitApp()
        {
            HasExited = true;
            FinishAll();
        }

        // ---- activities ----

        static Activity Top { get { lock (gate) return activities.LastOrDefault(a => !a.IsFinishing); } }

        internal static void StartActivity(Activity caller, Intent intent, int requestCode, object unused)
        {
            // a chooser with an app that answers its intent goes straight to that app (the phone has one of each)
            if (intent.Action == Intent.ActionChooser && intent.Extras.Get(Intent.ExtraIntent) is Intent target && target.ResolveActivity(null) != null)
                intent = target;
            var type = intent.ResolveActivity(null)?.Type;
            if (type == null)
            {
                // A chooser that no app answers gets Canceled, and a Bluetooth enable request gets
                // Ok at once with the adapter enabled. On Android a chooser shows its own list,
                // and the enable request first asks the user in a system dialog.
                Result? answer = intent.Action == Intent.ActionChooser ? Result.Canceled
                    : intent.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable ? Result.Ok
                    : (Result?)null;
                if (answer == null)
                    throw new ActivityNotFoundException("No Activity found to handle " + intent.Action);
                Looper.MainLooper.Post(() =>
                {
                    if (answer == Result.Ok) Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Enable();
                    if (requestCode >= 0 && caller != null && !caller.IsDestroyed) caller.PerformActivityResult(requestCode, answer.Value, null);
                });
                return;
            }
            Looper.MainLooper.Post(() => DoStart(caller, intent, requestCode, type));
        }

        static void DoStart(Activity caller, Intent intent, int requestCode, Type type)
        {
            var attr = type.GetCustomAttribute<ActivityAttribute>();
            var mode = attr?.LaunchMode ?? LaunchMode.Multiple;
            var flags = intent.Flags;
            var top = Top;
            var toFinish = new List<Activity>();
            List<Activity> stack;
            lock (gate) stack = activities.Where(a => !a.IsFinishing).ToList();

            if (flags.HasFlag(ActivityFlags.NewTask) && flags.HasFlag(ActivityFlags.ClearTask))
                toFinish.AddRange(stack);
            else
            {
                var existing = stack.LastOrDefault(a => a.GetType() == type);
                bool reuse = existing != null && (mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance
                    || ((mode == LaunchMode.SingleTop || flags.HasFlag(ActivityFlags.SingleTop)) && (existing == top || flags.HasFlag(ActivityFlags.ClearTop))));
                if (existing != null && (reuse || flags.HasFlag(ActivityFlags.ClearTop)))
                {
                    var above = stack.Skip(stack.IndexOf(existing) + 1).ToList();
                    if (reuse)
                    {
                        if (top.LifecycleState == Activity.State.Resumed) top.PerformPause();
                        foreach (var a in above) Destroy(a);
                        if (existing.LifecycleState == Activity.State.Stopped) { existing.PerformRestart(); existing.PerformStart(); }
                        existing.PerformNewIntent(intent);
                        Resume(existing);
                        return;
                    }
                    toFinish.AddRange(above);
                    toFinish.Add(existing);
                }
            }
            if (top != null && (top.Intent?.Flags.HasFlag(ActivityFlags.NoHistory) == true || top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) && !toFinish.Contains(top))
                toFinish.Add(top);

            if (top != null && top.LifecycleState == Activity.State.Resumed)
                top.PerformPause();

            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.AttachTo(Application, intent);
            if (requestCode >= 0 && caller != null)
            {
                activity.ResultTo = caller;
                activity.RequestCode = requestCode;
            }
            foreach (var a in toFinish) a.IsFinishing = true;
            lock (gate) activities.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformPostCreate(null);
            Resume(activity);

            foreach (var a in toFinish) Destroy(a);
            if (top != null && !toFinish.Contains(top) && top.LifecycleState == Activity.State.Paused)
                top.PerformStop();
        }

        static void Resume(Activity activity)
        {
            DeliverResults(activity);
            activity.PerformResume();
            Looper.MainLooper.Post(activity.BuildOptionsMenu);
        }

        static void Destroy(Activity activity)
        {
            activity.IsFinishing = true;
            if (activity.LifecycleState == Activity.State.Resumed) activity.PerformPause();
            if (activity.LifecycleState == Activity.State.Paused || activity.LifecycleState == Activity.State.Started || activity.LifecycleState == Activity.State.Created) activity.PerformStop();
            if (activity.LifecycleState != Activity.State.Destroyed) activity.PerformDestroy();
            lock (gate)
            {
                activities.Remove(activity);
                dialogs.RemoveAll(d => d.OwnerActivity == activity);
            }
            HandResult(activity);
        }

        static void HandResult(Activity activity)
        {
            var to = activity.ResultTo;
            activity.ResultTo = null;
            if (to != null && !to.IsDestroyed)
                to.PendingResults.Add((activity.RequestCode, activity.ResultCode, activity.ResultData));
        }

        internal static void Finish(Activity activity) => Looper.MainLooper.Post(() =>
        {
            if (activity.IsDestroyed || !activities.Contains(activity)) return;
            bool wasTop = activity == Top;
            activity.IsFinishing = true;
            if (activity.LifecycleState == Activity.State.Resumed) activity.PerformPause();
            var next = Top;
            HandResult(activity);
            if (wasTop && next != null)
            {
                if (next.LifecycleState == Activity.State.Stopped) { next.PerformRestart(); next.PerformStart(); }
                Resume(next);
            }
            Destroy(activity);
        });

        static void DeliverResults(Activity activity)
        {
            var results = activity.PendingResults.ToList();
            activity.PendingResults.Clear();
            foreach (var (code, result, data) in results)
                activity.PerformActivityResult(code, result, data);
        }

        internal static void FinishAll() => OnUiThread(() =>
        {
            foreach (var a in Activities.AsEnumerable().Reverse())
                Destroy(a);
        });

        // ---- services ----

        static Type ServiceType(Intent intent) =>
            intent.Component?.Type ?? throw new Java.Lang.IllegalArgumentException("Service Intent must be explicit: " + intent.Action);

        static ServiceRecord EnsureService(Type type)
        {
            ServiceRecord record;
            lock (gate)
            {
                if (!services.TryGetValue(type, out record)) services[type] = record = new ServiceRecord();
                if (record.Service != null) return record;
                record.Service = (Service)Activator.CreateInstance(type, true);
            }
            record.Service.Attach(Application);
            record.Service.OnCreate();
            return record;
        }

        internal static bool BindService(Intent intent, IServiceConnection connection, Bind flags)
        {
            var type = ServiceType(intent);
            Looper.MainLooper.Post(() =>
            {
                ServiceRecord record;
                lock (gate) services.TryGetValue(type, out record);
                if (record?.Service == null)
                {
                    if (!flags.HasFlag(Bind.AutoCreate)) return;
                    record = EnsureService(type);
                }
                if (record.Binder == null)
                    record.Binder = record.Service.OnBind(intent);
                lock (gate) record.Bindings.Add((connection, intent));
                if (record.Binder != null)
                    connection.OnServiceConnected(new ComponentName(Package.PackageName, type), record.Binder);
            });
            return true;
        }

        internal static void UnbindService(IServiceConnection connection)
        {
            ServiceRecord record;
            lock (gate)
            {
                record = services.Values.FirstOrDefault(r => r.Bindings.Any(b => b.Connection == connection))
                    ?? throw new Java.Lang.IllegalArgumentException("Service not registered: " + connection);
                record.Bindings.RemoveAll(b => b.Connection == connection);
            }
            Looper.MainLooper.Post(() => StopIfUnused(record, null));
        }

        static void StopIfUnused(ServiceRecord record, Intent intent)
        {
            lock (gate)
            {
                // a service the platform has already ended (Reset) is not ended again
                if (record.Service == null || record.Started || record.Bindings.Count > 0 || !services.ContainsValue(record)) return;
                services.Remove(services.First(kv => kv.Value == record).Key);
            }
            // OnUnbind gets the stop intent, or null after UnbindService, where Android hands it
            // the intent the service was bound with.
            if (record.Binder != null) record.Service.OnUnbind(intent);
            record.Service.OnDestroy();
            record.Service = null;
        }

        internal static ComponentName StartService(Intent intent)
        {
            var type = ServiceType(intent);
            Looper.MainLooper.Post(() =>
            {
                var record = EnsureService(type);
                record.Started = true;
                // The start id here is always 1, whereas Android gives each start request its own
                // increasing id.
                record.Service.OnStartCommand(intent, StartCommandFlags.None, 1);
            });
            return new ComponentName(Package.PackageName, type);
        }

        internal static bool StopService(Intent intent)
        {
            var type = ServiceType(intent);
            ServiceRecord record;
            lock (gate) if (!services.TryGetValue(type, out record)) return false;
            Looper.MainLooper.Post(() => { record.Started = false; StopIfUnused(record, intent); });
            return true;
        }

        // ---- broadcasts ----

        internal static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (gate) receivers.Add((receiver, filter, context));
            // This always returns null, so no sticky broadcast is ever returned, unlike Android,
            // which returns the newest sticky intent matching the filter.
            return null;
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (gate)
                if (receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        internal static void SendBroadcast(Context sender, Intent intent)
        {
            List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> targets;
            // Receivers are matched on the action alone, whereas Android's filter matching also
            // checks the intent's categories and data.
            lock (gate) targets = receivers.Where(r => r.Filter.HasAction(intent.Action)).ToList();
            foreach (var target in targets)
                Looper.MainLooper.Post(() =>
                {
                    lock (gate) if (!receivers.Contains(target)) return;
                    target.Receiver.OnReceive(target.Context, intent);
                });
        }
    }
}
