// Part of the Android stand-in: the platform itself. AndroidPlatform is what a host (stubs/AndroidHost, the tests)
// uses to start the app and to read and drive it as a user; its internal part is the activity manager, the
// service and broadcast registry and the window list that the stand-in's classes call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static partial class AndroidPlatform
    {
        static readonly object gate = new object();
        static readonly List<Activity> activities = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Exception> errors = new List<Exception>();
        static Application application;
        static PackageInfo package;

        /// <summary>The app's assembly: where its Resource class, its Resources folder and AndroidManifest.xml are
        /// found (beside the assembly). Set by Launch; when unset the first loaded class called Resource is used.</summary>
        public static Assembly AppAssembly { get; set; }

        /// <summary>The app's Resources folder when it is not beside the app's assembly.</summary>
        public static string ResourcesDirectory { get; set; }

        /// <summary>Where the app's files, cache and shared preferences live; a new temporary folder when unset
        /// (shared preferences are then kept in memory only).</summary>
        public static string DataDirectory { get; set; }

        /// <summary>Creates the app's Application (its class marked [Application], else a plain one) and starts its
        /// launcher activity ([Activity(MainLauncher = true)]), as Android does when the user opens the app.</summary>
        public static void Launch(Assembly app)
        {
            if (AppAssembly != app) Android.Content.Res.ResourceTable.Reset();
            AppAssembly = app;
            var launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity with MainLauncher = true in " + app.GetName().Name);
            var appType = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            RunOnUiThread(() =>
            {
                if (appType != null && application?.GetType() != appType)
                    CreateApplication(appType);
                HasExited = false;
                StartActivity(null, new Intent(Application.Context, launcher).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask), -1, null);
            });
        }

        /// <summary>The activity in front (resumed), or null when none is.</summary>
        public static Activity CurrentActivity { get { lock (gate) return activities.LastOrDefault(a => a.LifecycleState == Activity.State.Resumed); } }

        /// <summary>The activities of the back stack, the bottom one first.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (gate) return activities.ToList(); } }

        /// <summary>The dialogs showing, the top one last. Each dialog's views are under Dialog.Window.DecorView.</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (gate) return dialogs.ToList(); } }

        /// <summary>The text of every toast shown, oldest first.</summary>
        public static IReadOnlyList<string> Toasts { get { lock (gate) return toasts.ToList(); } }

        /// <summary>Exceptions that escaped work on the UI thread (on a phone each would end the app).</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (gate) return errors.ToList(); } }

        /// <summary>True once the app ended itself (JavaSystem.Exit, Process.KillProcess).</summary>
        public static bool HasExited { get; private set; }

        /// <summary>Runs the action on the UI thread and returns when it has run; its exception is rethrown here.</summary>
        public static void RunOnUiThread(Action action) => Looper.MainLooper.Send(action);

        public static T RunOnUiThread<T>(Func<T> func)
        {
            T result = default;
            Looper.MainLooper.Send(() => result = func());
            return result;
        }

        /// <summary>Waits until the UI thread is idle: nothing posted is due or running. False on timeout.</summary>
        public static bool WaitForIdle(TimeSpan timeout) => Looper.MainLooper.WaitIdle(timeout);

        /// <summary>Waits until the condition (evaluated on the UI thread when it is idle) holds. False on timeout.</summary>
        public static bool WaitUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                WaitForIdle(end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero);
                if (RunOnUiThread(condition)) return true;
                if (DateTime.UtcNow >= end) return false;
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>A finger touching the view at (x, y) in the view's coordinates: the event goes to the view,
        /// and up its parents while none handles it. Runs on the UI thread.</summary>
        public static bool Touch(View view, MotionEventActions action, float x, float y) => RunOnUiThread(() =>
        {
            using var e = MotionEvent.Obtain(0, 0, action, x, y, 0);
            View child = null;
            for (var v = view; v != null; child = v, v = v.Parent as View)
                if (v is AdapterView list && child != null ? list.TouchItem(child, e) : v.DispatchTouchEvent(e)) return true;
            return false;
        });

        /// <summary>A tap on the view (down then up at its middle): touch listeners, focus, then the click.</summary>
        public static void Tap(View view)
        {
            Touch(view, MotionEventActions.Down, view.Width / 2f, view.Height / 2f);
            Touch(view, MotionEventActions.Up, view.Width / 2f, view.Height / 2f);
        }

        /// <summary>Typing on the soft keyboard into a text field: it takes focus, its text is cleared (when
        /// <paramref name="replace"/>), then each character goes in at the end with the text events it raises.</summary>
        public static void Type(TextView view, string text, bool replace = true) => RunOnUiThread(() =>
        {
            view.RequestFocus();
            if (replace && view.Text.Length > 0)
                view.ReplaceText(0, view.Text.Length, string.Empty);
            foreach (var c in text)
                view.ReplaceText(view.Text.Length, view.Text.Length, c.ToString());
        });

        /// <summary>Pulling the view's content down: the SwipeRefreshLayout it is in (or is) refreshes.</summary>
        public static void PullDown(View view) => RunOnUiThread(() =>
        {
            for (var v = view; v != null; v = v.Parent as View)
                if (v is Android.Support.V4.Widget.SwipeRefreshLayout refresh) { refresh.PullDown(); return; }
        });

        /// <summary>The back key: cancels the top dialog, else goes to the activity in front.</summary>
        public static void PressBack() => RunOnUiThread(() =>
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                dialog.OnBackPressed();
                return;
            }
            var activity = CurrentActivity;
            if (activity == null) return;
            var e = new KeyEvent(KeyEventActions.Down, Keycode.Back);
            activity.OnKeyDown(Keycode.Back, e);
            activity.OnKeyUp(Keycode.Back, e.Up());
        });

        /// <summary>Ends every activity and the app's services, and forgets what the app left behind (toasts,
        /// errors, receivers, preferences), so that the next Launch starts afresh.</summary>
        public static void Reset()
        {
            RunOnUiThread(() =>
            {
                ExitApp();
                foreach (var d in Dialogs) d.Dismiss();
                lock (gate)
                {
                    foreach (var s in services.Values.ToList()) { s.Service?.OnDestroy(); }
                    services.Clear();
                    receivers.Clear();
                    toasts.Clear();
                    errors.Clear();
                    dialogs.Clear();
                }
                SharedPreferences.Reset();
                Android.Bluetooth.BluetoothAdapter.DefaultAdapter.Reset();
                HasExited = false;
            });
            WaitForIdle(TimeSpan.FromSeconds(10));
        }
    }
}
